/*
 * Coroutine helpers that wait on the wall clock from DateTime.UtcNow, checking once per frame, so
 * waits last real seconds whatever Time.timeScale is, then run a callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class STSUtility : MonoBehaviour
{
    public static IEnumerator SleepEndEvent(Action EndFunc, float limitTime)
    {
        long startTime = DateTime.UtcNow.Ticks;
        float updateTime = 0.0f;

        while (updateTime < limitTime)
        {
            // A tick is 100 ns, so ×0.0000001 gives seconds; for example 15,000,000 ticks gives
            // 1.5.
            updateTime = (DateTime.UtcNow.Ticks - startTime) * 0.0000001f;
            yield return null;
        }

        EndFunc();
    }

    public static IEnumerator WaitSetInitValues(Func<bool> boolFucn, Action EndFunc, float limitTime)
    {
        long startTime = DateTime.UtcNow.Ticks;
        float updateTime = 0.0f;

        // The loop ends only when the time has passed and the condition is true, so limitTime is a
        // minimum wait, not a timeout.
        while (updateTime < limitTime || !boolFucn())
        {
            updateTime = (DateTime.UtcNow.Ticks - startTime) * 0.0000001f;
            yield return null;
        }

        EndFunc();
    }

    public static IEnumerator PlayAndWaitForAnimation(Animator animator, string playKey, Action endEvent = null)
    {
        yield return new WaitForEndOfFrame();
        // After the frame ends, this waits until layer 0 is in the playKey state, then waits that
        // state's length in real seconds.
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName(playKey))
        {
            yield return null;
        }

        var currentState = animator.GetCurrentAnimatorStateInfo(0);
        float updateTime = 0.0f;
        long startTime = DateTime.UtcNow.Ticks;
        while (updateTime <= currentState.length)
        {
            updateTime = (DateTime.UtcNow.Ticks - startTime) * 0.0000001f;
            yield return null;
        }

        if (endEvent != null)
        {
            endEvent();
        }
    }
}
