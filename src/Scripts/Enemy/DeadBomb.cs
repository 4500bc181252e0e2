/*
 * A pooled dead-bomb object: hiding it in Destroy makes it reusable and also switches the
 * character into the lose state.
 */
using PelbeLor.Library.Unity;
using PelbeLor.Library;
using UnityEngine;

public class DeadBomb : MonoBehaviour, IObjectPool
{
    public void Initialize()
    {
        transform.position = new Vector3(0f, 0f, 0f);
    }

    public void Destroy()
    {
        gameObject.SetActive(false);
        GameManager.Instance.gameWorld.character.StateController.ChangeState(CharacterState.kLose);
    }

    public bool isReusable()
    {
        // Free for reuse only while the object is inactive.
        return !gameObject.activeSelf;
    }
}
