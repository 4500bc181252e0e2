/*
 * Runs a callback every frequency seconds by restarting an UpdateTimer from its own finish
 * handler; Stop halts the cycle.
 */
using System;
using UnityEngine;

namespace PelbeLor.Library{
  public class FrequencyTimer {
    public FrequencyTimer ()
    {
      m_frequency = 0;
      m_timer = new UpdateTimer();
    }
    
    ~FrequencyTimer()
    {
      m_timer = null;
    }
    
    public void Start(float frequency, Action callback){
      m_frequency = frequency;
      
      m_timer.Start(m_frequency, onFinish);
      
      m_callback = callback;
    }

    public void Stop(){
      m_timer.Stop();
    }

    void onFinish(){
      // The next interval starts only after the callback returns.
      m_callback();
      m_timer.Start(m_frequency, onFinish);
    }
    
    float m_frequency;
    UpdateTimer m_timer;

    Action m_callback;
  }
}
