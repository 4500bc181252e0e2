/*
 * Sizes a GUITexture splash to the screen while keeping the image's aspect ratio, centers it, and
 * fades it out. Once SplashDelay has passed, it destroys LogoScene and activates the opening child
 * of IntroScene.
 */
using UnityEngine;

namespace PelbeLor.Library{
	public class SceneSplash : MonoBehaviour {
		public string NextSceneName;
		
		public float SplashDelay = 2;
		public float FadeOutDelay = 1.75f;

		float m_updateTime = 0;

		void Awake() {
			m_updateTime = 0;
			float width = Screen.width;
			float height = Screen.height;

			//start image 
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				height = GetComponent<GUITexture> ().pixelInset.height * width / GetComponent<GUITexture> ().pixelInset.width;
			}
			else 
            {
				// The image is scaled along the axis with the larger screen-to-image ratio, so it
				// covers the screen. For example, a 1000x500 image on a 1920x1080 screen gives
				// ratios 1.92 and 2.16, so width becomes 2160 and height stays 1080.
				if ((width / GetComponent<GUITexture> ().pixelInset.width) > (height / GetComponent<GUITexture> ().pixelInset.height))
				{
					height = GetComponent<GUITexture> ().pixelInset.height * width / GetComponent<GUITexture> ().pixelInset.width;
				}
                else
                {
					width = GetComponent<GUITexture> ().pixelInset.width * height / GetComponent<GUITexture> ().pixelInset.height;
				}
			}
			GetComponent<GUITexture> ().pixelInset = new Rect (-width / 2, -height / 2, width, height);
		}

		void Update() {
			if (m_updateTime > SplashDelay) 
			{
                Destroy(GameObject.Find("LogoScene"));
                GameObject.Find("IntroScene").transform.FindChild("opening").gameObject.SetActive(true);
			}else{
				m_updateTime += Time.deltaTime;

				if(FadeOutDelay < m_updateTime)
				{	
					// Alpha falls linearly from 1 at FadeOutDelay to 0 at SplashDelay. With the
					// defaults 1.75 and 2, at 1.875 seconds it is 0.125 times 4, which is 0.5.
					SetAlpha ((SplashDelay - m_updateTime) * (1.0f/(SplashDelay-FadeOutDelay)));
				}
			}
		}

		void SetAlpha(float a) 
		{
			Color color = GetComponent<GUITexture> ().color;
			color.a = a;
			GetComponent<GUITexture> ().color=color;
		}
	}
}
