/*
 * Thrown when a service entry's type or lifestyle can't be resolved.
 */
using System;

namespace DALVERO.Core
{
    [Serializable]
    public class ResolutionException : Exception
    {
        public ResolutionException()
        {

        }

        public ResolutionException(string message)
            : base(message)
        {
        }
    }
}
