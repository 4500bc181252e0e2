/*
 * Relays Unity's app pause and quit messages and the Escape key to callbacks set by other code,
 * and controls game time and quitting. Only one back-key handler is held; setting a new one
 * replaces the old.
 */
using System;
using UnityEngine;
using PelbeLor.Library.Unity;

namespace PelbeLor
{
    /// <summary>
    /// 앱의 일시정지, 종료, 뒤로 가기 키를 받아 콜백으로 넘긴다
    /// </summary>
    public class SystemManager : TMonoSingleton<SystemManager>
    {
        Action m_onBackPressCallback;

        public Action<bool> OnApplicationPauseCallback;
        public Action OnApplicationQuitCallback;

        public override void Initialize()
        {
        }

        public void SetOnBackPressCallback(Action callback)
        {
            m_onBackPressCallback = callback;
        }

        void Update()
        {
            // 안드로이드 뒤로 가기 키
            if (Input.GetKeyDown(KeyCode.Escape) && m_onBackPressCallback != null)
                m_onBackPressCallback();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (OnApplicationPauseCallback != null)
                OnApplicationPauseCallback(pauseStatus);
        }

        void OnApplicationQuit()
        {
            if (OnApplicationQuitCallback != null)
                OnApplicationQuitCallback();
        }

        public void Pause()
        {
            // A time scale of 0 freezes scaled time, but Update still runs, so the back key keeps
            // working while paused.
            Time.timeScale = 0;
        }

        public void Resume()
        {
            Time.timeScale = 1;
        }

        public void Quit()
        {
            Application.Quit();
        }
    }
}
