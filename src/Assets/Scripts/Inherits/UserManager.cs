/*
 * Keeps one player's saved progress in a single UserProperty object held by a singleton: coins,
 * best score, owned items and their drop weights, upgrade levels, achievement counters and reward
 * timestamps. Initialize loads it from ObscuredPrefs, where it is stored as a Base64 string of the
 * binary-serialized object. When the key is missing, or deserialization gives null, fresh defaults
 * are built and saved instead. Most mutators change the in-memory object and then rewrite the
 * whole stored string. The ClearedTutorialPhase setter does not save, so SaveClearedTutorialPhase
 * must be called after it. The sorry-reward flag lives separately in plain PlayerPrefs.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using System;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class UserManager : TMonoSingleton<UserManager> {
	private const string m_kUserString = "UserProperty";

	private const int m_kUpgradeMaxLevel = 20;
	private const string m_kGetSorryReward = "SorryReward";

	private UserProperty m_userProperty;

	public int GetCoin {
		get {
			return m_userProperty.Coin;
		}
	}

	public int GetBestScore {
		get {
			return m_userProperty.BestScore;
		}
	}

	public int GetCurrentItemId {
		get {
			return m_userProperty.CurrentItemId;
		}
	}

	public List<int> GetItemList {
		get {
			return m_userProperty.ItemList;
		}
	}

	public List<float> GetItemProbList {
		get {
			return m_userProperty.ItemProbList;
		}
	}

	public List<TutorialState> ClearedTutorialPhase {
		set {
			m_userProperty.ClearedTutorialPhase = value;
		}

		get { 
			return m_userProperty.ClearedTutorialPhase;
		}
	}

	public int ScoreBonusLevel {
		get {
			return m_userProperty.ScoreBonusLevel;
		}
	}

	public int FreeCoinTime {
		get {
			return m_userProperty.FreeCoinTime;
		}
	}

	public int DailyFreeCoinTime {
		get {
			return m_userProperty.DailyFreeCoinTime;
		}
	}

	public int AttakDamageLevel {
		get {
			return m_userProperty.AttakDamageLevel;
		}
	}

	public int StaminaLevel {
		get {
			return m_userProperty.StaminaLevel;
		}
	}

	public List<int> AchievementList {
		get {
			return m_userProperty.AchievementList;
		}
	}

	public int BlindGiftCount {
		get {
			return m_userProperty.BlindGiftCount;
		}
	}

	public override void Initialize ()
	{
		loadProperty ();
	}

	/// <summary>
	/// Builds the defaults: 36 drop weights of 1, one zero counter per AchievementType value, and
	/// item 0 as the first owned item. It then saves at once, so the next load finds the key.
	/// </summary>
	void initProperty() {
		m_userProperty = new UserProperty ();

		initPropertyList ();
		m_userProperty.ItemList.Add (0);

		m_userProperty.ClearedTutorialPhase.Clear ();

		saveProperty ();
	}

	void saveProperty() {
		ObscuredPrefs.SetString (m_kUserString, Utility.BytesToBase64String (BinaryUtil<UserProperty>.Serialize (m_userProperty)));
	}

	void loadProperty() {
		if (ObscuredPrefs.HasKey (m_kUserString)) {
			m_userProperty = BinaryUtil<UserProperty>.Deserialize (Utility.Base64StringToBytes (ObscuredPrefs.GetString (m_kUserString)));

			if(m_userProperty == null)
				initProperty();
		}
		else
			initProperty ();
	}

	/// <summary>
	/// A change that would make the balance negative is rejected and leaves state untouched. For
	/// example, with 50 coins, -60 returns false, while -50 leaves 0 and returns true.
	/// </summary>
	public bool ChangeCoin(int coin) {
		if (m_userProperty.Coin + coin < 0)
			return false;

		m_userProperty.Coin += coin;
		saveProperty ();
		return true;
	}

	public void SetBestScore(int currentScore) {
		m_userProperty.BestScore = currentScore;
		saveProperty ();
	}

	public void AddGetItem(int itemId) {
		// Find returns the matching id, or 0 when it is absent, so any nonzero result means the id
		// is already owned.
		if (m_userProperty.ItemList.Find (x => x == itemId) != 0)
			return;

		m_userProperty.ItemList.Add (itemId);

		// Only ids 1 to 36 have a weight slot, so each first acquisition of such an item halves
		// its weight.
		if (itemId <= 36)
			DecreaseItemProb (itemId);
		
		saveProperty ();
	}

	public void SaveClearedTutorialPhase() {
		saveProperty ();
	}

	public void DecreaseItemProb(int itemId) {
		// Slot index is itemId - 1, so item 1 uses index 0. Repeated calls keep halving the
		// weight: 1, then 0.5, then 0.25.
		m_userProperty.ItemProbList[itemId-1] = m_userProperty.ItemProbList[itemId-1] / 2f;
		saveProperty ();
	}

	void initPropertyList() {
		for (int i = 0; i < 36; ++i)
			m_userProperty.ItemProbList.Add (1f);
		
		// One counter is added per enum value, and UpdateAchievementList indexes the list by the
		// cast enum value.
		foreach (AchievementType aType in Enum.GetValues(typeof(AchievementType)))
			m_userProperty.AchievementList.Add (0);
	}

	public void SetCurrentItemId(int itemId) {
		m_userProperty.CurrentItemId = itemId;
		saveProperty ();
	}

	public void IncreaseScoreBonus() {
		// Levels start at 1 and stop at 20. A call at 20 changes nothing and skips the save.
		if (m_userProperty.ScoreBonusLevel < m_kUpgradeMaxLevel) {
			m_userProperty.ScoreBonusLevel ++;
			saveProperty ();
		}
	}

	public void IncreaseStamniaBonus() {
		if (m_userProperty.StaminaLevel < m_kUpgradeMaxLevel) {
			m_userProperty.StaminaLevel ++;
			saveProperty ();
		}
	}

	public void IncreaseAttackDamage() {
		if (m_userProperty.AttakDamageLevel < m_kUpgradeMaxLevel) {
			m_userProperty.AttakDamageLevel ++;
			saveProperty ();
		}
	}

	/// <summary>
	/// With isIncrement, value is added to the counter. Otherwise the counter only rises: a stored
	/// 5 stays 5 for value 3 and becomes 8 for value 8.
	/// </summary>
	public void UpdateAchievementList(AchievementType aType, int value, bool isIncrement = true) {
		if (isIncrement)
			m_userProperty.AchievementList [(int)aType] += value;
		else {
			if (m_userProperty.AchievementList [(int)aType] < value)
				m_userProperty.AchievementList [(int)aType] = value;
		}

		saveProperty ();
	}

	public void UpdateFreeCoinTime() {
		// Stores the current UTC time converted by Utility.ConvertToUnixTimestamp.
		m_userProperty.FreeCoinTime = Utility.ConvertToUnixTimestamp(DateTime.UtcNow);
		saveProperty ();
	}

	public void UpdateDailyFreeCoinTime() {
		m_userProperty.DailyFreeCoinTime = Utility.ConvertToUnixTimestamp(DateTime.UtcNow);
		saveProperty ();
	}


	public void UpdateBlindGiftCount() {
		m_userProperty.BlindGiftCount++;
		saveProperty ();
	}

	public bool IsGetSorryReward() {
		// Only the key's presence matters; the 0 written by SetSorryRewardTrue is never read.
		if (PlayerPrefs.HasKey (m_kGetSorryReward))
			return true;
		else
			return false;
	}

	public void SetSorryRewardTrue() {
		PlayerPrefs.SetInt (m_kGetSorryReward, 0);
	}
}


/// <summary>
/// Serializable so BinaryUtil can write it. Upgrade levels default to 1, and the lists start empty
/// until initPropertyList fills them.
/// </summary>
[System.Serializable]
public class UserProperty {
	public int Coin = 0;
	public int BestScore = 0;
	public int CurrentItemId = 0;
	public int ScoreBonusLevel = 1;
	public int FreeCoinTime = 0;
	public int DailyFreeCoinTime = 0;
	public int AttakDamageLevel = 1;
	public int StaminaLevel = 1;
	public int BlindGiftCount = 0;

	public List<int> ItemList = new List<int>();
	public List<float> ItemProbList = new List<float>();
	public List<TutorialState> ClearedTutorialPhase = new List<TutorialState>();
	public List<int> AchievementList = new List<int> ();
}
