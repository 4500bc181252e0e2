/*
 * Shows mission results. Open fills the icons, check marks and level text, plays the appear
 * animation and calls Close after one second. Close levels up when every mission is cleared, may
 * grant an outfit, saves, and deactivates only after the disappear animation ends. m_unlockLevel,
 * set in updateValues, links the two.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class UIPopUpMissionResult : UIBase 
{
	const string m_kAniAppear = "Ani_mission_result_appear";
	const string m_kAniDisappear = "Ani_mission_result_disappear";

	const float closeTime = 1.0f;

	Animator m_Animator;
	Text m_missionLevelText;
	Image[] m_missionImg;
	Image[] m_missionCheck;

	int m_unlockLevel;
	
	public override void Initialize()
	{
		m_Animator = GetComponent<Animator>();

		m_missionLevelText = this.transform.FindChild("MissionPanel/LevelImage/Text").GetComponent<Text>();

		m_missionImg = new Image[MissionManager.kMissionCount];
		m_missionCheck = new Image[MissionManager.kMissionCount];
		for(int i=0; i<MissionManager.kMissionCount; i++)
		{
			// Child objects must be named with indexes 0 to kMissionCount-1, such as MissionImage0
			// and CheckIcon0.
			m_missionImg[i] = this.transform.FindChild(string.Format("MissionPanel/MissionImage{0}", i)).GetComponent<Image>();
			m_missionCheck[i] = this.transform.FindChild(string.Format("MissionPanel/CheckIcon{0}", i)).GetComponent<Image>();
		}
		base.Initialize();
	}

	
	public override void Open()
	{
		base.Open();

		updateValues();
		
		m_Animator.Play(m_kAniAppear);	

		StartCoroutine(PlayClose(closeTime));
	}
	
	public override void Close()
	{
		// Does nothing once the popup is inactive, so level-up and saving need the popup to be
		// shown.
		if(this.gameObject.activeSelf == false) return;

		if(MissionManager.Instance.IsMissionAllClear())
		{
			int MissionLevel = MissionManager.Instance.GetMissionLevel();         
			MissionManager.Instance.LevelUp();

			// After LevelUp, the level minus one is the level just finished. If it equals
			// m_unlockLevel and outfit m_unlockLevel / 5 is not owned, the effect plays and the
			// outfit is granted; for example, an unlock level of 10 gives outfit 2.
			if(MissionManager.Instance.GetMissionLevel() - 1 == m_unlockLevel && 
                   CostumeManager.Instance.GetOutfitlList[(m_unlockLevel / 5)] == false)
			{
				UIManager.Instance.uiEffect.GetBearEffect((OutfitType)(m_unlockLevel / 5));
				CostumeManager.Instance.SetOutfitList((OutfitType)(m_unlockLevel / 5));
			}

			// MissionLevel holds the level before LevelUp, so this branch grants the same outfit
			// when the finished level was kMaxLevel.
			if(MissionLevel == MissionManager.kMaxLevel && CostumeManager.Instance.GetOutfitlList[(m_unlockLevel / 5)] == false)
			{
				UIManager.Instance.uiEffect.GetBearEffect((OutfitType)(m_unlockLevel / 5));
				CostumeManager.Instance.SetOutfitList((OutfitType)(m_unlockLevel / 5));
			}
		}

		MissionManager.Instance.SaveProperty();
	
		m_Animator.Play(m_kAniDisappear);
		
		StartCoroutine(
                        STSUtility.PlayAndWaitForAnimation(m_Animator, m_kAniDisappear, () => { base.Close(); })
                   );
	}

        void updateValues()
        {
            for (int i=0; i<MissionManager.kMissionCount; i++)
            {
                m_missionImg[i].sprite = MissionManager.Instance.GetSprite(i);

                if (MissionManager.Instance.IsMissionClear(i) == true)
                {
                    m_missionCheck[i].gameObject.SetActive(true);
                }
                else
                {
                    m_missionCheck[i].gameObject.SetActive(false);
                }
            }

           int missionLevel = MissionManager.Instance.GetMissionLevel();
           m_missionLevelText.text = "Lv." + missionLevel.ToString("00");


           m_unlockLevel = 1;
           // Stops at the first non-Invaild outfit that unlocks above the finished level; for
           // example, level 6 stops at an outfit unlocking at 10. If nothing stops the loop, the
           // last outfit's value remains.
           foreach (OutfitType type in System.Enum.GetValues(typeof(OutfitType)))
           {
                m_unlockLevel = DataManager.Instance.OutfitDataStorage.OutfitDataPack[(int)type].unlockLevel;

                 // OutfitType.Invaild 일시
                if (type == OutfitType.Invaild)
                {

                }
                else if ((missionLevel - 1) < m_unlockLevel)
                {
                    break;
                }
            }
        }

	IEnumerator PlayClose(float time)
	{
		yield return new WaitForSeconds(time);
		Close();
	}


}
