/*
 * Handles pointer events for a UI image. In load mode a press asks the friend-bear UI to load a
 * photo; otherwise dragging moves the image by the mouse delta between moves. Each move is applied
 * to the parent pivot and then folded into the image's own local position, so the pivot stays at
 * zero.
 */
using UnityEngine.UI;

using UnityEngine;
using PelbeLor.Library.Unity;

public class ImageEvent : MonoBehaviour
{
    float m_currentScale = 1.0f;

    float m_distance;

    RectTransform m_rectTransform;
    RectTransform m_pivotRectTransform;

    Vector3 m_preMousePos = Vector3.zero;
    Vector3 m_downPos;

    bool m_isButtonLoadActive;

    void Start()
    {
        m_pivotRectTransform = transform.parent.GetComponent<RectTransform>();
        m_rectTransform = transform.GetComponent<RectTransform>();
    }

    public void setButtonLoadActive(bool isActive)
    {
        m_isButtonLoadActive = isActive;
    }

    public void OnPointDown()
    {
        if (m_isButtonLoadActive)
        {
            TMonoSingleton<UIManager>.Instance.UIFriendBear.OnClickLoadPhoto();
        }
        else{
            if (Input.GetMouseButtonDown(0))
            {
                m_downPos = Input.mousePosition;
            }
        }
    }

    public void OnPointUp()
    {
        m_preMousePos = Vector3.zero;
    }

    public void OnPointMove()
    {
        if (m_isButtonLoadActive)
        {
            return ;
        }

        if (Input.GetMouseButton(0))
        {
            // Zero marks that no earlier sample exists, and OnPointUp resets it to zero so a new
            // drag starts without a jump.
            if (m_preMousePos != Vector3.zero)
            {
                // Reparenting to the grandparent and back keeps the image's world position while
                // the pivot returns to zero, which moves the offset into the image's local
                // position.
                m_pivotRectTransform.localPosition += (Input.mousePosition - m_preMousePos);
                m_rectTransform.SetParent(m_pivotRectTransform.parent);
                m_pivotRectTransform.localPosition = Vector3.zero;
                m_rectTransform.SetParent(m_pivotRectTransform);
                // Any actual move enables the save button.
                TMonoSingleton<UIManager>.Instance.UIFriendBear.SetSaveButtonInteractable(true);
            }
            m_preMousePos = Input.mousePosition;
        }
    }

    
}
