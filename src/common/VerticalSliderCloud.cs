/*
 * Adds two icons to the string slider for a two-item choice. After each immediate or eased value
 * change, the first icon is tinted selected at value 0 and the second at value 1, with each
 * material keeping its alpha.
 */
using UnityEngine;

public class VerticalSliderCloud : VerticalSliderStringsConsole
{
	public Color _ColorIconSelected = Color.white;
	public Color _ColorIconNotSelected = Color.white;
	public Renderer _IconCloudOn;
	public Renderer _IconCloudOff;

	public override void SetValueNow(int nValue)
	{
		base.SetValueNow(nValue);

		_IconCloudOn.material.SetColorKeepAlpha(m_nValue == 0 ? _ColorIconSelected : _ColorIconNotSelected);
		_IconCloudOff.material.SetColorKeepAlpha(m_nValue == 1 ? _ColorIconSelected : _ColorIconNotSelected);
	}

	protected override void SetCurrentValue(float fValue)
	{
		base.SetCurrentValue(fValue);

		// m_nValue is a float, so a fractional value matches neither 0 nor 1 and both icons take
		// the not-selected colour.
		_IconCloudOn.material.SetColorKeepAlpha(m_nValue == 0 ? _ColorIconSelected : _ColorIconNotSelected);
		_IconCloudOff.material.SetColorKeepAlpha(m_nValue == 1 ? _ColorIconSelected : _ColorIconNotSelected);
	}
}
