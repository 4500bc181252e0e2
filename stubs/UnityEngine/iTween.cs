// Stand-in for the iTween script the game calls: ShakePosition moves the target by a random offset within
// amount each frame for the given time, then puts it back.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 m_amount;
    float m_time;
    Vector3 m_origin;

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        iTween shake = target.AddComponent<iTween>();
        shake.m_amount = amount;
        shake.m_time = time;
        shake.m_origin = target.transform.localPosition;
        if (target.activeInHierarchy) shake.StartCoroutine(shake.Shake());
        else Destroy(shake);
    }

    IEnumerator Shake()
    {
        float elapsed = 0;
        while (elapsed < m_time)
        {
            transform.localPosition = m_origin + new Vector3(Random.Range(-m_amount.x, m_amount.x), Random.Range(-m_amount.y, m_amount.y), 0);
            elapsed += Time.deltaTime;
            yield return null;
        }
        transform.localPosition = m_origin;
        Destroy(this);
    }
}
