// Stands in for fastJSON (outside library): JSON.Instance.Parse and ToJSON with JSONParameters, the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace fastJSON
{
	public class JSONParameters
	{
		public bool SerializeNullValues = true;
		// Writes dictionaries with string keys as [{"k":key,"v":value}] instead of {"key":value}.
		public bool KVStyleStringDictionary = false;
		// Type extensions ($type) are never written here; the game turns them off.
		public bool UseExtensions = true;
	}

	public class JSON
	{
		public static readonly JSON Instance = new JSON();
		// Escapes only what JSON requires (\" not \u0022), as fastJSON writes strings.
		private static readonly JsonSerializerOptions s_str = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// Objects become Dictionary<string,object>, arrays List<object>, numbers long or double.
		public object Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return ToObject(doc.RootElement);
			}
		}

		private static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						d[p.Name] = ToObject(p.Value);
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray())
						l.Add(ToObject(i));
					return l;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n))
						return n;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
			}
			return null;
		}

		public string ToJSON(object obj, JSONParameters param)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj, param);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, object o, JSONParameters p)
		{
			if (o == null)
				sb.Append("null");
			else if (o is bool)
				sb.Append((bool)o ? "true" : "false");
			else if (o is string || o is char || o is Enum)
				sb.Append(JsonSerializer.Serialize(o.ToString(), s_str));
			else if (o.GetType().IsPrimitive || o is decimal)
				sb.Append(Convert.ToString(o, CultureInfo.InvariantCulture));
			else if (o is IDictionary)
			{
				Type t = o.GetType();
				bool kv = p.KVStyleStringDictionary || !t.IsGenericType || t.GetGenericArguments()[0] != typeof(string);
				sb.Append(kv ? '[' : '{');
				int len = sb.Length;
				foreach (DictionaryEntry e in (IDictionary)o)
				{
					if (!kv)
						Field(sb, len, (string)e.Key, e.Value, p);
					else if (e.Value != null || p.SerializeNullValues)
					{
						if (sb.Length > len)
							sb.Append(',');
						sb.Append("{\"k\":");
						Write(sb, e.Key, p);
						sb.Append(",\"v\":");
						Write(sb, e.Value, p);
						sb.Append('}');
					}
				}
				sb.Append(kv ? ']' : '}');
			}
			else if (o is IEnumerable)
			{
				sb.Append('[');
				int len = sb.Length;
				foreach (object i in (IEnumerable)o)
				{
					if (sb.Length > len)
						sb.Append(',');
					Write(sb, i, p);
				}
				sb.Append(']');
			}
			else
			{
				// Plain objects: public fields, then public readable properties.
				sb.Append('{');
				int len = sb.Length;
				foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					Field(sb, len, f.Name, f.GetValue(o), p);
				foreach (PropertyInfo pi in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
					if (pi.CanRead && pi.GetIndexParameters().Length == 0)
						Field(sb, len, pi.Name, pi.GetValue(o), p);
				sb.Append('}');
			}
		}

		private static void Field(StringBuilder sb, int len, string name, object v, JSONParameters p)
		{
			if (v == null && !p.SerializeNullValues)
				return;
			if (sb.Length > len)
				sb.Append(',');
			sb.Append(JsonSerializer.Serialize(name, s_str)).Append(':');
			Write(sb, v, p);
		}
	}
}
