/*
 * Shows a horizontal bar whose x scale is set by callers. A pre-bar jumps straight to each new
 * value while the main bar grows toward it through a repeating invoke. The panel also shows the
 * boss portrait, either a user boss with a face texture or a boss from the model table, and a
 * combo counter colored by tier. In-game background music plays while the panel is open.
 */
using PelbeLor.Library.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIBossBar : UIBase
{
    Transform m_bar;
    Transform m_preBar;
    /// <summary>
    /// Target x scale shared by Open, UpdateBossBar, UpdateBar and SetBossBar; it is set to 0 in
    /// Initialize and kept between opens, so Open restores the last value.
    /// </summary>
    float m_currentBossBarScale;
    Image m_imgBoss;

    GameObject m_combo;
    Text m_textValue;
    Text m_textCombo;

    Text m_lbBossComming;

    Image m_imgUserBoss;
    RawImage m_rawImageUser;

    //
    // Super Class Implements
    //
    public override void Initialize()
    {
        base.Initialize();

        m_imgBoss = transform.FindChild("Bear").GetComponent<Image>();
        m_bar = transform.FindChild("Bar");
        m_preBar = transform.FindChild("PreBar");

        m_combo = transform.FindChild("ComboText").gameObject;
        m_textValue = m_combo.transform.FindChild("TextValue").GetComponent<Text>();
        m_textCombo = m_combo.transform.FindChild("TextCombo").GetComponent<Text>();

        m_currentBossBarScale = 0.0f;

        m_lbBossComming = transform.FindChild("Text").GetComponent<Text>();

        m_imgUserBoss = transform.FindChild("Bear/UserBear/BearHead").GetComponent<Image>();
        m_rawImageUser = transform.FindChild("Bear/UserBear").GetComponent<RawImage>();
    }

    public override void Open()
    {

        m_preBar.localScale = new Vector3(m_currentBossBarScale, 1.0f, 1.0f);
        m_bar.localScale = new Vector3(m_currentBossBarScale, 1.0f, 1.0f);
        m_imgBoss.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

        if (TMonoSingleton<GameManager>.Instance.IsCurrentUserBoss)
        {
            m_imgBoss.sprite = TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossState.BossImg[0];
            m_rawImageUser.texture = TMonoSingleton<UserBossManager>.Instance.ReSizeFaceTexture;
            // User-boss model ids are offset by kBossStartIndex, so subtracting it gives the index
            // into UserBossImg.
            m_imgUserBoss.sprite = TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossState.UserBossImg[TMonoSingleton<UserBossManager>.Instance.CurrentUserBossModelId - UserBossManager.kBossStartIndex];
            m_rawImageUser.gameObject.SetActive(true);
        }
        else
        {
            // A table boss maps its model id to a face sprite id, which indexes BossImg.
            m_imgBoss.sprite = TMonoSingleton<UIManager>.Instance.uiGame.GetUIBossState.BossImg[TMonoSingleton<DataManager>.Instance.BossModelDataStorage.BossModelDataPack[TMonoSingleton<GameManager>.Instance.BossModelId].FaceSpriteId];
            m_rawImageUser.gameObject.SetActive(false);
        }

        // A pending grow loop is cancelled because both bars were just set to the target.
        if (IsInvoking("UpdateBar"))
            CancelInvoke("UpdateBar");

        m_lbBossComming.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.bosscoming");
        m_lbBossComming.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.bosscoming");

        base.Open();

        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kBgmInGame, true);
    }

    public override void Close()
    {
        base.Close();

        TMonoSingleton<SoundManager>.Instance.StopSound(SoundType.kBgmInGame);
    }

    //
    // Custom Implements
    //
    public void UpdateBossBar(float _scale)
    {
        // The pre-bar snaps to the new value at once, and the main bar catches up through
        // UpdateBar, which starts after 1 s. If the loop is already running, only the target
        // changes and the running loop picks it up.
        m_currentBossBarScale = _scale;
        m_preBar.localScale = new Vector3(m_currentBossBarScale, 1.0f, 1.0f);

        if (IsInvoking("UpdateBar"))
            return;

        InvokeRepeating("UpdateBar", 1.0f, Time.deltaTime);
    }

    void UpdateBar()
    {
        Vector3 currentScale = m_bar.localScale;
        // The main bar only grows: once it reaches or passes the target, it is set to the target,
        // which also shrinks it if the target dropped, and the loop stops. Each call adds 0.4 ×
        // Time.deltaTime, so at one call per frame it grows about 0.4 per second, e.g. 0 to 1 in
        // about 2.5 s.
        if (currentScale.x >= m_currentBossBarScale)
        {
            currentScale.x = m_currentBossBarScale;
            m_bar.localScale = currentScale;
            CancelInvoke("UpdateBar");
        }
        else
        {
            currentScale.x += Time.deltaTime * 0.4f;
            m_bar.localScale = currentScale;
        }
    }

    /// <summary>
    /// Both bars are set at once with no animation; a running UpdateBar will then find the bar at
    /// the target and stop itself.
    /// </summary>
    public void SetBossBar(float scale)
    {
        m_currentBossBarScale = scale;
        m_preBar.localScale = new Vector3(scale, 1.0f, 1.0f);
        m_bar.localScale = new Vector3(scale, 1.0f, 1.0f);
    }

    public void SetComboValue(int comboValue)
    {
        if(comboValue > 0)
        {
            Color comboTextColor = new Color(0.0f, 0.0f, 0.0f);
            // The color tier is combo / 10, capped at 7, e.g. 35 gives tier 3 and 120 gives 12,
            // capped to 7; combos 1–9 use tier 0, and zero or less hides the counter.
            int currentComboLv = comboValue / 10;
            if(currentComboLv > 7)
            {
                currentComboLv = 7;
            }
            switch(currentComboLv)
            {
                case 0:
                    comboTextColor = new Color(246.0f / 255, 69.0f / 255, 103.0f / 255, 1.0f);
                    break;
                case 1:
                    comboTextColor = new Color(239.0f / 255, 119.0f / 255, 13.0f / 255, 1.0f);
                    break;
                case 2:
                    comboTextColor = new Color(255.0f / 255, 193.0f / 255, 77.0f / 255, 1.0f);
                    break;
                case 3:
                    comboTextColor = new Color(142.0f / 255, 216.0f / 255, 55.0f / 255, 1.0f);
                    break;
                case 4:
                    comboTextColor = new Color(30.0f / 255, 178.0f / 255, 47.0f / 255, 1.0f);
                    break;
                case 5:
                    comboTextColor = new Color(47.0f / 255, 187.0f / 255, 224.0f / 255, 1.0f);
                    break;
                case 6:
                    comboTextColor = new Color(47.0f / 255, 137.0f / 255, 224.0f / 255, 1.0f);
                    break;
                case 7:
                    comboTextColor = new Color(107.0f / 255, 88.0f / 255, 223.0f / 255, 1.0f);
                    break;
            }

            m_textCombo.color = comboTextColor;
            m_textValue.color = comboTextColor;
            m_textValue.text = comboValue.ToString();
            m_combo.SetActive(true);    
        }
        else
        {
            m_combo.SetActive(false);
        }
    }
}
