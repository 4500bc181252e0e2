/*
 * Controls a special catfish that, when cut, scores a perfect or normal hit and starts a
 * double-score effect. The effect runs both as a fish-effect timer and as a BuffDouble buff of the
 * same length. Cutting it also raises the fish count, both combo counters and achievement and
 * mission counters.
 */
using PelbeLor.Library.Unity;
using UnityEngine;

public class CatFish : EnemyBase, IEffect 
{
    public CatFish()
    {
 
    }

    private void Awake()
    { 
        this.InitBasicInfo();

        this.SetDestinationAngle = 120f;
    }

    public override void Initialize()
    {
        base.Initialize();

        // m_doEffect is cleared on every Initialize and set again only when DoEffect runs.
        base.m_doEffect     = false;
        PaticleSetActive(false);

        SoundManager.Instance.PlaySound(SoundType.kFxFishTossSpecial);
    }

    public void DoEffect(Collider2D collider)
    {
        SoundManager.Instance.PlaySound(SoundType.kFxFishCutSpecial);
        GameManager.Instance.gameWorld.GetEffectCreateBox.SetEffectPosition(this.transform.position);
		
		int score;

		string animName = string.Empty;
		// isPerfect picks the animation, the effect and the score: SalmonPerfectScore for a
		// perfect cut, SalmonNomalScore otherwise.
		if( this.isPerfect() )
		{
			animName = "Die_Perfect";
			GameManager.Instance.gameWorld.GetEffectCreateBox.PopEffectPerfect();
			score = DataManager.Instance.gameDataStorage.GetGameData(1).SalmonPerfectScore;
		}
		else
		{
			animName = "Die";
			GameManager.Instance.gameWorld.GetEffectCreateBox.PopSmashEffectNomal();
			score = DataManager.Instance.gameDataStorage.GetGameData(1).SalmonNomalScore;
		}
		GetRigidbody.velocity = new Vector2(0, 0);
		GetAnimator.Play(animName);
		PaticleSetActive(true);

		// The duration is the base CatfishAddDoubleScoreTime plus the DoubleTime stat; for example
		// 10 and 2 give 12. That value goes to both the timer and the buff.
		float addPlayTime = DataManager.Instance.gameDataStorage.GetGameData(1).CatfishAddDoubleScoreTime + GameStatManager.Instance.DoubleTime;
		GameManager.Instance.gameWorld.GetFishEffectTimer.SetFishEffect(EffectState.kDouble, addPlayTime);
		BuffManager.Instance.AddBuff(new BuffDouble(addPlayTime));

		GameManager.Instance.gameWorld.AddScore(score);

		GameManager.Instance.gameWorld.GetInputSystem.IncreaseContinuosComboCnt();
		GameManager.Instance.gameWorld.IncreaseFishCount();
		GameManager.Instance.gameWorld.GetInputSystem.IncreaseComboCount();
		GameManager.Instance.gameWorld.SpecialFishCountDict[AchievementType.BigCat]++;
		GameManager.Instance.gameWorld.MissionCountDict[MissionType.DoubleFeverCut]++;

		base.m_doEffect = true;
		GetRigidbody.gravityScale = 1f;
		this.IsSlashed = true;
    }

    public override SpawnType GetSpawnType()
    {
        return SpawnType.kDouble;
    }
}
