/*
 * Holds one mission's progress as an untyped value, with typed accessors that cast on read.
 */
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
    public class MockUserMission : IUserMission
    {
        public MockUserMission(int missionId, string category, object value, MissionState state)
        {
            MissionId = missionId;
            Category = category;
            Value = value;
            State = state;
        }

        public int MissionId { get; private set; }

        public object Value { get; private set; }

        public string Category { get; private set; }

        /// <summary>
        /// Public setter, so MockUserMissions can move the state between InProgress, Completed and
        /// Collected.
        /// </summary>
        public MissionState State { get; set; }

        /// <summary>
        /// Never assigned, so it stays false.
        /// </summary>
        public bool IsPickup { get; private set; }

        public void SetValue<T>(T value)
        {
            Value = value;
        }

        public T GetValue<T>()
        {
            T value;

            try
            {
                // Value is boxed, so the cast must match its exact type. A stored int read as long
                // throws InvalidCastException, which is logged and turned into default(T), here 0.
                value = (T)Value;
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                return default(T);
            }

            return value;
        }

        public void SetValue(int value)
        {
            this.SetValue<int>(value);
        }

        public int GetValue()
        {
            return (int)GetValue<int>();
        }
    }
}
