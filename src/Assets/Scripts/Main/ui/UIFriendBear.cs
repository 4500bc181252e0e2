/*
 * Drives a custom boss bear editor panel. The user picks a model from a four-icon horizontal
 * scroll, loads a face photo through the native image picker (delivered as base64) or through
 * SetFaceRawImage, and scales or rotates it under a mask while a button is held. The press and
 * release handlers only set m_currentDownButton, and Update applies one scale or rotate step per
 * frame until release. Saving runs a coroutine that waits for the end of the frame, crops a
 * screen-relative square, scales it, writes it as a PNG under persistentDataPath and registers it
 * with UserBossManager. The save button's interactable state doubles as the unsaved-edits flag
 * that confirmSave checks on exit. Initialize must run before Open, because it caches every
 * component and subscribes the picker events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using PelbeLor.Library.Unity;
using PelbeLor.Native;
using System;
using System.IO;

/// <summary>
/// Values are cast to and from model indices; the icon loop and setCurrentmodelInfo accept only 0
/// through None, so the order matters and User lies outside that range.
/// </summary>
public enum EditBossType
{
    Sexy,
    Ninja,
    Hiigara,
    None,
    User,
}

/// <summary>
/// OnDownButton casts an int from the UI into this enum, so the button events depend on this order;
/// Invaild means no button is held.
/// </summary>
public enum UIFriendButtonType
{
    ScaleUp,
    ScaleDown,
    RotateLeft,
    RotateRigth,
    Invaild
}

public class UIFriendBear : UIBase
{
    private const string kModelIconZoomIn = "ItemIconZoomIn";

    /// <summary>
    /// Added to the pivot's scale once per frame while a scale button is held.
    /// </summary>
    private const float m_kScaleValue = 0.05f;
    /// <summary>
    /// Degrees added to or subtracted from the pivot's z rotation once per frame while a rotate
    /// button is held.
    /// </summary>
    private const float m_kRotateValue = 1;

    /// <summary>
    /// The capture square's side and its bottom offset, as fractions of Screen.height. On a
    /// 1920×1080 screen, width = (int)(0.225352×1080) = 243, stepHeight = (int)(0.33274×1080) =
    /// 359, and the square starts at x = (1920−243)/2 = 838.
    /// </summary>
    private const float m_kFaceWidthRate = 0.225352f;
    private const float m_kFaceStepHeightRate = 0.33274f;

    [SerializeField]
    public Color[] ButtonColors;

    /// <summary>
    /// Both sprite arrays are indexed by m_currentModelId in setCurrentmodelInfo, so each needs an
    /// entry for every index from 0 through 3.
    /// </summary>
    [SerializeField]
    public Sprite[] EditBearHead;

    [SerializeField]
    public Sprite[] EditBaerBody;

    //scale 할 raw image session
    private Texture2D m_tex;
    /// <summary>
    /// Holds the picked photo; it is destroyed before each new pick and on Close. m_tex likewise
    /// holds the last captured face and is destroyed before each new capture.
    /// </summary>
    private Texture2D m_loadTexture;

    private GameObject m_modelEyes;
    private GameObject m_modelHead;


    //model session
    private float m_preModelFocusPosX;
    private float m_scaleValue;
    private float m_rotateValue;
    /// <summary>
    /// Update polls this every frame; it stays Invaild until OnDownButton accepts a press and
    /// OnUpButton resets it.
    /// </summary>
    private UIFriendButtonType m_currentDownButton;

    private int m_currentFaceModelId;

    /// <summary>
    /// One scroll step in normalized units: four icons span 0 to 1, so they sit at 0, 1/3, 2/3 and
    /// 1.
    /// </summary>
    private float m_modelPosStepX;
    private float m_stepPosX;

    private Image m_outfitModel;
    private Image m_outfitModelHead;

    private Animator m_aniFocusModel;
    private Image m_imgFocusModel;

    private List<Image> m_modelIconList;
    private int m_currentModelId;
    private ScrollRect m_modelScrollRect;

    private RectTransform m_userRawImagePivot;
    private RectTransform m_rawImageRect;
    private RawImage m_rawImage;

    private InputField m_inputUserNameField;

    private ImageEvent m_rawImageEvent;

    private Text m_bossName;
    private Text m_btLoadText;
    private Text m_btSaveText;
    private Button m_btSave;
    private Button m_btSelect;
    private GameObject m_buttons;
    private Text m_initText;

    /// <summary>
    /// True once a face exists, either stored or just loaded; setCurrentmodelInfo unlocks the
    /// editing controls only then.
    /// </summary>
    private bool m_isInitloadPhoto;
    /// <summary>
    /// True when the shown texture comes from a new photo (1×1 uvRect) and false when the stored
    /// face is shown with its 3×3 uvRect; OnDownScale uses it to pick the minimum size factor.
    /// </summary>
    private bool m_isLoadUserPhoto;

    private Text m_textBtFacebook;

    /// <summary>
    /// Filled in Initialize with the two scale buttons, then the two rotate buttons. They are
    /// toggled together, so OnDownButton checks element 0 to stand for all of them.
    /// </summary>
    private List<Button> m_buttonsList;

    public override void Initialize()
    {
        // The popup's exit path goes through OnClickExit, so closing may first prompt to save.
        m_popUp = new UIPopUp(gameObject, 1, OnClickExit);

        TMonoSingleton<UIManager>.Instance.uiNotice.SetBestScoreActive(false);

        m_buttonsList = new List<Button>();

        m_btSelect = transform.FindChild("IconPanel/PanelDescription/Button").GetComponent<Button>();
        m_bossName = transform.FindChild("IconPanel/PanelDescription/BossName").GetComponent<Text>();

        m_userRawImagePivot = transform.FindChild("BearModelPanel/BearBearSet/MaskHead/PivotObject").GetComponent<RectTransform>();
        m_rawImage = transform.FindChild("BearModelPanel/BearBearSet/MaskHead/PivotObject/RawImage").GetComponent<RawImage>();
        m_rawImageEvent = m_rawImage.GetComponent<ImageEvent>();
        m_inputUserNameField = transform.FindChild("BearModelPanel/BearBearSet/InputField").GetComponent<InputField>();
        Text placeholder = m_inputUserNameField.transform.FindChild("Placeholder").GetComponent<Text>();
        placeholder.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.custombear.name.type");
        placeholder.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.custombear.name.type");

        m_rawImageRect = m_rawImage.GetComponent<RectTransform>();

        m_modelEyes = transform.FindChild("BearModelPanel/Eyes").gameObject;
        m_modelHead = transform.FindChild("BearModelPanel/ImageHead").gameObject;
        m_outfitModel = transform.FindChild("BearModelPanel/Body").GetComponent<Image>();
        m_outfitModelHead = transform.FindChild("BearModelPanel/ImageHead").GetComponent<Image>();

        m_imgFocusModel = transform.FindChild("IconPanel/PanelModel/ImgFocusModel").GetComponent<Image>();
        m_aniFocusModel = m_imgFocusModel.gameObject.GetComponent<Animator>();

        m_modelPosStepX = 1.0f / 3.0f;
        m_stepPosX = 0.5f;

        m_currentDownButton = UIFriendButtonType.Invaild;
        m_currentFaceModelId = 0;

        m_currentModelId = 0;
        m_modelIconList = new List<Image>();
        m_modelScrollRect = transform.FindChild("IconPanel/PanelModel").GetComponent<ScrollRect>();

        // The inclusive bound collects Image0 through Image3, one icon for each index up to None.
        for (int i = 0; i <= (int)EditBossType.None; ++i)
        {
            m_modelIconList.Add(m_modelScrollRect.transform.FindChild("ModelGrid/Image" + i).GetComponent<Image>());
        }

        m_btSave = transform.FindChild("BearModelPanel/Buttons/BtSave").GetComponent<Button>();

        m_btLoadText = transform.FindChild("BearModelPanel/Buttons/BtLoad/Text").GetComponent<Text>();
        m_btSaveText = transform.FindChild("BearModelPanel/Buttons/BtSave/Text").GetComponent<Text>();

        // Order matters: OnDownButton reads only element 0.
        m_buttonsList.Add(transform.FindChild("BearModelPanel/Buttons/ScaleButtons/BtScaleUp").GetComponent<Button>());
        m_buttonsList.Add(transform.FindChild("BearModelPanel/Buttons/ScaleButtons/BtScaleDown").GetComponent<Button>());
        m_buttonsList.Add(transform.FindChild("BearModelPanel/Buttons/RotateButtons/BtScaleUp").GetComponent<Button>());
        m_buttonsList.Add(transform.FindChild("BearModelPanel/Buttons/RotateButtons/BtScaleDown").GetComponent<Button>());

        m_initText = m_rawImageRect.transform.FindChild("Text").GetComponent<Text>(); ;

        m_buttons = m_btSave.transform.parent.gameObject;

        m_textBtFacebook = transform.FindChild("BearModelPanel/Buttons/BtFacebook/Text").GetComponent<Text>();

        //피커 이벤트 등록
        DraberoNative.Instance.OnPickImageSuccessEvent += OnPickImage;
        // Picker results arrive as events: success passes base64 image data to OnPickImage, while
        // failure only resets the image transform.
        DraberoNative.Instance.OnPickImageFailedEvent += OnPickImageFailed;
    }

    void initUserBossValues()
    {
        // An empty stored name is treated as "no saved face yet". The field then shows the
        // placeholder text, the image turns gray with a "Load Photo" prompt, and editing stays
        // locked.
        if (TMonoSingleton<UserBossManager>.Instance.GetUserBossName(UserBossManager.kBossStartIndex).Equals(string.Empty))
        {
            m_inputUserNameField.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.custombear.name.type");
            m_inputUserNameField.textComponent.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.custombear.name.type");

            m_isInitloadPhoto = false;

            m_initText.text = "Load Photo";
            m_initText.gameObject.SetActive(true);
            m_rawImage.color = Color.gray;
            m_isLoadUserPhoto = false;

            initImagePosValues();
        }
        else
        {
            // A saved face is shown with a 3×3 uvRect and an enlarged rect, which is why
            // OnDownScale uses a factor of 3 while m_isLoadUserPhoto is false. Save stays disabled
            // because nothing has changed yet.
            initImageValues();
            m_initText.gameObject.SetActive(false);
            m_rawImage.texture = TMonoSingleton<UserBossManager>.Instance.GetUserBossFace(UserBossManager.kBossStartIndex);
            m_rawImage.uvRect = new Rect(0, 0, 3, 3);
            m_rawImageRect.sizeDelta = new Vector2(m_rawImageRect.sizeDelta.x * 3, m_rawImageRect.sizeDelta.y * 3);
            m_rawImage.SetNativeSize();

            m_isInitloadPhoto = true;
            m_isLoadUserPhoto = false;

            m_inputUserNameField.text = TMonoSingleton<UserBossManager>.Instance.GetUserBossName(UserBossManager.kBossStartIndex);

            SetSaveButtonInteractable(false);
        }
    }

    /// <summary>
    /// Shows a face texture supplied by another caller as a kFacePictureSize square, marks it as a
    /// new unsaved photo, and refreshes the model controls so editing unlocks.
    /// </summary>
    public void SetFaceRawImage(Texture faceTexture)
    {
        m_rawImage.texture = faceTexture;
        initImageValues();
        m_rawImage.uvRect = new Rect(0, 0, 1, 1);
        m_rawImageRect.sizeDelta = new Vector2(UserBossManager.kFacePictureSize, UserBossManager.kFacePictureSize);
        m_isInitloadPhoto = true;
        m_isLoadUserPhoto = true;

        SetSaveButtonInteractable(true);

        setCurrentmodelInfo(m_currentModelId);
    }

    /// <summary>
    /// Clears the gray no-photo tint and the prompt text, then resets both transforms.
    /// </summary>
    private void initImageValues()
    {
        m_rawImage.color = Color.white;
        initImagePosValues();
        m_initText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the pivot and the image inside it, discarding any earlier scale, rotation or offset.
    /// </summary>
    private void initImagePosValues()
    {
        m_userRawImagePivot.localScale = Vector3.one;
        m_userRawImagePivot.localPosition = Vector3.zero;
        m_userRawImagePivot.localRotation = Quaternion.Euler(0f, 0f, 0f);

        m_rawImageRect.localScale = Vector3.one;
        m_rawImageRect.localPosition = Vector3.zero;
        m_rawImageRect.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    public override void Open()
    {
        TMonoSingleton<UIManager>.Instance.PopUpOpen();
        TMonoSingleton<UIManager>.Instance.uiNotice.SetBestScoreActive(false);

        // Close already destroys any picked texture, so only the reference is dropped here.
        m_loadTexture = null;

        // Save is disabled before initUserBossValues so every open starts with no pending edits;
        // initUserBossValues may set m_isInitloadPhoto, which the model id choice below depends
        // on.
        SetSaveButtonInteractable(false);
        initUserBossValues();

        // Without a face, the selection falls back to model 0 whatever boss type is stored.
        m_currentModelId = (int)TMonoSingleton<UserBossManager>.Instance.CurrentUserBossType;
        if (!m_isInitloadPhoto)
            m_currentModelId = 0;

        // If the id already equals m_currentModelId, setCurrentmodelInfo hides that icon in the
        // grid and shows it in the focus image.
        setCurrentmodelInfo(m_currentModelId);
        fixCurrentScroll(m_currentModelId);

        m_btLoadText.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.photo.load");
        m_btLoadText.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.photo.load");

        m_btSaveText.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.photo.save");
        m_btSaveText.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.photo.save");

        m_textBtFacebook.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.facebook.photo.button");
        m_textBtFacebook.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.facebook.photo.button");

        base.Open();
    }

    public override void Close()
    {
        if (m_loadTexture != null)
        {
            Destroy(m_loadTexture);
        }

        TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxButton, false);
        TMonoSingleton<UIManager>.Instance.PopUpClose();
        base.Close();

        // Closing always hands back to the ready screen after the popup closes.
        TMonoSingleton<UIManager>.Instance.UiReady.Open();
    }

    #region on click event

    /// <summary>
    /// Applies one step per frame, so the speed depends on frame rate; Invaild does nothing.
    /// </summary>
    void Update()
    {
        switch (m_currentDownButton)
        {
            case UIFriendButtonType.ScaleUp:
                OnDownScale(true);
                break;
            case UIFriendButtonType.ScaleDown:
                OnDownScale(false);
                break;
            case UIFriendButtonType.RotateLeft:
                OnDownRotate(false);
                break;
            case UIFriendButtonType.RotateRigth:
                OnDownRotate(true);
                break;
        }
    }

    public void OnDownButton(int buttonType)
    {
        // Presses are ignored while the edit buttons are disabled, which setLoadImageButtonValue
        // does when no face exists.
        if (m_buttonsList[0].interactable)
        {
            m_currentDownButton = (UIFriendButtonType)buttonType;
        }
        else
        {
            m_currentDownButton = UIFriendButtonType.Invaild;
        }
    }

    public void OnUpButton()
    {
        m_currentDownButton = UIFriendButtonType.Invaild;
    }

    public void OnDownScale(bool isUp)
    {
        SetSaveButtonInteractable(true);

        m_scaleValue = isUp ? m_kScaleValue : -m_kScaleValue;

        // The minimum is kModelFaceSpriteSize times 1 for a new photo, or times 3 for the stored
        // face, measured as pivot scale times rect size on each axis. Scaling down stops once
        // either axis falls below it; scaling up has no limit.
        int value = m_isLoadUserPhoto ? 1 : 3;
        if (!isUp)
        {
            if (m_userRawImagePivot.localScale.x * m_rawImageRect.sizeDelta.x < UserBossManager.kModelFaceSpriteSize * value ||
                m_userRawImagePivot.localScale.y * m_rawImageRect.sizeDelta.y < UserBossManager.kModelFaceSpriteSize * value)
                return;
        }

        m_userRawImagePivot.localScale += new Vector3(m_scaleValue, m_scaleValue);

        // SetParent keeps the world placement by default. Detaching the image, recentring the
        // pivot and reattaching therefore leaves the image where it is on screen, while the next
        // scale or rotation pivots about the mask centre.
        m_rawImageRect.SetParent(m_userRawImagePivot.parent);
        m_userRawImagePivot.localPosition = Vector3.zero;
        m_rawImageRect.SetParent(m_userRawImagePivot);
    }

    public void OnDownRotate(bool isRight)
    {
        SetSaveButtonInteractable(true);

        // The value is subtracted below, so right adds 1 degree to z per frame and left subtracts
        // 1.
        m_rotateValue = isRight ? -m_kRotateValue : m_kRotateValue;

        m_userRawImagePivot.localRotation =
            Quaternion.Euler(0, 0, m_userRawImagePivot.localRotation.eulerAngles.z - m_rotateValue);

        m_rawImageRect.SetParent(m_userRawImagePivot.parent);
        m_userRawImagePivot.localPosition = Vector3.zero;
        m_rawImageRect.SetParent(m_userRawImagePivot);
    }

    #endregion

    #region exit

    public void OnClickExit()
    {
        confirmSave();
    }

    #endregion

    #region model session

    public void OnScrollValueChanged(Vector2 vec2)
    {
        // Maps scroll position to an icon: modelId = floor((x + 0.125) × 3). For example, x = 0.25
        // gives floor(1.125) = 1, and x = 1.0 gives floor(3.375) = 3. Overscroll beyond about 1.21
        // yields 4, which the range check ignores.
        int modelId = Mathf.FloorToInt((vec2.x + m_stepPosX * 0.25f) / m_modelPosStepX);

        if (modelId >= 0 && modelId <= (int)EditBossType.None)
        {
            if (modelId != m_currentModelId)
            {
                TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxList_focus, false);
                setCurrentmodelInfo(modelId);
            }
        }

        // Once the scroll has nearly stopped (less than 0.00005 of movement since the last event),
        // it snaps to the current icon, except for models 0 and 2.
        if (m_currentModelId != 0 && m_currentModelId != 2 && Mathf.Abs(vec2.x - m_preModelFocusPosX) < 0.00005f)
        {
            fixCurrentScroll(m_currentModelId);
        }

        m_preModelFocusPosX = vec2.x;
    }

    private void fixCurrentScroll(int index)
    {
        // The snap position is index × (1/3 − 0.012); index 3 gives about 0.964.
        m_modelScrollRect.horizontalNormalizedPosition = index * (m_modelPosStepX - 0.012f);
    }

    private void iconSetVisible(Image img, bool isVisible)
    {
        // Only the alpha changes, so a hidden icon keeps its slot in the grid.
        img.color = new Color(1f, 1f, 1f, isVisible ? 1f : 0f);
    }

    /// <summary>
    /// Switches the select button, the name field and the edit buttons together, and gives
    /// ImageEvent the opposite flag.
    /// </summary>
    private void setLoadImageButtonValue(bool isActive)
    {
        m_btSelect.gameObject.SetActive(isActive);
        m_inputUserNameField.interactable = isActive;
        m_rawImageEvent.setButtonLoadActive(!isActive);

        foreach (var button in m_buttonsList)
        {
            button.interactable = isActive;
        }
    }

    private void setCurrentmodelInfo(int modelNumId)
    {
        if (modelNumId >= 0 && modelNumId <= (int)EditBossType.None)
        {
            // Net effect of the next steps: every icon is visible except the newly selected one,
            // whose sprite moves to the focus image with its zoom animation. The previous icon is
            // restored, and is re-hidden if the selection did not change.
            foreach (var iconData in m_modelIconList)
            {
                iconSetVisible(iconData, true);
            }

            iconSetVisible(m_modelIconList[modelNumId], false);
            iconSetVisible(m_modelIconList[m_currentModelId], true);

            if (modelNumId == m_currentModelId)
            {
                iconSetVisible(m_modelIconList[m_currentModelId], false);
            }

            //select icon animation
            m_imgFocusModel.sprite = m_modelIconList[modelNumId].sprite;
            m_aniFocusModel.Play(kModelIconZoomIn);

            // Updated only after the old id has been used to restore its icon.
            m_currentModelId = modelNumId;

            //set edit bear icon
            m_outfitModel.sprite = EditBaerBody[m_currentModelId];
            m_outfitModelHead.sprite = EditBearHead[m_currentModelId];

            // Controls stay locked until a face exists. Once unlocked, select is disabled for the
            // model that is already the current boss.
            if (!m_isInitloadPhoto)
            {
                setLoadImageButtonValue(false);
            }
            else
            {
                setLoadImageButtonValue(true);

                if ((int)TMonoSingleton<UserBossManager>.Instance.CurrentUserBossType == modelNumId)
                {
                    m_btSelect.interactable = false;
                } else
                {
                    m_btSelect.interactable = true;
                }
            }

            // None hides the head area, eyes, name field and buttons. Other ids look up a
            // localized name keyed by a two-digit id, for example 1 becomes "01".
            if (modelNumId >= (int)EditBossType.None)
            {
                m_bossName.text = "None";
                ActiveModels(false);
            }
            else
            {
                m_bossName.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.mask.name." + modelNumId.ToString("00"));
                m_bossName.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.mask.name." + modelNumId.ToString("00"));
                ActiveModels(true);
            }
        }
    }

    public void ActiveModels(bool isActive)
    {
        m_buttons.SetActive(isActive);
        m_inputUserNameField.gameObject.SetActive(isActive);
        m_userRawImagePivot.transform.parent.gameObject.SetActive(isActive);
        m_modelEyes.SetActive(isActive);
    }

    /// <summary>
    /// Any name edit marks the work as unsaved, but only once a face exists.
    /// </summary>
    public void OnClickEditField(string str)
    {
        if (m_isInitloadPhoto)
        {
            SetSaveButtonInteractable(true);
        }
    }

    public void OnClickLoadPhoto()
    {
        //사진 불러오기 이벤트 발생
        DraberoNative.Instance.PickImage();
    }

    public void OnClickFaceBookPhoto()
    {
        //페이스 북 사진 불러오기
        TMonoSingleton<UIManager>.Instance.UIFaceBookFriend.Open(false);
    }

    public void OnClickSavePhoto()
    {
        // After the capture finishes, a message popup appears; its OK selects this model as the
        // current boss, refreshes the icons and logs an analytics event.
        savePhoto(() =>
        {
            TMonoSingleton<UIManager>.Instance.UiPopUpMessage.Open(TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.costumbear.save"),
            TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.costumbear.save"), MessagePopUpType.Ok, () =>
            {
                TMonoSingleton<UserBossManager>.Instance.SetCurrentUserBoss((EditBossType)m_currentModelId);
                setCurrentmodelInfo(m_currentModelId);
                GoogleAnalyticsV4.getInstance().LogEvent("Data", "Save Bear", "Save Bear", 3001);
            });
        });
    }

    private void savePhoto(System.Action endFucn = null)
    {
        //기본 이름인 경우 임의의 이름 설정 처리
        if(m_inputUserNameField.text.Equals(TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.custombear.name.type")))
        {
            m_inputUserNameField.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.costombear.name."
            +m_currentModelId.ToString("00"));
        }

        StartCoroutine(screenAndMakeTexture(endFucn));
    }

    public void OnClickSelect()
    {
        // The boss is set immediately; confirmSave may still ask to save pending edits before
        // closing.
        TMonoSingleton<UserBossManager>.Instance.SetCurrentUserBoss((EditBossType)m_currentModelId);
        confirmSave();
    }

    private void confirmSave()
    {
        // Pending edits are read from the save button state, and None never prompts. OK sets the
        // boss, saves, and closes after the capture; Cancel closes without saving.
        if (m_btSave.interactable && m_currentModelId != (int)EditBossType.None)
        {
            TMonoSingleton<UIManager>.Instance.UiPopUpMessage.Open(TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.costumbear.confirm"),
            TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.costumbear.confirm"), MessagePopUpType.OkAndCanCel, () =>
                {
                    TMonoSingleton<UserBossManager>.Instance.SetCurrentUserBoss((EditBossType)m_currentModelId);
		 	        savePhoto(Close);
                }, Close);
        }
        else
        {
            Close();
        }
    }

    public void OnPickImageFailed(string strData)
    {
        initImagePosValues();
    }

    public void OnPickImage(string strData)
    {
        if (m_loadTexture != null)
        {
            Destroy(m_loadTexture);
        }
         
        // LoadImage resizes the texture to the decoded image, so the initial 2×2 size does not
        // matter; SetNativeSize then sizes the rect to that image.
        m_loadTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        m_loadTexture.LoadImage(Convert.FromBase64String(strData));

        initImageValues();

        m_rawImage.texture = m_loadTexture;
        m_rawImage.uvRect = new Rect(0, 0, 1, 1);
        m_rawImage.SetNativeSize();

        // Marks a new photo, so setCurrentmodelInfo unlocks the editing controls and OnDownScale
        // uses the factor 1.
        m_isInitloadPhoto = true;
        m_isLoadUserPhoto = true;

        SetSaveButtonInteractable(true);

        setCurrentmodelInfo(m_currentModelId);
    }

    private IEnumerator screenAndMakeTexture(System.Action endFucn)
    {
        // The eyes and head overlay are hidden so the capture holds only the photo under the mask.
        // Waiting for the end of the frame lets ReadPixels read the frame rendered without them.
        m_modelEyes.SetActive(false);
        m_modelHead.SetActive(false);

        yield return new WaitForEndOfFrame();

        int width = (int)(m_kFaceWidthRate * Screen.height);
        int stepHeight = (int)(m_kFaceStepHeightRate * Screen.height);
        int stepWidth = (Screen.width - width) / 2;

        Texture2D tex = new Texture2D(width, width, TextureFormat.ARGB32, false);
        // ReadPixels takes screen coordinates from the bottom-left corner, so stepHeight offsets
        // the square up from the bottom edge.
        tex.ReadPixels(new Rect(stepWidth, stepHeight, width, width), 0, 0);

        if (m_tex != null)
        {
            Destroy(m_tex);
        }

        // The scaled copy replaces the previous capture, and the full-size read is destroyed once
        // it has been scaled.
        m_tex = TMonoSingleton<UserBossManager>.Instance.ScaleTexture(tex, UserBossManager.kFacePictureSize, UserBossManager.kFacePictureSize);
        Destroy(tex);
        // The face is always saved into the kBossStartIndex slot.
        m_currentFaceModelId = UserBossManager.kBossStartIndex;

        m_tex.Apply();
        byte[] bytes = m_tex.EncodeToPNG();
        // The UTC tick count keeps each file name distinct; the same string is passed to
        // SetUserBossFace with the name.
        string dateString = (DateTime.UtcNow).Ticks.ToString();
        string path = Application.persistentDataPath + "/" + UserBossManager.kFaceFileName + dateString + ".png";
        File.WriteAllBytes(path, bytes);
        
        m_modelEyes.SetActive(true);
        m_modelHead.SetActive(true);

        TMonoSingleton<UserBossManager>.Instance.SetUserBossFace(m_currentFaceModelId, m_inputUserNameField.text, dateString);
        // Save is disabled after storing, so confirmSave will not prompt again; only then does the
        // callback (Close or the popup) run.
        SetSaveButtonInteractable(false);
        setCurrentmodelInfo(m_currentModelId);

        if (endFucn != null)
            endFucn();
    }

    public void SetSaveButtonInteractable(bool isInteractable)
    {
        // Skips the assignment when the state is unchanged.
        if (m_btSave.interactable == isInteractable)
            return;

        m_btSave.interactable = isInteractable;
    }
    #endregion
}
