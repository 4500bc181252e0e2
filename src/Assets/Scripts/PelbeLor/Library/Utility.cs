/*
 * Small static helpers: Unix-second timestamps measured from the UTC epoch, base64 conversion, a
 * uniform random pick from a list, and JSON byte serialization that gives null instead of throwing
 * on bad input.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

public delegate void VoidCallback();

public static class Utility
{
    static readonly DateTime m_kEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// UTC 초 단위
    /// </summary>
    public static int ConvertToUnixTimestamp(DateTime date)
    {
        // DateTime subtraction ignores Kind, so pass a UTC time. For example, 1970-01-01 00:01:30
        // UTC gives 90, and fractions of a second are cut off.
        return (int)(date - m_kEpoch).TotalSeconds;
    }

    public static DateTime ConvertFromUnixTimestamp(int timestamp)
    {
        return m_kEpoch.AddSeconds(timestamp);
    }

    public static string BytesToBase64String(byte[] bytes)
    {
        return Convert.ToBase64String(bytes);
    }

    public static byte[] Base64StringToBytes(string str)
    {
        return Convert.FromBase64String(str);
    }
}

public static class RandomUtil<T>
{
    /// <summary>
    /// 목록 중 하나를 무작위로 고른다
    /// </summary>
    public static T GenerateProbResult(List<T> list)
    {
        // Unity's integer Range excludes the maximum, so the index runs from 0 to Count-1. The
        // list must not be empty, or index 0 is out of range.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}

public static class BinaryUtil<T> where T : class
{
    /// <summary>
    /// IncludeFields makes public fields round-trip as well as properties.
    /// </summary>
    static readonly JsonSerializerOptions m_kOptions = new JsonSerializerOptions { IncludeFields = true };

    public static byte[] Serialize(T obj)
    {
        return JsonSerializer.SerializeToUtf8Bytes(obj, m_kOptions);
    }

    /// <summary>
    /// 잘못된 데이터면 null
    /// </summary>
    public static T Deserialize(byte[] bytes)
    {
        try
        {
            return JsonSerializer.Deserialize<T>(bytes, m_kOptions);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
