/*
 * Player character that owns a Ball, a Point, a CharacterEffect and a state controller. The
 * parameterless Initialize runs setup: it caches child renderers, registers eight state processors
 * and starts in kInvalid, raises the sort order, hides the object and applies the current outfit.
 * Initialize(id) then prepares each game: it loads power from data, resets effects and the death
 * type, shows the object and enters kIdle. Update forwards the frame time to the state controller,
 * and DoEffect routes taps first to the ball and otherwise to the point.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using PelbeLor.Library;

/// <summary>プレイヤー</summary>
public class Character : MonoBehaviour,IEffect
{
    // ====================================
    // Property/Field/Instance
    // ====================================
    private DeadType                        m_deadType;          //死んだ時のタイプを保存する
    private TStateController<CharacterState> m_stateController; 
    private int                             m_characterID;       //キャラクタID
    private CharacterEffect                 m_characterEffect;   //キャラクタエフェクト
    private int                             m_characterPower;    //キャラクタ強さ
    private Ball                            m_ball;              //Ball
    private Point                           m_point;             //Point
    private GameObject						m_characterImg;      //ユーザーボス表示を切る

    /// <summary>
    /// Indexed by the outfit's integer value in SetCharacterModel.
    /// </summary>
    public Sprite[] CharHeadSprite;

    //　弾く当たりを貰う用
    private bool                            m_isClear;

      // ====================================
    // 属性
    // ====================================
    public DeadType GetDeadType
    {
        get { return m_deadType; }
    }
    public TStateController<CharacterState> StateController
    {
        get { return m_stateController; }
    }
    public int characterID
    {
        get { return m_characterID; }
        set { m_characterID = value; }
    }
    public CharacterEffect GetCharacterEffect
    {
        get { return m_characterEffect; }
    }
    public int CharacterPower
    {
        get { return m_characterPower; }
    }
    public Ball GetBall
    {
        get { return m_ball; }
    }
    public Point GetPoint
    {
        get { return m_point; }
    }
    //　弾く当たりを貰う用
    public bool IsClear
    {
        get { return m_isClear; }
        set { m_isClear = value; }
    }

    // ====================================
    // Behaviour / Function
    // ====================================

    // キャラクタの初期化
    public void Initialize()
    {
        m_characterImg = transform.FindChild("Character").gameObject;

        m_ball = transform.FindChild("Ball/Ball").GetComponent<Ball>();
        m_point = transform.FindChild("Point").GetComponent<Point>();

        //スプライトを変えれるようにするため
        m_itemSpriteRenderer = transform.FindChild("Character/cha_head00/item/cha_item00").GetComponent<SpriteRenderer>();

        // The slot order matters to SetCharacterModel: slot 0 takes the head sprite, slots 1 to 4
        // take the body colour, 5 and 6 the swing colour, 7 and 8 the hand colour, and 9 to 11 the
        // claw colour.
        charSpriteRendererArray = new SpriteRenderer[12];

        // 読み込みにくいので配列初期化
        charSpriteRendererArray[0] = m_characterImg.transform.FindChild("cha_head00").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[1] = m_characterImg.transform.FindChild("cha_body00").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[2] = m_characterImg.transform.FindChild("cha_arm00").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[3] = m_characterImg.transform.FindChild("cha_arm01").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[4] = m_characterImg.transform.FindChild("cha_arm04").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[5] = m_characterImg.transform.FindChild("cha_arm02").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[6] = m_characterImg.transform.FindChild("cha_arm03").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[7] = m_characterImg.transform.FindChild("cha_arm02/cha_arm02_1").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[8] = m_characterImg.transform.FindChild("cha_arm03/cha_arm03_1").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[9] = m_characterImg.transform.FindChild("cha_arm02/cha_arm02_2").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[10] = m_characterImg.transform.FindChild("cha_arm03/cha_arm03_2").GetComponent<SpriteRenderer>();
        charSpriteRendererArray[11] = m_characterImg.transform.FindChild("cha_arm04/cha_arm04_1").GetComponent<SpriteRenderer>();

        // クラスの初期化
        m_ball.Initialize(this);
        m_point.Initialize(this);
        m_characterEffect = new CharacterEffect(this);

        // ニューステート
        m_stateController = new TStateController<CharacterState>();
        m_stateController.AddState(CharacterState.kIdle, new CharacterIdleProcessor(this));
        m_stateController.AddState(CharacterState.kAttack, new CharacterAttackProcessor(this));
        m_stateController.AddState(CharacterState.kHit, new CharacterHitProcessor(this));
        m_stateController.AddState(CharacterState.kAvoid, new CharacterAvoidProcessor(this));
        m_stateController.AddState(CharacterState.kLose, new CharacterLoseProcessor(this));
        m_stateController.AddState(CharacterState.kWin, new CharacterWinProcessor(this));
        m_stateController.AddState(CharacterState.kDie, new CharacterDieProcessor(this));
        m_stateController.AddState(CharacterState.kGacha, new CharacterGachaProcessor(this));
        // No processor is added for kInvalid here; Initialize(id) later moves to kIdle.
        m_stateController.ChangeState(CharacterState.kInvalid);
        // 描画順の変更
        var children = gameObject.transform.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (var child in children)
        {
            child.sortingOrder += 60;
        }
        // The object stays hidden until Initialize(id) activates it, so Update and the state
        // controller do not run before a game starts.
        gameObject.SetActive(false);

        SetCharacterModel(CostumeManager.Instance.CurrentOutfitType);
    }

    private void Update()
    {
        m_stateController.Update(Time.deltaTime);
    }

    // ゲーム毎に行う初期化
    public void Initialize(int id)
    {
        m_characterID = id;
        m_characterPower = DataManager.Instance.characterDataStorage.GetCharacterData(m_characterID).characterPower;

        m_characterEffect.DisableAllEffect();
        InitDeadType();
        gameObject.SetActive(true);
        SetCharacterImgActive(true);
        m_stateController.ChangeState(CharacterState.kIdle);

        // The ball and point are re-initialised after entering kIdle, which hides the ball group
        // again.
        InitBall();
        InitPoint();
    }

	public void SetCharacterImgActive(bool _isAct)
	{
		m_characterImg.SetActive (_isAct);
	}

	/// <summary>
	/// Found under the head's item child during Initialize; SetCharacterItem swaps its sprite.
	/// </summary>
	private SpriteRenderer m_itemSpriteRenderer;

	public void SetCharacterItem(Sprite sprite)
	{
		m_itemSpriteRenderer.sprite = sprite;
	}

    /// <summary>死んだ時のタイプの初期化</summary>
    public void InitDeadType()
    {
        m_deadType = DeadType.kInvalid;
    }
    /// <summary>死んだ時のタイプの設定</summary>
    public void SetDeadType(DeadType _deadType)
    {
        m_deadType = _deadType;
    }
    /// <summary>全てのエフェクトの無効化</summary>
    public void DisabledAllEffect()
    {
        m_characterEffect.DisableAllEffect();
        // The ball group and the point are hidden along with the effects.
        m_ball.Destroy();
        m_point.SetActive(false);
    }
    /// <summary>当たったかどうかを確認用 オブジェクトがアクティブになっているか確認</summary>
    public bool IsAvoidAct()
    {
        return (m_point.IsAct() || m_ball.IsAct());
    }
    /// <summary>当たった時の移動させるステート</summary>
    public void SetHitState()
    {
        // The main camera shakes by 0.4 on each axis for 0.5 seconds as the kHit state begins.
        iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 0.5f);
        m_stateController.ChangeState(CharacterState.kHit);
    }
    /// <summary>タップ時タイプ判断</summary>
    public void DoEffect(Collider2D collider)
    {
        // The ball takes priority: while its group is active, a tap only starts its drag, and the
        // point gets the tapped collider's name only when the ball is hidden.
        if (m_ball.IsAct())
        {
            m_ball.MoveEnable = true;
            return;
        }
        if (m_point.IsAct())
        {
            m_point.OnClicked(collider.name);
        }
    }

    // ====================================
    // function/Event
    // ====================================
    public void InitBall()
    {
        m_ball.Initialize(this);
    }
    public void InitPoint()
    {
        m_point.Initialize(this);
    }

	public Color[] BodyColor,SwingColor,HandColor,ClawColor;

	private SpriteRenderer[] charSpriteRendererArray;

	public void SetCharacterModel(OutfitType bmType)
	{
        // The outfit's integer value indexes the head sprite array and each colour array, so
        // outfit value 2 uses CharHeadSprite[2], BodyColor[2] and so on; every array needs an
        // entry at that index.
        charSpriteRendererArray[0].sprite = CharHeadSprite[(int)bmType];
		for(int i = 1 ; i < charSpriteRendererArray.Length ; ++i)
		{
            if (i < 5)
            {
				charSpriteRendererArray[i].color = BodyColor [(int)bmType];
            }else if (i < 7)
            {
				charSpriteRendererArray[i].color = SwingColor [(int)bmType];
            }else if (i < 9)
            {
				charSpriteRendererArray[i].color = HandColor [(int)bmType];
            }
            else
            {
				charSpriteRendererArray[i].color = ClawColor [(int)bmType];
            }
		}
	}
}
