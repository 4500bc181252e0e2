/*
 * Drives a blurred, darkened backdrop. Coroutines ramp a blur material's "_Size" value and a
 * background image's alpha up or down over set durations, then run a callback. Initialize must run
 * first: it finds the BlurBack, TouchDisabled and Background children, puts the blur renderer on
 * the Main UI canvas's sorting order, stores the timings and points every callback at the empty
 * NoEvent. Dark-on shows TouchDisabled before fading in, and dark-off hides it only after fading
 * out.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIBlurBack : MonoBehaviour
{
    private Renderer    m_blurRenderer;
    private GameObject  m_touchDisable;
    private Image       m_background;

    private float       m_distortion = 0.0f;
    private float       m_maxDistortion = 0.0f;
    private float       m_blurTime = 0.0f;
    private float       m_darkTime = 0.0f;

    private Action      m_darkOn;
    private Action      m_blurOn;
    private Action      m_darkOff;
    private Action      m_blurOff;
    
    /// <summary>
    /// With the default _darkTime of 0, both dark loops are skipped. Dark-on then only shows
    /// TouchDisabled and runs its callback, leaving the background color as it was.
    /// </summary>
    public void Initialize( float _blurTime = 1.0f, float _maxDistortion = 20, float _darkTime = 0 )
    {
        m_blurRenderer = transform.FindChild( "BlurBack" ).GetComponent<Renderer>();
        m_blurRenderer.sortingOrder = GameObject.Find( "Main UI" ).GetComponent<Canvas>().sortingOrder;

        m_touchDisable = transform.FindChild( "TouchDisabled" ).gameObject;
        m_background = transform.FindChild( "Background" ).GetComponent<Image>();

        m_darkOn = NoEvent;
        m_blurOn = NoEvent;
        m_darkOff = NoEvent;
        m_blurOff = NoEvent;

        m_blurTime = _blurTime;
        m_maxDistortion = _maxDistortion;
        m_darkTime = _darkTime;
    }

    public void NoEvent()
    {

    }

    public void SetDarkOnCallBackFunc( Action _func )
    {
        m_darkOn = _func;
    }

    public void SetDarkOffCallBackFunc( Action _func )
    {
        m_darkOff = _func;
    }

    public void SetBlurOnCallBackFunc( Action _func )
    {
        m_blurOn = _func;
    }

    public void SetBlurOffCallBackFunc( Action _func )
    {
        m_blurOff = _func;
    }
    
    public IEnumerator CoroutineDarkOn()
    {
        float tempTime = 0.0f;
        float tempDiv = 0.0f;
        // Peak alpha of the dark background. Each pass sets alpha to elapsed / m_darkTime times
        // this, so halfway through m_darkTime it is about 0.196.
        float maxAlpa = 0.3922f;
        m_touchDisable.SetActive( true );

        Color color = new Color(1f, 1f, 1f, 0f);
        while ( tempTime < m_darkTime )
        {
            // Elapsed time is summed from Time.deltaTime at each resume, so the ramp follows game
            // time rather than counting the 0.01 s waits.
            tempTime += Time.deltaTime;
            tempDiv = (tempTime / m_darkTime) * maxAlpa;
            color.a = tempDiv;
            m_background.color = color;
            yield return new WaitForSeconds( 0.01f );
        }
        
        if( m_darkOn != null )
        {
            m_darkOn();
        }

        yield return null;
    }

    public IEnumerator CoroutineDarkOff()
    {
        float tempTime = 0.0f;
        float tempDiv = 0.0f;
        float maxAlpa = 0.3922f;
        
        Color color = new Color( 1f, 1f, 1f, maxAlpa );
        while ( tempTime < m_darkTime )
        {
            tempTime += Time.deltaTime;
            tempDiv = (1f - tempTime / m_darkTime) * maxAlpa;
            color.a = tempDiv;
            m_background.color = color;
            yield return new WaitForSeconds( 0.01f );
        }
        m_touchDisable.SetActive( false );

        if( m_darkOff != null )
        {
            m_darkOff();
        }

        yield return null;
    }

    public IEnumerator CoroutineBlurOn()
    {
        float tempTime = 0.0f;
        float tempDiv = 0.0f;

        while ( tempTime < m_blurTime )
        {
            tempTime += Time.deltaTime;
            tempDiv = (tempTime / m_blurTime);
            // Example with the defaults (1 s, 20): after 0.25 s the size is 5, and after 0.5 s it
            // is 10.
            m_blurRenderer.material.SetFloat( "_Size", tempDiv * m_maxDistortion );
            yield return new WaitForSeconds( 0.01f );
        }

        // Lands on the exact maximum, whatever fraction the last pass used.
        m_blurRenderer.material.SetFloat( "_Size", m_maxDistortion );

        // Holds NoEvent unless SetBlurOnCallBackFunc replaced it.
        m_blurOn();

        yield return null;
    }

    public IEnumerator CoroutineBlurOff()
    {
        float tempTime = 0.0f;
        float tempDiv = 0.0f;
        
        while ( tempTime < m_blurTime )
        {
            tempTime += Time.deltaTime;
            tempDiv = (tempTime / m_blurTime);
            m_blurRenderer.material.SetFloat( "_Size", m_maxDistortion - (tempDiv * m_maxDistortion) );
            yield return new WaitForSeconds( 0.01f );
        }

        // Ends at exactly zero size, whatever value the last pass computed.
        m_blurRenderer.material.SetFloat( "_Size", 0 );

        if( m_blurOff != null )
        {
            m_blurOff();
        }

        yield return null;
    }
}
