// Stand-in for GoKit's GoTweenFlow (the library can't be had here): a timeline of tweens, each started at its
// insert time; a tween's onComplete runs when the flow passes its end, the flow completes after the last one.
using System.Collections.Generic;

public class GoTweenFlow : AbstractGoTween
{
	class FlowItem
	{
		public float m_fStart;
		public AbstractGoTween m_Tween;
		public bool m_bDone;
	}

	readonly List<FlowItem> m_Items = new List<FlowItem>();

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		// the flow drives the tween from now on
		Go.removeTween(tween);
		int nIndex = m_Items.Count;
		while (nIndex > 0 && m_Items[nIndex - 1].m_fStart > startTime)
		{
			nIndex--;
		}
		m_Items.Insert(nIndex, new FlowItem { m_fStart = startTime, m_Tween = tween });
		return this;
	}

	internal override bool IsValid()
	{
		return true;
	}

	internal override bool GoTo(float time)
	{
		bool bAllDone = true;
		foreach (FlowItem item in m_Items.ToArray())
		{
			if (item.m_bDone)
			{
				continue;
			}
			if (!item.m_Tween.IsValid())
			{
				item.m_bDone = true;
				continue;
			}
			if (time >= item.m_fStart && item.m_Tween.GoTo(time - item.m_fStart))
			{
				item.m_bDone = true;
				item.m_Tween.Finish();
				continue;
			}
			bAllDone = false;
		}
		return bAllDone;
	}
}
