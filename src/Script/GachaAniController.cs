/*
 * Drives the gacha machine animation and the character's reactions to it. Initialize caches child
 * objects of this object and the character animator inside the game world by name, and must run
 * before anything else. PlayInsertAni shows the world, plays the character insert animation and
 * resets the state to kInvalid. PlayReGachaAni plays the tap animation with the shuffle sound and
 * sets the state to kTap. playEventAni then acts on the stored state: kTap reveals the drawn item
 * icon and the open animations, and kGetItem hides the effects and opens the bingo board.
 * CloseGacha hides the machine and the world again.
 */
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;

public class GachaAniController : MonoBehaviour
{
    private const string m_kStrGachaIdle = "gacha03";
    private const string m_kStrTap = "gacha02";
    private const string m_kStrCharInsert = "GachaBearInsert";
    private const string m_kStrCharGachaOpen = "cha_gacha_open";

    private Animator m_gachaAni;       
    private GameObject m_gachaFx;
    private GameObject m_gachaItem;         
    private GameObject m_gachaPaticle;
    private GachaState m_gachaState;
    private GameWorld m_gameWorld;
    private Animator m_characterAni;
    private SpriteRenderer m_itemSpirte;

    public void Initialize()
    {
        // Each child name must exist: FindChild returns null when it is missing, and the following
        // GetComponent or gameObject access then throws.
        m_gachaAni = transform.FindChild("gacha").GetComponent<Animator>();
        m_gachaFx = transform.FindChild("gacha_fx").gameObject;
        m_gachaItem = transform.FindChild("gacha_item").gameObject;
        m_gachaPaticle = transform.FindChild("gacha_paticle").gameObject;

        m_gameWorld = GameManager.Instance.gameWorld;
        m_itemSpirte = m_gachaItem.transform.FindChild("item_icon00").GetComponent<SpriteRenderer>();
        // The animator is found by its path inside the game world, not on the character reference.
        m_characterAni = m_gameWorld.transform.FindChild("Character/Character").GetComponent<Animator>();
    }

    public void PlayInsertAni()
    {
        m_gameWorld.gameObject.SetActive(true);
        m_characterAni.transform.parent.gameObject.SetActive(true);
        m_characterAni.gameObject.SetActive(true);
        m_characterAni.Play(m_kStrCharInsert);
        // With kInvalid, a playEventAni call before a tap matches no case and does nothing.
        m_gachaState = GachaState.kInvalid;
        m_gachaAni.gameObject.SetActive(true);
    }

    public void PlayReGachaAni()
    {
        m_gachaAni.Play(m_kStrTap);
        SoundManager.Instance.PlaySound(SoundType.kFxGachaShuffle, true);
        m_gachaState = GachaState.kTap;
    }

    public void SetGachaState(GachaState state)
    {
        m_gachaState= state;
    }

    public void playEventAni()
    {
        switch (m_gachaState)
        {
            case GachaState.kTap:
                // Stops the shuffle sound that PlayReGachaAni started.
                SoundManager.Instance.StopSound(SoundType.kFxGachaShuffle);
                // The icon is for the id that GachaManager.getGacha last chose, so getGacha must
                // run before this event.
                m_itemSpirte.sprite = CostumeManager.Instance.GetItemIconSprite(GachaManager.Instance.CurrentGachaId);
                m_gachaAni.Play(m_kStrGachaIdle);
                m_gachaFx.SetActive(true);
                m_characterAni.Play(m_kStrCharGachaOpen);
                SoundManager.Instance.PlaySound(SoundType.kFxPlayerSwipe, false);
                break;
            // kGetItem is set only through SetGachaState from outside this class.
            case GachaState.kGetItem:
                SetGachaAniEndValues();
                UIManager.Instance.UiGacha.OpenGetItemBingoBoard();
                break;
        }
    }

    public void PlayItemAni()
    {
        m_gachaPaticle.SetActive(true);
        m_gachaItem.SetActive(true);
    }

    public void SetGachaAniEndValues()
    {
        m_gachaFx.SetActive(false);
        m_gachaItem.SetActive(false);
        m_gachaPaticle.SetActive(false);
    }

    public void CloseGacha()
    {
        // Hides the machine, the world and the character; PlayInsertAni turns them back on.
        m_gachaAni.gameObject.SetActive(false);
        m_gameWorld.gameObject.SetActive(false);
        m_gameWorld.character.gameObject.SetActive(false);
    }

    public void PlayGetRewardItem(int rewardItemId)
    {
        // Shows a given reward item's icon with the effect, without touching the gacha state.
        m_itemSpirte.sprite = CostumeManager.Instance.GetItemIconSprite(rewardItemId);
        m_gachaFx.SetActive(true);
    }

    public void PlayBuyGacha()
    {
        m_itemSpirte.sprite = CostumeManager.Instance.GetItemIconSprite(GachaManager.Instance.CurrentGachaId);
        m_gachaFx.SetActive(true);
    }
}
