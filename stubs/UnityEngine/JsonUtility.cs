// Stand-in for UnityEngine.JsonUtility (Unity's engine can't be had here): the public and [SerializeField] fields
// of a class, as Unity's serializer writes and reads them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static bool IsSerialized(FieldInfo fi)
		{
			// Unlike Unity, a field of a custom class type is written even when that type lacks
			// [Serializable], and a base class's private [SerializeField] fields are skipped
			// because GetFields does not return them.
			return !fi.IsNotSerialized && (fi.IsPublic || fi.GetCustomAttributes(typeof(SerializeField), true).Length > 0);
		}

		public static string ToJson(object obj)
		{
			return ToNode(obj).ToJsonString();
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromNode(JsonNode.Parse(json), typeof(T));
		}

		static JsonNode ToNode(object value)
		{
			if (value == null)
			{
				// Here a null reference is written as JSON null, where Unity writes an empty
				// string or a default object.
				return null;
			}
			Type t = value.GetType();
			if (value is string)
			{
				return JsonValue.Create((string)value);
			}
			if (value is bool)
			{
				return JsonValue.Create((bool)value);
			}
			if (t.IsEnum)
			{
				return JsonValue.Create(Convert.ToInt64(value));
			}
			if (t.IsPrimitive)
			{
				return JsonNode.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			IList list = value as IList;
			if (list != null)
			{
				JsonArray array = new JsonArray();
				foreach (object item in list)
				{
					array.Add(ToNode(item));
				}
				return array;
			}
			JsonObject o = new JsonObject();
			foreach (FieldInfo fi in t.GetFields(Fields))
			{
				if (IsSerialized(fi))
				{
					o[fi.Name] = ToNode(fi.GetValue(value));
				}
			}
			return o;
		}

		static object FromNode(JsonNode node, Type t)
		{
			if (node == null)
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			if (t == typeof(string))
			{
				return node.GetValue<string>();
			}
			if (t == typeof(bool))
			{
				return node.GetValue<bool>();
			}
			if (t.IsEnum)
			{
				return Enum.ToObject(t, node.GetValue<long>());
			}
			if (t.IsPrimitive)
			{
				return Convert.ChangeType(node.GetValue<double>(), t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type tItem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(tItem));
				foreach (JsonNode item in node.AsArray())
				{
					items.Add(FromNode(item, tItem));
				}
				if (!t.IsArray)
				{
					return items;
				}
				Array array = Array.CreateInstance(tItem, items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			object result = Activator.CreateInstance(t);
			JsonObject o = node.AsObject();
			foreach (FieldInfo fi in t.GetFields(Fields))
			{
				JsonNode field;
				if (IsSerialized(fi) && o.TryGetPropertyValue(fi.Name, out field))
				{
					fi.SetValue(result, FromNode(field, fi.FieldType));
				}
			}
			return result;
		}
	}
}
