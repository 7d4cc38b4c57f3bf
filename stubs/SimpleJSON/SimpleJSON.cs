// Stand-in for SimpleJSON (JSONNode, JSONArray, JSONClass, JSONData): a JSON tree read by key or
// index. Parse hands the text to Newtonsoft.Json and copies its tree. As in SimpleJSON, a missing
// key or index gives an empty node (text "", numbers 0, Count 0) instead of throwing.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[string key] { get { return new JSONNode(); } }

		public virtual JSONNode this[int index] { get { return new JSONNode(); } }

		public virtual int Count { get { return 0; } }

		/// <summary>The text of a value; empty for a missing node.</summary>
		public virtual string Value { get { return string.Empty; } }

		public int AsInt
		{
			get
			{
				int i;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
				return (int)AsFloat;
			}
		}

		public float AsFloat
		{
			get
			{
				float f;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
			}
		}

		/// <summary>
		/// A node that is not an array gives a new empty array in this stub, unlike SimpleJSON,
		/// which gives null.
		/// </summary>
		public JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }

		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		public static JSONNode Parse(string json)
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			return From(JToken.ReadFrom(reader));
		}

		private static JSONNode From(JToken token)
		{
			JObject obj = token as JObject;
			if (obj != null)
			{
				JSONClass node = new JSONClass();
				foreach (JProperty p in obj.Properties()) node.m_Items[p.Name] = From(p.Value);
				return node;
			}
			JArray array = token as JArray;
			if (array != null)
			{
				JSONArray node = new JSONArray();
				foreach (JToken item in array) node.m_Items.Add(From(item));
				return node;
			}
			JValue value = (JValue)token;
			if (value.Type == JTokenType.Null) return new JSONData(null);
			if (value.Type == JTokenType.String) return new JSONData((string)value);
			return new JSONData(value.ToString(Formatting.None));
		}

		public override string ToString()
		{
			// Gives the bare text of a value, and an empty string for an object or array, unlike
			// SimpleJSON, whose ToString writes the node out as JSON text with strings quoted.
			return Value ?? "null";
		}
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> m_Items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < m_Items.Count ? m_Items[index] : new JSONNode(); }
		}

		public override int Count { get { return m_Items.Count; } }

		public IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}
	}

	public class JSONClass : JSONNode
	{
		internal readonly Dictionary<string, JSONNode> m_Items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				return key != null && m_Items.TryGetValue(key, out node) ? node : new JSONNode();
			}
		}

		public override int Count { get { return m_Items.Count; } }
	}

	public class JSONData : JSONNode
	{
		private readonly string m_Value;

		public JSONData(string value)
		{
			m_Value = value;
		}

		public override string Value { get { return m_Value; } }
	}
}
