/*
 * Shows a number as a row of digit sprites beside the "Text" child sprite, and plays one disappear
 * animation on the text and on every digit. InitbasicInfo must run first, because it creates the
 * digit list and caches the text animator and width that Initialize and CreateNumber read.
 * Initialize destroys the digits from the previous use, reactivates the object, splits the number
 * into digits and builds one sprite object per digit. Disable destroys the digits and deactivates
 * the object, after which isReusable reports it free for the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using PelbeLor.Library;

public class BossCatchEffectBase : MonoBehaviour, IObjectPool {
    public Sprite[] NumSet;

    private const string m_animationString = "BossPlus_disappear";

    private List<GameObject> m_numList;
    /// <summary>
    /// 80% of the text sprite's half width. The first digit slot starts this far to the right of
    /// the object's position.
    /// </summary>
    private float m_imgHalfWidth;

    private bool m_isPlay;
    private Animator m_animator;


    public List<GameObject> GetNumList {
        get {
            return m_numList;
        }
    }
    public bool IsPlay {
        get {
            return m_isPlay;
        }
        set {
            m_isPlay = value;
        }
    }
    public Animator GetAnimator {
        get {
            return m_animator;
        }
    }

    public void InitbasicInfo() {
        m_numList = new List<GameObject>();

        m_animator = transform.FindChild("Text").GetComponent<Animator>();

        m_imgHalfWidth = m_animator.GetComponent<SpriteRenderer>().bounds.extents.x * 0.8f;
    }
    public void Initialize(int _number, bool isTime) {
        // Digit objects are created without a parent, so they are not children of this object and
        // must be destroyed explicitly.
        for (int i = m_numList.Count - 1; i >= 0; --i) {
            Destroy(m_numList[i].gameObject);
        }
        m_numList.Clear();

        m_isPlay = false;

        gameObject.SetActive(true);

        int digit = GetDigit(_number);

        for (int i = 0; i < digit; ++i) {
            int num;

            // 첫번째 1의자리
            if (i == 0) {
                num = _number % 10;
            } else {
                // Digit i is (n mod 10^(i+1)) / 10^i. For 352, i=1 gives 52/10 = 5 and i=2 gives
                // 352/100 = 3.
                num = (_number % (int)Mathf.Pow(10, i + 1)) / (int)Mathf.Pow(10, i);
            }

            // Digits are taken from the ones place upward but placed in slot digit - i. For 352,
            // the 2 gets slot 3 and the 3 gets slot 1, so the number reads left to right.
            int currentDigit = digit - i;

            GameObject obj = CreateNumber(num, currentDigit);
            GetNumList.Add(obj);
        }
    }

    /// <summary>
    /// Counts decimal digits by repeated division: 0 through 9 give 1, and 352 gives 3.
    /// </summary>
    public int GetDigit(int _number) {
        int digit = 1;
        int temp = _number / 10;

        while (temp != 0) {
            temp = temp / 10;
            ++digit;
        }

        return digit;
    }
    public GameObject CreateNumber(int _num, int _digit) {
        GameObject parent = new GameObject();
        GameObject child = new GameObject();


        SpriteRenderer numImg = child.AddComponent<SpriteRenderer>();
        numImg.sprite = NumSet[_num];
        numImg.sortingOrder = 100;

        Animator animator = child.AddComponent<Animator>();
        animator.runtimeAnimatorController = m_animator.runtimeAnimatorController;
        child.AddComponent<AnimationEvent>();

        child.transform.localScale = new Vector3(1f, 1f, 1f);
        parent.transform.localScale = new Vector3(1f, 1f, 1f);

        Vector3 temp = transform.position;
        temp.x += m_imgHalfWidth + _digit * NumSet[_digit].bounds.extents.x * 2;
        parent.transform.position = temp;

        child.transform.SetParent(parent.transform);

        return parent;
    }
    public void AnimationPlayDisAppear() {
        m_animator.Play(m_animationString);

        for(int i = 0; i < m_numList.Count; ++i) {
            m_numList[i].transform.GetChild(0).GetComponent<Animator>().Play(m_animationString);
        }
    }
    public void Disable() {
        for (int i = m_numList.Count - 1; i >= 0; --i) {
            Destroy(m_numList[i].gameObject);
        }
        gameObject.SetActive(false);
    }
    public bool isReusable() {
        return !gameObject.activeSelf;
    }
}
