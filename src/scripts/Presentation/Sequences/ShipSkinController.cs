using UnityEngine;

// A skin's ship made of its parts, on an award plane. It comes up with the parts collected before it was made;
// ShowNewParts (when the plane has been shown) puts on the parts collected since, and the whole ship once all are in.
public class ShipSkinController : MonoBehaviour
{
	public string _SkinID;
	public Renderer[] _PartRenderers;			// by Skin.SkinParts
	public Material _MaterialNotCollected;
	public GameObject _FullShip;
	public GameObject _ShipParts;
	public ParticleSystem _FxNewPart;

	private bool[] m_bShownParts;

	void Awake()
	{
		Skin coSkin = GetSkin();
		m_bShownParts = new bool[_PartRenderers.Length];
		for (int i = 0; i < m_bShownParts.Length; i++)
		{
			m_bShownParts[i] = coSkin != null && i < coSkin.CollectedParts.Length && coSkin.CollectedParts[i];
		}
		ShowParts(coSkin, coSkin != null && coSkin.IsCollected);
	}

	public void ShowNewParts()
	{
		Skin coSkin = GetSkin();
		if (coSkin == null)
		{
			return;
		}

		bool bAnyNew = false;
		for (int i = 0; i < m_bShownParts.Length; i++)
		{
			if (!m_bShownParts[i] && i < coSkin.CollectedParts.Length && coSkin.CollectedParts[i])
			{
				m_bShownParts[i] = true;
				bAnyNew = true;
			}
		}

		ShowParts(coSkin, coSkin.IsCollected);

		if (bAnyNew && _FxNewPart != null)
		{
			_FxNewPart.Play();
		}
	}

	void ShowParts(Skin coSkin, bool bFullShip)
	{
		if (_FullShip != null)
		{
			_FullShip.SetActive(bFullShip);
		}
		if (_ShipParts != null)
		{
			_ShipParts.SetActive(!bFullShip);
		}

		for (int i = 0; i < _PartRenderers.Length; i++)
		{
			if (_PartRenderers[i] == null)
			{
				continue;
			}
			Material coMaterial = m_bShownParts[i] ? coSkin.lockedMaterial : _MaterialNotCollected;
			if (coMaterial != null)
			{
				_PartRenderers[i].material = coMaterial;
			}
		}
	}

	Skin GetSkin()
	{
		if (string.IsNullOrEmpty(_SkinID) || !TSingleton<SkinsManager>.IsSingletonCreated)
		{
			return null;
		}
		return TSingleton<SkinsManager>.singleton.GetSkinByID(_SkinID);
	}
}
