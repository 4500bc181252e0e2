/*
 * Runs the numbered-target puzzle shown during a boss fight. Initialize wraps each child sprite as
 * a PointObject. SetActive(true) shuffles the points, reveals as many numbered and red points as
 * the boss data asks for, and records them in an active list. OnClicked checks taps against that
 * list: numbered points must be tapped in ascending ID order, and a red point or an out-of-order
 * tap sends the boss into its attack state. When only red points remain, the character is flagged
 * clear and the boss gets kAttackMiss.
 */
using UnityEngine;
using System.Collections.Generic;
using PelbeLor.Library.Unity;
public class Point : MonoBehaviour
{
	public GameObject Bomb;
	public Sprite[] NumSet;

	private Character m_parent;
	private PointObject[] m_pointList;
	/// <summary>
	/// Points still in play; numbered entries are removed as they are tapped correctly, and red
	/// entries stay.
	/// </summary>
	private List<ActivePoint> m_pointActiveList;
	/// <summary>
	/// ID the next correct tap must have; reset to 0 by SetActive(true).
	/// </summary>
	private int m_currentPointId;
	/// <summary>
	/// Red point count for the current boss; the clear check compares the active list size against
	/// it.
	/// </summary>
	private int m_redCount;

	public PointObject[] PointList { get { return m_pointList; } }
	public int CurrentPointId { get { return m_currentPointId; } }

	public void Initialize(Character _parent)
	{
		m_parent = _parent;

		m_pointList = new PointObject[transform.childCount];
		for(int i = 0; i < m_pointList.Length; i++) {
			// Children must be named by index, from "0" to childCount - 1.
			SpriteRenderer renderer = transform.FindChild(i.ToString()).GetComponent<SpriteRenderer>();
			m_pointList[i] = new PointObject(renderer);
		}
		
		m_pointActiveList = new List<ActivePoint>();
		
		gameObject.SetActive(false);
		for (int i=0, pointCount = m_pointList.Length; i< pointCount; i++) {
			m_pointList[i].SetActive(false);
		}
	}

	public void SetActive(bool _isAct)
	{
		gameObject.SetActive(_isAct);
		
		// Hiding resets every point and empties the active list, so the next activation starts
		// from nothing.
		if (_isAct == false) {
			int pointCount = m_pointList.Length;
			for (int i=0; i< pointCount; i++) {
				m_pointList[i].SetActive(false);
			}
			m_pointActiveList.Clear();
			return;
		}

		// The shuffle runs before popPoint, so the first slots that popPoint fills hold randomly
		// chosen children.
		shuffle();

		int bossID = TMonoSingleton<GameManager>.Instance.GetBossID();
		int count = TMonoSingleton<DataManager>.Instance.bossDataStorage.GetPointCount(bossID);
		m_redCount = TMonoSingleton<DataManager>.Instance.bossDataStorage.GetRedPointCount(bossID);

		popPoint(count, m_redCount, _isAct);

		m_currentPointId = 0;
		m_parent.IsClear = false;
	}
	
	/// <summary>
	/// Slots 0 to count-1 become numbered points with sprite NumSet[i] and ID i; the next redCount
	/// slots become red points that show their bomb instead of the guide. E.g. count 3, red 2:
	/// slots 0–2 get IDs 0–2, slots 3–4 are red, and the active list holds 5 entries.
	/// </summary>
	private void popPoint(int _count, int _redCount, bool _isAct)
	{
		if (TMonoSingleton<TutorialManager>.Instance.CurrentTutorialState == TutorialState.kBoss)
		{
			TutorialBoss _tutorialBoss = (TutorialBoss)TMonoSingleton<TutorialManager>.Instance.TutorialStage[TutorialState.kBoss];
			// In this tutorial step only slots 6 and 2 are used, as IDs 0 and 1, so the object
			// needs at least seven children.
			if (_tutorialBoss.GetTutorialBossState == TutorialBossState.kTryTwoHandsAttackAvoide)
			{
				m_pointList[6].SetActive(_isAct);
				m_pointList[6].GuideSetActive(_isAct);
				m_pointList[6].PointSriteRenderer.sprite = NumSet[0];
				m_pointActiveList.Add(new ActivePoint(m_pointList[6], !_isAct, 0));

				m_pointList[2].SetActive(_isAct);
				m_pointList[2].GuideSetActive(_isAct);
				m_pointList[2].PointSriteRenderer.sprite = NumSet[1];
				m_pointActiveList.Add(new ActivePoint(m_pointList[2], !_isAct, 1));

				return;
			}
		}
		
		for (int i=0; i<_count; i++) {
			m_pointList[i].SetActive(_isAct);
			m_pointList[i].GuideSetActive(_isAct);
			
			m_pointList[i].PointSriteRenderer.sprite = NumSet[i];
			m_pointActiveList.Add(new ActivePoint(m_pointList[i], !_isAct, i));
		}
		
		// Requires count + redCount not to exceed the child count, and count not to exceed
		// NumSet.Length.
		int redEnd = _count + _redCount;
		for (int i=_count; i<redEnd; i++) {
			m_pointList[i].SetActive(_isAct);
			m_pointList[i].GuideSetActive(_isAct == false);

			m_pointActiveList.Add(new ActivePoint(m_pointList[i], _isAct, i));
		}
	}
	
