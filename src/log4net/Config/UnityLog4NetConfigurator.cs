using DALVERO.SharedCore.Logging;

namespace log4net.Config
{
    /// <summary>
    /// Sends the game's log4net logging to the engine's console (UnityEngine.Debug), every level from Info up. Until
    /// it runs, log4net is not configured and logs nothing; a second call leaves the first configuration as it is.
    /// </summary>
    public static class UnityLog4NetConfigurator
    {
        public static void Configure()
        {
            var repository = LogManager.GetRepository(typeof(UnityLog4NetConfigurator).Assembly);
            if (repository.Configured)
                return;
            var appender = new UnityAppender { Layout = new Layout.PatternLayout("%logger{1}: %message") };
            appender.ActivateOptions();
            BasicConfigurator.Configure(repository, appender);
            ((Repository.Hierarchy.Hierarchy)repository).Root.Level = Core.Level.Info;
        }
    }
}
