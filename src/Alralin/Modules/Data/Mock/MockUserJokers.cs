/*
 * Generates a fixed grid of jokers with random stats and looks them up by joker id and ability id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using UnityEngine;

namespace Alralin.Modules.Data.Mock
{
	public class MockUserJokers : IUserJokers
	{
		private List<IUserJoker> jokers = new List<IUserJoker>();
		
		public MockUserJokers()
		{
		    int maxJoker = 8;
            int maxAbilities = 4;

            // Builds 8 × 4 = 32 entries, with Id 0 to 7 and CustomId 0 to 3. The integer
            // Random.Range excludes its upper bound, so experience is 0 to 499 and level is 1 to
            // 4.
            for (int j = 0; j < maxJoker; ++j)
		    {
		        for (int a = 0; a < maxAbilities; ++a)
		        {
		            this.jokers.Add(new MockUserJoker(j, a, UnityEngine.Random.Range(0, 500), UnityEngine.Random.Range(1, 5)));
		        }
		    }
		}

		public event EventHandler OnChanged;

		public ReadOnlyCollection<IUserJoker> Jokers
		{
			get { return this.jokers.AsReadOnly(); }
		}

		public IUserJoker LoadJoker(int jokerId, int abilityId)
		{
			try
			{
				// First throws when no entry matches, for example for jokerId 8, and the catch
				// returns null instead.
				return this.jokers.First(x => (x.Id == jokerId && x.CustomId == abilityId));
			}
			catch
			{
				return null;
			}
		}
		
		public override string ToString()
		{
			return string.Format("[MockUserJokers Jokers:{0}]", this.jokers.Count);
		}
	}
}
