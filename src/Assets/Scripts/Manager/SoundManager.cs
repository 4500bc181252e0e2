/*
 * Plays music and effects by SoundType through a pool of SoundPlayer objects. Initialize finds the
 * SoundBox in the scene, builds the pool and maps enum values to clips by position, so it must run
 * before PlaySound or StopSound. Values up to kBgmRiver count as music and are gated by
 * OptionManager.BGMEnable; the rest count as effects and are gated by FxEnable. m_currentBgmType
 * tracks one main music track so a repeated request doesn't start it again.
 */
using System;
using System.Collections.Generic;
using PelbeLor;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;

public class SoundManager : TMonoSingleton<SoundManager>
{
    SoundBox m_soundBox;
    AudioSource m_AudioSource;
    Dictionary<SoundType, AudioClip> m_soundClipDict;

    ObjectPool<SoundPlayer> m_soundPlayerPool;

    bool m_SoundFxActive;
    bool m_SoundBmgActive;

    SoundType m_currentBgmType;

    public SoundType CurrentBgmType
    {
        get
        {
            return m_currentBgmType;
        }
    }

    public override void Initialize()
    {
        m_soundBox = GameObject.Find("SoundBox").GetComponent<SoundBox>();
        m_AudioSource = m_soundBox.GetComponent<AudioSource>();
        m_soundClipDict = new Dictionary<SoundType, AudioClip>();

        // createSoundPlayer builds each player hidden under the SoundBox, and
        // initializeSoundPlayer, passed as the pool's setup callback, activates it.
        m_soundPlayerPool = new ObjectPool<SoundPlayer>(5, this.createSoundPlayer, this.initializeSoundPlayer);

        this.initLoadSoundData();
    }

    private void initLoadSoundData()
    {
        var enumArr = Enum.GetValues(typeof(SoundType));
        int i = 0;

        m_currentBgmType = SoundType.kInvalid;

        // Clips are matched by position in Enum.GetValues order: the first BmgClip.Length values
        // take music clips, the next FxClip.Length values take effect clips, and later values get
        // no entry. For example, with 3 music clips and 4 effect clips, the fourth value maps to
        // FxClip[0].
        foreach (SoundType stype in enumArr)
        {
            if (i < m_soundBox.BmgClip.Length)
            {
                m_soundClipDict.Add(stype, m_soundBox.BmgClip[i]);
            }
            else if (i < m_soundBox.FxClip.Length + m_soundBox.BmgClip.Length)
            {
                m_soundClipDict.Add(stype, m_soundBox.FxClip[i - m_soundBox.BmgClip.Length]);
            }
            i++;
        }
    }

    private SoundPlayer createSoundPlayer()
    {
        var newSoundPlayerObj = Instantiate(m_soundBox.SoundAudioSource);
        newSoundPlayerObj.transform.SetParent(m_soundBox.transform);
        newSoundPlayerObj.SetActive(false);
        return newSoundPlayerObj.GetComponent<SoundPlayer>();
    }

    private void initializeSoundPlayer(SoundPlayer soundPlayer)
    {
        soundPlayer.gameObject.SetActive(true);
    }

    public void PlaySound(SoundType sType, bool isLoop = false)
    {
        if (sType <= SoundType.kBgmRiver)
        {
            if (!OptionManager.Instance.BGMEnable)
                return;
            else
            {
                // kBgmRiver skips the single-track check, so it can play alongside the main track
                // and is never deduplicated.
                if (sType != SoundType.kBgmRiver)
                {
                    // Asking for the current track does nothing; switching to a different track
                    // stops the previous one first.
                    if (sType == m_currentBgmType)
                        return;
                    else
                    {
                        if (m_currentBgmType != SoundType.kInvalid)
                            this.StopSound(m_currentBgmType);
                        m_currentBgmType = sType;
                    }
                }
            }
        }
        else if (!OptionManager.Instance.FxEnable)
            return;

        var soundPlayer = m_soundPlayerPool.PopObject();
        // The dictionary lookup throws for a type that got no clip in initLoadSoundData.
        soundPlayer.Play(m_soundClipDict[sType], isLoop);
    }

    public void StopSound(SoundType type)
    {
        if (type == SoundType.kInvalid)
            return;

        // Players are matched by the clip they hold, so every pooled player with that clip is
        // stopped, including idle ones that still keep it.
        var searchList = m_soundPlayerPool.m_objectPoolList.FindAll(x => x.GetCurrentClip() == m_soundClipDict[type]);

        foreach (var soundPlayer in searchList)
        {
            soundPlayer.Stop();
            // Stopping any music type, kBgmRiver included, clears the current track.
            if (type <= SoundType.kBgmRiver)
                m_currentBgmType = SoundType.kInvalid;

        }
    }

    public void SetBgmActive(bool isActive)
    {
        OptionManager.Instance.BGMEnable = isActive;

        if (!isActive)
        {
            this.StopSound(SoundType.kBgmMain);
            this.StopSound(SoundType.kBgmRiver);
        }
        else
        {
            // The main track is skipped if it is already current; both tracks are started looping.
            this.PlaySound(SoundType.kBgmMain, true);
            this.PlaySound(SoundType.kBgmRiver, true);
        }

    }

    public void SetFxActive(bool isActive)
    {
        OptionManager.Instance.FxEnable = isActive;
    }

    public bool IsDuplicatable(SoundType soundType)
    {
        // Effects may overlap each other, while music types return false.
        return soundType > SoundType.kBgmRiver;
    }
}
