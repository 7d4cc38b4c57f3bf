using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json;

namespace Alralin.Modules.Pack.Data
{
	/// <summary>
	/// A simple pack response object <see cref="IUserPackOpenResult"/>
	/// </summary>
	public class PackResult : IUserPackOpenResult
	{
		public PackResult()
		{

		}

		/// <summary>
		/// Get the Id of the pack
		/// </summary>
		[JsonProperty(PropertyName = "packId")]
		public int PackId { get; private set; }

		/// <summary>
		/// Get the dictionary of cards this pack grants
		/// </summary>
		[JsonProperty(PropertyName = "cards")]
		public Dictionary<int, int> Cards { get; private set; }

		/// <summary>
		/// Get the dictionary of cards this pack dusted
		/// </summary>
		[JsonProperty(PropertyName = "dusted")]
		public Dictionary<int, int> DustedCards { get; private set; }

		/// <summary>
		/// Private so only Json.NET fills it; read through RP, which never returns null.
		/// </summary>
		[JsonProperty(PropertyName = "rp")]
		private List<int> rp { get; set; }

		[JsonProperty(PropertyName = "stones")]
		private List<int> stone { get; set; }

		/// <summary>
		/// Private backing field; exposed as BonusCards through the interface type.
		/// </summary>
		[JsonProperty(PropertyName = "bonusCard")]
		private PackResultBonus bonusCard { get; set; }

		[JsonIgnore]
		public IUserPackOpenResultBonus BonusCards
		{
			get { return bonusCard; }
		}
		
		/// <summary>
		/// Get the amount of RP this pack gives.
		/// </summary>
		[JsonIgnore]
		public ReadOnlyCollection<int> RP 
		{ 
			get 
			{
				// A pack with no RP entry reads as two zeros, so indexing RP[1] never fails.
				if (rp == null)
				{
					// Avoid NPE
					rp = new List<int>{ 0, 0 };
				}

				return rp.AsReadOnly (); 
			}
		}

		[JsonIgnore]
		public ReadOnlyCollection<int> Stone 
		{ 
			get
			{
				// Same default as RP: two zeros when the server sent no stones.
				if (stone == null)
				{
					// Avoid NPE
					stone = new List<int>{ 0, 0 };
				}

				return stone.AsReadOnly ();
			}
		}

		public override string ToString ()
		{
			// Cards or DustedCards missing from the server data makes this throw, since they have
			// no default.
			return string.Format ("[PackResult Cards:{0}, Dusted:{1}, RP:{2}, Stone:{3}]",
				Cards.Count, DustedCards.Count, RP [1], Stone);
		}
	}

	public class PackResultBonus : IUserPackOpenResultBonus
	{
		public PackResultBonus()
		{
		}

		/// <summary>
		/// Card Id
		/// </summary>
		[JsonProperty(PropertyName = "id")]
		public int Id { get; private set; }
		
		/// <summary>
		/// Card count
		/// </summary>
		[JsonProperty(PropertyName = "count")]
		public int Count { get; private set; }
	}
}
