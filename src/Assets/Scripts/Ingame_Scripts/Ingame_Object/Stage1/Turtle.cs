/*
 * Slow-type special enemy. When slashed, it scores, counts toward fish, combo, achievement and
 * mission totals, and starts a slow whose length is TurtleSlowTime from game data 1 plus the stat
 * SlowTime.
 */
using PelbeLor.Library.Unity;
using UnityEngine;

public class Turtle : EnemyBase, IEffect
{
	public Turtle() { }

	void Awake()
	{
		InitBasicInfo();
		// The enemy's destination angle, in degrees, is set once when the object is created.
		SetDestinationAngle = 180f;
	}

	public override void Initialize()
	{
		base.Initialize();
		m_doEffect = false;
		PaticleSetActive(false);
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishTossSpecial);
	}

	public void DoEffect(Collider2D collider)
	{
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishCutSpecial);
		TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.SetEffectPosition(transform.position);
		int score = 0;
		string effectName = string.Empty;

		//완벽하게 잘랐을 경우.
		if (isPerfect())
		{
			effectName = "Die_Perfect";
			//완벽하게 잘랐을 경우 엣지에 생기는 이펙트.
			TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.PopEffectPerfect();
            // Scores come from the salmon fields of game data 1; the turtle has no score fields of
            // its own here.
            score = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).SalmonPerfectScore;
		}
		//보통 잘랐을 경우
		else
		{
			effectName = "Die";
			
			TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.PopSmashEffectNomal();
            score = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).SalmonNomalScore;
		}

		GetRigidbody.velocity = new Vector2(0, 0);
		GetAnimator.Play(effectName);
		PaticleSetActive(true);
		//점수 설정
		TMonoSingleton<GameManager>.Instance.gameWorld.AddScore(score);
		//물고기 수를 늘려줘 스코어에 반영한다.
		TMonoSingleton<GameManager>.Instance.gameWorld.IncreaseFishCount();
		//화면에 보이는 콤보수를 늘린다.
		TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.IncreaseComboCount();
		TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.IncreaseContinuosComboCnt();
		//스페셜 물고기 업적에 반영
		TMonoSingleton<GameManager>.Instance.gameWorld.SpecialFishCountDict[AchievementType.kTurtle]++;
		//스페셜 물고기 미션에 반영
		TMonoSingleton<GameManager>.Instance.gameWorld.MissionCountDict[MissionType.kTurtle]++;

		//게임디파일에서 데이터 획득
		float decreaseSpeedTimer = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).TurtleSlowTime + TMonoSingleton<GameStatManager>.Instance.SlowTime;
		//플레이어 컨트롤러 슬로우 
		TMonoSingleton<GameManager>.Instance.gameWorld.GetFishEffectTimer.SetFishEffect(EffectState.kSlow, decreaseSpeedTimer);
		// The same length drives the UI countdown and BuffSlow; for example 3 + 1 gives 4 seconds
		// for both. endSlow later calls SetSlow(false).
		TMonoSingleton<GameManager>.Instance.gameWorld.SetSlow(true);
		TMonoSingleton<BuffManager>.Instance.AddBuff(new BuffSlow(decreaseSpeedTimer));
		// Set only after the score and slow setup are done, so the flag marks an effect that has
		// already been applied.
		m_doEffect = true;

		//logic
		GetRigidbody.gravityScale = 1;
		//베어졌는지 true.
		IsSlashed = true;
	}	

	public override SpawnType GetSpawnType()
	{
		// kSlow is the spawn type this enemy reports to the spawn system.
		return SpawnType.kSlow;
	}


} // end of Turtle class
