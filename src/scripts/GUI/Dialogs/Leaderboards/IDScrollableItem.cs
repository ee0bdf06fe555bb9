using UnityEngine;

// A row of an IDScrollableList: how tall it is and what shows that it has the focus
public class IDScrollableItem : MonoBehaviour
{
	public float _Height = 10.0f;			// height of the row in the list
	public GameObject _FocusRoot;			// shown while the row has the focus (none: nothing shows it)

	private Transform m_COTransform;
	private bool m_bFocused;

	public Transform COTransform
	{
		get
		{
			if (m_COTransform == null)
				m_COTransform = transform;
			return m_COTransform;
		}
	}

	public float Height
	{
		get { return _Height; }
	}

	public bool Focused
	{
		get { return m_bFocused; }
		set
		{
			m_bFocused = value;

			if (_FocusRoot != null)
				_FocusRoot.SetActive(value);
		}
	}
}
