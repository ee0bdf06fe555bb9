// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// A map binds a controller's elements to actions. Rewired loads them from its editor data, which
// is not here: maps start empty and the host or a test fills them with AddElementMap.

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public sealed class ControllerMap
	{
		internal readonly ControllerType m_eControllerType;
		internal readonly int m_nControllerId;
		internal readonly int m_nCategoryId;
		internal readonly int m_nLayoutId;

		internal readonly List<ActionElementMap> m_listElements = new List<ActionElementMap>();

		internal ControllerMap(ControllerType eControllerType, int nControllerId, int nCategoryId, int nLayoutId)
		{
			m_eControllerType = eControllerType;
			m_nControllerId = nControllerId;
			m_nCategoryId = nCategoryId;
			m_nLayoutId = nLayoutId;
		}

		public ActionElementMap[] GetElementMapsWithAction(int actionId)
		{
			return m_listElements.FindAll(e => e.actionId == actionId).ToArray();
		}

		// Host API: binds an element (e.g. "Space", "A": on a keyboard, the key of that name) to an action; set invert on the result
		public ActionElementMap AddElementMap(int actionId, Pole axisContribution, string elementIdentifierName)
		{
			ActionElementMap element = new ActionElementMap();
			element.actionId = actionId;
			element.axisContribution = axisContribution;
			element.SetElement(elementIdentifierName);
			element.m_strDefaultName = elementIdentifierName;
			m_listElements.Add(element);
			return element;
		}

		// The defaults are the bindings as added, not inverted; those the InputMapper added (no default name) go
		internal void RestoreDefaults()
		{
			m_listElements.RemoveAll(e => e.m_strDefaultName == null);
			foreach (ActionElementMap element in m_listElements)
			{
				element.invert = false;
				element.SetElement(element.m_strDefaultName);
			}
		}
	}

	public sealed class ActionElementMap
	{
		public int actionId;
		public Pole axisContribution;
		public bool invert;
		public string elementIdentifierName;
		public KeyCode keyCode;
		internal string m_strDefaultName;

		// The element and its key (None for a name that is no key's)
		internal void SetElement(string strName)
		{
			elementIdentifierName = strName;
			Enum.TryParse(strName, out keyCode);
		}
	}
}
