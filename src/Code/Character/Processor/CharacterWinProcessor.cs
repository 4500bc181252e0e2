/*
 * Plays the win sequence after a boss is beaten. Begin shows the shine effect and adds bonus score
 * and bonus time. It also pops the catch effect with score and gold, increments the boss count,
 * and plays the win result with stars. Update counts down 1.5 seconds, then clears the boss, moves
 * the game world's character to idle, and starts the result's disappear animation. End hides the
 * shine, closes the boss state UI, resets and reopens the boss bar, and hides the result effect
 * and stars.
 */
using UnityEngine;

using PelbeLor.Library.Unity;
public class CharacterWinProcessor : PelbeLor.Library.IStateProcessor
{
	private const string m_kWinAnimationString = "win";
	/// <summary>
	/// A countdown in seconds, set to 1.5 in Begin and reduced by each Update.
	/// </summary>
	private float m_hitTime;
	private Character m_parent;
	private Animator m_animator;
	
	public CharacterWinProcessor (Character parent)
	{
		this.m_parent = parent;
		this.m_animator = this.m_parent.transform.FindChild ("Character").GetComponent<Animator> ();
	}
	
	public void Begin ()
	{
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxPlayerWin, false);
		this.m_hitTime = 1.5f;
		this.m_animator.Play (m_kWinAnimationString);
		
		this.m_parent.GetCharacterEffect.AttackClose ();
        this.m_parent.GetCharacterEffect.CharacterEffectSetActive(CharacterEffectState.kShine, true);

		float score = TMonoSingleton<GameManager>.Instance.gameWorld.GetBossClearBonusScore ();
		// The bonus is a multiple of the base score; base 1000 with BossClearBonus 0.2 gives 1200,
		// which is truncated to int when added.
		score = score + score * TMonoSingleton<GameStatManager>.Instance.BossClearBonus;

		int gold = TMonoSingleton<GameManager>.Instance.gameWorld.GetClearBossGold ();
		float time = TMonoSingleton<GameManager>.Instance.gameWorld.GetBossClearBonusTime ();
		TMonoSingleton<GameManager>.Instance.gameWorld.AddTime (time);
		TMonoSingleton<GameManager>.Instance.gameWorld.AddScore ((int)score);
        TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.PopBossCatch((int)score, gold);

        TMonoSingleton<GameManager>.Instance.gameWorld.IncreateBossCount();

        TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kResult, true, "_appear");
		TMonoSingleton<UIManager>.Instance.uiEffect.SetResult (m_kWinAnimationString);
		TMonoSingleton<UIManager>.Instance.uiEffect.PlayResultStar (TMonoSingleton<GameManager>.Instance.gameWorld.CurrentbossStarValue);

		if (TMonoSingleton<GameManager>.Instance.IsCurrentUserBoss)
		{
			TMonoSingleton<UIManager>.Instance.uiGame.PlayUsrePictureAni ();
		}

		TMonoSingleton<GameManager>.Instance.BgController.FastForward (0.3f, 1.2f);
	}
	
	public void Update (float dt)
	{
		this.m_hitTime -= dt;
		if (this.m_hitTime <= 0.0f) {
			TMonoSingleton<GameManager>.Instance.ClearBoss ();
			// The state change goes through gameWorld.character rather than m_parent.
			TMonoSingleton<GameManager>.Instance.gameWorld.character.StateController.ChangeState (CharacterState.kIdle, false);

            TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kResult, true, "_disappear");
		}
	}
	
	public void End ()
	{
        m_parent.GetCharacterEffect.CharacterEffectSetActive(CharacterEffectState.kShine, false);
        TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossState.Close();
        TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossBar.SetBossBar(0f);
        TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossBar.Open();
        TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(EffectState.kResult, false, string.Empty);
        TMonoSingleton<UIManager>.Instance.uiEffect.StopResultStar();
	}

	public bool IsInterruptable ()
	{
		return true;
	}
}
