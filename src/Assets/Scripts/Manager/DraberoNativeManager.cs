/*
 * Caches the device's network and SIM country codes reported by the native plugin. Initialize
 * starts the plugin and attaches a handler to each result event before issuing both queries, so
 * replies land in the two fields. Until a reply arrives, both codes read as empty strings, and a
 * null reply also resets a code to empty.
 */
using PelbeLor.Library.Unity;
using PelbeLor.Native;
using UnityEngine;

public class DraberoNativeManager : TMonoSingleton<DraberoNativeManager>
{
    string m_networkCountryCode = string.Empty;
    string m_simCountryCode = string.Empty;

    public string NetworkCountryCode
    {
        get
        {
            return this.m_networkCountryCode;
        }
    }

    public string SimCountryCode
    {
        get
        {
            return this.m_simCountryCode;
        }
    }

    public override void Initialize()
    {
        DraberoNative.Init();
        this.getBetweenContury();
    }

    private void getBetweenContury()
    {
        // A null reply clears the code to empty, so NetworkCountryCode never returns null.
        DraberoNative.Instance.OnNetworkContryIsoEvent += (NetworkIso) =>
        {
            if (NetworkIso != null)
            {
                m_networkCountryCode = NetworkIso;
                Debug.Log("getBetweenContury : " + NetworkIso);
            }
            else
            {
                this.m_networkCountryCode = string.Empty;
            }
        };


        DraberoNative.Instance.OnSimCountryIsoEvent += (SimIso) =>
        {
            if (SimIso != null)
            {
                this.m_simCountryCode = SimIso;
            }
            else
            {
                Debug.Log("OnSimCountryIsoEvent : " + SimIso);
                this.m_simCountryCode = string.Empty;
            }
        };
        // The requests come after the subscriptions, so a reply raised during either call still
        // reaches its handler.
        DraberoNative.Instance.GetSimCountryIso();
        DraberoNative.Instance.GetNetworkContryIso();
    }
}
