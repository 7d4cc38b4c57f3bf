/*
 * Holds one pack's fixed id, type and timestamp, plus a new flag that starts true and can only be
 * cleared.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
    public class MockPack : IUserPack
    {
        public MockPack(int id, PackType type, int timestamp = 0)
        {
            PackId = id;
            // The int is taken as ticks, so the default 0 gives DateTime.MinValue.
            Timestamp = new DateTime(timestamp);
            Type = type;
            IsNew = true;
            IsTenjou = false;
        }

        public int PackId { get; private set; }

        public DateTime Timestamp { get; private set; }

        public PackType Type { get; private set; }

        public bool IsNew { get; private set; }

        public bool IsTenjou { get; private set; }

        public void ChangeStatus()
        {
            IsNew = false;
        }

        public override string ToString()
        {
            return string.Format("[MockPack packId:{0}, Type: {1}, timestamp:{2}]", PackId, Type, Timestamp);
        }
    }
}
