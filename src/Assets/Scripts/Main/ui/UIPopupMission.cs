/*
 * Shows the mission result popup, with the mission level and one row per mission (icon, text, and
 * a check mark if cleared). Open does nothing once the top level is reached with every mission
 * cleared. Otherwise it activates the popup, refreshes the rows and plays the appear animation.
 * Close plays the disappear animation and deactivates the popup only after that animation
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelbeLor.Library.Unity;

public class UIPopupMission : UIBase
{
	private const string m_kAniAppear = "Ani_mission_result_appear";
	private const string m_kAniDisappear = "Ani_mission_result_disappear";

	private Animator m_Animator;

	private List<Image> m_missionIcons;
	private List<Image> m_missionChecks;
	private List<Text> m_missionText;

	private Text m_missionLevelText;
	private Text m_lbMission;


	public override void Initialize ()
	{

		// The Animator sits on the popup's own object.
		m_Animator = GetComponent<Animator>();

		m_missionIcons = new List<Image>();
		m_missionChecks = new List<Image> ();
		m_missionText = new List<Text>();

		m_missionLevelText = transform.FindChild ("Back/BackPanel/LevelImage/Text").GetComponent<Text>();
		// Row i comes from the children of DetailMissionSet{i}, so list index and mission index
		// match.
		for (var i = 0; i < MissionManager.kMissionCount; i++) {
			m_missionIcons.Add(transform.FindChild(string.Format("Back/BackPanel/MissionSet/DetailMissionSet{0}/Icon", i)).GetComponent<Image>());
			m_missionChecks.Add(transform.FindChild(string.Format("Back/BackPanel/MissionSet/DetailMissionSet{0}/Check",i)).GetComponent<Image>());
			m_missionText.Add(transform.FindChild (string.Format("Back/BackPanel/MissionSet/DetailMissionSet{0}/Text",i)).GetComponent<Text>());
		}
		m_lbMission = transform.FindChild ("Back/Title").GetComponent<Text>();

		base.Initialize ();
	}

	public override void Open()
	{
		if (MissionManager.Instance.GetMissionLevel () == MissionManager.kMaxLevel && MissionManager.Instance.IsMissionAllClear() == true)
			return;
		
		base.Open ();
		updateValues ();

		m_Animator.Play(m_kAniAppear);
	}

	public override void Close ()
	{
		// Unity cannot start a coroutine on an inactive object, so an already closed popup returns
		// here.
		if (gameObject.activeSelf == false) {
			return;
		}

		m_Animator.Play (m_kAniDisappear);
		StartCoroutine (
			STSUtility.PlayAndWaitForAnimation (
				m_Animator, m_kAniDisappear, () => {
					// Deactivation waits until the disappear animation has finished playing.
					base.Close ();		
				}
			)
		);
	}

	private void updateValues(){

		// The "00" format pads to two digits, so level 7 shows as "07".
		m_missionLevelText.text = MissionManager.Instance.GetMissionLevel().ToString("00");

		for(int i = 0 ;  i < MissionManager.kMissionCount ; i++){
			bool isClear = MissionManager.Instance.GetClear (i);
			m_missionChecks [i].gameObject.SetActive (isClear);
			// Cleared and uncleared missions get different text colours.
			m_missionText[i].color = isClear ? new Color (230 / 255f, 117 / 255f, 15 / 255f) : new Color (194 / 255f, 142/ 255f, 0);
			// GetMissionText returns string table keys, and the key at i is used for both the text
			// and its font.
			m_missionText [i].text = DataManager.Instance.stringBagStorage.GetString(MissionManager.Instance.GetMissionText () [i]);

			m_missionText [i].font = DataManager.Instance.stringBagStorage.GetFont (MissionManager.Instance.GetMissionText () [i]);
			m_missionIcons [i].sprite = MissionManager.Instance.GetSprite (i);
		}

		m_lbMission.text = DataManager.Instance.stringBagStorage.GetString ("ui.mission");
		m_lbMission.font = DataManager.Instance.stringBagStorage.GetFont ("ui.mission");
	}
}
