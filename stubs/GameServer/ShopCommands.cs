// Stands in for the game's server: shop.* — a purchase intent is registered once the user's date of birth
// is set and while the monthly spending cap for that age allows it; no store receipt is ever valid here,
// so completing a purchase answers False and grants nothing.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// intentId -> {userId, productId, storeId, error}
		readonly JObject intents = new JObject();

		void AddShopCommands()
		{
			On("shop.registerIntent", (c, p) =>
			{
				JObject user = Me(c);
				JToken product = Static("shop")[Str(p, "productId") ?? ""];
				if (product == null || !Bool(product, "isEnabled") || Bool(product, "isSoldOut"))
					throw new ServerException("invalidProduct");
				JObject iap = (JObject)user["user"]["iap"];
				string month = DateTime.UtcNow.ToString("yyyyMM");
				int spent = Str(iap, "monthId") == month ? Int(iap, "spent") : 0;
				DateTime dob;
				if (!DateTime.TryParse(Str(user["user"], "dateOfBirth"), out dob))
					throw new ServerException("noDateOfBirth");
				int limit = SpendingLimit(dob);
				if (limit > 0 && spent + Int(product, "price") > limit)
					return "";
				string id = "intent" + NewId();
				intents[id] = new JObject { { "userId", c.ActorId }, { "productId", product["id"] }, { "storeId", p["storeId"] } };
				return id;
			});
			On("shop.completePurchaseV2", (c, p) => Purchase(c, p));
			On("shop.testCompletePurchase", (c, p) => Purchase(c, p));
			On("shop.intentError", (c, p) =>
			{
				Me(c);
				JToken intent = intents[Str(p, "intentId") ?? ""];
				if (intent == null || (string)intent["userId"] != c.ActorId)
					throw new ServerException("intentNotFound");
				intent["error"] = Str(p, "intentError");
				return true;
			});
			// The real server's debug grant (ShopModule.Buy) took no payment; here it is refused, so nothing is had unbought.
			On("shop.buy", (c, p) => { Me(c); throw new ServerException("paymentRequired"); });
		}

		/// <summary>No receipt can be verified with a store here: nothing is granted and the answer is False.</summary>
		JToken Purchase(Connection c, JObject p)
		{
			Me(c);
			JToken intent = intents[Str(p, "intentId") ?? ""];
			if (intent != null)
				intent["error"] = "receiptNotVerified";
			return false;
		}

		/// <summary>The price of a product in the shop data, as the store lists it; null for a product it does not hold.</summary>
		internal int? ProductPrice(string productId)
		{
			JToken product = Static("shop")[productId];
			return product == null ? (int?)null : Int(product, "price");
		}

		/// <summary>The monthly cap for the age from shop-spendingLimit (the first entry whose age is above it; 0 = none).</summary>
		int SpendingLimit(DateTime dob)
		{
			int age = DateTime.UtcNow.Year - dob.Year - (DateTime.UtcNow.DayOfYear < dob.DayOfYear ? 1 : 0);
			JToken entry = ((JObject)Static("shop-spendingLimit")).PropertyValues().OrderBy(l => Int(l, "age")).FirstOrDefault(l => age < Int(l, "age"));
			return entry == null ? 0 : Int(entry, "limit");
		}
	}
}
