/*
 * Pools and spawns the game's hit, text, combo, boss-reward, double-text and dead-bomb effects.
 * Load builds each ObjectPool one frame apart from the next. Each pool gets a count, a factory
 * that clones the matching prefab under this transform in an inactive state, and an initializer
 * that activates the object and passes it current state. That state lives in shared fields: the
 * effect position, the combo number and the boss score and gold. Callers set these through
 * SetEffectPosition, PopTextComboEffect and PopBossCatch before the matching pop. Text effects are
 * also tracked in m_activeTextList, whose size gives each new text its stacking index. Initialize
 * has to run before any text pop, because it creates that list. AllObjectDisable turns everything
 * off and empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PelbeLor.Library;
using UnityEngine;

public class EffectCreateBox : MonoBehaviour, IPreloadable
{
    /// <summary>
    /// Prefabs that the Create methods clone; each pool's factory uses one of them.
    /// </summary>
    public GameObject SmashEffectNomalSet;
    public GameObject SmashEffectPerfectSet;
    public GameObject PerfectEffectSet;
    public GameObject TimeIncreaseEffectSet;
    public GameObject TimeDecreaseEffectSet;
    public GameObject ComboEffectSet;
    public GameObject BossScorePlusSet;
    public GameObject BossGoldPlusSet;
    public GameObject DeadBombSet;
    public GameObject DoubleTextSet;

    private ObjectPool<SmashEffect> m_smashEffectNomalPool;      //타격 시 발생할 nomal 이펙트
    private ObjectPool<SmashEffect> m_smashEffectPerfectPool;    //타격 시 발생할 perfect 이펙트
    private ObjectPool<TextEffect> m_textPerfectEffectPool;   // perfect를 외칠 이펙트
    private ObjectPool<TextEffectCombo> m_textComboEffectPool;   // combo를 외칠 이펙트
    private ObjectPool<BossCatchEffectScore> m_bossScorePlusPool;
    private ObjectPool<BossCatchEffectGold> m_bossGoldPlusPool;
    private ObjectPool<DeadBomb> m_deadBombPool;
    private ObjectPool<DoubleTextEffect> m_doubleTextPool;

    /// <summary>
    /// Holds the text and combo effect objects added by their initializers. Its Count just after an
    /// add becomes that effect's index: a third text on screen gets 3.
    /// </summary>
    private List<GameObject> m_activeTextList; // Text 만 관리

    /// <summary>
    /// A single shared position read by the smash, perfect-text, combo and double-text initializers
    /// at pop time.
    /// </summary>
    private Vector3 m_effectPosition;

    private Vector3 m_fixEffectPosition;
    /// <summary>
    /// Combo number handed to the next combo text; PopTextComboEffect sets it just before popping.
    /// </summary>
    private int m_comboCount;
    /// <summary>
    /// Boss reward values that PopBossCatch sets and the two boss initializers read.
    /// </summary>
    private int m_bossAddScore;
    private int m_bossAddGold;

    public void Initialize()
    {
        // Only creates the text list; the pools themselves are built in Load.
        m_activeTextList = new List<GameObject>();
    }

    public void Load(Action callback)
    {
        StartCoroutine(load(callback));
    }

    IEnumerator load(Action callback)
    {
        //이펙트 오브젝트 풀
        m_smashEffectNomalPool = new ObjectPool<SmashEffect>(4, CreateSmashEffectNomal, InitializeSmashEffect);
        // Yielding after each pool spreads the prefab instantiation over several frames instead of
        // one.
        yield return null;
        m_smashEffectPerfectPool = new ObjectPool<SmashEffect>(2, CreateSmashEffectPerfect, InitializeSmashEffect);
        yield return null;

        //텍스트 이펙트 오브젝트 풀
        m_textPerfectEffectPool = new ObjectPool<TextEffect>(1, CreateTextPerfectEffect, InitializeTextEffect);
        yield return null;
        m_textComboEffectPool = new ObjectPool<TextEffectCombo>(6, CreateTextComboEffect, InitializeTextComboEffect);
        yield return null;
        m_bossScorePlusPool = new ObjectPool<BossCatchEffectScore>(1, CreateBossPlusScore, InitializeBossPlusScore);
        yield return null;
        m_bossGoldPlusPool = new ObjectPool<BossCatchEffectGold>(1, CreateBossPlusGold, InitializeBossPlusGold);
        yield return null;
        m_deadBombPool = new ObjectPool<DeadBomb>(1, CreateDeadBomb, InitializeDeadBomb);
        yield return null;
        m_doubleTextPool = new ObjectPool<DoubleTextEffect>(3, CreateDoubleText, InitializeDoubleText);
        yield return null;

        // Called only after all eight pools exist, so Pop methods are usable from the callback on.
        callback();
    }

    public void PopSmashEffectNomal()
    {
        m_smashEffectNomalPool.PopObject();
    }

    public void PopEffectPerfect()
    {
        // A perfect hit pops both the perfect smash effect and the perfect text together, and both
        // use the same m_effectPosition.
        m_smashEffectPerfectPool.PopObject();
        m_textPerfectEffectPool.PopObject();
    }

    public void PopTextComboEffect(int number)
    {
        // Stored before popping so InitializeTextComboEffect passes this number to the new combo
        // text.
        m_comboCount = number;
        m_textComboEffectPool.PopObject();
    }

    public void SetEffectPosition(Vector3 _pos)
    {
        m_effectPosition = _pos;
    }

    public void SetFixEffectPosition(Vector3 fixPos)
    {
        m_fixEffectPosition = fixPos;
    }

    public void PopBossCatch(int _score, int _gold)
    {
        // Both values are set before either pop, so the score and gold initializers each see the
        // value for this catch.
        m_bossAddScore = _score;
        m_bossAddGold = _gold;
        m_bossScorePlusPool.PopObject();
        m_bossGoldPlusPool.PopObject();
    }

    public void PopDeadBomb()
    {
        m_deadBombPool.PopObject();
    }

    public void PopDoubleText()
    {
        m_doubleTextPool.PopObject();
    }

    public bool IsDeadBombActive()
    {
        // Returns true as soon as any pooled bomb object is active, by scanning the pool's
        // m_objectPoolList.
        for (int i = 0; i < m_deadBombPool.m_objectPoolList.Count; i++)
        {
            if (m_deadBombPool.m_objectPoolList[i].gameObject.activeSelf)
                return true;
        }

        return false;
    }

    public void AllObjectDisable()
    {
        // Smash, perfect-text, double-text and bomb objects are simply deactivated. Combo and boss
        // effects go through their own Disable method.
        foreach (SmashEffect effect in m_smashEffectNomalPool.m_objectPoolList)
        {
            effect.gameObject.SetActive(false);
        }

        foreach (SmashEffect effect in m_smashEffectPerfectPool.m_objectPoolList)
        {
            effect.gameObject.SetActive(false);
        }

        foreach (TextEffect effect in m_textPerfectEffectPool.m_objectPoolList)
        {
            effect.gameObject.SetActive(false);
        }

        foreach (TextEffectCombo effect in m_textComboEffectPool.m_objectPoolList)
        {
            effect.Disable();
        }

        foreach (BossCatchEffectScore plusEffect in m_bossScorePlusPool.m_objectPoolList)
        {
            plusEffect.Disable();
        }

        foreach (BossCatchEffectGold goldEffect in m_bossGoldPlusPool.m_objectPoolList)
        {
            goldEffect.Disable();
        }

        foreach (DoubleTextEffect doubleText in m_doubleTextPool.m_objectPoolList)
        {
            doubleText.gameObject.SetActive(false);
        }

        foreach (DeadBomb deadBomb in m_deadBombPool.m_objectPoolList)
        {
            deadBomb.gameObject.SetActive(false);
        }

        // Clearing the list resets the text stacking index, so the next text starts at 1 again.
        m_activeTextList.Clear();
    }

    public void RemoveActiveList(GameObject _gameObject)
    {
        // Objects that are not in the list are ignored, so a second removal of the same object has
        // no effect.
        if (!m_activeTextList.Contains(_gameObject))
        {
            return;
        }

        m_activeTextList.Remove(_gameObject);
    }

    SmashEffect CreateSmashEffectNomal()
    {
        // Each factory follows one pattern: clone the prefab, parent it under this transform, and
        // leave it inactive until its initializer runs.
        var _item = Instantiate(SmashEffectNomalSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<SmashEffect>();
    }

    SmashEffect CreateSmashEffectPerfect()
    {
        var _item = Instantiate(SmashEffectPerfectSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<SmashEffect>();
    }

    void InitializeSmashEffect(SmashEffect smashEffect)
    {
        // Activation comes before Initialize, so the effect's own setup runs on an active object.
        smashEffect.gameObject.SetActive(true);
        smashEffect.Initialize(m_effectPosition);
    }

    TextEffect CreateTextPerfectEffect()
    {
        var _item = Instantiate(PerfectEffectSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<TextEffect>();
    }

    TextEffect CreateTextTimeIncreaseEffect()
    {
        var _item = Instantiate(TimeIncreaseEffectSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<TextEffect>();
    }

    TextEffect CreateTextTimeDecreaseEffect()
    {
        var _item = Instantiate(TimeDecreaseEffectSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<TextEffect>();
    }

    void InitializeTextEffect(TextEffect textEffect)
    {
        // The add comes before Initialize, so the count passed in includes this effect.
        m_activeTextList.Add(textEffect.gameObject);
        textEffect.gameObject.SetActive(true);
        textEffect.Initialize(m_effectPosition, m_activeTextList.Count);
    }

    TextEffectCombo CreateTextComboEffect()
    {
        var _item = Instantiate(ComboEffectSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<TextEffectCombo>();
    }

    void InitializeTextComboEffect(TextEffectCombo textEffect)
    {
        m_activeTextList.Add(textEffect.gameObject);
        textEffect.gameObject.SetActive(true);
        // The combo effect gets the position, its stacking index and the combo number stored by
        // PopTextComboEffect.
        textEffect.Initialize(m_effectPosition, m_activeTextList.Count, m_comboCount);
    }

    BossCatchEffectScore CreateBossPlusScore()
    {
        var _item = Instantiate(BossScorePlusSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<BossCatchEffectScore>();
    }

    void InitializeBossPlusScore(BossCatchEffectScore bossPlus)
    {
        bossPlus.gameObject.SetActive(true);
        // Boss effects get only their amount and a false flag, with no position.
        bossPlus.Initialize(m_bossAddScore, false);
    }

    BossCatchEffectGold CreateBossPlusGold()
    {
        var _item = Instantiate(BossGoldPlusSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<BossCatchEffectGold>();
    }

    void InitializeBossPlusGold(BossCatchEffectGold bossGold)
    {
        bossGold.gameObject.SetActive(true);
        bossGold.Initialize(m_bossAddGold, false);
    }

    DeadBomb CreateDeadBomb()
    {
        var _item = Instantiate(DeadBombSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<DeadBomb>();
    }

    void InitializeDeadBomb(DeadBomb deadBomb)
    {
        deadBomb.gameObject.SetActive(true);
        // The bomb gets no position or value; it is only activated and initialized.
        deadBomb.Initialize();
    }

    DoubleTextEffect CreateDoubleText()
    {
        var _item = Instantiate(DoubleTextSet);
        _item.transform.SetParent(transform);       //부모변경
        _item.SetActive(false);
        return _item.GetComponent<DoubleTextEffect>();
    }

    void InitializeDoubleText(DoubleTextEffect doubleText)
    {
        doubleText.gameObject.SetActive(true);
        doubleText.Initialize(m_effectPosition);
    }
}
