/*
 * Enemy of the time type: when cut it plays a perfect or normal death, adds score, bumps fish,
 * combo and eel counters and extends play time from the game data. Initialize clears its cut state
 * so the spawner's pool can hand it out again.
 */
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class Unagi : EnemyBase, IEffect
{
    void Awake()
    {
        InitBasicInfo();

        // Set once in Awake, so it carries across pooled reuse; Initialize leaves it alone.
        SetDestinationAngle = 120;
    }

    public override void Initialize ()
    {
        base.Initialize();

        // DoEffect sets this flag and turns the particles on, so each reuse through the pool
        // clears both again.
        m_doEffect = false;

        PaticleSetActive(false);

        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishTossSpecial, false);
    }
    
    public void DoEffect(Collider2D collider)
    {
        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishCutSpecial, false);

        var gameWorld = TMonoSingleton<GameManager>.Instance.gameWorld;

        gameWorld.GetEffectCreateBox.SetEffectPosition(transform.position);

        System.String aniName = string.Empty;
        int score = 0;

        // One branch picks the animation, the effect and the score together, so they always match.
        if (isPerfect())
        {
            aniName = "Die_Perfect";
            gameWorld.GetEffectCreateBox.PopEffectPerfect();
            score = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).SalmonPerfectScore;
        }
        else
        {
            aniName = "Die";
            gameWorld.GetEffectCreateBox.PopSmashEffectNomal();
            score = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).SalmonNomalScore;
        }

        // Zeroing velocity here and setting gravityScale to 1 below makes the cut fish drop from
        // the point where it was hit.
        GetRigidbody.velocity = new Vector2(0, 0);

        GetAnimator.Play(aniName);

        PaticleSetActive(true);

        gameWorld.AddScore(score);

        gameWorld.IncreaseFishCount();
        gameWorld.GetInputSystem.IncreaseComboCount();
        gameWorld.GetInputSystem.IncreaseContinuosComboCnt();

        var timeAdd = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).UnagiAddPlayTime;

        // Indexing these dictionaries throws if the eel key is absent from either one.
        gameWorld.SpecialFishCountDict[AchievementType.kFishCutEelFish]++;
        gameWorld.MissionCountDict[MissionType.kFishCutEelFish]++;
        gameWorld.AddTime(timeAdd);

        m_doEffect = true;
        GetRigidbody.gravityScale = 1f;
        IsSlashed = true;
    }
    
    /// <summary>
    /// Matches the key of the Unagi pool in Spawner and one of SpawnHelper's four special types.
    /// </summary>
    public override SpawnType GetSpawnType()
    {
        return SpawnType.kTime;
    }
}
