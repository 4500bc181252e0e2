/*
 * Turns one-finger touch input into a claw position and swipe direction each frame and keeps the
 * combo counters. Update does nothing after the character loses or dies; otherwise a single valid
 * touch moves the claw and updates the direction, while any other touch count ends the swipe. A
 * per-swipe combo count goes to the claw when the swipe ends or when 0.25 s pass without a kill,
 * and IncreaseComboCount restarts that timer. A separate continuous combo counter, raised and
 * reset from outside, feeds the score, the boss bar and mission counts.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using System;

public class InputSystem : MonoBehaviour
{
    const float COMBO_RESET_TIME = 0.25f;

    Claw m_claw;
    ClawDirection m_beforeDirection;
    ClawDirection m_currentDirection;
    /// <summary>
    /// Seconds since the last kill while input is held; compared against COMBO_RESET_TIME.
    /// </summary>
    float m_afterLastKill;

    /// <summary>
    /// Direction to alternate from when the finger has not moved and no direction is current.
    /// </summary>
    ClawDirection m_beforeSwing;
    Vector3 m_beforePos;
    Vector3 m_currentPos;
    int m_continuosComboCnt;
    int m_bestComboCount;
    int m_comboCnt;
    
    public ClawDirection currentDirection { get { return m_currentDirection; } }
    public int GetContinuosComboCnt { get { return m_continuosComboCnt; } }
    public int BestComboCount { get { return m_bestComboCount; } }
    public int GetComboCnt { get { return m_comboCnt; } }

    /// <summary>
    /// Must run before the first Update, since every frame uses the claw found here.
    /// </summary>
    public void Initialize () {
        m_claw = transform.FindChild("Claw").GetComponent<Claw>();
        m_claw.Initialize();
        m_continuosComboCnt = 0;
        m_afterLastKill = 0;
    }
    
    // Update is called once per frame
    void Update () {
        if ( GameManager.Instance.gameWorld.character.StateController.CurrentState == CharacterState.kLose )
        {
            return;
        }

        if (GameManager.Instance.gameWorld.character.StateController.CurrentState == CharacterState.kDie)
        {
            return;
        }

        // Exactly one touch drives the claw; zero or several touches end the swipe and pass its
        // combo to the claw.
        if (Input.touchCount == 1 )
        {
            var touch = Input.GetTouch(0);
            if (isPossible(touch))
            {
                m_currentPos = getPosition(touch);
                m_claw.SetPos(m_currentPos);
                this.checkDirection(m_currentPos);
            } else
            {
                m_comboCnt = 0;
            }
        } else
        {
            m_claw.InActive(m_comboCnt);
            m_comboCnt = 0;
            m_beforeDirection = ClawDirection.kInvalid;
            m_currentDirection = ClawDirection.kInvalid;
        }
        
        // Only held input advances the timer; at 60 fps about 15 frames without a kill end the
        // current combo.
        if ( Input.touchCount == 1 || Input.GetMouseButton(0))
        {
            if (m_afterLastKill < COMBO_RESET_TIME)
            {
                m_afterLastKill += Time.deltaTime;
            }
            else if(m_afterLastKill >= COMBO_RESET_TIME)
            {
                m_afterLastKill = 0;
                m_claw.InActive(m_comboCnt);
                m_comboCnt = 0;
            }
        }
    }

    /// <summary>
    /// Began records the start point and clears the previous direction; Moved and Stationary keep
    /// going; any other phase ends the swipe and stops the ball from moving if it is active.
    /// </summary>
    bool isPossible(Touch _touch)
    {
        bool result = false;
        switch (_touch.phase)
        {
            case TouchPhase.Began:
                result = true;
                m_beforePos = getPosition(_touch);
                m_beforeDirection = ClawDirection.kInvalid;
                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
               result = true;
                break;
            default:
                result = false;
                m_claw.InActive(m_comboCnt);
                m_comboCnt = 0;
                m_beforeDirection = ClawDirection.kInvalid;
                m_currentDirection = ClawDirection.kInvalid;
                {
                    if (GameManager.Instance.gameWorld.character.GetBall.IsAct() )
                    {
                        GameManager.Instance.gameWorld.character.GetBall.MoveEnable = false;
                    }
                }
                break;
        }
        return result;
    }
    public void ReSetClawColor(Color color)
    {
        m_claw.SetClawColor(color);
    }

    public void ResetCalwCombo()
    {
        m_comboCnt = 0;
    }

    Vector3 getPosition( Touch _touch )
    {
        // A ray of zero length finds every collider under the touch point.
        RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(_touch.position), Vector2.zero);
        for ( int i = 0; i < hits.Length; ++i )
        {
            if ( hits[i].collider.name.Equals("disable") )
            {
                // In a boss battle a "disable" hit is ignored and the normal conversion below is
                // used.
                if( GameManager.Instance.IsBossBattle() )
                {
                    break;
                }
                else
                {
                    return new Vector3(m_beforePos.x, -20, 10);
                }
            }
        }

        Vector3 clawPosition = _touch.position;
        // ScreenToWorldPoint needs a depth, so the near clip plane is used; z is zeroed afterwards
        // for the 2D plane.
        clawPosition.z = Camera.main.nearClipPlane;

        Vector3 result = Camera.main.ScreenToWorldPoint(clawPosition);
        result.z = 0;

        return result;
    }

    /// <summary>
    /// Returns true when the direction is the same as last frame; otherwise the character's avoid
    /// state decides. The previous direction and position are updated in both cases.
    /// </summary>
    bool checkDirection(Vector3 _currentPos)
    {
        m_currentDirection = getCurrentDircetion(_currentPos.x);
        bool result;
        if (m_currentDirection != ClawDirection.kInvalid)
        {
            if (m_beforeDirection == m_currentDirection)
            {
                result = true;
            }
            else
            {
                result = GameManager.Instance.gameWorld.character.IsAvoidAct();
            }
        }
        else
        {
            result = GameManager.Instance.gameWorld.character.IsAvoidAct();
        }

        m_beforeDirection = m_currentDirection;
        m_beforePos = _currentPos;

        return result;
    }

    /// <summary>
    /// Left or right by the sign of the x change since the last position.
    /// </summary>
    ClawDirection getCurrentDircetion(float currentPosX)
    {
        ClawDirection result = ClawDirection.kInvalid;

        if ((currentPosX - m_beforePos.x) < 0)
        {
            result = ClawDirection.kLeft;

        }
        else if ((currentPosX - m_beforePos.x) > 0)
        {
            result = ClawDirection.kRight;
        }
        else
        {
          
            // With no movement the direction flips from the current one, so a still finger
            // alternates left and right every frame.
            if( m_currentDirection == ClawDirection.kLeft )
                {
                 result = ClawDirection.kRight;
                 m_beforeSwing = ClawDirection.kRight;
                }
            else if( m_currentDirection == ClawDirection.kRight )
            {
                result = ClawDirection.kLeft;
                m_beforeSwing = ClawDirection.kLeft;
            }
            else if( m_currentDirection == ClawDirection.kInvalid )
            {
                // With no current direction it alternates from the last swing, starting with
                // right.
                if( m_beforeSwing == ClawDirection.kRight )
                {
                    m_beforeSwing = ClawDirection.kLeft;
                    result = ClawDirection.kLeft;
                }
                else
                {
                    m_beforeSwing = ClawDirection.kRight;
                    result = ClawDirection.kRight;
                }
            }
        }

        return result;
    }
    
    /// <summary>
    /// Each kill restarts the 0.25 s window.
    /// </summary>
    public void IncreaseComboCount()
    {
        m_comboCnt++;
        m_afterLastKill = 0;
    }
    public void IncreaseContinuosComboCnt()
    {
        m_continuosComboCnt++;  
        if (m_bestComboCount < m_continuosComboCnt)
        {
            m_bestComboCount = m_continuosComboCnt;
        }
        // Points for each step of the chain come from game data entry 1.
        int score = DataManager.Instance.gameDataStorage.GetGameData(1).SalmonContinueScore;
        GameManager.Instance.gameWorld.AddScore(score);

        GameManager.Instance.gameWorld.GetEffectCreateBox.SetFixEffectPosition(new Vector3(1.15f, 4f, 0f));
        UIManager.Instance.uiGame.GetUIBossBar.SetComboValue(m_continuosComboCnt);

        // The combo mission tracks the best chain, not the current one.
        GameManager.Instance.gameWorld.MissionCountDict[MissionType.Combo] = m_bestComboCount;
    }

    /// <summary>
    /// At game start this clears the best chain; at any other call it counts one more break in the
    /// chain for the mission.
    /// </summary>
    public void InitCountinuosComboCnt(bool isGameStart = false)
    {
        if( isGameStart )
        {
            m_bestComboCount = 0;
        }
        else
        {
            GameManager.Instance.gameWorld.MissionCountDict[MissionType.AbsolutePitFishRepeat]++;
        }
        m_continuosComboCnt = 0;
        UIManager.Instance.uiGame.GetUIBossBar.SetComboValue(m_continuosComboCnt);
    }
    public float GetPosX()
    {
        return this.m_currentPos.x;
    }
    public Vector2 GetPos()
    {
        return this.m_currentPos;
    }
    public void SetActive( bool isActive )
    {
        this.m_claw.gameObject.SetActive(isActive);
        // The claw is toggled together with this object.
        this.gameObject.SetActive(isActive);
    }

    public void ResetDirection()
    {
        m_currentDirection = ClawDirection.kInvalid;
    }
}
