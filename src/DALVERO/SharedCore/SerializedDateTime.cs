using System;

namespace DALVERO.SharedCore
{
    /// <summary>
    /// A point in time that Unity can serialize: kept as UTC ticks.
    /// </summary>
    [Serializable]
    public struct SerializedDateTime
    {
        public long ticks;

        public DateTime Value
        {
            get { return new DateTime(ticks, DateTimeKind.Utc); }
        }
    }
}
