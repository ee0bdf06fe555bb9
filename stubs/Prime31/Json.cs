// Stand-in for Prime31's Json (the Prime31 plugin can't be had here; only its JSON part is used),
// written from its callers in src/. Text is read with System.Text.Json: objects come back as JsonObject,
// arrays as JsonArray, whole numbers as long, other numbers as double. decode<T> maps the result onto
// T by reflection (public fields and settable properties, lists, arrays, dictionaries, numbers, enums).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace Prime31
{
	public static class Json
	{
		private const int m_nMaxDepth = 64;
		private const BindingFlags m_eMembers = BindingFlags.Public | BindingFlags.Instance;

		private static readonly JsonDocumentOptions m_Options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		// JSON text of a value: dictionaries, lists, arrays, strings, numbers, bool, null, objects
		public static string encode(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj, 0);
			return sb.ToString();
		}

		// Decoded JSON text; null when the text is empty or not JSON
		public static object decode(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, m_Options))
				{
					return Read(doc.RootElement);
				}
			}
			catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException)
			{
				return null;
			}
		}

		// Decoded JSON text (or its member rootElement) as T; default when the text is empty or not JSON
		public static T decode<T>(string json, string rootElement = null)
		{
			object node = decode(json);
			if (rootElement != null)
			{
				JsonObject root = node as JsonObject;
				node = (root != null && root.ContainsKey(rootElement)) ? root[rootElement] : null;
			}
			if (node == null)
			{
				return default(T);
			}
			return (T)ToType(node, typeof(T));
		}

		#region Reading
		private static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj[p.Name] = Read(p.Value);
					}
					return obj;
				case JsonValueKind.Array:
					JsonArray arr = new JsonArray();
					foreach (JsonElement item in e.EnumerateArray())
					{
						arr.Add(Read(item));
					}
					return arr;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n))
					{
						return n;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		// Maps a decoded node (JsonObject, JsonArray, string, long, double, bool, null) onto a type
		private static object ToType(object node, Type type)
		{
			if (node == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(node))
			{
				return node;
			}
			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null)
			{
				return ToType(node, underlying);
			}
			if (type == typeof(string))
			{
				// numbers, bools, objects and arrays as their JSON text
				return encode(node);
			}
			if (type.IsEnum)
			{
				string str = node as string;
				if (str != null)
				{
					return Enum.Parse(type, str, true);
				}
				return Enum.ToObject(type, Convert.ToInt64(node, CultureInfo.InvariantCulture));
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				return Convert.ChangeType(node, type, CultureInfo.InvariantCulture);
			}
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				IList items = (IList)ToType(node, typeof(List<>).MakeGenericType(element));
				Array array = Array.CreateInstance(element, items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			Type[] dictArgs = GenericArgs(type, typeof(IDictionary<,>));
			if (dictArgs != null)
			{
				JsonObject src = Expect<JsonObject>(node, type);
				IDictionary dict = (IDictionary)Create(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(dictArgs) : type);
				foreach (KeyValuePair<string, object> p in src)
				{
					dict[ToType(p.Key, dictArgs[0])] = ToType(p.Value, dictArgs[1]);
				}
				return dict;
			}
			Type[] listArgs = GenericArgs(type, typeof(IList<>));
			if (listArgs != null)
			{
				JsonArray src = Expect<JsonArray>(node, type);
				IList list = (IList)Create(type.IsInterface ? typeof(List<>).MakeGenericType(listArgs) : type);
				foreach (object item in src)
				{
					list.Add(ToType(item, listArgs[0]));
				}
				return list;
			}
			// a class or struct: public fields and settable properties by name, unknown names skipped
			JsonObject members = Expect<JsonObject>(node, type);
			object result = Create(type);
			foreach (KeyValuePair<string, object> p in members)
			{
				FieldInfo field = type.GetField(p.Key, m_eMembers);
				if (field != null && !field.IsInitOnly)
				{
					field.SetValue(result, ToType(p.Value, field.FieldType));
					continue;
				}
				PropertyInfo prop = type.GetProperty(p.Key, m_eMembers);
				if (prop != null && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0)
				{
					prop.SetValue(result, ToType(p.Value, prop.PropertyType));
				}
			}
			return result;
		}

		private static TNode Expect<TNode>(object node, Type type) where TNode : class
		{
			TNode value = node as TNode;
			if (value == null)
			{
				throw new InvalidCastException("Json.decode: cannot read " + encode(node) + " as " + type.Name);
			}
			return value;
		}

		// Type arguments of the generic interface (or type) that the type is or implements
		private static Type[] GenericArgs(Type type, Type generic)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == generic)
			{
				return type.GetGenericArguments();
			}
			foreach (Type face in type.GetInterfaces())
			{
				if (face.IsGenericType && face.GetGenericTypeDefinition() == generic)
				{
					return face.GetGenericArguments();
				}
			}
			return null;
		}

		// New instance: parameterless constructor (non-public too), else a blank object
		private static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}
		#endregion

		#region Writing
		private static void Write(StringBuilder sb, object obj, int depth)
		{
			if (depth > m_nMaxDepth)
			{
				throw new InvalidOperationException("Json.encode: nesting too deep (a cycle?)");
			}
			if (obj == null)
			{
				sb.Append("null");
				return;
			}
			if (obj is string || obj is char)
			{
				WriteString(sb, obj.ToString());
				return;
			}
			if (obj is bool)
			{
				sb.Append((bool)obj ? "true" : "false");
				return;
			}
			if (obj is Enum)
			{
				sb.Append(Convert.ToInt64(obj, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
				return;
			}
			if (obj is float || obj is double)
			{
				double d = Convert.ToDouble(obj, CultureInfo.InvariantCulture);
				sb.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : ((IFormattable)obj).ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			if (obj.GetType().IsPrimitive || obj is decimal)
			{
				sb.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
				return;
			}
			IDictionary dict = obj as IDictionary;
			if (dict != null)
			{
				sb.Append('{');
				bool bFirst = true;
				foreach (DictionaryEntry entry in dict)
				{
					WriteMember(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture), entry.Value, ref bFirst, depth);
				}
				sb.Append('}');
				return;
			}
			IEnumerable list = obj as IEnumerable;
			if (list != null)
			{
				sb.Append('[');
				bool bFirst = true;
				foreach (object item in list)
				{
					if (!bFirst)
					{
						sb.Append(',');
					}
					bFirst = false;
					Write(sb, item, depth + 1);
				}
				sb.Append(']');
				return;
			}
			// any other object: public fields and properties with a getter and a setter
			sb.Append('{');
			bool bFirstMember = true;
			Type type = obj.GetType();
			foreach (FieldInfo field in type.GetFields(m_eMembers))
			{
				WriteMember(sb, field.Name, field.GetValue(obj), ref bFirstMember, depth);
			}
			foreach (PropertyInfo prop in type.GetProperties(m_eMembers))
			{
				if (prop.GetGetMethod() != null && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0)
				{
					WriteMember(sb, prop.Name, prop.GetValue(obj), ref bFirstMember, depth);
				}
			}
			sb.Append('}');
		}

		private static void WriteMember(StringBuilder sb, string name, object value, ref bool bFirst, int depth)
		{
			if (!bFirst)
			{
				sb.Append(',');
			}
			bFirst = false;
			WriteString(sb, name);
			sb.Append(':');
			Write(sb, value, depth + 1);
		}

		private static void WriteString(StringBuilder sb, string str)
		{
			sb.Append('"');
			foreach (char c in str)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
						{
							sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
		#endregion
	}
}
