using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;

public class GoldSalmon : EnemyBase, IEffect
{
    //피버 타임에서 3마리의 물고기를 상대로 +1 되면서 바뀜.
    //Y좌표 방향에 따른 배열 인덱스를 설정한다.
    private float m_feverYState;
	public GoldSalmon() { }

	void Awake()
	{
		InitBasicInfo();
		SetDestinationAngle = 120f;
		m_feverYState = -1F;
	}

	public override void Initialize()
	{
		base.Initialize();
		m_doEffect = false;
		PaticleSetActive(false);
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishTossSpecial);
		//피버 바운스 상태 초기화.
		m_feverYState = -1F;
    }

	public void DoEffect(Collider2D collider)
	{
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishCutSpecial);
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFever);
		TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.SetEffectPosition(transform.position);
		int score = 0;
		string effectName = string.Empty;

		//완벽하게 잘랐을 경우.
		if (isPerfect())
		{
			effectName = "Die_Perfect";
			//완벽하게 잘랐을 경우 엣지에 생기는 이펙트.
			TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.PopEffectPerfect();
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
		//연속 콤보 수를 늘린다.
		TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.IncreaseContinuosComboCnt();
        //물고기 수를 늘려줘 스코어에 반영한다.
        TMonoSingleton<GameManager>.Instance.gameWorld.IncreaseFishCount();
        //화면에 보이는 콤보수를 늘린다.
        TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.IncreaseComboCount();
		//스페셜 물고기 업적에 반영
		TMonoSingleton<GameManager>.Instance.gameWorld.SpecialFishCountDict[AchievementType.kGoldSalmon]++;
		//스페셜 물고기 미션에 반영
		TMonoSingleton<GameManager>.Instance.gameWorld.MissionCountDict[MissionType.kGoldSalmon]++;
		//여기서부터 피버타임 설정--
		//Fish effect 시간 + 강화를 통해 증가한 피버 타임
		float feverDurationTime = TMonoSingleton<DataManager>.Instance.gameDataStorage.GetGameData(1).GoldsalmonFeverTime + TMonoSingleton<GameStatManager>.Instance.FeverTime;
		//공식 : 한 웨이브에 물고기 몬스터가 생성되기까지의 시간
		float intervalTime = TMonoSingleton<GameManager>.Instance.GetCurrentLevelData().continousInterval;

		//공식 : FeverTime / WaveTime
		int feverWaveCnt = (int)(feverDurationTime / intervalTime);
		//공식 : [ ( ( 퀘스티티넘버(6 ~ 7) 더하기 퀘스티티맥스넘버(6 ~ 7) ) / 2 ] * 피버강화개수] D: 최소 6마리 2배 = 최대 12.. 
		//물고기 총합
		int feverTotalFishCnt = (int)((TMonoSingleton<GameManager>.Instance.GetCurrentLevelData().quantityMin + TMonoSingleton<GameManager>.Instance.GetCurrentLevelData().quantityMax) / 2 * TMonoSingleton<GameManager>.Instance.GetCurrentLevelData().feverQuantity);
		//한 웨이브에 생성될 피버 물고기 개수
		float fishCntPerInterval = (float)feverTotalFishCnt / (float)feverWaveCnt;
		int intFishCntPerInterval = feverTotalFishCnt / feverWaveCnt;

		//한 웨이브에 생성될 물고기 몬스터 랜덤개수가 fishCntPerInterval 보다 적으면 샐몬을 더 생성해본다.
		if (intFishCntPerInterval != fishCntPerInterval)
		{
			//새로운 생성될 피버 물고기 개수는 float에서 정수간의 샐몬 생성 갯수로.
			intFishCntPerInterval = (int)(fishCntPerInterval + 1F);
			//피버 총합을 필버물고기가 생성되는 갯수로 나누어 웨이브를 구한다.
			feverWaveCnt = feverTotalFishCnt / intFishCntPerInterval;

			//나머지가 0이 아닐때
			if (feverTotalFishCnt % intFishCntPerInterval != 0)
				//한번 웨이브를 더 추가한다.
				++feverWaveCnt;
		}

		//보스 배틀이거나 게임 시작전이면
		//피버는 표시하지 않고 지향
		if (TMonoSingleton<GameManager>.Instance.IsBossBattle() || !TMonoSingleton<GameManager>.Instance.IsGaming)
		{
                //피버 값 초기화.
                feverDurationTime = 0;
				intervalTime = 0;
				feverWaveCnt = 0;
				feverTotalFishCnt = 0;
				fishCntPerInterval = 0;
				intFishCntPerInterval = 0;
        }
		//아니면 피버를 표시한다.
		else
		{
            TMonoSingleton<GameManager>.Instance.gameWorld.GetFishEffectTimer.SetFishEffect(EffectState.kFever, (intervalTime * feverWaveCnt));

            //주어진 시간동안 낚은 물고기 수 만큼 생성한다. 
			TMonoSingleton<BuffManager>.Instance.AddBuff(new BuffFever(intervalTime, feverWaveCnt, () =>
			{
				//화살표 키 타입 리스트를 만들어준다.
				var spawnTypeList = new System.Collections.Generic.List<SpawnType> { SpawnType.kRed, SpawnType.kGreen, SpawnType.kYellow, SpawnType.kPurple, SpawnType.kBlue };
				//피버가 발동될때마다 화살표 키 타입 리스트에 있는 값을 설정하여 
				//GenerateProbResult으로 보낸다.
				var spawnEnemyList = TMonoSingleton<GameManager>.Instance.gameWorld.Spawn(RandomUtil<SpawnType>.GenerateProbResult(spawnTypeList), intFishCntPerInterval);
				
				foreach (var salmon in spawnEnemyList)
				{
					if (m_feverYState == 1)
					{
						Vector3 pos = new Vector3();
						//캐릭터 앨리터의 콜라이더 사이즈로 라인 좌표를 채운다.
						pos.x = Random.Range(-salmon.GetColliderMaxSize, salmon.GetColliderMaxSize);
						//랜덤으로 뿌리기 사운드 플레이.
						TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxFishToss);
						//윗쪽페이스를 기준으로 체크했기 때문에 -1을 곱해줌. (카메라 사이즈 * 피버쪽상태(plus or minus))
						pos.y = CameraSize.y * m_feverYState;
						salmon.transform.position = pos;
						salmon.GetRigidbody.velocity = Vector3.zero;
						//공중에 있다고 설정해줌.
						salmon.IsDrop = true;
						//피버일 때 처리 시간을 늘려줌.
						TMonoSingleton<GameManager>.Instance.gameWorld.EnableComboFeverTime();
						//피버쪽으로 바운스 상태 초기화.
						m_feverYState = -1F;
					}
					else
						m_feverYState = 1F;
				} //end of salmon foreach
			}));//end of buff fever.

		} //end of fever

		m_doEffect = true;

		//logic
		GetRigidbody.gravityScale = 1;
		//베어졌는지 true.
		IsSlashed = true;
	}

	public override SpawnType GetSpawnType()
	{
		return SpawnType.kFever;
	}
} // end of GoldSalmon Class
