// Stand-in for the game's native-plugin bridge (DraberoNative): there is no phone underneath, so the
// SIM and network country codes come from the environment variable GAME_COUNTRY (null when unset), and
// PickImage "picks" the file named by GAME_PICK_IMAGE, raising OnPickImageSuccessEvent with its bytes as
// base64, or OnPickImageFailedEvent with a message when the variable is unset or the file can't be read.
// Every answer is raised at once, during the call.
using System;
using System.IO;

namespace PelbeLor.Native
{
    public class DraberoNative
    {
        const string CountryVariable = "GAME_COUNTRY";
        const string PickImageVariable = "GAME_PICK_IMAGE";

        static DraberoNative s_instance;

        public event Action<string> OnNetworkContryIsoEvent;
        public event Action<string> OnSimCountryIsoEvent;
        public event Action<string> OnPickImageSuccessEvent;
        public event Action<string> OnPickImageFailedEvent;

        /// <summary>The bridge; made on first use, so handlers can be added before Init.</summary>
        public static DraberoNative Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new DraberoNative();
                return s_instance;
            }
        }

        public static void Init()
        {
            if (s_instance == null)
                s_instance = new DraberoNative();
        }

        public void GetSimCountryIso()
        {
            string country = ReadCountry();
            if (OnSimCountryIsoEvent != null)
                OnSimCountryIsoEvent(country);
        }

        public void GetNetworkContryIso()
        {
            string country = ReadCountry();
            if (OnNetworkContryIsoEvent != null)
                OnNetworkContryIsoEvent(country);
        }

        public void PickImage()
        {
            string path = Environment.GetEnvironmentVariable(PickImageVariable);
            if (string.IsNullOrEmpty(path))
            {
                PickFailed("no image was picked (" + PickImageVariable + " is not set)");
                return;
            }
            if (!File.Exists(path))
            {
                PickFailed("the picked image does not exist: " + path);
                return;
            }

            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                PickFailed("the picked image can't be read: " + e.Message);
                return;
            }

            if (OnPickImageSuccessEvent != null)
                OnPickImageSuccessEvent(Convert.ToBase64String(bytes));
        }

        void PickFailed(string message)
        {
            if (OnPickImageFailedEvent != null)
                OnPickImageFailedEvent(message);
        }

        /// <summary>The ISO country code, lower case as a phone reports it, or null when it is not set.</summary>
        static string ReadCountry()
        {
            string country = Environment.GetEnvironmentVariable(CountryVariable);
            if (string.IsNullOrWhiteSpace(country))
                return null;
            return country.Trim().ToLowerInvariant();
        }
    }
}
