/*
 * Runs the game-over sequence in two phases. Begin plays the game-over sound and stops the
 * bomb-burning sound and current music. It also clears buffs, combo fever and claw combo, disables
 * input, closes the game UI, and shows the game-over effect. Update waits until that effect is no
 * longer active, then hides UI effects and the popup. If the player has not continued, it stops
 * play, opens the continue popup and returns to idle. Otherwise, the following Update returns to
 * idle and calls FinishGame.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
public class CharacterLoseProcessor : PelbeLor.Library.IStateProcessor
{	
	/// <summary>
	/// False while the game-over effect is still showing; set once its aftermath has been handled.
	/// </summary>
	private bool		m_isGameOver;
	private Character	m_parent;
	private EffectState m_currentEffectState;
	
	public CharacterLoseProcessor( Character parent )
	{
		m_parent = parent;	
	}

	public void Begin()
	{
		TMonoSingleton<SoundManager>.Instance.PlaySound( SoundType.kFxGameover, false );
		TMonoSingleton<SoundManager>.Instance.StopSound (SoundType.kFxBombBurning);
		TMonoSingleton<SoundManager>.Instance.StopSound (TMonoSingleton<SoundManager>.Instance.CurrentBgmType);
		TMonoSingleton<GameManager>.Instance.BgController.RemuseBackGroundAni ();
		TMonoSingleton<BuffManager>.Instance.RemoveBuffAll ();
		TMonoSingleton<GameManager>.Instance.gameWorld.DisableComboFeverTime ();
		TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.ResetCalwCombo ();
		TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.gameObject.SetActive (false);
		TMonoSingleton<UIManager>.Instance.PopUpOpen ();
		m_parent.DisabledAllEffect();
        m_currentEffectState = EffectState.kGameOver;
        TMonoSingleton<UIManager>.Instance.uiEffect.EffectSetActive(m_currentEffectState, true, string.Empty);

        TMonoSingleton<UIManager>.Instance.uiGame.Close ();
        m_isGameOver = false;
	}
	
	public void Update(float dt)
	{
        if (!m_isGameOver)
        {
            if (!TMonoSingleton<UIManager>.Instance.uiEffect.IsEffectActive(m_currentEffectState))
            {
                // Freeze mode is requested only when the character died to the boss.
                var isFreezeMode = m_parent.GetDeadType == DeadType.kBoss;
                TMonoSingleton<UIManager>.Instance.uiEffect.DisableAll(isFreezeMode);
                TMonoSingleton<UIManager>.Instance.PopUpClose();

                // When the player has already continued, no state change happens on this frame, so
                // the else branch runs on the next Update.
                if (!TMonoSingleton<GameManager>.Instance.Continued)
                {
                    TMonoSingleton<GameManager>.Instance.gameWorld.IsGaming = false;
                    TMonoSingleton<UIManager>.Instance.uiPopUpContinue.Open();
                    m_parent.StateController.ChangeState(CharacterState.kIdle, false);
                }
                m_isGameOver = true;
            }
        }
        else
        {
            m_parent.StateController.ChangeState(CharacterState.kIdle, false);

            TMonoSingleton<GameManager>.Instance.FinishGame();
        }
	}
	
	public void End()
	{
	}

	public bool IsInterruptable ()
	{
		return true;
	}
}
