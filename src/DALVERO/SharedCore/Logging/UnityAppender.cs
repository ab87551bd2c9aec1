using log4net.Appender;
using log4net.Core;

namespace DALVERO.SharedCore.Logging
{
    /// <summary>
    /// A log4net appender that writes to the engine's console: errors as errors, warnings as warnings, the rest as
    /// plain log lines.
    /// </summary>
    public class UnityAppender : AppenderSkeleton
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            var message = RenderLoggingEvent(loggingEvent);
            if (loggingEvent.ExceptionObject != null)
                message += "\n" + loggingEvent.ExceptionObject;
            if (loggingEvent.Level >= Level.Error)
                UnityEngine.Debug.LogError(message);
            else if (loggingEvent.Level >= Level.Warn)
                UnityEngine.Debug.LogWarning(message);
            else
                UnityEngine.Debug.Log(message);
        }
    }
}
