/*
 * Serializable pair read from JSON that links an age value to a limit value, with a ToString for
 * display.
 */
using Newtonsoft.Json;

using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.StaticData.Data
{
	[System.Serializable]
	public class ShopLimit : IShopLimit
	{
		#region - Properties -

		[JsonProperty(PropertyName = "age")]
		public int Age { get; private set; }

		[JsonProperty(PropertyName = "limit")]
		public int Limit { get; private set; }

		#endregion

		#region - Methods -
		public override string ToString()
		{
			return string.Format("[ShopLimit Age:{0}, Limit:{1}]", Age, Limit);
		}
		#endregion
	}
}
