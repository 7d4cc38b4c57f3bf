/*
 * Converts a raw PackData record into a Pack, resolving the localized name once at construction
 * from the current game language. The pack's start and end stay as raw timestamps and are
 * converted to DateTime on each read.
 */
using System;
using System.Collections.Generic;

using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json;

using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.StaticData.Data
{
    public class Pack : IPack
    {
        #region - Properties -

        public int Id { get; private set;}
		public string Name { get; private set; }
        public bool Character { get; private set; }
        public bool Stone { get; private set; }

	    public bool IsEnabled { get; private set; }

	    /// <summary>
	    /// Unlike the mission classes, a zero timestamp is not mapped to DateTime.MinValue; it is
	    /// passed straight to ConvertFromUnixTimestamp.
	    /// </summary>
	    public DateTime StartAt
	    {
		    get { return DateTimeExtensions.ConvertFromUnixTimestamp(startAt); }
	    }

	    public DateTime EndAt
	    {
		    get { return DateTimeExtensions.ConvertFromUnixTimestamp(endAt); }
	    }

	    public int IconId { get; private set; }
        public int ExpiredIn { get; private set; }

		#endregion


		#region - Private Members -

		double startAt;
		double endAt;

		#endregion

        public Pack(PackData data)
        {
            Id = data.id;
            // The Dictionary indexer throws KeyNotFoundException when the name map lacks the
            // current language, so every pack needs an entry for it; a later language change does
            // not update Name.
            Name = data.name[GameSettings.GetLanguage()];
	        Character = data.character;
	        Stone = data.stone;
	        IsEnabled = data.isEnabled;
	        IconId = data.iconId;
	        startAt = data.startAt;
	        endAt = data.endAt;
	        ExpiredIn = data.expiredIn;
        }

		#region - Methods -

		public override string ToString()
		{
			return string.Format("[Pack id:{0}, name:{1}]", Id, Name);
		}

		#endregion
    }

    public class PackData
    {
        public int id { get; set; }
        public Dictionary<string, string> name { get; set; }
        public int iconId { get; set; }
		public bool character { get; set; }
		public bool stone { get; set; }
        public bool isEnabled { get; set; }
        public double startAt { get; set; }
        public double endAt { get; set; }
        public int expiredIn { get; set; }
    }
}
