/// <summary>
/// 튜토리얼 단계. UserProperty.ClearedTutorialPhase 에 저장되므로 값을 바꾸지 않는다
/// </summary>
public enum TutorialState
{
    kInvalid,
    kSlice,
    kBoss,
    KSliceInGamePlay,
}

public enum TutorialBossState
{
    kInvalid,
    kTryOneHandAttackAvoide,
    kTryTwoHandsAttackAvoide,
    kTryAttack,
    kSuccessAttack,
}

public interface ITutorial
{
    void Initialize();
    void ReStart();
    void Update(float dt);
}
