/*
 * Marks a slash. SetPos shows the object, and its trigger hands any collider it touches to the
 * IEffect found two parents above that collider. InActive hides it again; for a combo of three or
 * more it also adds combo score, shows a combo effect and raises the best Hit count in
 * MissionCountDict.
 */
using UnityEngine;

public class Claw : MonoBehaviour 
{
    TrailRenderer m_trailRenderer;

    public void Initialize()
    {
        m_trailRenderer = GetComponent<TrailRenderer>();
        m_trailRenderer.sortingOrder = 50;
        GetComponent<Collider2D>().enabled = true;
        // Starts hidden, and a count of 0 skips the combo reward.
        InActive(0);
    }

    public void SetPos(Vector3 pos)
    {
        transform.position = pos;
        gameObject.SetActive(true);
    }
    public void InActive(int _count)
    {
        gameObject.SetActive(false);
        if (_count >= 3)
        {
            int score = DataManager.Instance.gameDataStorage.GetGameData(1).SalmonComboScore;
            GameManager.Instance.gameWorld.AddScore(score);
            GameManager.Instance.gameWorld.GetEffectCreateBox.PopTextComboEffect(_count);

            if (_count > GameManager.Instance.gameWorld.MissionCountDict[MissionType.Hit])
            {
                GameManager.Instance.gameWorld.MissionCountDict[MissionType.Hit] = _count;
            }
        }
        
    }

    public void SetClawColor(Color color)
    {
        m_trailRenderer.material.SetColor("_TintColor", color);
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        IEffect effect = collider.transform.parent.parent.GetComponent<IEffect>();

        effect.DoEffect(collider);
    }
}
