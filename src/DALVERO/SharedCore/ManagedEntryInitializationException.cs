using System;

namespace DALVERO.SharedCore
{
    /// <summary>
    /// A managed entry failed to initialize on lookup; the inner exception says why.
    /// </summary>
    public class ManagedEntryInitializationException : Exception
    {
        public ManagedEntryInitializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
