/*
 * Stands in for the signed-in user's profile, with fixed starting values held in fields. Each
 * setter stores its value, raises OnChanged and then calls the callback with null, so listeners
 * run before the caller hears of success. SetRP has no callback; MockInventory uses it to move RP
 * when cards are dusted or created. The shop properties always return zero and an empty string.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;

namespace Alralin.Modules.Data.Mock
{
    public class MockUser : IUser
    {
        private int avatarId;
        private bool hasDorbetorKey;
        private bool forceHoney;
        private int cheatRanking;

        private string name = "User Test";
        private string description = "Description";
        /// <summary>
        /// DateTime.Parse uses the current culture, so the parsed value can differ between
        /// machines.
        /// </summary>
        private DateTime dob = DateTime.Parse("01/01/1985");
        private int rank = 1;
        private int ap = 250;
        /// <summary>
        /// Starting RP balance that CreateWithRp draws from and Dust adds to.
        /// </summary>
        private int rp = 500;
        private int stone = 1;

        public MockUser()
        {
        }

        public event EventHandler OnChanged;

        public string Name
        {
            get { return name; }
        }
        
        public string Description
        {
            get { return description; }
        }

        public DateTime DateOfBirth
        {
            get { return dob; }
        }
        
        public int AvatarId
        {
            get { return avatarId; }
        }

        public int Rank
        {
            get { return rank; }
        }

        public int Ap
        {
            get { return ap; }
        }
        
        public int Rp
        {
            get { return rp; }
        }

        public int Stone
        {
            get { return stone; }
        }

        public bool HasDorbetorKey
        {
            get { return hasDorbetorKey; }
        }

        public int CheatRanking
        {
            get { return cheatRanking; }
        }

        public bool IsHoneypot
        {
            get { return forceHoney; }
        }

        public int ShopMonthSpent
        {
            get { return 0; }
        }

        public string ShopMonthId
        {
            get { return string.Empty; }
        }

        public void SetName(string name, Action<Exception> callback)
        {
            // No validation; null or empty names are stored as given.
            this.name = name;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        public void SetDescription(string description, Action<Exception> callback)
        {
            this.description = description;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        public void SetDateOfBirth(DateTime dateOfBirth, Action<Exception> callback)
        {
            dob = dateOfBirth;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        public void SetAvatarId(int avatarid, Action<Exception> callback)
        {
            avatarId = avatarid;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        public void SetHoneypot(Action<Exception> callback)
        {
            // Nothing in this class sets the flag back to false.
            forceHoney = true;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        public void IncCheatRanking(Action<Exception> callback)
        {
            // Each call adds 2: from 0, three calls give 6.
            cheatRanking = cheatRanking + 2;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        /// <summary>
        /// Accepts any value, including negative ones. The only range check on RP is in
        /// CreateWithRp, before it subtracts.
        /// </summary>
        public void SetRP(int rp)
        {
            this.rp = rp;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
