/*
 * A pooled 2D physics coin. ResetValuse gives it a random scale, tilt, position and push. Update
 * deactivates it once it falls below y = -6, which makes isReusable report it free again.
 * InitRigidbody must run before ResetValuse, which pushes the cached Rigidbody2D.
 */
using PelbeLor.Library;
using PelbeLor.Library.Unity;
using UnityEngine;

public class Coin : MonoBehaviour, IObjectPool
{
  Rigidbody2D m_coinRigid;

  private void Update()
  {
    if (transform.position.y < -6)
    {
      gameObject.SetActive(false);
    }
  }
  
  public void InitRigidbody()
  {
    m_coinRigid = transform.GetComponent<Rigidbody2D>();
  }

  public void Disable()
  {
    gameObject.SetActive(false);
  }

  public bool isReusable()
  {
    return !gameObject.activeSelf;
  }

  public void ResetValuse( bool isBossEffect )
  {
    // Integer Random.Range excludes its upper bound, so the scale runs from 0.4 to 0.799 and the
    // tilt from 0 to 179 degrees.
    var size = (Random.Range( 400, 800 ) * 0.001f);
    transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, Random.Range( 0, 180 ) ) );
    transform.localScale = new Vector3( size, size, 1 );
    if( isBossEffect == true )
    {
      // Boss coins start around the middle of the screen (y -0.5 to 2.4) and get a wider sideways
      // push; other coins start low (y -3.0 to -2.1) and are thrown mostly upward.
      transform.position = new Vector3( Random.Range( -10, 10 ) * 0.1f, Random.Range( -5, 25 ) * 0.1f, 0 );
      m_coinRigid.AddForce( new Vector2( Random.Range( -300, 300 ) * 1f, Random.Range( -50, 400 ) * 1f ) );
    } else
    {
      transform.position = new Vector3( Random.Range( -10, 10 ) * 0.1f, Random.Range( -30, -20 ) * 0.1f, 0 );
      m_coinRigid.AddForce( new Vector2( Random.Range( -100, 100 ) * 1f, Random.Range( 300, 500 ) * 1f ) );
    }
    
  }
}
