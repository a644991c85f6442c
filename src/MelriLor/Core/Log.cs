/*
 * Static helpers that pass messages straight to UnityEngine.Debug at log, warning and error level;
 * warnings and errors take an optional context object.
 */
namespace MelriLor.Core
{
    /// <summary>
    /// Writes through the engine's log.
    /// </summary>
    public static class Log
    {
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void Debug(string format, params object[] args)
        {
            // string.Format throws FormatException when format refers to more arguments than args
            // holds.
            UnityEngine.Debug.Log(string.Format(format, args));
        }

        public static void Warning(string message, UnityEngine.Object context = null)
        {
            UnityEngine.Debug.LogWarning(message, context);
        }

        public static void Error(string message, UnityEngine.Object context = null)
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }
}
