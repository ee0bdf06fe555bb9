/*
 * Shows the select icon when ButtonConsoleSelectOption.EventOptionSwitched reports that the option
 * wants a confirm, and hides it otherwise. The icons are then re-aligned with this object's
 * AlignConsoleButtons, which is looked up lazily and skipped if absent.
 */
using UnityEngine;

public class DialogConsoleOptionsGamepadIcons : MonoBehaviour
{
	public GameObject _IconSelect;

	private AlignConsoleButtons m_coAlignIcons;

	private AlignConsoleButtons CoAlignIcons
	{
		get
		{
			if (m_coAlignIcons == null)
			{
				m_coAlignIcons = GetComponent<AlignConsoleButtons>();
			}
			return m_coAlignIcons;
		}
	}

	private void Awake()
	{
		ButtonConsoleSelectOption.EventOptionSwitched += EvOptionSwitched;
	}

	private void OnDestroy()
	{
		ButtonConsoleSelectOption.EventOptionSwitched -= EvOptionSwitched;
	}

	private void EvOptionSwitched(bool bShowConfirm)
	{
		_IconSelect.SetActive(bShowConfirm);
		AlignIcons();
	}

	private void AlignIcons()
	{
		if ((bool)CoAlignIcons)
		{
			CoAlignIcons.Align();
		}
	}
}
