/*
 * Lazily builds a static list of four packs and serves either the whole list or a single pack
 * found by id. Both entry points load on first use and share the same list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Alralin.Modules.Data.interfaces;

using Dortario.Utils.Logger;

namespace Alralin.Modules.Data.Mock
{
	public class MockStaticPacks
	{
		static List<IPack> packs;

		private static void Load()
		{
			Log.Info("Load Packs From Mock Data");
			// Two entries share Id 1, so an id lookup for 1 always returns "basic pack 1", the
			// earlier one.
			packs = new List<IPack>()
			{
				new MockStaticPack(1, "basic pack 1", 1),
				new MockStaticPack(1, "basic pack 2", 2),
				new MockStaticPack(2, "basic pack 3", 3),
				new MockStaticPack(1001, "basic pack 4", 4),
			};
			Log.Info("Finished " + packs);
		}

		public static ReadOnlyCollection<IPack> GetPacks()
		{
			if (packs == null)
			{
				Load();
			}
			return packs.AsReadOnly();
		}

		public static IPack GetPack(int packId)
		{
			if (packs == null)
			{
				Load();
			}

			try
			{
				// First throws InvalidOperationException when no pack matches; that is caught
				// below so a missing id yields null after a warning.
				return packs.First(info => info.Id == packId);
			}
			catch (InvalidOperationException pidoe)
			{
				Log.Warning(string.Format("Pack '{0}' '{1}' doesn't exist", pidoe, packId));
				return null;
			}
		}

	}
	public class MockStaticPack : IPack
	{
		public MockStaticPack(int id, string name, int iconId)
		{
			Id = id;
			Name = name;
			IconId = iconId;
			Character = true;
			Stone = false;
			IsEnabled = true;
			// StartAt and EndAt come from separate DateTime.Now reads, so EndAt can be a few ticks
			// later than StartAt, and both reflect the time the pack was built.
			StartAt = DateTime.Now;
			EndAt = DateTime.Now;
			ExpiredIn = 1800000;
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public bool Character { get; private set; }
		public bool Stone { get; private set; }
		public bool IsEnabled { get; private set; }
		public int IconId { get; private set; }
		public DateTime EndAt { get; private set; }
		public int ExpiredIn { get; private set; }
		public DateTime StartAt { get; private set; }
	}

}
