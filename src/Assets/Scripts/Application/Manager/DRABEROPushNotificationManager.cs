/*
 * Schedules and cancels local notifications for a persistent singleton and sets up OneSignal
 * remote push handling. A counter stored in PlayerPrefs gives each local notification its id. It
 * starts at 1 and rises by one per send, so reset can cancel every id handed out since. The
 * SetQuit methods do not schedule anything at once. They attach handlers to SystemManager's quit
 * callback, so the notifications are sent as the application quits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelbeLor.Library
{
    public class DRABEROPushNotificationManager : PelbeLor.Library.Unity.TMonoSingleton<DRABEROPushNotificationManager>
    {
        /// <summary>
        /// PlayerPrefs key holding the next notification id, so issued ids are still known after a
        /// restart.
        /// </summary>
        const string m_kPucshCountKey = "pushCount";
        string m_oneSignalId;
        string m_androidPublicKey;
        int m_pushCount;

        public override void Initialize()
        {
            if (PlayerPrefs.HasKey(m_kPucshCountKey))
            {
                m_pushCount = PlayerPrefs.GetInt(m_kPucshCountKey);
            }else
            {
                // With no stored count, numbering starts at 1, matching the first id the reset
                // loop cancels.
                m_pushCount = 1;
                PlayerPrefs.SetInt(m_kPucshCountKey, m_pushCount);
            }
            LocalNotificationReset();
        }

        public void OneSignalInitialize(string oneSignalId,string androidPublicKey)
        {
            m_oneSignalId = oneSignalId;
            m_androidPublicKey = androidPublicKey;
            OneSignal.Init(m_oneSignalId, m_androidPublicKey, HandleNotification);
            // show the alert
            OneSignal.EnableInAppAlertNotification(true);
            OneSignal.EnableSound(true);
        }

        static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
        {
            print(message);

            if (additionalData != null)
            {
                if (additionalData.ContainsKey("discount"))
                {
                    Debug.Log("DISCOUNT!");
                }
                else if (additionalData.ContainsKey("bonusCredits"))
                {
                    Debug.Log("BONUS CREDITS!");
                }
            }
        }

        /// <summary>
        /// Each call adds one more handler to the quit callback, and seconds becomes the
        /// notification delay when it fires.
        /// </summary>
        public void SetQuitLocalPush(string title, string message, long seconds ,int id =0)
        {
            Unity.TMonoSingleton<SystemManager>.Instance.OnApplicationQuitCallback += delegate
            {
                LocalNotificationSet(title, message, seconds);
            };
        }

        public void SetQuitLocalPush(string title, string message, DateTime time, int id = 0)
        {
            Unity.TMonoSingleton<SystemManager>.Instance.OnApplicationQuitCallback += delegate
            {
                // Checked at quit time, so a time that has passed by then sends nothing and would
                // otherwise give a negative delay.
                if(DateTime.UtcNow <= time.ToUniversalTime())
                    LocalNotificationSet(title, message, time);
            };
        }

        public void SetFreeCoinQuitLocalPush(string title, string message)
        {
            Unity.TMonoSingleton<SystemManager>.Instance.OnApplicationQuitCallback += delegate
            {
                LocalFreeCoinNotificationSet(title, message);
            };
        }

        static void TagsReceived(Dictionary<string, object> tags)
        {
            foreach (KeyValuePair<string, object> entry in tags)
                print(entry.Key + ":" + entry.Value);
        }

        public void LocalNotificationSet(string title, string message,long seconds)
        {
            LocalNotification.SendNotification(m_pushCount,seconds,title,message,new Color32(0xff, 0x44, 0x44, 255), true, true, true, "");
            // Incremented and saved after every send, so the next notification gets a new id and
            // reset knows how far to cancel.
            ++m_pushCount;
            PlayerPrefs.SetInt(m_kPucshCountKey, m_pushCount);
            UnityEngine.Debug.Log("LocalNotificationSet m_pushCount :" + m_pushCount);
        }

        public void LocalNotificationSet(string title, string message, DateTime time)
        {
            // Both sides are in UTC, so a local or UTC time gives the same delay. For example,
            // 90.7 seconds away becomes 90 after the long cast.
            TimeSpan timeDistance = time.ToUniversalTime() - DateTime.UtcNow;

            LocalNotification.SendNotification(m_pushCount, (long)timeDistance.TotalSeconds, title, message, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "");
            ++m_pushCount;
            PlayerPrefs.SetInt(m_kPucshCountKey, m_pushCount);
            UnityEngine.Debug.Log("LocalNotificationSet m_pushCount :" + m_pushCount);
        }

        public void LocalFreeCoinNotificationSet(string title, string message)
        {
            DateTime nextFreeCoinTime = Utility.ConvertFromUnixTimestamp(UserManager.Instance.DailyFreeCoinTime).AddDays(1.0);

            // The next free coin is one day after the stored Unix timestamp. If that has passed,
            // nothing is scheduled and the counter stays the same.
            if (DateTime.UtcNow > nextFreeCoinTime)
            {
                return;
            }

			TimeSpan timeDistance = nextFreeCoinTime - DateTime.UtcNow;

			LocalNotification.SendNotification(m_pushCount, (long)timeDistance.TotalSeconds, title, message, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "");
			++m_pushCount;
			PlayerPrefs.SetInt(m_kPucshCountKey, m_pushCount);
			UnityEngine.Debug.Log("LocalNotificationSet m_pushCount :" + m_pushCount);
        }

        public void LocalNotificationReset()
        {
            UnityEngine.Debug.Log("LocalNotificationReset m_pushCount :" + m_pushCount);
            // Ids run from 1 to count minus one. For example, a count of 4 cancels ids 1, 2 and 3,
            // and then the count goes back to 1.
            for(int i =1;i<m_pushCount;++i)
            {
                LocalNotification.CancelNotification(i);
            }
            m_pushCount = 1;
            PlayerPrefs.SetInt(m_kPucshCountKey, m_pushCount);
        }
    }
}
