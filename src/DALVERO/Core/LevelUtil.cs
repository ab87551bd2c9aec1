/*
 * Wraps Unity's four level-loading calls (replacing or additive, blocking or async) so each logs
 * the level name with a stack trace at debug level before handing off to Unity. The blocking
 * variants log again after the Unity call returns. The async variants return the AsyncOperation to
 * the caller and log nothing afterward. Only LoadLevel writes an info-level message. One static
 * logger is shared, and no other state is kept.
 */
#region

using System;
using System.Reflection;
using DALVERO.SharedCore;
using log4net;
using UnityEngine;

#endregion

namespace DALVERO.Core {
    public static class LevelUtil {
        static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void LoadLevel(string levelName) {
            // Checking the level first skips building the message strings, including the
            // stack-trace call, when that level is off.
            if (logger.IsInfoEnabled) {
                logger.Info("Loading level: " + levelName);
            }
            if (logger.IsDebugEnabled) {
                logger.Debug("LevelUtil.LoadLevel " + levelName + "\n" +
                             ReflectionUtil.GetStackTrace());
            }

            Application.LoadLevel(levelName);

            if (logger.IsDebugEnabled) {
                logger.Debug("Finished LevelUtil.LoadLevel " + levelName + "\n" +
                             ReflectionUtil.GetStackTrace());
            }
        }

        public static AsyncOperation LoadLevelAsync(String levelName) {
            if (logger.IsDebugEnabled) {
                logger.Debug("LevelUtil.LoadLevelAsync " + levelName + "\n" +
                             ReflectionUtil.GetStackTrace());
            }

            // Completion is left to the caller through the returned operation, so no finished
            // message is written here.
            return Application.LoadLevelAsync(levelName);
        }

        public static void LoadLevelAdditive(string levelName) {
            if (logger.IsDebugEnabled) {
                logger.Debug("LevelUtil.LoadLevelAdditive " + levelName + "\n" +
                             ReflectionUtil.GetStackTrace());
            }

            Application.LoadLevelAdditive(levelName);

            if (logger.IsDebugEnabled) {
                logger.Debug("Finished LevelUtil.LoadLevelAdditive " + levelName + "\n" +
                             ReflectionUtil.GetStackTrace());
            }
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
            if (logger.IsDebugEnabled) {
                logger.Debug("LevelUtil.LoadLevelAdditiveAsync " + levelName + "\n" +
                             ReflectionUtil.GetStackTrace());
            }

            return Application.LoadLevelAdditiveAsync(levelName);
        }
    }
}
