/*
 * Fills one row of a friend ranking list with rank, name, score and face picture, and lets the row
 * be picked to copy that friend's picture elsewhere. Initialize must run first, since it looks up
 * the child widgets the other methods use.
 */
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine.UI;

public class UIFBScorePanel : MonoBehaviour
{
    private Text m_textRank;
    private Text m_textScore;
    private Text m_textName;
    private RawImage m_rawFaceImage;
    private Image m_backImage;

    private GameObject m_btSelect;

    private string m_userId;

    public void Initialize()
    {
        m_textRank = transform.FindChild("TextRank").GetComponent<Text>();
        m_textScore = transform.FindChild("TextScore").GetComponent<Text>();
        m_textName = transform.FindChild("TextName").GetComponent<Text>();
        m_rawFaceImage = transform.FindChild("ImageFace").GetComponent<RawImage>();
        m_btSelect = transform.FindChild("BtSelect").gameObject;

        m_backImage = transform.GetComponent<Image>();

        m_userId = string.Empty;
    }

    public void SetInitValues(string userId, int rank, string name, int score, Texture faceTexure, bool isScoreMode)
    {
        m_userId = userId;
        m_textRank.text = rank.ToString();
        m_textName.text = name;
        m_textScore.text = score.ToString();
        m_rawFaceImage.texture = faceTexure;

        // The player's own row takes colour 0; other rows alternate by rank parity, so rank 3
        // takes colour 1 and rank 4 takes colour 2.
        if (userId == DRABEROFaceBookManager.Instance.MyUserId)
        {
            m_backImage.color = UIManager.Instance.UIFaceBookFriend.BackPanelColor[0];
        }
        else if (rank % 2 == 1)
        {
            m_backImage.color = UIManager.Instance.UIFaceBookFriend.BackPanelColor[1];
        }
        else
        {
            m_backImage.color = UIManager.Instance.UIFaceBookFriend.BackPanelColor[2];
        }

        // Score mode shows the score and hides the select button; select mode does the reverse.
        m_btSelect.SetActive(!isScoreMode);
        m_textScore.gameObject.SetActive(isScoreMode);
    }

    public void OnClickSelect()
    {
        // With no cached picture for this id, the face stays unchanged but the panel still closes.
        if (DRABEROFaceBookManager.Instance.FriendPictureDict.ContainsKey(m_userId))
        {
            UIManager.Instance.UIFriendBear.SetFaceRawImage(DRABEROFaceBookManager.Instance.FriendPictureDict[m_userId]);
        }

        UIManager.Instance.UIFaceBookFriend.Close();
    }
}
