/*
 * Read-only view over one pack entry in a tome object. Every property except Type reads and
 * converts its field on each access, with nothing cached. The constructor calls Validate, which
 * reads PackId and Timestamp once and turns any failure into an InvalidCastException, so a pack
 * missing those fields or holding the wrong types fails at construction. IsNew and IsTenjou are
 * not checked there and can still throw later.
 */
using System;
using UnityEngine;
using Dortario.MageSDK.Tomes;
using Newtonsoft.Json.Linq;
using Dortario.Utils.ExtensionMethods;
using Dortario.Utils.Logger;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Pack.Data
{
	public class Pack : IUserPack
	{
		private TomeObject packTome;
		private PackType packType;

		public Pack(PackType type, TomeObject pack)
		{
			packType = type;
			packTome = pack;
			Validate();
		}

		public int PackId
		{
			get { return packTome["id"].ToObject<int>(); }
		}

		public DateTime Timestamp
		{
			get { return packTome["timestamp"].ToObject<double>().ConvertFromUnixTimestamp(); }
		}

		public PackType Type
		{
			get { return packType; }
		}

		public bool IsNew
		{
			get { return packTome["isNew"].ToObject<bool>(); }
		}

		public bool IsTenjou
		{
			get { return packTome["tenjou"].ToObject<bool>(); }
		}

		private void Validate()
		{
			try
			{
				// Check for some valid data
				Log.Verbose("Pack Validate", PackId + Timestamp.ToString());
			}
			catch (Exception exception)
			{
				// The original exception and its stack trace are folded into the message text and
				// are not kept as an inner exception.
				throw new InvalidCastException(string.Format("User tome didn't parse correctly : {0} {1}", exception, exception.StackTrace));
			}
		}

		public override string ToString()
		{
			return string.Format("[Pack id:{0}, isNew:{1}, isTenjou:{2}]", PackId, IsNew, IsTenjou);
		}
	}
}
