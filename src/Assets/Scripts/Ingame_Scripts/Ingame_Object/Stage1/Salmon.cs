/*
 * Runs an ordinary salmon enemy, identified by a numeric Id, from toss to cut. Awake caches base
 * info once, and Initialize resets each reuse: it clears the effect flag, hides particles and
 * plays the idle clip for that Id. DoEffect stops the fish, plays a perfect or normal death clip,
 * adds the matching score and raises combo, fish and mission counters, then lets gravity take it.
 */
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;

public class Salmon : EnemyBase, IEffect
{
	//연어 렉퍼런스 구조 스트링.
	private const string m_animatorString = "Salmon_Idle0";

	public int Id;

	public Salmon() { }	

	void Awake()
	{
		InitBasicInfo();
		SetDestinationAngle = 120f;
	}

	public override void Initialize()
	{
		base.Initialize();
		m_doEffect = false;
		PaticleSetActive(false);
		// The Id is appended to the clip name, so Id 2 plays "Salmon_Idle02".
		GetAnimator.Play(m_animatorString + Id);
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishToss);
	}

	public void DoEffect(Collider2D collider)
	{
		TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.SetEffectPosition(transform.position);
		int score = 0; //점수
		string effectName = string.Empty;

		//완벽하게 잘랐을 경우.
		if (isPerfect())
		{
			//완벽하게 잘랐을 경우 엣지에 생기는 이펙트
			effectName = "Die_Perfect";
			// Only the perfect branch also raises the kPerfect mission and the kConsecutivePerfect
			// achievement counters.
			TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishCutPerfect);
			TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.PopEffectPerfect();
			score = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).SalmonPerfectScore;

			//이건 전체 미션
			TMonoSingleton<GameManager>.Instance.gameWorld.MissionCountDict[MissionType.kPerfect]++;
			//연속퍼펙트 수 업적에 반영
			TMonoSingleton<GameManager>.Instance.gameWorld.SpecialFishCountDict[AchievementType.kConsecutivePerfect]++;
		}
		//보통 잘랐을 경우
		else
		{
			effectName = "Die";
			TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.PopSmashEffectNomal();
			TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishCut);
			score = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).SalmonNomalScore;

		}

		//점수 설정
		GetRigidbody.velocity = new Vector2(0, 0);
		GetAnimator.Play(effectName);
		PaticleSetActive(true);
		TMonoSingleton<GameManager>.Instance.gameWorld.AddScore(score);
		//물고기 수를 늘려줘 스코어에 반영한다.
		TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.IncreaseContinuosComboCnt();
		TMonoSingleton<GameManager>.Instance.gameWorld.IncreaseFishCount();
		//물고기 미션에 반영
		string name = gameObject.name.Replace("(Clone)", string.Empty);
		// Instantiated copies end in "(Clone)", so stripping it leaves the prefab name, which
		// Enum.Parse must match to a MissionType member or it throws.
		MissionType missionType = (MissionType)System.Enum.Parse(typeof(MissionType), name);
		TMonoSingleton<GameManager>.Instance.gameWorld.MissionCountDict[missionType]++;
		//전체 물고기 미션에 반영
		TMonoSingleton<GameManager>.Instance.gameWorld.MissionCountDict[MissionType.kTotalFish]++;
		//화면에 보이는 콤보수를 늘린다.
		TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.IncreaseComboCount();
		m_doEffect = true;

		//logic
		GetRigidbody.gravityScale = 1;
		//베어졌는지 true.
		IsSlashed = true;
	}

	public override SpawnType GetSpawnType()
	{
		// Any Id outside 0 to 4 yields kInvalid, even though the same Id still picks an idle clip
		// in Initialize.
		switch(Id)
		{
			case 0: return SpawnType.kRed;
			case 1: return SpawnType.kPurple;
			case 2: return SpawnType.kBlue;
			case 3: return SpawnType.kYellow;
			case 4: return SpawnType.kGreen;
			default: return SpawnType.kInvalid;
		}
	}
} // end of Salmon Class
