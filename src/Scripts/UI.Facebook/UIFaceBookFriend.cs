using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;


using PelbeLor.Library.Unity;
using PelbeLor.Library;

/// <summary>
/// 페이스북 관련 ui 입니다. 리더 보드(페이스북 내 공개 하이스코어), 사진 보드(페이스북 사진으로 구성)을 관리합니다.
/// </summary>
public class UIFaceBookFriend : UIBase
{
    bool m_isScoreMode;
    #region  UI component
    RectTransform m_gridPanelRect;
    Transform m_maskPanelTransform;
    public Color[] BackPanelColor;
    public List<UIFBScorePanel> m_uiFBScoerPanelList;
    GameObject m_btLogin;
    Text m_textTitle;
    Text m_textInviteButton;
    #endregion
    public RectTransform GridPanelRect { get { return m_gridPanelRect; } }

    #region UIBase 상속
    /// <summary>
    /// UIFaceBookFriend 초기화
    /// </summary>
    public override void Initialize()
    {
        m_popUp = new UIPopUp(gameObject, 1, Close);

        m_gridPanelRect = transform.FindChild("BackPanel/ItemBackPanel/MaskBack/GridPanel").GetComponent<RectTransform>();
        m_btLogin = transform.FindChild("BackPanel/ItemBackPanel/MaskBack/BtLogin").gameObject;
        // The grid's parent is captured here, before any reparenting, so every later load puts the
        // grid back under this mask panel.
        m_maskPanelTransform = m_gridPanelRect.parent;
        m_uiFBScoerPanelList = new List<UIFBScorePanel>();

        m_textTitle = transform.FindChild("BackPanel/Title").GetComponent<Text>();
        m_textInviteButton = transform.FindChild("BtClicked/Text").GetComponent<Text>();
    }
    #endregion

