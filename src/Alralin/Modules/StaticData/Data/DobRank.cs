/*
 * Holds one rank row read from JSON: an id, a multiplier and a minimum point value that is stored
 * as a string and parsed to an int on every read.
 */
using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json;

namespace Alralin.Modules.StaticData.Data
{
	/// <summary>
	/// This class comes from the staticData database for the DobRank
	/// </summary>
	[System.Serializable]
	public class DobRank : IDobRank
	{
		#region - Properties -

		[JsonProperty(PropertyName = "id")]
		public string Id { get; private set; }

		/// <summary>
		/// Parses the raw string on each access; a null, non-numeric or out-of-range value is
		/// caught and yields -1, so "250" gives 250 and "abc" gives -1.
		/// </summary>
		public int MinPoint
		{
			get
			{
				try
				{
					return int.Parse(minPoint);
				}
				catch 
				{
					return -1;
				} 
			}
		}


		[JsonProperty(PropertyName = "apMultiplier")]
		public float ApMultiplier { get; private set; }

		#endregion


		#region - Private Members -

		[JsonProperty(PropertyName = "minPoint")]
		private string minPoint;

		#endregion


		#region - Methods -

		public override string ToString()
		{
			return string.Format("[DobRank Id:{0}, Text:{1}, ApMulti:{2}]", Id, MinPoint, ApMultiplier);
		}

		#endregion
	}
}
