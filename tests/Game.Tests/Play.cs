using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh save folder and an empty engine, then steps frames unpaced.</summary>
public abstract class Play : IDisposable
{
    readonly string m_dataPath;

    protected Play()
    {
        // Each test gets its own folder: "N" gives 32 hex digits with no dashes. The variable is
        // process-wide, which is why parallel runs are disabled.
        m_dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_dataPath);
        PlayerLoop.Reset();
        // A fixed seed, so spawns and punch choices repeat from run to run.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        // A folder still held open stays behind in the temp directory rather than failing the
        // test.
        try { Directory.Delete(m_dataPath, true); } catch (IOException) { }
    }

    protected static void Frames(float seconds)
    {
        // Runs seconds / kFrameTime frames, rounded up. Zero or negative seconds run none.
        for (float t = 0; t < seconds; t += GameHost.kFrameTime) GameHost.Frame();
    }

    /// <summary>Runs frames until the condition holds; fails after the limit in game time and on the wall clock
    /// (some of the game's waits read the wall clock).</summary>
    protected static void Until(Func<bool> condition, float limitSeconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // The condition is checked before each frame, so one that already holds returns without
        // stepping.
        for (float t = 0; !condition(); t += GameHost.kFrameTime)
        {
            // Fails only when both game time and wall-clock time are past the limit, because of
            // the ||.
            Assert.True(t < limitSeconds || clock.Elapsed.TotalSeconds < limitSeconds, "timed out waiting");
            GameHost.Frame();
        }
    }

    /// <summary>The start as the host does it: logo, a tap on the intro, loading, until the menu is open.</summary>
    protected static UIManager StartToMenu()
    {
        GameHost.Start();
        // 2.2 seconds of logo, then a tap on the intro.
        Frames(2.2f);
        GameHost.Tap(320, 568);
        Until(() => UIManager.Instance != null && UIManager.Instance.uiMenu != null && UIManager.Instance.uiMenu.gameObject.activeSelf);
        return UIManager.Instance;
    }

    /// <summary>From a fresh start through the ready and boost screens into play.</summary>
    protected static GameWorld StartRun()
    {
        StartToMenu();
        return PlayFromMenu();
    }

    /// <summary>From the menu (the apology taken) through the ready and boost screens into play, the tutorials done.</summary>
    protected static GameWorld PlayFromMenu()
    {
        UIManager ui = UIManager.Instance;
        ui.UiSorryMessage.OnClickOk();
        // Waits until TouchDisabled is inactive before the menu is pressed.
        Until(() => !GameObject.Find("PopUp UI").transform.FindChild("TouchDisabled").gameObject.activeSelf);
        // Both tutorials are marked cleared and saved, so the run starts without them.
        UserManager.Instance.ClearedTutorialPhase.Add(TutorialState.kSlice);
        UserManager.Instance.ClearedTutorialPhase.Add(TutorialState.kBoss);
        UserManager.Instance.SaveClearedTutorialPhase();
        ui.uiMenu.OnClickStart();
        Until(() => ui.UiReady.gameObject.activeSelf);
        ui.UiReady.OnClickStart();
        ui.UiBoost.OnClickStart();
        GameWorld world = GameManager.Instance.gameWorld;
        Until(() => world.IsGaming);
        return world;
    }

    /// <summary>A fish of that kind held still at the screen centre, cut by a swipe through its middle (or off it by
    /// offset pixels), top to bottom.</summary>
    protected static EnemyBase SliceFish(SpawnType type, float offset = 0)
    {
        EnemyBase fish = GameManager.Instance.gameWorld.Spawn(type)[0];
        // Position, velocity and gravity are zeroed, so the fish stays at the centre that the
        // swipe crosses.
        fish.transform.position = Vector3.zero;
        fish.GetRigidbody.velocity = Vector2.zero;
        fish.GetRigidbody.gravityScale = 0;
        // From y 800 down to 336 at x 320 plus offset; a large offset misses the fish.
        GameHost.Swipe(320 + offset, 800, 320 + offset, 336);
        return fish;
    }

    /// <summary>The pooled player playing that sound, or null.</summary>
    protected static SoundPlayer Playing(SoundType type)
    {
        SoundBox box = GameObject.Find("SoundBox").GetComponent<SoundBox>();
        // The clip is matched through BmgClip indexed by the SoundType value, so that array's
        // order has to follow the enum.
        return box.GetComponentsInChildren<SoundPlayer>().FirstOrDefault(p => p.IsPlaying() && p.GetCurrentClip() == box.BmgClip[(int)type]);
    }

    /// <summary>A root object by name, without the lookup creating it.</summary>
    protected static GameObject Root(string name)
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(g => g.name == name);
    }

    protected static string TextAt(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }
}
