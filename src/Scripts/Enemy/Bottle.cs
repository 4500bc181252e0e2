/*
 * Controls a bottle thrown at the player: when hit, a shield boost knocks it aside, otherwise it
 * breaks and takes play time away and resets the continuous combo. It also bumps achievement and
 * mission counters, then falls until checkDead removes it below DestroyPosY.
 */
using PelbeLor.Library.Unity;
using UnityEngine;

public class Bottle : EnemyBase, IEffect 
{
    const string m_kShieldString = "bottle_shield";


    GameObject m_paticle;

    private void Awake()
    {
        this.InitBasicInfo();

        this.SetDestinationAngle = 0;
    }

  

    public override void Initialize()
    {
        base.Initialize();

        PaticleSetActive(true);

        SoundManager.Instance.PlaySound(SoundType.kFxBottleToss);
    }

    public void DoEffect(Collider2D collider)
    {

        if( BoostManager.Instance.BoostUse(BoostType.kShield) )
        {
            // Unlike Bomb, this shield branch sets neither IsSlashed nor m_doEffect.
            GetAnimator.Play(m_kShieldString);
            UIManager.Instance.uiGame.UpdateBoostBomb();

            // Left claw direction pushes with (-1000, 300); any other direction pushes with (1000,
            // 300).
            if (GameManager.Instance.gameWorld.GetInputSystem.currentDirection == ClawDirection.kLeft)
            {
                GetRigidbody.AddForce(new Vector2(-1000f, 300f));
            }
            else
            {
                GetRigidbody.AddForce(new Vector2(1000f, 300f));
            }

            UIManager.Instance.uiEffect.PlayShieldEffect();
        }
        else
        {
            SoundManager.Instance.PlaySound(SoundType.kFxBottleBreak);

            string animName = "Die";

            GetRigidbody.velocity = new Vector2(0, 0);
            GetAnimator.Play(animName);
            PaticleSetActive(false);

            GameManager.Instance.gameWorld.GetEffectCreateBox.SetEffectPosition(transform.position);
            // The penalty is BottleSubPlayTime reduced by BottleBonus and negated; with 5 and 2
            // the value is -3, so AddTime removes 3. A bonus larger than the base gives a positive
            // value.
            float subPlayTime                                   =   -(DataManager.Instance.gameDataStorage.GetGameData(1).BottleSubPlayTime - GameStatManager.Instance.BottleBonus); 
            GameManager.Instance.gameWorld.AddTime(subPlayTime);
            // Breaking a bottle resets the continuous combo count.
            GameManager.Instance.gameWorld.GetInputSystem.InitCountinuosComboCnt();

            GameManager.Instance.gameWorld.SpecialFishCountDict[AchievementType.AngryBottle]++;
            GameManager.Instance.gameWorld.MissionCountDict[MissionType.RageBottle]++;

            // Gravity lets the stopped bottle fall below DestroyPosY so checkDead can remove it.
            GetRigidbody.gravityScale = 1f;
            this.IsSlashed = true;
        }        
    }

    protected override void checkDead()
    {
        if (transform.position.y  < this.DestroyPosY)
        {
            GameManager.Instance.gameWorld.RemoveSpawnObject(this);
        }
    }

    public override SpawnType GetSpawnType()
    {
        return SpawnType.kBottle;
    }
}
