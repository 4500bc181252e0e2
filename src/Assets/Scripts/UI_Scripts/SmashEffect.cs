/*
 * Pooled hit effect placed at a given point with a random spin; inactive objects can be reused.
 */
using UnityEngine;
using PelbeLor.Library;

//연속 피버 이펙트
public class SmashEffect : MonoBehaviour, IObjectPool
{
	//초기화.
	public void Initialize(Vector3 pos)
	{
		// With int arguments the result is a whole number from 0 to 359.
		float rand = Random.Range(0, 360);
		transform.rotation = Quaternion.Euler(new Vector3(0,0,rand));
		transform.position = pos;
	}

	public bool isReusable()
	{
		return !gameObject.activeSelf;
	}
}
