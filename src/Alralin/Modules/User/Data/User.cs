/*
 * Exposes a user's profile tome and stats tome as typed properties, reading the tomes on each
 * access rather than caching. The name, description, date-of-birth and avatar setters ask
 * UserModule to make the change on the server. Only when no error comes back do they write the
 * value into the local profile tome and raise OnChanged. The honeypot and cheat-ranking calls
 * raise OnChanged on success without writing to the tome. OnChanged also fires on every change to
 * the stats tome, but not on changes to the profile tome.
 */
using System;

using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.User.Data
{
	public class User : global::Alralin.Modules.Data.interfaces.IUser
	{
		// Variables
		public event EventHandler OnChanged;

		TomeObject userStatsTome;
		TomeObject userTome;

		// Constructors
		public User(TomeObject user, TomeObject userStats)
		{
			userTome = user;
			userStatsTome = userStats;
			// Validation runs before the change handler is attached, so a tome that fails to read
			// throws from the constructor with nothing subscribed.
			Validate();

			// Only the stats tome is watched, so changes pushed to the profile tome raise no event
			// here.
			userStatsTome.OnChanged += token => {
				if (OnChanged != null) {
					OnChanged(this, System.EventArgs.Empty);
				}
			};
		}

		private void Validate()
		{
			try {
				Log.Debug(this + " Validate",
					Id 
					+ Name 
					+ Rank.ToString()
					+ Ap.ToString() 
					+ Rp.ToString()
					+ Stone.ToString()
				);
			} catch (Exception exception) {
				throw new InvalidCastException(string.Format("User tome didn't parse correctly : {0} {1}", exception, exception.StackTrace));
			}
		}

		// Methods
		public void SetName(string name, Action<Exception> callback)
		{
			UserModule.Instance.SetName(name, (error) => {
				if (error == null){
					userTome["name"] = name;

					if (OnChanged != null) {
						OnChanged(this, System.EventArgs.Empty);
					}
				}

				// The callback runs after the local write and the event, and receives the server's
				// error or null.
				callback(error);
			});
		}

		public void SetDescription(string description, Action<Exception> callback)
		{
			UserModule.Instance.SetDescription(description, (error) => {
				if (error == null) {
					userTome["description"] = description;

					if (OnChanged != null) {
						OnChanged(this, System.EventArgs.Empty);
					}
				}

				callback(error);
			});
		}

		public void SetDateOfBirth(DateTime dateOfBirth, Action<Exception> callback)
		{
			// The date is sent and stored as a four-digit year, then two-digit month and day
			// joined by hyphens; DateOfBirth reads it back with DateTime.Parse.
			string dob = dateOfBirth.ToString("yyyy-MM-dd");

			UserModule.Instance.SetDateOfBirth(dob, (error) => {
				if (error == null) {
					userTome["dateOfBirth"] = dob;

					if ( OnChanged != null ) {
						OnChanged( this, System.EventArgs.Empty );
					}
				}

				callback(error);
			});
		}

		public void SetAvatarId(int avatarId, Action<Exception> callback)
		{
			UserModule.Instance.SetAvatarId(avatarId, (error) => {
				if (error == null) {
					userTome["avatarId"] = avatarId;

					if ( OnChanged != null ) {
						OnChanged( this, System.EventArgs.Empty );
					}
				}

				callback(error);
			});
		}

		/// <summary>
		/// No tome field is written here; IsHoneypot reads "forceHoney" from the stats tome, which
		/// changes only when the server updates it.
		/// </summary>
		public void SetHoneypot(Action<Exception> callback)
		{
			UserModule.Instance.SetHoneypot((error) => {
				if (error == null && OnChanged != null) {
					OnChanged(this, System.EventArgs.Empty);
				}

				callback(error);
			});
		}

		public void IncCheatRanking(Action<Exception> callback)
		{
			UserModule.Instance.IncCheatRanking((error) => {
				if (error == null && OnChanged != null) {
					OnChanged(this, System.EventArgs.Empty);
				}

				callback(error);
			});
		}

		// Getters / Setters
		public string Id {
			get { return userTome["userId"].ToObject<string>(); }
		}

		public string Name {
			get { return userTome["name"].ToObject<string>(); }
		}

		public string Description {
			get { return userTome["description"].ToObject<string>(); }
		}

		public bool HasDorbetorKey {
			get { return userTome["hasDorbetorKey"].ToObject<bool>(); }
		}

		public DateTime DateOfBirth {
			get { return DateTime.Parse(userTome["dateOfBirth"].ToObject<string>()); }
		}

		public int Rank {
			get { 
				// Rank and Ap fall back to 0 when their value is null or empty, as the
				// IsNullOrEmpty extension judges it. A missing "ap" object still throws, because
				// the inner index is applied to null.
				if(userStatsTome["ap"]["rank"].IsNullOrEmpty())
				{
					return 0;
				}

				return userStatsTome["ap"]["rank"].ToObject<int>(); 
			}
		}

		public int Ap {
			get {
				if(userStatsTome["ap"]["count"].IsNullOrEmpty())
				{
					return 0;
				}

				return userStatsTome["ap"]["count"].ToObject<int>(); 
			}
		}

		public int Rp {
			// Rp, Stone, IsHoneypot and CheatRanking have no fallback; a missing key throws from
			// ToObject.
			get { return userStatsTome["rp"].ToObject<int>(); }
		}

		public int Stone {
			get { return userStatsTome["stone"].ToObject<int>(); }
		}

		public bool IsHoneypot {
			get { return userStatsTome["forceHoney"].ToObject<bool>(); }
		}

		public int CheatRanking {
			get { return userStatsTome["cheatRank"].ToObject<int>(); }
		}

		public int AvatarId {
			get { return userTome["avatarId"].ToObject<int>(); }
		}

		public int ShopMonthSpent {
			get {
				try
				{
					// Any failure, such as a missing "iap" object or a value that won't convert,
					// returns 0 instead of throwing.
					return userTome["iap"]["spent"].ToObject<int>(); 
				} 
				catch
				{
					return 0;
				}
			}
			// The setter writes only to the local tome: it makes no server call, raises no
			// OnChanged, and throws if "iap" is missing.
			set { userTome["iap"]["spent"] = value; }
		}

		public string ShopMonthId {
			get { 
				try
				{
					return userTome["iap"]["monthId"].ToObject<string>(); 
				} 
				catch
				{
					// Any failure reading the month id returns an empty string.
					return string.Empty;
				}
			}
			set { userTome["iap"]["monthId"] = value; }
		}
	
		// Overrides
		public override string ToString()
		{
			return string.Format("[User {0} {1}]", Id, Name);
		}

	}
}
