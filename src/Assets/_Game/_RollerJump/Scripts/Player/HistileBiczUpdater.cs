using System.Collections.Generic;
using UnityEngine;

// Draws the whip (bicz) of Weapon_HostileBicz: a flat ribbon mesh, built in world space each frame, through the
// bullets of each burst the weapon fires. A bullet's width is its laser width (0 once it has hit something);
// while the weapon's clip is active (drawStartPoints) the newest burst hangs from the weapon.
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class HistileBiczUpdater : MonoBehaviour
{
	[HideInInspector] public Weapon _Weapon;
	[HideInInspector] public bool drawStartPoints;

	private float m_fStartingWidth = 0.1f;
	private List<List<Bullet>> m_Whips = new List<List<Bullet>>();
	private List<Vector3> m_vPoints = new List<Vector3>();
	private List<float> m_fWidths = new List<float>();
	private List<Vector3> m_vVertices = new List<Vector3>();
	private List<Vector2> m_vUVs = new List<Vector2>();
	private List<int> m_nTriangles = new List<int>();
	private Transform m_CoTransform;
	private Mesh m_Mesh;

	public float StartingWidth
	{
		set { m_fStartingWidth = value; }
	}

	private void Awake()
	{
		m_CoTransform = transform;
		m_Mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = m_Mesh;
	}

	// A first shot starts a new burst; a shot fired with the clip off (a blank) joins none.
	public void AddBullet(Bullet coBullet, bool bFirstShot)
	{
		if (bFirstShot || m_Whips.Count == 0)
		{
			m_Whips.Add(new List<Bullet>());
		}
		if (drawStartPoints)
		{
			m_Whips[m_Whips.Count - 1].Add(coBullet);
			coBullet.EventDestroyed -= EvBulletDestroyed;
			coBullet.EventDestroyed += EvBulletDestroyed;
		}
	}

	private void EvBulletDestroyed(Bullet coBullet, bool bHit)
	{
		coBullet.EventDestroyed -= EvBulletDestroyed;
		foreach (List<Bullet> whip in m_Whips)
		{
			whip.Remove(coBullet);
		}
	}

	private void OnDestroy()
	{
		foreach (List<Bullet> whip in m_Whips)
		{
			foreach (Bullet coBullet in whip)
			{
				if (coBullet != null)
				{
					coBullet.EventDestroyed -= EvBulletDestroyed;
				}
			}
		}
	}

	private void LateUpdate()
	{
		m_vVertices.Clear();
		m_vUVs.Clear();
		m_nTriangles.Clear();

		for (int w = m_Whips.Count - 1; w >= 0; w--)
		{
			List<Bullet> whip = m_Whips[w];
			for (int i = whip.Count - 1; i >= 0; i--)
			{
				// a bullet gone back to its pool without telling
				if (whip[i] == null || !whip[i].gameObject.activeInHierarchy)
				{
					if (whip[i] != null)
					{
						whip[i].EventDestroyed -= EvBulletDestroyed;
					}
					whip.RemoveAt(i);
				}
			}
			bool bAttached = (w == m_Whips.Count - 1) && drawStartPoints && _Weapon != null;
			if (whip.Count == 0 && !bAttached)
			{
				m_Whips.RemoveAt(w);
				continue;
			}

			// points from the weapon (when attached) to the oldest bullet
			m_vPoints.Clear();
			m_fWidths.Clear();
			if (bAttached)
			{
				m_vPoints.Add(_Weapon.transform.position);
				m_fWidths.Add(m_fStartingWidth);
			}
			for (int i = whip.Count - 1; i >= 0; i--)
			{
				BulletThinLaser coLaser = whip[i] as BulletThinLaser;
				m_vPoints.Add(whip[i].RealPosition);
				m_fWidths.Add(coLaser != null ? coLaser.LaserWidth : m_fStartingWidth);
			}
			AddRibbon();
		}

		m_Mesh.Clear();
		m_Mesh.vertices = m_vVertices.ToArray();
		m_Mesh.uv = m_vUVs.ToArray();
		m_Mesh.triangles = m_nTriangles.ToArray();
		m_Mesh.RecalculateBounds();
	}

	// Two vertices per point, across the whip in the XZ plane; a quad between each two points.
	private void AddRibbon()
	{
		int nCount = m_vPoints.Count;
		if (nCount < 2)
		{
			return;
		}
		int nFirst = m_vVertices.Count;
		for (int i = 0; i < nCount; i++)
		{
			Vector3 vDir = m_vPoints[Mathf.Min(i + 1, nCount - 1)] - m_vPoints[Mathf.Max(i - 1, 0)];
			Vector3 vSide = Vector3.Cross(vDir, Vector3.up).normalized * (m_fWidths[i] * 0.5f);
			float fU = (float)i / (nCount - 1);
			m_vVertices.Add(m_CoTransform.InverseTransformPoint(m_vPoints[i] - vSide));
			m_vVertices.Add(m_CoTransform.InverseTransformPoint(m_vPoints[i] + vSide));
			m_vUVs.Add(new Vector2(fU, 0.0f));
			m_vUVs.Add(new Vector2(fU, 1.0f));
			if (i > 0)
			{
				int n = nFirst + (i - 1) * 2;
				m_nTriangles.Add(n);
				m_nTriangles.Add(n + 2);
				m_nTriangles.Add(n + 1);
				m_nTriangles.Add(n + 1);
				m_nTriangles.Add(n + 2);
				m_nTriangles.Add(n + 3);
			}
		}
	}
}
