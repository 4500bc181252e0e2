/*
 * Pauses the game and shows the ready-go effect found under the scene's UIEffect root while this
 * panel is open; closing hides the effect.
 */
using UnityEngine;

public class UIStanby : UIBase
{
    // Effect name
    private const string m_animationString = "fx_text_readygo";
    private GameObject  m_readyGo;

    public override void Initialize()
	{
		base.Initialize ();

        // Open and Close use this reference, so Initialize must run first.
        m_readyGo = GameObject.Find("UIEffect").transform.FindChild("ReadyGo").gameObject;
    }

	public override void Open(){
		base.Open ();
        GameManager.Instance.Pause();
        m_readyGo.SetActive(true);
    }

	public override void Close()
	{
        m_readyGo.SetActive(false);
        base.Close ();
	}

}
