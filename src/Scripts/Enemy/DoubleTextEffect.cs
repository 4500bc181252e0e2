/*
 * A pooled text effect placed at a given position and reusable once it is hidden.
 */
using UnityEngine;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class DoubleTextEffect : MonoBehaviour, IObjectPool 


{
	public void Initialize(Vector3 pos)
	{

		transform.position = pos;
	}

	public void Destroy()
	{
        gameObject.SetActive(false);
	}

	public bool isReusable()
	{
		return !gameObject.activeSelf;
	}
}
