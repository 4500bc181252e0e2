// Stand-in for CodeStage Anti-Cheat's ObscuredPrefs: strings are stored through UnityEngine.PlayerPrefs
// under the same key, obscured: their UTF-8 bytes XOR-ed with a fixed key, then base64.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static readonly byte[] s_key = Encoding.UTF8.GetBytes("ObscuredPrefsStandIn");

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, Obscure(value ?? string.Empty));
        }

        /// <summary>The stored string, or "" when there is none or it was not stored obscured.</summary>
        public static string GetString(string key)
        {
            if (!PlayerPrefs.HasKey(key))
                return string.Empty;
            string stored = PlayerPrefs.GetString(key);
            try
            {
                return Reveal(stored);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }

        static string Obscure(string value)
        {
            return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value)));
        }

        static string Reveal(string stored)
        {
            return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored)));
        }

        static byte[] Xor(byte[] bytes)
        {
            byte[] result = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; ++i)
                result[i] = (byte)(bytes[i] ^ s_key[i % s_key.Length]);
            return result;
        }
    }
}
