// Stand-in for GoKit's tween properties (the library can't be had here): each takes its start value from the
// target on the first tick (a relative end adds to it) and sets the eased value between start and end.
using System.Reflection;
using UnityEngine;

internal abstract class GoTweenProperty
{
	// Takes the start value; false when the target has no such property.
	internal abstract bool Prepare(object target);

	internal abstract void Apply(object target, float t);

	internal GoTweenProperty Copy()
	{
		return (GoTweenProperty)MemberwiseClone();
	}

	protected static Transform TransformOf(object target, string property)
	{
		Transform tr = target as Transform;
		if (ReferenceEquals(tr, null))
		{
			Debug.LogError("GoKit: " + property + " needs a Transform target, not " + target);
		}
		return tr;
	}
}

internal class GoPositionProperty : GoTweenProperty
{
	readonly Vector3 m_vEndValue;
	readonly bool m_bRelative;
	Vector3 m_vStart;
	Vector3 m_vEnd;

	internal GoPositionProperty(Vector3 endValue, bool isRelative)
	{
		m_vEndValue = endValue;
		m_bRelative = isRelative;
	}

	internal override bool Prepare(object target)
	{
		Transform tr = TransformOf(target, "position");
		if (ReferenceEquals(tr, null))
		{
			return false;
		}
		m_vStart = tr.position;
		m_vEnd = m_bRelative ? m_vStart + m_vEndValue : m_vEndValue;
		return true;
	}

	internal override void Apply(object target, float t)
	{
		((Transform)target).position = m_vStart + (m_vEnd - m_vStart) * t;
	}
}

internal class GoRotationProperty : GoTweenProperty
{
	readonly Quaternion m_qEndValue;
	readonly bool m_bRelative;
	readonly bool m_bLocal;
	Quaternion m_qStart;
	Quaternion m_qEnd;

	internal GoRotationProperty(Quaternion endValue, bool isRelative, bool local)
	{
		m_qEndValue = endValue;
		m_bRelative = isRelative;
		m_bLocal = local;
	}

	internal override bool Prepare(object target)
	{
		Transform tr = TransformOf(target, m_bLocal ? "localRotation" : "rotation");
		if (ReferenceEquals(tr, null))
		{
			return false;
		}
		m_qStart = m_bLocal ? tr.localRotation : tr.rotation;
		m_qEnd = m_bRelative ? m_qStart * m_qEndValue : m_qEndValue;
		return true;
	}

	internal override void Apply(object target, float t)
	{
		Quaternion q = Quaternion.Slerp(m_qStart, m_qEnd, t);
		if (m_bLocal)
		{
			((Transform)target).localRotation = q;
		}
		else
		{
			((Transform)target).rotation = q;
		}
	}
}

// A float property or field of the target, by name (e.g. a script's MasterAlpha).
internal class GoFloatProperty : GoTweenProperty
{
	const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	readonly string m_strName;
	readonly float m_fEndValue;
	readonly bool m_bRelative;
	PropertyInfo m_Property;
	FieldInfo m_Field;
	float m_fStart;
	float m_fEnd;

	internal GoFloatProperty(string name, float endValue, bool isRelative)
	{
		m_strName = name;
		m_fEndValue = endValue;
		m_bRelative = isRelative;
	}

	internal override bool Prepare(object target)
	{
		m_Property = target.GetType().GetProperty(m_strName, kFlags);
		if (m_Property != null && (m_Property.PropertyType != typeof(float) || !m_Property.CanRead || !m_Property.CanWrite))
		{
			m_Property = null;
		}
		m_Field = m_Property == null ? target.GetType().GetField(m_strName, kFlags) : null;
		if (m_Field != null && m_Field.FieldType != typeof(float))
		{
			m_Field = null;
		}
		if (m_Property == null && m_Field == null)
		{
			Debug.LogError("GoKit: " + target.GetType().Name + " has no float property " + m_strName);
			return false;
		}
		m_fStart = (float)(m_Property != null ? m_Property.GetValue(target, null) : m_Field.GetValue(target));
		m_fEnd = m_bRelative ? m_fStart + m_fEndValue : m_fEndValue;
		return true;
	}

	internal override void Apply(object target, float t)
	{
		float fValue = m_fStart + (m_fEnd - m_fStart) * t;
		if (m_Property != null)
		{
			m_Property.SetValue(target, fValue, null);
		}
		else
		{
			m_Field.SetValue(target, fValue);
		}
	}
}
