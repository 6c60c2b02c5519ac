/*
 * Keeps a capped set of cave paint objects taken from the pool manager and shows one at each paint
 * position whenever a level block is added. Init must run before the other calls: it creates the
 * array, or returns every held paint to the pool and clears it, and resets the cursor to -1.
 * OnBlockAdded gets the positions and one sprite ID from the level builder. DisplayPaint grows the
 * set until the cap is reached or the pool returns null, then reuses slots in turn.
 */
using UnityEngine;

public class ARCavePaintsManager : Singleton<ARCavePaintsManager>
{
	[SerializeField]
	private FixedSizeArray<ARCavePaint> m_activeCavePaints;
	[SerializeField]
	private int m_maxActiveCavePaintsCnt;

	private int m_lastActivatedPaintIdx = 0;

	private void OnDestroy()
	{ 
		if (m_activeCavePaints != null)
		{
			m_activeCavePaints.Clear();
			m_activeCavePaints = null;
		}
	}

	public void Init()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}

		if (m_activeCavePaints == null)
		{
			m_activeCavePaints = new FixedSizeArray<ARCavePaint>(m_maxActiveCavePaintsCnt);
		}
		else
		{
			ARPoolsManager poolManager = REPoolsManager.Instance as ARPoolsManager;
			// Each held paint goes back to the pool before the array is emptied, so none stay
			// active after a re-init.
			for (int i = m_activeCavePaints.Count - 1; i > -1; --i)
			{
				poolManager.ReleaseCavePaint(m_activeCavePaints[i]);
			}

			m_activeCavePaints.Clear();
		}

		m_lastActivatedPaintIdx = -1;
	}

	public void OnBlockAdded()
	{
		Transform parentTr = null;
		ARLevelBuilder arLevelBuilder = RELevelBuilder.Instance as ARLevelBuilder;
		Vector3[] paintPositions = arLevelBuilder.GetPaintsLocalPosition(out parentTr);
		if (paintPositions == null || paintPositions.Length == 0)
		{
			return;
		}

		int paintSpriteID = arLevelBuilder.GetNextPaintID();
		if (paintSpriteID > -1)
		{
			for (int i = paintPositions.Length - 1; i > -1; --i)
			{
				// Positions arrive in the parent's local space; TransformPoint turns each one into
				// a world position.
				DisplayPaint(paintSpriteID, parentTr.TransformPoint(paintPositions[i]));
			}
		}
	}

	private void DisplayPaint(int spriteID, Vector3 position)
	{
		// Once full, the cursor advances modulo the cap: with a cap of 4 and the cursor at 3, the
		// next paint reuses slot 0.
		if (m_activeCavePaints.Count == m_maxActiveCavePaintsCnt)
		{
			m_lastActivatedPaintIdx = (m_lastActivatedPaintIdx + 1) % m_maxActiveCavePaintsCnt;
		}
		else
		{
			ARPoolsManager poolManager = REPoolsManager.Instance as ARPoolsManager;
			ARCavePaint activatedPaint = poolManager.GetCavePaint();
			if (activatedPaint != null)
			{
				m_activeCavePaints.Add(activatedPaint);
				m_lastActivatedPaintIdx = m_activeCavePaints.Count - 1;
			}
			else
			{
				// When the pool returns null, the cursor cycles through the paints already held
				// instead of adding a new one.
				m_lastActivatedPaintIdx = (m_lastActivatedPaintIdx + 1) % m_activeCavePaints.Count;
			}
		}

		ARLevelElementsFactoryCenter factoryCenter = REResourcesManager.Instance.m_levelElementsFactoryCenter as ARLevelElementsFactoryCenter;
		Sprite paintSprite = factoryCenter.GetSprite(spriteID);

		m_activeCavePaints[m_lastActivatedPaintIdx].Display(paintSprite, position);
	}
}
