/*
 * Holds one mission on the client. Id, category and pickup flag are fixed at construction, while
 * State and Value can change later. Value is an untyped object: the generic GetValue<T> unboxes it
 * with a direct cast, while the int overloads store through SetValue<int> and read back through
 * Convert.ToInt32, which also accepts a boxed long.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Missions.Data
{
    public class UserMission : IUserMission
    {
        public UserMission(int missionId, string category, object value, MissionState state, bool isPickup = false)
        {
            MissionId = missionId;
            Category = category;
            State = state;
            Value = value;
            IsPickup = isPickup;
        }

        public int MissionId { get; private set; }
        public object Value { get; private set; }
        public string Category { get; private set; }

        public bool IsPickup { get; private set; }

        public MissionState State { get; set; }

        public void SetValue<T>(T value)
        {
            Value = value;
        }

        public T GetValue<T>()
        {
            // A null Value gives default(T), for example 0 for int, instead of an exception.
            if (Value == null)
            {
                return default(T);
            }

            T mission;
            try
            {
                var val = Value;
                // A cast from object only unboxes the exact stored type, so a boxed long read as
                // int throws InvalidCastException. That exception is logged to the Unity console
                // and rethrown.
                mission = (T)val;
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogError(exception.Message);
                throw;
            }

            return mission;
        }

        public void SetValue(int value)
        {
            SetValue<int>(value);
        }
        
        public int GetValue()
        {
            // Convert.ToInt32 turns null into 0 and throws OverflowException for a number outside
            // int range.
            return Convert.ToInt32(Value);
        }

    }
}
