using System;

namespace DALVERO.SharedCore
{
    /// <summary>
    /// A required managed entry was looked up and is not there.
    /// </summary>
    public class ManagedEntryNotFoundException : Exception
    {
        public ManagedEntryNotFoundException(string message) : base(message)
        {
        }
    }
}
