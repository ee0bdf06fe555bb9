/*
 * Scrolls a vertical column of TextMesh items so the item at the current index sits where the
 * root's negated offset cancels it. Each item is faded, tinted and scaled by its vertical distance
 * from that spot. Value stores a clamped float index, sets the destination and enables Update,
 * which eases the root and refreshes the fade each frame. SetValueNow jumps there and disables
 * Update. An optional fade dialog takes over visibility and receives each item's maximum alpha.
 * SetItems rebuilds the items from a prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class VerticalSliderStringsConsole : MonoBehaviour
{
	public DialogFadeInOut _FadeInOut; // Fade In, Out 처리를 하고싶다면 설정
	public Transform _Root; // 움직일 Root Transform
	public TextMesh[] _Items; // 글자들의 배열
	public float _FadeDistance = 10f; // FadeInOut 할 떄 페이드 되기 시작할 떄 이동하는 위치
	public float _LerpSpeed = 10f; // 움직이는 속도
	public AnimationCurve _FadeCurve; // Focus에서 벗어난 정도에 따른 Fade 정도
	public AnimationCurve _CharacterSizeCurve; // Focus에서 벗어난 정도에 따른 글자사이즈
	public Color _ColorItemSelected = Color.white; // 선택시 글자 색
	public Color _ColorItemNotSelected = Color.white; // 비 선택시 글자 색
	public Vector3 _MinCharacterScale ; // 작은 글자
	public Vector3 _MaxCharacterScale; // 큰 글자
	public Transform _IndicatorLeft; // 현재 내 글자의 왼쪽에 위치하는 Indicator
	public Transform _IndicatorRight; // 현재 내 글자의 오른쪽에 위치하는 Indicator
	public float _IndicatorRightOffset; // 오른쪽 오프셋
	public GameObject _PrefabItem; // 생성될 글자 프리팹

	/// <summary>
	/// This is the current index as a float, kept between 0 and the last item index; ValueToInt
	/// rounds it.
	/// </summary>
	protected float m_nValue;
	protected float m_nPrevValue;
	protected Vector3 m_vDestPos = Vector3.zero;

	public int NumItems
	{
		get { return _Items.Length; }
	}

	public bool Visible
	{
		set
		{
			if (_FadeInOut != null)
			{
				if (!value)
				{
					float fPercent = 1f;
					
					for (int i = 0; i < _Items.Length; ++i)
					{
						// The percent is the summed item and root local y divided by
						// _FadeDistance: 5 units with a distance of 10 gives 0.5, and 10 or more
						// gives 1.
						fPercent = Mathf.Clamp01(Mathf.Abs((_Items[i].transform.localPosition + _Root.localPosition).y / _FadeDistance));
						SetItemAlpha(fPercent, _Items[i]);
					}
				}

				_FadeInOut.Visible = value;
			}
			else
			{
				gameObject.SetActive(value);
			}

			if (!value)
			{
				enabled = false;
			}
		}
		get
		{
			if (_FadeInOut != null)
			{
				return _FadeInOut.Visible;
			}
			return gameObject.activeSelf;
		}
	}

	public void SetVisible(bool bVisible)
	{
		if ( _FadeInOut != null )
		{
			_FadeInOut.SetVisible( bVisible );
		}
		else
		{
			gameObject.SetActive( bVisible );
			if (!bVisible)
			{
				enabled = false;
			}
		}
	}

	public float Value
	{
		set
		{
			// Changes are ignored while a fade component is assigned but not active.
			if (_FadeInOut == null || _FadeInOut.IsActive)
			{
				// The index stays a float. With 5 items, 7.3 clamps to 4 and -1 clamps to 0, while
				// 2.4 is kept as is.
				value = Mathf.Clamp(value, 0, _Items.Length - 1);
				if (m_nValue != value)
				{
					m_nPrevValue = m_nValue;
					m_nValue = value;

					// SetCurrentValue only moves m_vDestPos; Update then eases the root toward it.
					SetCurrentValue(m_nValue);

					enabled = true;
				}
			}
		}
		get
		{
			return m_nValue;
		}
	}

	// value를 int로 closeTo한 값을 int로 가져온다.
	public int ValueToInt
	{
		get { return Mathf.RoundToInt(m_nValue); }
	}

	// 최대 값
	public int MaxValue
	{
		get { return _Items.Length - 1; }
	}

	void Awake()
	{
		enabled = false;

		if (_FadeInOut != null)
		{
			// When the fade dialog finishes showing, EvEndShowing resets item alphas and reapplies
			// the distance fade.
			_FadeInOut._EvEndShowing += EvEndShowing;
		}
	}

	void Update()
	{
		// Update keeps running after arrival until SetValueNow or hiding disables it.
		_Root.localPosition = Vector3.Lerp( _Root.localPosition, m_vDestPos, _LerpSpeed * Time.deltaTime );

		UpdateFade();
	}

	/**
	 * 즉시 움직임
	 */
	public virtual void SetValueNow(int nValue)
	{
		nValue = Mathf.Clamp(nValue, 0, _Items.Length - 1);
		m_nPrevValue = nValue;
		m_nValue = nValue;

		// Negating the item's position makes the item and root local y sum to 0, so that item gets
		// fade percent 0. For example, an item at y -24 moves the root to y 24.
		m_vDestPos = _Items[ValueToInt].transform.localPosition * -1f;
		_Root.localPosition = m_vDestPos;

		// While the fade dialog is inactive, only item alphas are set and the indicator is placed
		// directly below. Otherwise, UpdateFade also eases the indicator.
		if ( _FadeInOut != null && !_FadeInOut.IsActive )
		{
			float fPercent = 0f;

			// Fade 처리
			for (int i = 0; i < _Items.Length; ++i)
			{
				fPercent = Mathf.Clamp01(Mathf.Abs((_Items[i].transform.localPosition + _Root.localPosition).y / _FadeDistance));
				SetItemAlpha(fPercent, _Items[i]);
			}
		}
		else
		{
			UpdateFade();
		}

		if (_IndicatorRight != null)
		{
			// The right indicator sits beside the left one, offset by the selected item's rendered
			// width times the largest x scale, plus _IndicatorRightOffset.
			_IndicatorRight.transform.localPosition = _IndicatorLeft.transform.localPosition + new Vector3(_Items[ValueToInt].GetComponent<Renderer>().bounds.size.x * _MaxCharacterScale.x + _IndicatorRightOffset, 0f, 0f);
		}

		enabled = false;
	}

	protected virtual void SetCurrentValue(float fValue)
	{
		int nValueInt = ValueToInt;
		// Both Lerp ends are the same point, so the destination is the negated position of the
		// item at the rounded index whatever the fraction; for example, 2.4 targets item 2.
		m_vDestPos = Vector3.Lerp(_Items[nValueInt].transform.localPosition * -1f, _Items[nValueInt].transform.localPosition * -1f, fValue - nValueInt);
	}

	void UpdateFade()
	{
		float fPercent = 0f;

		// Fade 처리
		for (int i = 0; i < _Items.Length; ++i)
		{
			fPercent = Mathf.Clamp01(Mathf.Abs((_Items[i].transform.localPosition + _Root.localPosition).y / _FadeDistance));
			SetItemAlpha(fPercent, _Items[i]);
		}

		if (_IndicatorRight != null)
		{
			fPercent = Mathf.Clamp01(Mathf.Abs((_Items[ValueToInt].transform.localPosition + _Root.localPosition).y / _FadeDistance));
			// The target is the left indicator plus the selected item's width divided by its x
			// scale. The Lerp factor is the size curve at that item's distance percent, so once
			// the item is centred it is the curve's value at 0.
			_IndicatorRight.transform.localPosition = Vector3.Lerp(_IndicatorRight.transform.localPosition, _IndicatorLeft.transform.localPosition + new Vector3(_Items[ValueToInt].GetComponent<Renderer>().bounds.size.x / _Items[ValueToInt].transform.localScale.x + _IndicatorRightOffset, 0f, 0f), _CharacterSizeCurve.Evaluate(fPercent));
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(transform.position, new Vector3(_FadeDistance, _FadeDistance, 1f));
	}

	void EvEndShowing()
	{
		for (int i = 0; i < _Items.Length; ++i)
		{
			// Maximum alpha is first reset to 1 for every item; UpdateFade then lowers it again by
			// distance.
			_FadeInOut.SetMaxAlpha(_Items[i], 1f);
		}

		UpdateFade();
	}
	
	protected virtual void SetItemAlpha(float fPercent, TextMesh coTextMesh)
	{
		// Percent 0 means centred and 1 means at or beyond _FadeDistance. One curve maps this to
		// alpha, and the other to the colour blend and the scale.
		float fAlpha = _FadeCurve.Evaluate(fPercent);
		if (_FadeInOut != null)
		{
			_FadeInOut.SetMaxAlpha(coTextMesh, fAlpha);
		}
		Color coColor = Color.Lerp(_ColorItemNotSelected, _ColorItemSelected, _CharacterSizeCurve.Evaluate(fPercent));
		coColor.a = fAlpha;
		coTextMesh.color = coColor;
		coTextMesh.transform.localScale = Vector3.Lerp(_MinCharacterScale, _MaxCharacterScale, _CharacterSizeCurve.Evaluate(fPercent));
	}

	/**
	 * 글자설정
	 */
	public virtual void SetItems( string[] tItems )
	{
		if ( _PrefabItem != null )
		{
			// Old items are detached from the fade dialog and destroyed in reverse order. With no
			// prefab set, the method does nothing.
			for ( int i=_Items.Length - 1; i>=0; --i )
			{
				if (_FadeInOut != null)
				{
					_FadeInOut.RemoveTextMesh( _Items[i] );
				}
				Destroy ( _Items[i].gameObject );
			}

			List<TextMesh> listTemp = new List<TextMesh>();
			for ( int i=0; i<tItems.Length; ++i )
			{
				GameObject coGo = (GameObject)Instantiate( _PrefabItem );
				coGo.transform.SetParent ( _Root, false );
				// Items are stacked downward 12 units apart using the prefab's x and z; for
				// example, the third item (i = 2) sits at y -24.
				coGo.transform.localPosition = new Vector3( _PrefabItem.transform.position.x, -12 * i, _PrefabItem.transform.position.z );
				TextMesh coTextMesh = coGo.GetComponent<TextMesh>();
				coTextMesh.text = tItems[i];
				listTemp.Add ( coTextMesh );
			}

			// m_nValue is not changed here, so later reads through ValueToInt index this new
			// array.
			_Items = listTemp.ToArray ();

			for ( int i=0; i<_Items.Length; ++i )
			{
				if (_FadeInOut != null)
				{
					_FadeInOut.AddTextMesh( _Items[i] );
				}
			}
		}
	}
}
