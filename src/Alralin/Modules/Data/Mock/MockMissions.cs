/*
 * Holds normal and daily missions in dictionaries keyed by int and exposes them as read-only lists
 * or by id lookup.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;

namespace Alralin.Modules.Data.Mock
{
	public class MockMissions
	{
		readonly Dictionary<int, IMissionNormal> normalMissions;
		readonly Dictionary<int, IMissionDaily> dailyMissions;

		public MockMissions()
		{
			normalMissions = new Dictionary<int, IMissionNormal> ();
			dailyMissions = new Dictionary<int, IMissionDaily> ();
		}

		/// <summary>Returns a readonly collection of Normal missions.</summary>
		public ReadOnlyCollection<IMissionNormal> NormalMissions
		{
			// Each read copies the values into a new list, so the returned collection is a
			// snapshot that later dictionary changes do not affect; the order follows dictionary
			// enumeration.
			get { return normalMissions.Values.ToList().AsReadOnly(); }
		}
			
		/// <summary>Returns a readonly collection of Daily missions.</summary>
		public ReadOnlyCollection<IMissionDaily> DailyMissions
		{
			get { return dailyMissions.Values.ToList().AsReadOnly(); }
		}

		public IMissionNormal GetNormalMissionById(int id)
		{
			// The lookup scans values for a matching Id rather than indexing by key, and returns
			// null when none matches.
			return normalMissions.Values.FirstOrDefault( x => x.Id == id );
		}

		public IMissionDaily GetDailyMissionById(int id)
		{
			return dailyMissions.Values.FirstOrDefault( x => x.Id == id );
		}
	}
}
