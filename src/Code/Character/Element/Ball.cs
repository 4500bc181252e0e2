/*
 * Drives the throwable ball and its guide. Create places the ball on the side given by the
 * direction and sets a goal on the opposite side. Setting MoveEnable starts the tap fade and lets
 * Update make the ball follow the input slider. checkBallPos snaps the ball back once it passes
 * 60% of its start distance, and sets the owner's IsClear when the snap lands on the goal side;
 * while IsClear is true, Update switches the current boss to kAttackMiss and hides the whole
 * group.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class Ball : MonoBehaviour
{
    // ====================================
    // Property/Field/Instance
    // ====================================
    private int		m_dir;              // 投げる方向
    // 球のゴールポジション
    private float	m_goalPoint;
    // XYを動かす
    private bool	m_moveEnable;
    // 色
    private Color m_initColor;
    private Color m_hitColor;
    // 初期座標
    private Vector3 m_initBallPos;
    // 初期化
    private bool m_isInit;

    private GameObject              parent;						//Ballの親
    private GameObject              m_startPoint;		//Ballに予測線
    private GameObject              m_endPoint;		//Ballに予測線	
    private SpriteRenderer      m_spriteRenderer;   //予測線の色を調整する

    private Character m_parent;

    // ====================================
    // Property/Field/接近器
    // ====================================
    public int GetDir
    {
        get { return m_dir; }
    }
    public bool MoveEnable
    {
        get { return m_moveEnable; }
        set
        {
            if (value)
            {
                // clickedBall starts after 0.1 seconds and repeats at the value Time.deltaTime had
                // when this setter ran.
                InvokeRepeating("clickedBall", 0.1f, Time.deltaTime);
                m_endPoint.SetActive(true);
            }
            else
            {
                CancelInvoke("clickedBall");
                // Releasing decides the outcome: a cleared ball ends the attack through the boss's
                // kAttackMiss state, and otherwise the ball resets to its start for another try.
                if (m_parent.IsClear)
                {
                    GameManager.Instance.GetCurrentBoss().StateController.ChangeState(BossState.kAttackMiss);
                    Destroy();
                }
                else
                {
                    initValues();
                }
            }
            m_moveEnable = value;
        }
    }
    //初期座標
    public Vector3 InitBallPos
    {
        get { return m_initBallPos; }
    }

    // ====================================
    // Behaviour/Function
    // ====================================
    public void Initialize(Character _parent)
    {
        //親保存
        m_parent = _parent;

        //初期位置保存
        if (!m_isInit)
        {
            // The start position is captured only on the first call, so re-running Initialize each
            // game does not pick up a position that moved during play.
            m_initBallPos = transform.position;
            m_isInit = true;
        }

        //objectの宣言
        parent = transform.parent.gameObject;
        // Both guide objects are looked up from the parent, so the ball must sit directly under a
        // parent with Ball/StartPoint and Guide/EndPoint children.
        m_startPoint = parent.transform.FindChild("Ball/StartPoint").gameObject;
        m_endPoint = parent.transform.FindChild("Guide/EndPoint").gameObject;

		//親があるのは初期化　気をつける
        parent.SetActive(false);
        m_moveEnable = false;

        //色つける用
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_initColor = new Color(1, 1, 1, 0.39f);
        m_hitColor = new Color(1, 1, 1, 1);
    }

    private void Update()
    {
        if (m_parent.IsClear)
        {
            GameManager.Instance.GetCurrentBoss().StateController.ChangeState(BossState.kAttackMiss);
            // Destroy deactivates the parent, which also stops this component's Update until
            // Create reactivates it.
            Destroy();
            return;
        }
        if (m_moveEnable)
        {
            move();
            checkBallPos();
        }
    }
    /// <summary>球を投げる</summary>
    public void Create(int dir)
    {
        m_dir = dir;

        // The direction is ±1 and mirrors the whole group on X; with a start x of 2, dir 1 puts
        // the ball at 2 and the goal at -2, and dir -1 the reverse.
        parent.transform.localScale = new Vector3(m_dir, 1, 1);

        if (m_initBallPos.x < 0)
        {
            m_initBallPos.x *= -1.0f;
        }

        initValues();

        //ゴールの設定
        m_goalPoint = m_initBallPos.x * -1.0f * m_dir;

        //親activeを付ける
        parent.SetActive(true);
    }

	// 値初期化
	private void initValues()
	{
		//ゲーム始まってから投げてるからすでに移動しているボールの位置修正
		Vector3 temp = m_initBallPos;
		temp.x *= m_dir;
		transform.position = temp;

		// スケーリング初期化
		m_startPoint.transform.localScale = new Vector3 (1, 1, 1);
		m_startPoint.SetActive (true);
		m_endPoint.SetActive (false);

		// 色初期化
		m_spriteRenderer.color = m_initColor;

		// 演出に使う値なので、ゲーム間には初期化される。
		// 特殊効果から返って来ることが発生したので、再初期化
		m_parent.IsClear = false;
	}
    // クリック時に徐々に色を変えて行く
    private void clickedBall()
    {
        Vector3 temp = m_startPoint.transform.localScale;
        temp.x -= Time.timeScale * 0.15f;
        temp.y -= Time.timeScale * 0.15f;
        temp.z -= Time.timeScale * 0.15f;
        m_startPoint.transform.localScale = temp;

        Color tempColor = m_spriteRenderer.color;
        tempColor.a += Time.timeScale * 0.1f;
        m_spriteRenderer.color = tempColor;

        // With timeScale 1 and a start alpha of 0.39, the seventh call reaches alpha 1.09 and
        // scale -0.05, so both stop conditions are met there.
        if (m_spriteRenderer.color.a >= 1.0f || temp.x <= 0)
        {
            m_spriteRenderer.color = m_hitColor;
            m_startPoint.SetActive(false);
            CancelInvoke("clickedBall");
        }
    }
    /// <summary>親Active解除</summary>
    public void Destroy()
    {
        //親activeを切る
        m_moveEnable = false;
        parent.SetActive(false);
    }
    /// <summary>X座標をスライダの値に合わせて移動する</summary>
    private void move()
    {
        Vector3 temp = transform.position;
        temp.x = TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.GetPosX();
        transform.position = temp;
    }

    private void checkBallPos()
    {
        //めり込まない程度の位置に来たらスタートに戻る
        float ballPos = Mathf.Abs(transform.position.x);
        // With a start x of 2 the limit is 1.2; past it the ball jumps to x=±2 on the side it has
        // reached and keeps its start y and z.
        float temp = Mathf.Abs(m_initBallPos.x) * 0.6f;

        if (ballPos > temp)
        {
            Vector3 tempV = m_initBallPos;
            tempV.x *= (transform.position.x < 0 ? -1 : 1);
            transform.position = tempV;

            // For dir 1 the snapped x must be at most -1.2 (goal -2 times 0.6), which holds only
            // for a snap to the goal side.
            m_parent.IsClear = m_dir == 1 ? transform.position.x <= m_goalPoint * 0.6f : transform.position.x >= m_goalPoint * 0.6f;
        }
    }
    /// <summary>親があるアクティブにあるか確認</summary>
    public bool IsAct()
    {
        return parent.activeSelf;
    }
}
