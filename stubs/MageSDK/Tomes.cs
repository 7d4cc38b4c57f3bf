// Stand-in for the MAGE client SDK's tomes (Dortario.MageSDK.Tomes): JSON tokens read from the
// archivist that the SDK keeps in step with the server, raising OnChanged where a value changed.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dortario.MageSDK.Tomes
{
	public class TomeObject : JObject
	{
		public event Action<JToken> OnChanged;

		internal void RaiseChanged() { Action<JToken> h = OnChanged; if (h != null) h(this); }
	}

	public class TomeArray : JArray
	{
		public event Action<JToken> OnChanged;

		internal void RaiseChanged() { Action<JToken> h = OnChanged; if (h != null) h(this); }
	}

	public class TomeValue : JValue
	{
		public event Action<JToken> OnChanged;

		public TomeValue(JValue value) : base(value) { }

		internal void RaiseChanged() { Action<JToken> h = OnChanged; if (h != null) h(this); }
	}

	internal static class Tome
	{
		/// <summary>A tome (with tome children) holding a copy of the value.</summary>
		internal static JToken Conjure(JToken value)
		{
			if (value == null) return null;
			JObject obj = value as JObject;
			if (obj != null)
			{
				TomeObject t = new TomeObject();
				foreach (JProperty p in obj.Properties()) t.Add(new JProperty(p.Name, Conjure(p.Value)));
				return t;
			}
			JArray arr = value as JArray;
			if (arr != null)
			{
				TomeArray t = new TomeArray();
				foreach (JToken c in arr) t.Add(Conjure(c));
				return t;
			}
			JValue v = value as JValue;
			return v != null ? new TomeValue(v) : value.DeepClone();
		}

		private static bool SameKind(JToken a, JToken b)
		{
			return (a is JObject && b is JObject) || (a is JArray && b is JArray) || (a is JValue && b is JValue);
		}

		/// <summary>Brings the tome in line with the fresh value in place; raises OnChanged on each
		/// changed token, children first. True if anything changed.</summary>
		internal static bool Update(JToken tome, JToken fresh)
		{
			bool changed = false;
			TomeObject obj = tome as TomeObject;
			TomeArray arr = tome as TomeArray;
			TomeValue val = tome as TomeValue;
			if (obj != null)
			{
				JObject f = (JObject)fresh;
				foreach (JProperty p in obj.Properties().ToList())
				{
					if (f.Property(p.Name) == null) { p.Remove(); changed = true; }
				}
				foreach (JProperty p in f.Properties())
				{
					JToken cur = obj[p.Name];
					if (cur != null && SameKind(cur, p.Value)) changed |= Update(cur, p.Value);
					else if (cur != null) { obj.Property(p.Name).Value = Conjure(p.Value); changed = true; }
					else { obj.Add(new JProperty(p.Name, Conjure(p.Value))); changed = true; }
				}
				if (changed) obj.RaiseChanged();
			}
			else if (arr != null)
			{
				JArray f = (JArray)fresh;
				while (arr.Count > f.Count) { arr.RemoveAt(arr.Count - 1); changed = true; }
				for (int i = 0; i < f.Count; i++)
				{
					if (i >= arr.Count) { arr.Add(Conjure(f[i])); changed = true; }
					else if (SameKind(arr[i], f[i])) changed |= Update(arr[i], f[i]);
					else { arr[i] = Conjure(f[i]); changed = true; }
				}
				if (changed) arr.RaiseChanged();
			}
			else if (val != null)
			{
				if (!JToken.DeepEquals(val, fresh))
				{
					val.Value = ((JValue)fresh).Value;
					changed = true;
					val.RaiseChanged();
				}
			}
			return changed;
		}
	}
}
