// Not a Unity class: the field copy that Instantiate does. The game's scripts are copied as Unity serializes them
// (public fields and [SerializeField] ones, arrays, lists and [Serializable] classes deep, references to objects
// inside the copied hierarchy pointed at their copies); the engine stand-in's own components copy all their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class InstanceCopier
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void CopyFields(Component source, Component target, Dictionary<object, object> map)
		{
			Behaviour b = source as Behaviour;
			if (b != null)
			{
				((Behaviour)target).m_bEnabled = b.m_bEnabled;
			}
			for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				CopyDeclared(t, source, target, map, 0);
			}
			target.AfterClone();
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(Transform) || t == typeof(object);
		}

		static void CopyDeclared(Type t, object source, object target, Dictionary<object, object> map, int depth)
		{
			bool bEngine = IsEngineType(t);
			foreach (FieldInfo fi in t.GetFields(Fields))
			{
				if (fi.IsInitOnly || fi.IsLiteral)
				{
					continue;
				}
				if (!bEngine && !IsSerialized(fi))
				{
					continue;
				}
				object value = fi.GetValue(source);
				bool bCopied;
				object copy = CopyValue(value, map, depth, bEngine, out bCopied);
				if (bCopied)
				{
					fi.SetValue(target, copy);
				}
			}
		}

		// The engine's own types (the stand-in's), told apart by namespace
		static bool IsEngineType(Type t)
		{
			return t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine."));
		}

		static bool IsSerialized(FieldInfo fi)
		{
			if (fi.IsNotSerialized)
			{
				return false;
			}
			if (!fi.IsPublic && fi.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
			{
				return false;
			}
			return IsSerializableType(fi.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			// The element check recurses, so nested collections such as int[][] or List<int[]> and
			// multidimensional arrays such as int[,] count as serialized here, while Unity's
			// serializer skips all of these.
			if (t.IsArray)
			{
				return IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0]);
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			return IsEngineType(t) ? t.IsValueType || t == typeof(AnimationCurve) || t == typeof(Gradient) : t.IsSerializable;
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth, bool bEngine, out bool bCopied)
		{
			bCopied = true;
			// A null field of a game script stays null in the copy, while Unity's serializer gives
			// a null array, list or [Serializable] class field a new empty instance.
			if (value == null)
			{
				return null;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			AnimationCurve curve = value as AnimationCurve;
			if (curve != null)
			{
				AnimationCurve curveCopy = new AnimationCurve(curve.keys);
				curveCopy.postWrapMode = curve.postWrapMode;
				return curveCopy;
			}
			Gradient gradient = value as Gradient;
			if (gradient != null)
			{
				Gradient gradientCopy = new Gradient();
				gradientCopy.colorKeys = gradient.colorKeys;
				gradientCopy.alphaKeys = gradient.alphaKeys;
				return gradientCopy;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > 7)
			{
				return value;
			}
			Array array = value as Array;
			if (array != null && array.Rank > 1)
			{
				return array.Clone();
			}
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					bool bItem;
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1, bEngine, out bItem), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					bool bItem;
					list.Add(CopyValue(item, map, depth + 1, bEngine, out bItem));
				}
				return list;
			}
			if (bEngine)
			{
				if (value is IDictionary && t.IsGenericType)
				{
					IDictionary dict = (IDictionary)Activator.CreateInstance(t);
					foreach (DictionaryEntry e in (IDictionary)value)
					{
						dict[e.Key] = e.Value;
					}
					return dict;
				}
				return value;
			}
			if (IsEngineType(t) || t.Assembly == typeof(object).Assembly)
			{
				return value;
			}
			if (!t.IsSerializable)
			{
				bCopied = false;
				return null;
			}
			// The copy takes the value's runtime type, so a subclass instance stays a subclass,
			// while Unity without SerializeReference stores it as the field's declared type.
			object target = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
			{
				CopyDeclared(bt, value, target, map, depth + 1);
			}
			return target;
		}
	}
}
