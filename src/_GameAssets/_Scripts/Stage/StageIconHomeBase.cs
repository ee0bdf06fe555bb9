using UnityEngine;

// The hangar (home base) icon on the stage map, driven by BtnSelectHomeBase.
public class StageIconHomeBase : MonoBehaviour
{
	public Transform _Root;							// the icon on the map (this object if empty)
	public GameObject _Selected;
	public GameObject _NotSelected;
	public GameObject _IconNewItemAvailable;		// something new to buy in the hangar

	private Transform Root
	{
		get { return _Root != null ? _Root : transform; }
	}

	// position on the map, for the stages mover
	public Vector3 LocalPosition
	{
		get { return Root.localPosition; }
	}

	public bool Selected
	{
		set
		{
			if (_Selected != null)
				_Selected.SetActive(value);
			if (_NotSelected != null)
				_NotSelected.SetActive(!value);
		}
	}

	public bool Visible
	{
		set { Root.gameObject.SetActive(value); }
	}

	public bool IconNewItemAvailableVisible
	{
		set
		{
			if (_IconNewItemAvailable != null)
				_IconNewItemAvailable.SetActive(value);
		}
	}
}
