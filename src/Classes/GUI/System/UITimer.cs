/*
 * Countdown display for the remaining time. It shows a bar scaled to the fraction of the maximum,
 * a seconds label, a tenths label, and a clock icon that switches to warning sprites and animation
 * below 10. InitTimer sets the maximum, which UpdateRemainedTime divides by, so InitTimer has to
 * run first. EffectTime records a gain or loss and arms a flag. The next UpdateRemainedTime call
 * then starts BarEffect, which animates between the old and new bar scales using a coloured
 * overlay bar. Initialize opens the panel itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class UITimer : UIBase
{
	/// <summary>
	/// Index 0 holds the normal sprite and index 1 the warning sprite, chosen by
	/// UpdateRemainedTime.
	/// </summary>
	public Sprite[] ImgBarSet;
	public Sprite[] ImgClockSet;


	private const string m_kEffectAni = "fx_gage00";

	//UI Component
	private Animator m_clockAnimator;
	private Animator m_barAnimator;
	private Image m_imgBar;
	private Image m_imgDamageBar;
	private Image m_imgClock;
	/// <summary>
	/// m_isStaminaAni is set by EffectTime and consumed by the next UpdateRemainedTime. While
	/// m_isStaminaPlus is true, UpdateRemainedTime leaves the bar scale to BarEffect, which clears
	/// the flag when it ends.
	/// </summary>
	private bool m_isStaminaAni;
	private bool m_isStaminaPlus;

	private Text m_lbSec;
	private Text m_lbMSec;
	private Image m_aniEffect;
	private Animator m_EffectAnimator;
	private Text m_textAddTime;

	private float m_maxStaminaValue;
	private float m_startScaleValue;

	private Sprite[] m_imageClockSet;

	public override void Initialize()
	{
		base.Initialize ();

		m_imgBar = transform.FindChild ("Bar").GetComponent<Image> ();
		m_imgDamageBar = transform.FindChild ("DamageBar").GetComponent<Image> ();
		m_imgClock = transform.FindChild ("Clock").GetComponent<Image> ();
		m_lbSec = transform.FindChild ("LbSec").GetComponent<Text> ();
		m_lbMSec = transform.FindChild ("LbMSec").GetComponent<Text> ();

		//오브젝트에서 animator 가져옴
		m_clockAnimator = m_imgClock.GetComponent<Animator> ();
		m_barAnimator = m_imgBar.GetComponent<Animator> ();

		// Effect picture
		m_aniEffect = transform.FindChild ("ImgEffect").GetComponent<Image> ();
		//오브젝트에서 animator 가져옴
		m_EffectAnimator = m_aniEffect.GetComponent<Animator> ();
		//애니 텍스트 가져옴
		m_textAddTime = m_aniEffect.transform.FindChild ("TextTime").GetComponent<Text> ();

		m_imgDamageBar.gameObject.SetActive (false);

		// This two-slot buffer is filled by InitIcon, which InitTimer calls before the first
		// update reads it.
		m_imageClockSet = new Sprite[2];
		Open ();
	}

	public void InitTimer(float time)
	{
		m_maxStaminaValue = time;
		InitIcon ();
		UpdateRemainedTime (m_maxStaminaValue);
		m_imgBar.color = new Color (1f, 1f, 1f, 1f);
		m_imgClock.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
	}
	public void InitIcon()
	{
		if (CostumeManager.Instance.CurrentOutfitType == OutfitType.Invaild) {
			m_imageClockSet[0] = ImgClockSet[0];
			m_imageClockSet[1] = ImgClockSet[1];
		} else {
			// Outfit types above GuitarMan read the boss image one slot later, and other types one
			// slot earlier.
			int bossImgOffset = (int)CostumeManager.Instance.CurrentOutfitType > (int)(OutfitType.GuitarMan)? 1 : -1;
			m_imageClockSet[0] = UIManager.Instance.uiGame.GetUIBossState.BossImg[(int)CostumeManager.Instance.CurrentOutfitType + bossImgOffset];
			m_imageClockSet[1] = UIManager.Instance.uiGame.GetUIBossState.BossCryImg[(int)CostumeManager.Instance.CurrentOutfitType + bossImgOffset];
		}
	}

	public void EffectTime(float time)
	{	
		//배경색과 이펙트 표시
		Color color = Color.white;
		// Zero counts as a gain and shows as "+0.0" in blue. Negative values carry their own minus
		// sign, so -2.5 shows as "-2.5" in red.
		if (time >= 0) {
			m_textAddTime.text = "+" + time.ToString ("0.0");
			color = new Color (0f , 0.7176f, 1f);
			m_imgDamageBar.color = color;
			m_aniEffect.color = color;
			m_textAddTime.color = color;
			m_isStaminaPlus = true;
		} else {
			color = new Color (0.9176f , 0f, 0f);
			m_textAddTime.text = time.ToString ("0.0");
			m_imgDamageBar.color = color;
			m_aniEffect.color = color;
			m_textAddTime.color = color;
		}
		m_isStaminaAni = true;
		m_startScaleValue = m_imgBar.transform.localScale.x;
		m_aniEffect.gameObject.SetActive(true);
		m_EffectAnimator.Play (m_kEffectAni);
	}
	IEnumerator BarEffect(float resultScale)
	{
		m_imgDamageBar.gameObject.SetActive (true);
		Image img = null;
		// On a gain, the overlay sits at the target scale and the real bar grows toward it. On a
		// loss, the real bar has already been set to the new scale and the overlay shrinks from
		// the old scale.
		if (resultScale > m_startScaleValue) {
			m_imgDamageBar.transform.localScale = new Vector3 (resultScale, 1f, 1f);
			img = m_imgBar;
		} else {
			m_imgDamageBar.transform.localScale = new Vector3 (m_startScaleValue, 1f, 1f);
			img = m_imgDamageBar;
		}
		long startTime = System.DateTime.UtcNow.Ticks;
		float updateTime   = 0f;
		float scaleStep = resultScale - m_startScaleValue;
		while (updateTime < 0.7f) {	
			// DateTime ticks are 100 ns, so dividing by 10,000,000 gives seconds. This wall-clock
			// timing ignores Time.timeScale.
			updateTime = (System.DateTime.UtcNow.Ticks - startTime) / (10.0f * 1000.0f * 1000.0f);
			// The bar holds for 0.3 s, then moves linearly for 0.4 s, and 2.5 is 1/0.4. For
			// example, going from 0.5 to 0.8, at 0.5 s the scale is 0.5 + 0.3*0.2*2.5 = 0.65.
			if (updateTime > 0.3f) {
				img.transform.localScale = new Vector3 (m_startScaleValue + (scaleStep * (updateTime-0.3f)*2.5f), 1f, 1f);
			}
			yield return null;
		}
		m_isStaminaPlus = false;
		m_imgDamageBar.gameObject.SetActive(false);
	}

	public void ReSetImgBar()
	{
		// This restores the normal bar and clock sprites at full alpha and disables only the bar
		// animator.
		m_barAnimator.enabled = false;
		m_imgClock.sprite = m_imageClockSet[0];
		m_imgBar.sprite = ImgBarSet[0];
		m_imgBar.color = new Color (m_imgBar.color.r, m_imgBar.color.g, m_imgBar.color.b, 1f);
	}

	public void UpdateRemainedTime(float stamina)
	{
		int spriteIndex;
		// The threshold is 10, so 9.9 switches to the warning sprites and enables both animators.
		if (stamina >= 10.0f) {
			spriteIndex = 0;
		}
		else {
			spriteIndex = 1;
		}
		m_imgBar.sprite = ImgBarSet[spriteIndex];
		m_imgClock.sprite = m_imageClockSet[spriteIndex];
		bool isStaminaAni =  (spriteIndex == 1);
		m_clockAnimator.enabled = isStaminaAni;
		m_barAnimator.enabled = isStaminaAni;

		// The alert BGM replaces the in-game BGM only while the in-game track is current and no
		// boss battle is running.
		if (stamina < 10 && SoundManager.Instance.CurrentBgmType == SoundType.kBgmInGame && !GameManager.Instance.IsBossBattle()) {
			SoundManager.Instance.StopSound (SoundType.kBgmInGame);
			SoundManager.Instance.PlaySound (SoundType.kBgmAlert, true);
		}
		if (stamina <= 0.0f)
			stamina = 0.0f;

		// Stamina is clamped at 0 first, so 7.46 shows "7" and "4" (74 % 10), and negative values
		// show "0" and "0".
		m_lbSec.text = ((int)stamina).ToString ();
		m_lbMSec.text = (((int)(stamina * 10.0f)) % 10).ToString ("0");
		float scale = 1.0f;

		// Stamina at or above the maximum keeps the scale at 1.
		if (stamina < m_maxStaminaValue) {
			scale = stamina / m_maxStaminaValue;
		}

		if (!m_isStaminaPlus) {
			m_imgBar.transform.localScale = new Vector3 (scale, 1.0f, 1.0f);
		}

		if (m_isStaminaAni) {
			// The coroutine receives the newly computed scale as its target.
			StartCoroutine(BarEffect(scale));
			m_isStaminaAni = false;
		}
	}
}
