/*
 * Controls a bomb thrown at the player: it launches upward with looping burning and toss sounds
 * and, when hit, either bounces away if a shield boost can be spent or explodes and kills the
 * character. After an explosion, Destroy shakes the camera and pops a dead-bomb effect, and
 * checkDead removes the bomb from the world once it falls below DestroyPosY.
 */
using PelbeLor.Library.Unity;
using UnityEngine;

public class Bomb : EnemyBase, IEffect 
{
    const string m_kBomShiled = "Bomb_Shiled";

    GameObject m_paticle;
    private void Awake()
    {
        this.InitBasicInfo();

        this.SetDestinationAngle = 0;
    }

    protected override void checkDead()
    {
       
        // The burning sound started in Initialize is stopped here before removal, so it does not
        // outlive the bomb.
        if (transform.position.y < this.DestroyPosY )
        {
            SoundManager.Instance.StopSound(SoundType.kFxBombBurning);
            GameManager.Instance.gameWorld.RemoveSpawnObject(this);
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        Vector3 velocity = GetRigidbody.velocity;

        // In slow mode the velocity left by base.Initialize is kept; otherwise only the vertical
        // part is forced to 13.
        if (!GameManager.Instance.gameWorld.GetisSlow())
        {
            velocity.y = 13f;
        }

        GetRigidbody.velocity = velocity;

        PaticleSetActive(true);

        SoundManager.Instance.PlaySound(SoundType.kFxBombToss);
        SoundManager.Instance.PlaySound(SoundType.kFxBombBurning, true);
    }

    public void Destroy()
    {
        // Shakes the camera by 0.4 on each axis for 0.5.
        iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.4f, 0.4f, 0.4f), 0.5f);
        GameManager.Instance.gameWorld.GetEffectCreateBox.PopDeadBomb();
    }

    public void DoEffect(Collider2D collider)
    {
        // A shield is spent only if one is available; the bomb is then knocked aside rather than
        // exploding.
        if( BoostManager.Instance.BoostUse(BoostType.kShield) )
        {
            Debug.Log("BoostManager.Instance.BoostUse");

            GetAnimator.Play(m_kBomShiled);
            UIManager.Instance.uiGame.UpdateBoostBomb();

            // The push follows the claw direction: left gives (-1000, 300), any other direction
            // (1000, 300).
            if( GameManager.Instance.gameWorld.GetInputSystem.currentDirection == ClawDirection.kLeft )
            {
                GetRigidbody.AddForce(new Vector2(-1000f, 300f));
            }
            else
            {
                GetRigidbody.AddForce(new Vector2(1000f, 300f));
            }
            UIManager.Instance.uiEffect.PlayShieldEffect();
            this.m_doEffect = true;
            this.IsSlashed = true;
        }
        else
        {
            GameManager.Instance.gameWorld.Bomb();
            SoundManager.Instance.PlaySound(SoundType.kFxBombExplode);
            // Disabling the input system stops further cuts once the bomb has exploded.
            GameManager.Instance.gameWorld.GetInputSystem.gameObject.SetActive(false);
            string animName = "Die";

            GetRigidbody.velocity = new Vector2(0, 0);
            GetAnimator.Play(animName);
            PaticleSetActive(false);

            GameManager.Instance.gameWorld.character.SetDeadType(DeadType.kBomb);

            GameManager.Instance.gameWorld.SpecialFishCountDict[AchievementType.HappyBomb]++;
            GameManager.Instance.gameWorld.MissionCountDict[MissionType.KeepCut]++;

            // Gravity is turned back on so the stopped bomb falls to DestroyPosY, where checkDead
            // removes it.
            GetRigidbody.gravityScale = 1f;
            this.IsSlashed = true;
        }        
    }

    public override SpawnType GetSpawnType()
    {
        return SpawnType.kBomb;
    }
}
