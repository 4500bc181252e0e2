/*
 * Keeps three missions per level, persists their clear flags and the level in PlayerPrefs, and
 * raises the level when all three are clear. Initialize builds the slots, then LoadProperty
 * restores the level, sets up that level's missions with MissionSetting, reapplies the saved clear
 * flags, and calls LevelUp. LevelUp always ends with SaveProperty, so every load also writes the
 * state back. The other members read costs, texts, sprites and clear state from the same
 * m_missionInfo array, which must be filled before any of them is called.
 */
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;

public class MissionManager : TMonoSingleton<MissionManager>
{
    public const int kMissionCount = 3;
    public const int kMaxLevel = 30;

    /// <summary>
    /// PlayerPrefs keys, one per mission slot; the loops index it from 0 to kMissionCount - 1, so
    /// it needs at least that many entries.
    /// </summary>
    readonly string[] m_kMissionString = { "mission1", "mission2", "mission3" };
    const string m_kMissionLevelString = "missionLevel";

    /// <summary>
    /// Current level; it starts at 1 on first run and LevelUp raises it by one at a time, up to
    /// kMaxLevel.
    /// </summary>
    int m_missionLevel;
    
    MissionInfo[] m_missionInfo;

    public override void Initialize()
    {
        // The slots must exist before LoadProperty, which calls Init on each one and reads its
        // MissionClear.
        m_missionInfo = new MissionInfo[kMissionCount];
        for(int i = 0; i < kMissionCount; i++)
        {
            m_missionInfo[i] = new MissionInfo();
        }
        LoadProperty();
    }

    public void LoadProperty()
    {
        // On first run level 1 is stored; otherwise the saved level is read.
        if (!PlayerPrefs.HasKey(m_kMissionLevelString))
        {
            PlayerPrefs.SetInt(m_kMissionLevelString, 1);
            m_missionLevel = 1;
        }
        else
        {
            m_missionLevel = PlayerPrefs.GetInt(m_kMissionLevelString, m_missionLevel);
        }

        // The level's missions are set up first, so the saved flags below are applied after Init.
        MissionSetting();

        int result = 0;
        for (int i = 0; i < kMissionCount; i++)
        {
            // A missing key is seeded with the slot's current clear state as 0 or 1. A stored 1
            // goes through MissionSkip, and any other value leaves the mission as Init set it.
            if (!PlayerPrefs.HasKey(m_kMissionString[i]))
            {
                PlayerPrefs.SetInt(m_kMissionString[i], System.Convert.ToInt32(m_missionInfo[i].MissionClear));
            }
            else
            {
                result = PlayerPrefs.GetInt(m_kMissionString[i], result);
                if (result == 1)
                {
                    m_missionInfo[i].MissionSkip();
                }
            }
        }
        // A restored all-clear state moves up at most one level here, and the state is then saved.
        LevelUp();
    }

    public void SaveProperty()
    {
        PlayerPrefs.SetInt(m_kMissionLevelString, m_missionLevel);
        for (int i = 0; i < kMissionCount; i++)
        {
            PlayerPrefs.SetInt(m_kMissionString[i], System.Convert.ToInt32(m_missionInfo[i].MissionClear));
        }

    }

    public void MissionSetting()
    {
        // Mission ids count down from level × kMissionCount. At level 2 the slots get 6, 5 and 4,
        // and at level 1 they get 3, 2 and 1, so each level has its own three ids.
        int index = (m_missionLevel * kMissionCount);
        int i = 0;
        foreach (MissionInfo info in m_missionInfo)
        {
            info.Init(index - i);
            i++;
        }
    }

    public int[] GetMissionSkipCost()
    {
        // Any null slot returns null instead of a partly filled array; GetMissionText does the
        // same.
        int[] skipCosts = new int[kMissionCount];
        int i = 0;
        foreach (MissionInfo info in m_missionInfo)
        {
            if (info != null)
            {
                skipCosts[i] = info.GetMissionCost();
                i++;
            }
            else
            {
                Debug.Log("missionInfo is null check failed");
                return null;
            }
        }
        return skipCosts;
    }

    public string[] GetMissionText()
    {
        string[] missionTexts = new string[kMissionCount];
        int i = 0;
        foreach (MissionInfo info in m_missionInfo)
        {
            if (info != null)
            {
                missionTexts[i] = info.GetMissionText();
                i++;
            }
            else
            {
                Debug.Log("missionInfo is null check failed");
                return null;
            }
        }
        return missionTexts;
    }

    public string GetMissionText(int index)
    {
        return m_missionInfo[index].GetMissionText();
    }

    public bool IsMissionClear(int index)
    {
        if (m_missionInfo[index] != null)
        {
            return m_missionInfo[index].MissionClear;
        }
        else
        {
            Debug.Log("missionInfo is null check failed index = " + index);
            return false;
        }
    }

    public bool IsMissionAllClear()
    {
        // A null slot makes the result false, so a level can't advance while a mission is missing.
        bool isAllClear = true;

        foreach (MissionInfo info in m_missionInfo)
        {
            if (info != null)
            {
                if (!info.MissionClear)
                {
                    isAllClear = false;
                }
            }
            else
            {
                Debug.Log("missionInfo is null check failed");
                return false;
            }
        }

        return isAllClear;
    }

    public void LevelUp()
    {
        // At kMaxLevel the level stays and the missions are not reset, but the state is still
        // saved.
        if (IsMissionAllClear() && m_missionLevel != kMaxLevel)
        {
            m_missionLevel++;
            TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxLevelUp);
            MissionSetting();
        }
        else
        {
            Debug.Log("Mission is not all clear");
        }
        SaveProperty();
    }

    public int GetMissionLevel()
    {
        return m_missionLevel;
    }

    public void MissionSkip(int index)
    {
        if (m_missionInfo[index] != null)
        {
            m_missionInfo[index].MissionSkip();
        }
        else
        {
            Debug.Log("missionInfo is null check failed index = " + index);
            return;
        }
    }

    public Sprite GetSprite(int index)
    {
        if (m_missionInfo[index] != null)
        {
            // The sprite path is "Mission/" plus the mission type's name; a null slot loads
            // "Mission/default".
            return ResourceManager.Instance.Load<Sprite>("Mission/" + m_missionInfo[index].GetMissionType().ToString());
        }
        return ResourceManager.Instance.Load<Sprite>("Mission/" + "default");
        
    }

    public bool GetClear(int index){
		return m_missionInfo [index].GetMissionClear ();
	}

	public bool CheckClearChange(){
		bool isChanged = false;
		// ClearCheck is called on all three missions, even after a difference has been found.
		for (int i = 0; i < kMissionCount; i++) {
			if (m_missionInfo [i].GetMissionClear () != m_missionInfo[i].ClearCheck()) {
				isChanged = true;
			}
		}
		return isChanged;
	}
}
