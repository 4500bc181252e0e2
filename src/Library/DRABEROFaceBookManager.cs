/*
 * Wraps the Facebook SDK as a scene singleton that signs the player in, fetches the app's score
 * board and caches friends' profile pictures. Initialize starts SDK setup and a coroutine that,
 * once the SDK is ready and a session already exists, runs the same login path as Login. That path
 * asks for read permissions and then publish permissions, reads the player's id from /me, and ends
 * in queryScores. ScoresCallback parses that response, sorts it highest first and starts picture
 * downloads. The login, score update and score query paths share the stored query callback and the
 * cached high score.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;
using Facebook.MiniJSON;
using PelbeLor.Library.Unity;

namespace PelbeLor.Library
{
	public class DRABEROFaceBookManager : TMonoSingleton<DRABEROFaceBookManager>
	{
		/// <summary>
		/// Graph path whose response gives the signed-in player's id in onLoggedIn.
		/// </summary>
		private string meQueryString = "/me";
		
		private const string m_kInviteAppImageUri = "https://cdn.example/invite_app_image.jpg ";
		private const string m_kAppLinkIosUri = "https://fb.me/APP_LINK_IOS_ID";
		private const string m_kAppLinkAndroidUri = "https://fb.me/APP_LINK_ANDROID_ID";

		private const string m_kIShareImageName = "myScreenCaptureImage";
		
		//fb query action
		private Action m_updateQueryCallback;
		
		private string lastResponse;
		/// <summary>
		/// Last known best score of this player. UpdateMyScore posts only values above it, and
		/// ScoresCallback resets it from the player's own entry.
		/// </summary>
		private int m_myHighScore;
		private string m_myUserId;
		
		/// <summary>
		/// Raw score entries from the last successful query, sorted highest first. Each entry is a
		/// dictionary with "score" and a "user" dictionary read for "id" and "name".
		/// </summary>
		private List<object> m_scoreList;
		
		/// <summary>
		/// Profile textures keyed by user id. They are filled asynchronously, so an entry can be
		/// missing until its download finishes.
		/// </summary>
		private Dictionary<string, Texture> m_friendPictureDict;
		
		/// <summary>
		/// True until the first profile picture arrives; the picture callback in ScoresCallback
		/// clears it.
		/// </summary>
		public bool m_isInitLoad;
		
		public string MyUserId
		{
			get
			{
				return m_myUserId;
			}
		}

		public List<object> ScoreList
		{
			get
			{
				return m_scoreList;
			}
		}

		public Dictionary<string, Texture> FriendPictureDict
		{
			get
			{
				return m_friendPictureDict;
			}
		}
		
		public bool IsLogin
		{
			get
			{
				return FB.IsLoggedIn;
			}
		}

		public bool IsInitLoad
		{
			get
			{
				return m_isInitLoad;
			}
		}

		/// <summary>
		/// Must run before any query, because m_scoreList and m_friendPictureDict are created here
		/// and ScoresCallback uses them.
		/// </summary>
		public override void Initialize()
		{
			m_myHighScore = 0;
			m_isInitLoad = true;
			
			m_friendPictureDict = new Dictionary<string, Texture>();
			
			CallFBInit();
			StartCoroutine(waitInitEndCheckLogin());
			
			// Creating the list after the coroutine starts still works, since the coroutine first
			// waits 0.5 seconds before any login can reach ScoresCallback.
			m_scoreList = new List<object>();
		}

		/// <summary>
		/// Waits 0.5 seconds, then polls every 0.2 seconds until the SDK reports it is initialized.
		/// A session restored by the SDK is then resumed through Login with no callback. CallFBInit
		/// only initializes on Android and iOS, so on other platforms the loop keeps polling.
		/// </summary>
		private IEnumerator waitInitEndCheckLogin()
		{
			yield return new WaitForSeconds(0.5f);
			
			while (!FB.IsInitialized)
			{
				yield return new WaitForSeconds(0.2f);
			}
			
			if(FB.IsLoggedIn)
			{
				Login(null);
			}
		}
		
		/// <summary>
		/// Call Facebook SDK Init API
		/// </summary>
		private void CallFBInit()
		{
			// FB.Init is called only on Android and iOS; on other platforms nothing is
			// initialized.
			if (Application.platform == RuntimePlatform.Android 
				|| Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FB.Init(
					delegate()
					{
						Debug.Log("FB.Init completed.");
					},
					delegate(bool isGameShown)
					{
						Debug.Log("Is game showing? " + isGameShown);
					},
					null);
			}
		}

		/// <summary>
		/// FB Login Public call
		/// </summary>
		public void Login(Action resultCallBack = null)
		{
			if(FB.IsInitialized)
			{
				CallFBLogin(resultCallBack);
			}
			else
			{
				// Before initialization this only starts init. No login happens and resultCallBack
				// is not invoked, so the caller must call Login again later.
				CallFBInit();
			}
		}
		
		/// <summary>
		/// FB Login.
		/// </summary>
		private void CallFBLogin(Action resultCallBack)
		{
			if (!FB.IsLoggedIn)
			{
				// Publish permissions are requested only after the read request succeeds. Any
				// error logs and stops the chain without calling resultCallBack.
				FB.LogInWithReadPermissions("public_profile,email,user_friends", 
					delegate (ILoginResult result) 
					{
						if (result.Error != null)
						{
							Debug.Log("Login Fail : " + result.Error);
							return;
						}

						FB.LogInWithPublishPermissions("publish_actions", 
							delegate (ILoginResult publishResult) 
							{
								if (publishResult.Error != null)
								{
									Debug.Log("Login Fail : " + publishResult.Error);
									return;
								} 
								else 
								{
									onLoggedIn(resultCallBack);
								}
								
							});
					});
				
			}
			else
			{
				// An existing session skips the permission prompts and goes straight to fetching
				// the player id and scores.
				onLoggedIn(resultCallBack);
				
				Debug.Log("CallFBLogin : Aready Login");
			}
		}
		
		public void LogOut()
		{
			if(FB.IsLoggedIn)
			{
				FB.LogOut();
				Debug.Log("FB.LogOut");
			}
		}
		
		private void onLoggedIn( Action resultCallBack)
		{
			Debug.Log("Logged in. ID: " + FB.AppId);
			// Fetches the player's id, which ScoresCallback compares against each entry to find
			// the player's own score. On error the chain stops before queryScores.
			FB.API(meQueryString, HttpMethod.GET,  
				delegate (IGraphResult result)
				{
					if (result.Error != null)
					{
						Debug.Log("OnLoggedIn Fail : " + result);
						return;
					}
					
					m_myUserId = (string)result.ResultDictionary["id"];
					
					Debug.Log(" OnLoggedIn true : " + m_myUserId);
					queryScores(resultCallBack);
				});
		}
		
		/// <summary> 
		///  button call 
		/// </summary>
		public void InviteFirend(FacebookDelegate<IAppInviteResult> callback = null)
		{
			if(Application.platform == RuntimePlatform.Android 
				|| Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// The app link is chosen by platform. On other platforms no invite is sent and
				// callback is never called.
				FB.Mobile.AppInvite(new Uri(Application.platform == RuntimePlatform.IPhonePlayer ? m_kAppLinkIosUri : m_kAppLinkAndroidUri), new Uri(m_kInviteAppImageUri), callback);
			}
		}

		public void UpdateScore(Action resultCallBack = null)
		{
			if(IsLogin)
			{
				queryScores(resultCallBack);
			}
		}

		/// <summary>
		/// FB Api. My score Update
		/// </summary>
		public void UpdateMyScore(int highScore, Action resultCallback = null)
		{
			if (IsLogin)
			{
				// Only a new best is posted. For example, with a cached 120, a score of 100 skips
				// the POST and just refreshes the list, while 150 is cached first and then posted.
				if(m_myHighScore < highScore)
				{
					m_myHighScore = highScore;

					Dictionary<string, string> dict = new Dictionary<string, string>();
					dict["score"] = highScore.ToString();
					FB.API("/me/scores", HttpMethod.POST, delegate(IGraphResult r) 
					       {
						if(r.Error != null)
						{
							Debug.Log("Result: " + r.RawResult);
							
							Debug.Log("UpdateMyScore Result: " + highScore);
						}

						// The list is queried again whether or not the POST failed.
						queryScores(resultCallback);
					}
					       , dict);
				}
				else
				{
					queryScores(resultCallback);
				}
			}
		}

		/// <summary>
		/// Only one callback is stored. A second call before the first response arrives replaces
		/// it, so ScoresCallback runs the later one.
		/// </summary>
		private void queryScores(Action resultCallBack)
		{
			m_updateQueryCallback = resultCallBack;
			// Requests the app's scores with each entry's score and user, limited to 99 users.
			FB.API("/app/scores?fields=score,user.limit(99)", HttpMethod.GET, ScoresCallback);
		}
		
		private int getScoreFromEntry(object obj)
		{
			Dictionary<string,object> entry = ( Dictionary<string,object> )obj;
			// Convert.ToInt32 accepts whatever numeric type the JSON parser produced for score.
			return Convert.ToInt32( entry["score"] );
		}
		
		/// <summary>
		/// FB Api callBack method.
		/// 1. Updating ScoreList
		/// 2. Get profile images.
		/// </summary>
		private void ScoresCallback(IResult result)
		{
			if(result.Error != null)
			{
				Debug.Log(result.Error);
				return;
			}
			
			// Cleared only after a successful response, so an error keeps the previous list.
			m_scoreList.Clear();
			
			List<object> scoreList = DeserializeScores(result.RawResult);
			
			foreach(object score in scoreList)
			{
				Dictionary<string, object> entry = (Dictionary<string, object>) score;
				
				Dictionary<string, object> user = (Dictionary<string, object>) entry["user"];
				string userId = (string) user["id"];

				
				if(string.Equals(userId, m_myUserId))
				{
					m_myHighScore = getScoreFromEntry(entry);
				}
				
				m_scoreList.Add(entry);
				
				// A user's picture is requested only when it is not already cached. The check is
				// repeated inside the callback because two queries can start downloads for the
				// same user before either finishes, and Add throws on a duplicate key.
				if(!m_friendPictureDict.ContainsKey(userId))
					LoadPictureAPI(GetPictureURL(userId,
					                             128, 128), 
					               pictureTexture =>
					               {
						if(pictureTexture != null)
						{
							if(!m_friendPictureDict.ContainsKey(userId))
							{
								m_friendPictureDict.Add(userId, pictureTexture);
							}
							
							m_isInitLoad = false;
						}
					});
			}
			
			//score desc sorting.
			m_scoreList.Sort(
				delegate(object firstObj, object secondObj)
				{
					// Negating CompareTo sorts in descending order. For scores 50 and 80,
					// 50.CompareTo(80) is -1, which negates to 1, so 80 comes first.
					return -getScoreFromEntry(firstObj).CompareTo(getScoreFromEntry(secondObj));
				});
			
			// Runs after sorting, but picture downloads may still be pending.
			if(m_updateQueryCallback != null)
			{
				m_updateQueryCallback();
			}
		}
		
		/// <summary>
		/// index must be within ScoreList; after a query, index 0 holds the highest score.
		/// </summary>
		public FaceBookScoreInfo GetScoreInfo(int index)
		{
			FaceBookScoreInfo info = new FaceBookScoreInfo();
			
			Dictionary<string, object> scoreEntry = (Dictionary<string, object>)m_scoreList[index];
			
			Dictionary<string, object> user = (Dictionary<string, object>) scoreEntry ["user"];
			info.UserId = (string) user ["id"];
			info.UserName = (string) user ["name"];
			info.Score = getScoreFromEntry(scoreEntry);
			
			return info;
		}
		
		/// <summary>
		/// Downloads the image, passes its texture to callback, then disposes the request.
		/// </summary>
		private IEnumerator LoadPictureEnumerator(string url, Action<Texture> callback)
		{
			WWW www = new WWW(url);
			
			yield return www;
			
			callback(www.texture);
			www.Dispose();
		}
		
		/// <summary>
		/// Load profile picture.
		/// </summary>
		private void LoadPictureAPI(string url, Action<Texture> callback)
		{
			// Calls the Graph picture endpoint, which with redirect=false returns JSON holding the
			// image URL instead of the image. On error it returns silently and callback is never
			// called.
			FB.API(url, HttpMethod.GET, delegate(IGraphResult result)
			{
				if(result.Error != null)
				{
					return;
				}
				
				string pictureUrl = DeserializePictureURLString(result.RawResult);
				
				StartCoroutine(LoadPictureEnumerator(pictureUrl, callback));
			});
		}
		
		delegate void LoadPictureCallback(Texture texture);
		
		/// <summary>
		/// Records a text summary in lastResponse, checking in order for a null result, an error, a
		/// raw result, then an empty response.
		/// </summary>
		protected void handleResult(IResult result)
		{
			if ( result == null)
			{
				lastResponse = "Null Response\n";
				Debug.Log(lastResponse);
				return;
			}
			
			if(!string.IsNullOrEmpty(result.Error))
			{
				lastResponse = "Error Response:\n" + result.Error;
				Debug.Log(result.Error);
			}
			else if (!string.IsNullOrEmpty(result.RawResult))
			{
				lastResponse = "Success Response:\n" + result.RawResult;
				Debug.Log(result.RawResult);
			}
			else
			{
				lastResponse = "Empty Response\n";
				Debug.Log(lastResponse);
			}
		}

		public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
		{
			// Example: id 42 with width and height 128 and no type gives
			// /42/picture?&width=128&height=128&redirect=false. The query always starts with an
			// ampersand.
			string url = string.Format("/{0}/picture", facebookID);
			string query = width != null ? "&width=" + width.ToString() : string.Empty;
			query += height != null ? "&height=" + height.ToString() : string.Empty;
			query += type != null ? "&type=" + type : string.Empty;
			query += "&redirect=false";
			
			if (query != string.Empty)
			{
				url = string.Format("{0}?{1}", url, query);
			}
			return url;
		}

		public static List<object> DeserializeScores(string response)
		{
			var dict = Json.Deserialize(response) as Dictionary<string, object>;
			object scores;
			List<object> scoreList = new List<object>();
			// A response without data yields an empty list instead of null.
			if (dict.TryGetValue("data", out scores))
			{
				scoreList = (List<object>)scores;
				
			}
			return scoreList;
		}
		
		public static string DeserializePictureURLString(string response)
		{
			return DeserializePictureURLObject(Json.Deserialize(response));
		}
		
		public static string DeserializePictureURLObject(object pictureObj)
		{
			// Expects a top-level data object and returns null when that object has no url.
			var dict = (Dictionary<string, object>)((Dictionary<string, object>)pictureObj)["data"];
			
			object imageUrl = null;
			if (dict.TryGetValue("url", out imageUrl))
			{
				return (string)imageUrl;
			}
			
			return null;
		}
	}
}
