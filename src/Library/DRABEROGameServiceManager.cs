/*
 * Sets up Google Play Games as the Social platform, signs the player in and reports achievement
 * progress and leaderboard scores. Initialize must run first; GameServiceInitialize then fills the
 * tables that map each game-side id to per-platform ids, and the reporting methods look ids up
 * there. The outcome of the latest sign-in attempt is kept in PlayerPrefs so it can be read on a
 * later run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelbeLor.Library.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace PelbeLor.Library
{
	/// <summary>
	/// Ties one game-side id (UnityId) to its Google Play and iOS ids. GameServiceInitialize turns
	/// lists of these into platform lookup tables.
	/// </summary>
	[Serializable]
	public class DRABEROPlatformIdData
	{
		public string UnityId;
		public string GoogleId;
		public string IOSId;
	}
	
	public class DRABEROGameServiceManager : TMonoSingleton<DRABEROGameServiceManager>
	{
		/// <summary>
		/// PlayerPrefs key that holds 1 after a successful sign-in and 0 after a failed one.
		/// </summary>
		private const string m_kLoginSuccessed = "GameServiceLogin";
		
		/// <summary>
		/// Keyed by UnityId. Each inner map holds exactly the Android and iOS ids.
		/// </summary>
		private Dictionary<string, Dictionary<RuntimePlatform, string>> m_achievementDict;
		
		private Dictionary<string, Dictionary<RuntimePlatform, string>> m_leaderBoardDict;
		
		public bool IsAuthenticateSuccessed {get; private set; }
		
		public bool IsLoginCancelUser
		{
			get
			{
				// True only when the last sign-in attempt failed. A player who never tried has no
				// key and reads false.
				if(PlayerPrefs.HasKey(m_kLoginSuccessed)&& PlayerPrefs.GetInt(m_kLoginSuccessed) == 0)
				{
					return true;
				}
				
				return false;
			}
		}
		
		public override void Initialize()
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
				.WithInvitationDelegate(OnGotInvitation)
					.WithMatchDelegate(OnGotMatch)
					.Build();
			
			// Play Games is configured and then activated, so Social calls go to it.
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
			
			//Google Service achievement, Leaderboard id mapping Dictionary
			m_achievementDict =  new Dictionary<string, Dictionary<RuntimePlatform, string>>();
			
			m_leaderBoardDict = new Dictionary<string, Dictionary<RuntimePlatform, string>>();
		}
		
		protected void OnGotInvitation(Invitation invitation, bool shouldAutoAccept)
		{
			// Only invitations that are not turn-based are logged; turn-based ones get no action.
			if(invitation.InvitationType != Invitation.InvType.TurnBased)
			{
				Debug.Log(invitation + shouldAutoAccept.ToString());
				return;
			}
		}
		
		protected void OnGotMatch(TurnBasedMatch match, bool shouldAutoLaunch)
		{
			Debug.Log(match.ToString() + shouldAutoLaunch);
		}
		
		public void IncrementAchievement(string achievementId, int incrementValue)
		{
			// Runs only on Android; other platforms ignore the call.
			if(Application.platform == RuntimePlatform.Android)
			{
				if(Social.localUser.authenticated)
				{
					PlayGamesPlatform.Instance.IncrementAchievement(
						m_achievementDict[achievementId][Application.platform], incrementValue, success =>
						{
							Debug.Log( achievementId + " Increment : " + incrementValue);
						});
				}
				else
				{
					Debug.Log("Authentication failed");
				}
			}
		}
		
		/// <summary>
		/// Must run before the achievement and leaderboard calls, which look ids up here and throw
		/// KeyNotFoundException for unknown ids. Earlier mappings are dropped, and a repeated
		/// UnityId within one list makes Add throw.
		/// </summary>
		public void GameServiceInitialize(List<DRABEROPlatformIdData> achievementList, List<DRABEROPlatformIdData> leaderBoardList)
		{
			if(m_achievementDict.Count != 0 || m_leaderBoardDict.Count != 0)
			{
				m_achievementDict.Clear();
				m_leaderBoardDict.Clear();
			}
			
			foreach(DRABEROPlatformIdData achievementData in achievementList)
			{
				Dictionary<RuntimePlatform, string> dict = new Dictionary<RuntimePlatform, string>();
				
				dict.Add(RuntimePlatform.Android, achievementData.GoogleId);
				dict.Add(RuntimePlatform.IPhonePlayer, achievementData.IOSId);
				
				m_achievementDict.Add(achievementData.UnityId, dict);
			}
			
			foreach(DRABEROPlatformIdData leaderBoardData in leaderBoardList)
			{
				Dictionary<RuntimePlatform, string> dict = new Dictionary<RuntimePlatform, string>();
				
				dict.Add(RuntimePlatform.Android, leaderBoardData.GoogleId);
				dict.Add(RuntimePlatform.IPhonePlayer, leaderBoardData.IOSId);
				
				m_leaderBoardDict.Add(leaderBoardData.UnityId, dict);
			}
		}
		
		/// <summary>
		/// When android. Call only once. Start of the of Game.
		/// </summary>
		public void AuthenticateGameService()
		{
			// Skips the call once a sign-in has succeeded; after a failure it can be tried again.
			if(!IsAuthenticateSuccessed)
			{
				Social.localUser.Authenticate((bool success) =>
				                              {
					if (success)
					{
						string userInfo = "Username: " + Social.localUser.userName +
							"\nUser ID: " + Social.localUser.id +
								"\nIsUnderage: " + Social.localUser.underage;
						Debug.Log(userInfo);

						PlayerPrefs.SetInt(m_kLoginSuccessed, 1);
						IsAuthenticateSuccessed = true;

						// Lets the game refresh its service state now that the player is signed
						// in.
						GameManager.Instance.UpdateGameService();
					}
					else
					{
						Debug.Log("Authentication failed");
						IsAuthenticateSuccessed = false;
						PlayerPrefs.SetInt(m_kLoginSuccessed, 0);
					}
				});
			}
		}
		
		/// <summary>
		/// Unlock the achievement.
		/// If local user don't'authenticate, it will return failed.
		/// </summary>
		public bool UnLockAchievement(string achievementId, float value = 100f)
		{
			if (Social.localUser.authenticated)
			{
				// Clamps progress to 100; for example, 150 is reported as 100.
				if(value > 100f)
				{
					value = 100f;
				}
				bool isUnlocked = false;
				
				// The lookup uses the current platform, so any platform other than Android or iOS
				// has no key and throws.
				Social.ReportProgress(m_achievementDict[achievementId][Application.platform], value, success =>
				                      {
					Debug.Log(achievementId + " Unlock " + success);
					isUnlocked = success;
				});
				
				// Returns true only if the callback has already set isUnlocked by the time
				// ReportProgress returns, and only when the value is 100.
				if(isUnlocked && value == 100.0f)
					return true;
				
				return false;
			}
			else
			{
				Debug.Log("Authentication failed");
				return false;
			}
		}
		
		public void ReportScoreLeaderBoard(string leaderId, long score)
		{
			if (Social.localUser.authenticated)
			{
				// Like the achievement calls, this lookup throws for an unmapped leaderId or a
				// platform other than Android and iOS.
				Social.ReportScore(score, m_leaderBoardDict[leaderId][Application.platform], 
				                   success =>
				                   {
					Debug.Log( leaderId + " score : " + score);
				});
			}
			else
			{
				Debug.Log("Authentication failed");
			}
		}
		
		/// <summary>
		/// Calls the show achievenment UI. For android
		/// </summary>
		public void ShowAchievenmentUI()
		{
			if (Social.localUser.authenticated)
			{
				Social.ShowAchievementsUI();
			}
			else
			{
				// Without sign-in the UI is not shown. Sign-in starts instead, and the caller must
				// ask again.
				AuthenticateGameService();
			}
		}
		
		public void ShowLeaderBoardUI()
		{
			if (Social.localUser.authenticated)
			{
				Social.ShowLeaderboardUI();
			}
			else
			{
				// As with achievements, an unauthenticated call only starts sign-in.
				AuthenticateGameService();
			}
		}
	}
}
