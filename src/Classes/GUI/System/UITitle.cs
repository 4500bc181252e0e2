/*
 * Swaps the static title image for an animated effect when StartGame runs. Update then times that
 * effect and, once its length has passed, closes this panel and the menu, calls
 * UITouchDisable(false) and opens the ready panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class UITitle : UIBase
{
	// Effect animation name
	private const string m_animationString = "fx_text_title03";
	private float m_hitTime;
	private GameObject m_title;

	private Animator m_animator;
	private Image m_titleNomal;

	//넘어갈때 display
	public Image GetTitleNomal{ get{ return m_titleNomal; } }

	public override void Initialize()
	{
		base.Initialize ();
		m_titleNomal = transform.FindChild ("Title_Nomal").GetComponent<Image> ();
		m_title = GameObject.Find("UIEffect").transform.FindChild("Title").gameObject;
		m_animator = m_title.transform.FindChild ("fx_text_title").GetComponent<Animator> ();
		m_title.SetActive(false);
	}

	public override void Open(){
		base.Open ();
		m_titleNomal.enabled = true;
		m_title.SetActive(false);
	}

	public override void Close()
	{
		m_title.SetActive(false);
		base.Close ();
	}


	// Effect start
	public void StartGame()
	{
		m_hitTime = 0.0f;
		m_titleNomal.enabled = false;
		m_title.SetActive(true);

		m_animator.Play(m_animationString);
	}

	// Unity Update method
	void Update()
	{
		
		// Nothing to do while the effect is hidden
		if (!m_title.activeSelf) return;
		AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
		// If the animator is in another state, the effect is restarted and no time is counted on
		// that frame.
		if(!state.IsName(m_animationString))
		{
			m_animator.Play(m_animationString);
			return;
		}

		// Counts seconds since StartGame. With a 1.5 s clip, the hand-off runs on the first frame
		// where this sum reaches 1.5. Close then hides the effect, so Update stops at its first
		// check.
		m_hitTime += Time.deltaTime;

		// Close when effect finish
		if(m_hitTime >= state.length)
		{
			this.Close();
			UIManager.Instance.uiMenu.Close();
			UIManager.Instance.UITouchDisable(false);
			UIManager.Instance.UiReady.Open();
		}
	}

}
