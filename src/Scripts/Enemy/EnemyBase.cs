/*
 * Gives each pooled enemy its life cycle: it is launched upward from below the screen, spins while
 * falling and is removed from play once it drops past the bottom edge. InitBasicInfo must run
 * first, since it caches the camera extent, the collider and components, the spawn and removal
 * heights, and the slow and normal physics settings. Initialize then places the enemy and launches
 * it; Update waits until the upward motion ends before Rotate and checkDead run each frame. The
 * file's PhysicalData holds one scale pair and computes the launch velocity from it.
 */
using System.Collections.Generic;
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;

public class PhysicalData
{
    public float ForceRate;
    public float GravityRate;
    public PhysicalData(float _forceRate, float _gravityRate)
    {
        this.GravityRate = _gravityRate;
        this.ForceRate = _forceRate;
    }

    /// <summary>
    /// Picks a random side and upward speed, then sets a horizontal speed so the arc lands near
    /// that side's screen edge.
    /// </summary>
    public void SetPhysicalData(Rigidbody2D _rigidbody)
    {
        // Top-right screen corner in world units; its x is used as the edge to aim at.
        Vector3 CameraSize    =   Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));

       
        _rigidbody.gravityScale = this.GravityRate;

        // The integer overload excludes the upper bound, so this yields 0 or 1, a 50/50 choice of
        // left or right.
        float direction              = Random.Range(0, 2) == 0 ? 1 : -1;
        float throwForceY   = Random.Range(14f, 16f);

        // Time to rise and fall back to launch height under unscaled gravity, e.g. 15 / 9.81 * 2 ≈
        // 3.06 s.
        float flightTime     = -2f * throwForceY / Physics2D.gravity.y;
        // Horizontal speed needed to reach the chosen edge in that time, e.g. (5 - 1) / 3.06 ≈
        // 1.31 for edge x 5 and start x 1.
        float edgeForceX = (CameraSize.x * (direction < 0 ? -1 : 1) - _rigidbody.position.x) / flightTime;
        // Below 0.5 the enemy sits almost at that edge, so it is aimed at the opposite edge
        // instead.
        if ( Mathf.Abs(edgeForceX) < 0.5f ) 
        {
            direction *= -1;
            edgeForceX = (CameraSize.x * (direction < 0 ? -1 : 1) - _rigidbody.position.x) / flightTime; 
        }

        float forceX = 0;
        // One chance in three gives a short throw (20–75% of the edge speed); otherwise it flies
        // 75–100% of the way.
        if ( Random.Range(0, 3) == 0 )
        {
            forceX = Random.Range(edgeForceX * 0.2f, edgeForceX * 0.75f);
        }
        else
        {
            forceX = Random.Range(edgeForceX * 0.75f, edgeForceX);
        }
        _rigidbody.velocity = new Vector2(forceX, throwForceY) * this.ForceRate;

        // 방향에 맞게 이미지 변경
        float imageAngle = direction < 0 ? 0 : 180;
        _rigidbody.transform.localRotation = Quaternion.Euler(new Vector3(0, imageAngle, 0));
    }
}

public abstract class EnemyBase : MonoBehaviour, IEnemy, IObjectPool
{
    /// <summary>
    /// Top-right screen corner in world units, set in InitBasicInfo.
    /// </summary>
    Vector3 m_cameraSize;
    float m_currentAngle;
    float m_destinationAngle;

    float m_colliderMaxSize;
    float m_createPosX;
    float m_createPosY;
    float m_destroyPosY;

    Rigidbody2D m_rigidbody;
    Animator m_animator;
    GameObject m_doEffectPaticle;

    Vector2 m_beforeVelocity;
    bool m_isInit;
    bool m_isDrop;

    /// <summary>
    /// Keyed by "is slow": true holds 0.43 force and 0.2 gravity, false holds 1 and 1.
    /// </summary>
    Dictionary<bool, PhysicalData> m_physicalData;

    /// <summary>
    /// Spin speed factor; reset to 0.5 on each spawn and increased by Rotate every frame so the
    /// spin speeds up.
    /// </summary>
    float m_angle;
    protected bool m_doEffect;

    bool m_isSlashed;

    BoxCollider2D m_collider;

    public abstract SpawnType GetSpawnType();

    public Vector3 CameraSize
    {
        get
        {
            return this.m_cameraSize;
        }
    }
    public float SetDestinationAngle
    {
        set
        {
            this.m_destinationAngle = value;
        }
    }
    public float GetColliderMaxSize
    {
        get
        {
            return this.m_colliderMaxSize;
        }
    }
    public float DestroyPosY
    {
        get
        {
            return this.m_destroyPosY;
        }
    }
    public Rigidbody2D GetRigidbody
    {
        get
        {
            return this.m_rigidbody;
        }
    }

    public Animator GetAnimator
    {
        get
        {
            return this.m_animator;
        }
    }

    public bool SetIsInit
    {
        set
        {
            this.m_isInit = value;
        }
    }

    public bool IsDrop
    {
        get
        {
            return m_isDrop;
        }

        set
        {
            m_isDrop = value;
        }
    }

