/*
 * Static logging helpers that forward debug and error messages to Unity's Debug log.
 */
namespace Render
{
    public static class LogLog
    {
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void Error(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