	private void shuffle()
	{
		if (TMonoSingleton<TutorialManager>.Instance.CurrentTutorialState == TutorialState.kBoss)
		{
			TutorialBoss _tutorialBoss = (TutorialBoss)TMonoSingleton<TutorialManager>.Instance.TutorialStage[TutorialState.kBoss];
			if (_tutorialBoss.GetTutorialBossState == TutorialBossState.kTryTwoHandsAttackAvoide)
				return;
		}

		// Swaps a random slot with slot 0 fifty times; the integer Random.Range excludes its upper
		// bound, so every index can be drawn.
		int randStack = 50;
		for (int i=0; i<randStack; i++) {
			int rand = Random.Range(0, m_pointList.Length);
			PointObject temp = m_pointList[rand];
			m_pointList[rand] = m_pointList[0];
			m_pointList[0] = temp;
		}
	}
	
	public void OnClicked(string name) {
		TMonoSingleton<SoundManager>.Instance.PlaySound(SoundType.kFxBossNumber, false);

		// Scans from the end and breaks after the first name match, so a tap handles at most one
		// point.
		for(int i = m_pointActiveList.Count - 1; i >= 0; i--) {
			try
			{
				if (m_pointActiveList[i].GetObjectName().Equals(name)) {
					if (m_pointActiveList[i].IsRed) {
						m_parent.IsClear = false;
						TMonoSingleton<GameManager>.Instance.GetCurrentBoss().StateController.ChangeState(BossState.kAttack, false);
						break;
					}
					
					// During the two-hands tutorial step, a wrong-order tap is ignored without a
					// boss attack.
					if (m_pointActiveList[i].ID != m_currentPointId) {
						if (TMonoSingleton<TutorialManager>.Instance.CurrentTutorialState == TutorialState.kBoss)
						{
							TutorialBoss _tutorialBoss = (TutorialBoss)TMonoSingleton<TutorialManager>.Instance.TutorialStage[TutorialState.kBoss];
							if (_tutorialBoss.GetTutorialBossState == TutorialBossState.kTryTwoHandsAttackAvoide)
								break;
						}

						m_parent.IsClear = false;
						TMonoSingleton<GameManager>.Instance.GetCurrentBoss().StateController.ChangeState(BossState.kAttack, false);
						break;
					}
					
					// The point is removed before the count check, so the tap that removes the
					// last numbered point triggers the clear; with 3 numbered and 2 red the list
					// goes 5, 4, 3, 2 and the third correct tap sets IsClear.
					m_pointActiveList[i].Disable();
					m_pointActiveList.Remove(m_pointActiveList[i]);
					m_currentPointId++;

					if (m_pointActiveList.Count == m_redCount) {
						m_parent.IsClear = true;
						TMonoSingleton<GameManager>.Instance.GetCurrentBoss().StateController.ChangeState(BossState.kAttackMiss, false);
					}
					
					break;
				}
			}
			catch (System.ArgumentOutOfRangeException)
			{
			}
		}
	}
	
	public bool IsAct()
	{
		return this.gameObject.activeSelf;
	}
}

public class PointObject {
	public SpriteRenderer PointSriteRenderer;
	public GameObject Guide;
	public GameObject BombGameObject;
	
	public PointObject(SpriteRenderer _pointSriteRenderer) {
		PointSriteRenderer = _pointSriteRenderer;
		Guide = PointSriteRenderer.transform.FindChild("Guide").gameObject;
		BombGameObject = PointSriteRenderer.transform.FindChild("Bomb").gameObject;
	}
	
	public void SetActive(bool _isAct) 
	{
		PointSriteRenderer.gameObject.SetActive(_isAct);
	}
	/// <summary>
	/// Shows either the guide or the bomb, never both, and switches the sprite renderer together
	/// with the guide.
	/// </summary>
	public void GuideSetActive(bool _isAct)
	{
		Guide.SetActive(_isAct);
		BombGameObject.SetActive(!_isAct);
		PointSriteRenderer.enabled = _isAct;
	}
}

/// <summary>
/// Entry of the active list: the shown point, whether tapping it brings a boss attack, and its
/// required tap order.
/// </summary>
public class ActivePoint {
	public PointObject Point;
	public bool IsRed;
	public int ID;

	public ActivePoint(PointObject _point, bool _isRed, int _id) {
		Point = _point;
		IsRed = _isRed;
		ID = _id;
	}

	public string GetObjectName()
	{
		return Point.PointSriteRenderer.gameObject.name;		
	}

	public void Disable() 
	{
		Point.SetActive(false);
	}
}
