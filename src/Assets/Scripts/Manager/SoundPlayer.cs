/*
 * Wraps one AudioSource as a pooled player that is reusable only while its source is not playing.
 * The last clip given stays assigned after Stop, which lets SoundManager find players by clip.
 */
using UnityEngine;
using PelbeLor.Library;

public class SoundPlayer : MonoBehaviour, IObjectPool
{
    AudioSource m_audioSource;

    private void Awake()
    {
        m_audioSource = this.GetComponent<AudioSource>();
    }

    public void Play(AudioClip clip, bool isLoop = false)
    {
        m_audioSource.clip = clip;
        m_audioSource.loop = isLoop;
        m_audioSource.Play();
    }

    public void Stop()
    {
        m_audioSource.Stop();
    }

    public void Remsume()
    {
        m_audioSource.Play();
    }

    public bool isReusable()
    {
        return !this.IsPlaying();
    }

    public bool IsPlaying()
    {
        return m_audioSource.isPlaying;
    }

    public void SetPitch(float pitch)
    {
        // An unchanged pitch is not assigned again.
        if (m_audioSource.pitch == pitch)
            return;
        m_audioSource.pitch = pitch;
    }

    public AudioClip GetCurrentClip()
    {
        return m_audioSource.clip;
    }
}
