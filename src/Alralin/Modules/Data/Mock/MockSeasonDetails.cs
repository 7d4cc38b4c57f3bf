/*
 * Supplies fixed season details: background 1, AP 100 at rank position 2, and rewardRankId 5.
 * StartAt is the time of construction and EndAt is two days after it, so every new instance has a
 * season ending two days ahead.
 */
using Alralin.Modules.Data.interfaces;
using System;

namespace Alralin.Modules.Data.Mock
{

    public class MockSeasonDetails : ISeasonDetails
    {
        public int BackgroundId { get; private set; }
        public string Name { get; private set; }
        public int CurrentAp { get; private set; }
        public int CurrentApRankPos { get; private set; }
        public DateTime StartAt { get; private set; }
        public DateTime EndAt { get; private set; }
        public int rewardRankId { get; private set; }

        public MockSeasonDetails()
        {
            BackgroundId = 1;
            Name = "A Season";
            CurrentAp = 100;
            CurrentApRankPos = 2;
            StartAt = DateTime.Now;
            EndAt = DateTime.Now + TimeSpan.FromDays(2);
            rewardRankId = 5;
        }
    }
}