    /// <summary>
    /// UIGridPanel 아이템들을 셋팅합니다.
    /// </summary>
    /// <param name="isScore">표시 모드 isScore이면 하이스코어 모드를 보여주고 아니면 페이스북 사진 모드가 됩니다.</param>
    public void SetFriendPanelItem(bool isScore)
    {
        //logins 되있는 상황이면 사진이나 스코어를 그리드에 그려준다.
        if (DRABEROFaceBookManager.Instance.IsLogin == true)
        {
            //하이 스코어 리스트를 가져옵니다.
            var scoreList = DRABEROFaceBookManager.Instance.ScoreList;
            if (scoreList != null && scoreList.Count > 0)
            {
                for (int i = 0; i < scoreList.Count; i++)
                {
                    //스코어 데이터가 더 들어온경우
                    if (i >= m_uiFBScoerPanelList.Count)
                    {
                        //그리드 판넬에 셀을 추가해준다. 
                        addFriendPanelList();

                        //그리고 자신을 그려준다.
                        m_uiFBScoerPanelList[i].Initialize();
                    }
                    //인덱스 번호에 해당하는 스코어 정보를 가져온다.
                    FaceBookScoreInfo scoreInfo = DRABEROFaceBookManager.Instance.GetScoreInfo(i);

                    //해당 아이디가 딕션어리에 들어있으면 -> 사진과 함께 출력한다
                    if (DRABEROFaceBookManager.Instance.FriendPictureDict.ContainsKey(scoreInfo.UserId) == true)
                    {
                        // The rank shown is the index plus one, so the first score entry is rank
                        // 1.
                        m_uiFBScoerPanelList[i].SetInitValues(scoreInfo.UserId, i + 1, scoreInfo.UserName, scoreInfo.Score, DRABEROFaceBookManager.Instance.FriendPictureDict[scoreInfo.UserId], isScore);
                    }
                    //사진이 아직 없으면 사진 없이 출력한다
                    else
                    {
                        // A friend whose picture is not yet in FriendPictureDict is still listed,
                        // with a null picture.
                        m_uiFBScoerPanelList[i].SetInitValues(scoreInfo.UserId, i + 1, scoreInfo.UserName, scoreInfo.Score, null, isScore);
                    }
                }

                // Surplus panels are trimmed only when the score list is non-empty. A null or
                // empty list leaves every existing panel as it was.
                if (m_uiFBScoerPanelList.Count > scoreList.Count)
                {
                    int surplusPanelCount = m_uiFBScoerPanelList.Count - scoreList.Count;
                    for (int i = 0; i < surplusPanelCount; i++)
                    {
                        // The last panel is always taken, so the panels still kept are exactly
                        // those at indices below scoreList.Count. With 5 panels and 3 scores, the
                        // panels at indices 4 and 3 are destroyed.
                        UIFBScorePanel scorePanel = m_uiFBScoerPanelList[m_uiFBScoerPanelList.Count - 1];
                        m_uiFBScoerPanelList.Remove(scorePanel);
                        Destroy(scorePanel.gameObject);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// grid panel의 부모를 셋팅 합니다.
    /// </summary>
    /// <param name="parent">scoreGridPanel 또는 photoGridPanel의 Transform</param>
    public void SetGridPanelParent(Transform parent)
    {
        m_gridPanelRect.SetParent(parent);
        // The new parent must carry a ScrollRect, which then scrolls the grid panel.
        parent.GetComponent<ScrollRect>().content = m_gridPanelRect;
    }

    /// <summary>
    /// 페이스북 유저 판넬 아이템을 추가합니다. 
    /// </summary>
    void addFriendPanelList()
    {
        GameObject item = Instantiate(TMonoSingleton<ResourceManager>.Instance.Load<GameObject>("Prefabs/UIFBScorePanel"));
        // SetParent keeps the world transform by default, which can alter the local scale, so the
        // scale is reset to one below.
        item.transform.SetParent(m_gridPanelRect);
        item.transform.localScale = Vector3.one;
        UIFBScorePanel uiScorePanel = item.GetComponent<UIFBScorePanel>();
        m_uiFBScoerPanelList.Add(uiScorePanel);
    }

    /// <summary>
    /// 페이스북 로그인 버튼
    /// </summary>
    public void OnClickLogin()
    {
        //로그인 또는 이미 로그인 했을 경우 LoadDataOpneGridPanel 한다.
        DRABEROFaceBookManager.Instance.Login(() =>
        {
            // The login button is hidden only after the login callback runs.
            m_btLogin.SetActive(false);
            LoadDataOpneGridPanel(m_maskPanelTransform, m_isScoreMode);
        });
    }

    /// <summary>
    /// 이 FaceBookPanel을 오픈하면, 페이스북에 로그인 체크 -> (로그인) -> 하이스코어 그리드에 데이터 셋팅,
    /// </summary>
    /// <param name="isScoreMode">표시 모드 isScore이면 하이스코어 모드를 보여주고 아니면 페이스북 사진 모드가 됩니다.</param>
    public void Open(bool isScoreMode)
    {
        Open();

        //로그인 체크
        if (DRABEROFaceBookManager.Instance.IsLogin == true)
        {
            m_btLogin.SetActive(false);
            //하이 스코어 데이터를 가져오고 있는 중이라면, 
            if (DRABEROFaceBookManager.Instance.IsInitLoad == true)
            {
                // While the initial load is running, the grid is filled once after a single 0.2
                // second delay. The load state is not checked again after the delay.
                StartCoroutine(STSUtility.SleepEndEvent(() =>
                {
                    LoadDataOpneGridPanel(m_maskPanelTransform, isScoreMode);
                }, 0.2f));
            }
            //데이터를 가져오는 중이 아니라면
            else
            {
                //바로 LoadDataOpneGridPanel 메서드에서 페이스북 그리드 판넬 생성 및 해당 데이터 셋팅
                LoadDataOpneGridPanel(m_maskPanelTransform, isScoreMode);
            }
        }
        else
        {
            // Without a login the grid stays hidden and only the login button is shown.
            SetActiveGridPanel(false);
            m_btLogin.SetActive(true);
        }

        // Stored after the grid is loaded. OnClickLogin reuses this mode when login completes
        // later.
        m_isScoreMode = isScoreMode;
        //title text 변경
        if (isScoreMode == true)
        {
            m_textTitle.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.facebook.highscore.title");
            m_textTitle.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.facebook.highscore.title");
        }
        else
        {
            m_textTitle.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.facebook.photo.title");
            m_textTitle.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.facebook.photo.title");
        }

        m_textInviteButton.text = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetString("ui.facebook.invite.button");
        m_textInviteButton.font = TMonoSingleton<DataManager>.Instance.stringBagStorage.GetFont("ui.facebook.invite.button");

    }

    /// <summary>
    /// 켜져있는 gridpanel을 닫습니다, 또는 gridPanel을 킵니다.
    /// </summary>
    public void SetActiveGridPanel(bool isActive)
    {
        m_gridPanelRect.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// 그리드 판넬에 데이터를 로딩후 해당 판넬을 보여 줍니다.
    /// </summary>
    public void LoadDataOpneGridPanel(Transform gridParnet, bool isScoreMode = true)
    {
        SetGridPanelParent(gridParnet);
        SetActiveGridPanel(true);
        SetFriendPanelItem(isScoreMode);
    }

    #region Friend Invite
    /// <summary>
    /// 친구 초대 버튼
    /// </summary>
    public void OnClickInvite()
    {
        //로그인이 되어 있따면,
        if (DRABEROFaceBookManager.Instance.IsLogin == true)
        {
            //바로 유저 초대를 시작합니다.
            inviteFriend();
        }
        else
        {
            //비로그인 유저일 경우 로그인 후 inviteFriend 메서드를 실행합니다.
            DRABEROFaceBookManager.Instance.Login(() =>
            {
                inviteFriend();
            });
        }
    }


    /// <summary>
    /// 페이스북 친구를 게임에 초대합니다.
    /// </summary>
    void inviteFriend()
    {
        TMonoSingleton<PelbeLor.Library.DRABEROFaceBookManager>.Instance.InviteFirend((result) =>
        {
            // A null Error is treated as success. Both outcomes are only logged.
            if (result.Error == null)
            {
                Debug.Log(" inviteFriend ");
            }
            else
            {
                Debug.Log("InviteFirend Error : " + result.Error);
            }
        });
    }

    #endregion

    /// <summary>
    /// ui 페이스북의 open 관련 메서드입니다. 
    /// </summary>
    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// ui 페이스북의 close 관련 메서드입니다.
    /// </summary>
    public override void Close()
    {
        base.Close();
    }
}
