/*
 * Holds the music and effect clips, plus the prefab cloned for each pooled sound player, and is
 * kept across scene loads.
 */
using UnityEngine;

public class SoundBox : MonoBehaviour
{
    public const int kCilpMax = 30;

    public AudioClip[] BmgClip;
    public AudioClip[] FxClip;
    public GameObject SoundAudioSource;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