    public bool IsSlashed
    {
        set
        {
            m_isSlashed = value;
        }
    }
    public bool GetSlached()
    {
        return m_isSlashed;
    }
    public virtual void InitBasicInfo()
    {
        m_cameraSize = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));
        m_collider = GetComponentInChildren<BoxCollider2D>();

        Vector2 size = GetComponentInChildren<BoxCollider2D>().size;
        m_colliderMaxSize = size.x > size.y ? size.x : size.y;
        // Example: collider max side 1 and camera y 5 give -3 - 5 = -8.
        m_destroyPosY = (m_colliderMaxSize * -3f) - m_cameraSize.y;
        m_createPosX = m_cameraSize.x - 0.5f;
        // Halfway between the removal height and the top edge, e.g. (-8 - 5) / 2 = -6.5, below the
        // visible bottom.
        m_createPosY = (m_destroyPosY - m_cameraSize.y) / 2;

        m_rigidbody = GetComponent<Rigidbody2D>();
        m_animator = GetComponent<Animator>();
        m_doEffectPaticle = transform.FindChild("Nomal").gameObject;

        float slowForceRate = 0.43f;
        float slowGravityRate = 0.2f;

        float forceRate = 1f;

        m_physicalData = new Dictionary<bool, PhysicalData>();

        m_physicalData.Add(true, new PhysicalData(slowForceRate, slowGravityRate));
        m_physicalData.Add(false, new PhysicalData(forceRate, forceRate));

        m_isSlashed = false;
    }

    public virtual Vector3 InitCreatePos()
    {
        Vector3 newCreatePos;

        newCreatePos = new Vector3();
        newCreatePos.x = Random.Range(-m_createPosX, m_createPosX);
        newCreatePos.y = m_createPosY;
        newCreatePos.z = 0;

        m_angle = 0.5f;

        return newCreatePos;
    }

    public virtual void Initialize()
    {
        // Cleared first so SetPhysicalData does a full launch rather than a rescale of the old
        // velocity.
        m_isInit = false;
        transform.position = InitCreatePos();

        bool isSlow = GameManager.Instance.gameWorld.GetFishEffectTimer.IsSpecial(EffectState.kSlow);
        SetPhysicalData(isSlow);
        m_isDrop = false;
        m_currentAngle = 0;
        m_isInit = true;
        m_isSlashed = false;
    }

    /// <summary>
    /// True once the enemy has passed its highest point.
    /// </summary>
    public bool CheckDrop()
    {
        return GetRigidbody.velocity.y < 0;
    }

    public void Rotate()
    {
        // During the slicing tutorial the spin freezes while the fish is being held.
        if (TutorialManager.Instance.CurrentTutorialState == TutorialState.kSlice)
        {
            TutorialSlice slice = ((TutorialSlice)TutorialManager.Instance.TutorialStage[TutorialState.kSlice]);
            if (slice.GetFishObjectHold) return;
        }

        if (m_currentAngle < m_destinationAngle)
        {
            // With m_angle 0.5 at 60 fps the first step is about 0.42 degrees; the last step can
            // pass the destination angle.
            m_currentAngle += Time.deltaTime * m_angle * 50f;
        }

        // Starts from the local angles so the y flip set at launch is kept while z changes.
        Vector3 myRotation = transform.localEulerAngles;
        myRotation.z = m_currentAngle;
        transform.rotation = Quaternion.Euler(myRotation);

        m_angle += Time.deltaTime;
    }

    /// <summary>
    /// Before initialisation this launches the enemy; afterwards it only rescales gravity and the
    /// current velocity, so switching to normal multiplies the velocity by 1.
    /// </summary>
    public void SetPhysicalData(bool _isSlow)
    {
        if ( !m_isInit )
        {
            m_physicalData[_isSlow].SetPhysicalData(GetRigidbody);
            return;
        }
        GetRigidbody.gravityScale = m_physicalData[_isSlow].GravityRate;
        GetRigidbody.velocity *= m_physicalData[_isSlow].ForceRate;
    }

    public void PaticleSetActive(bool _isAct)
    {
        m_doEffectPaticle.SetActive(_isAct);
    }
    /// <summary>
    /// An inactive object counts as free for the pool to reuse.
    /// </summary>
    public bool isReusable()
    {
        return !gameObject.activeSelf;
    }

    private void Update()
    {
        
        // Nothing happens while the enemy is still rising; the frame it starts falling only sets
        // the flag.
        if (!IsDrop)
        {
            if (CheckDrop())
            {
                IsDrop = true;
            }
            return;
        }
        
        this.Rotate();
        this.checkDead();
    }

    protected virtual void checkDead()
    {
        // Removal happens once the enemy falls below the bottom screen edge.
        if (transform.position.y < -m_cameraSize.y)
        {
            // When m_doEffect is false and no fever is running, the continuous combo chain is
            // reset.
            if( !m_doEffect && !GameManager.Instance.gameWorld.IsComboFeverTime )
            {
                GameManager.Instance.gameWorld.GetInputSystem.InitCountinuosComboCnt();
            }
            
            GameManager.Instance.gameWorld.RemoveSpawnObject(this);
        }
    }

    /// <summary>
    /// The claw's offset from the enemy, rotated by the collider parent's rotation, counts as
    /// perfect when its x part is under 0.2 units.
    /// </summary>
    protected bool isPerfect()
    {
        Vector2 clawPosition = GameManager.Instance.gameWorld.GetInputSystem.GetPos();

        Vector2 distanceToClawPoint = new Vector2(clawPosition.x - transform.position.x, clawPosition.y - transform.position.y);
        Vector2 colliderPoint = m_collider.transform.parent.rotation * distanceToClawPoint;

        const float fixedSize = 0.2f;

        if (fixedSize > Mathf.Abs(colliderPoint.x))
        {   
            return true;
        }

        return false;
    }
}
