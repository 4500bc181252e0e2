using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh save folder and an empty engine, then steps frames unpaced.</summary>
public abstract class Play : IDisposable
{
    readonly string m_dataPath;

    protected Play()
    {
        m_dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_dataPath);
        PlayerLoop.Reset();
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        try { Directory.Delete(m_dataPath, true); } catch (IOException) { }
    }

    protected static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += GameHost.kFrameTime) GameHost.Frame();
    }

    /// <summary>Runs frames until the condition holds; fails after the limit.</summary>
    protected static void Until(Func<bool> condition, float limitSeconds = 10)
    {
        for (float t = 0; !condition(); t += GameHost.kFrameTime)
        {
            Assert.True(t < limitSeconds, "timed out waiting");
            GameHost.Frame();
        }
    }

    /// <summary>A root object by name, without the lookup creating it.</summary>
    protected static GameObject Root(string name)
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(g => g.name == name);
    }
}
