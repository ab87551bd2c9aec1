using log4net;

namespace DALVERO.SharedCore
{
    public static class LogExtensions
    {
        /// <summary>
        /// A warning about an engine object: the object's name goes with the message.
        /// </summary>
        public static void Warn(this ILog logger, object message, UnityEngine.Object context)
        {
            logger.Warn(message + " (" + context + ")");
        }
    }
}
