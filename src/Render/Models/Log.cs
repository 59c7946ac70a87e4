/*
 * Passes each debug message on to LogLog.Debug unchanged.
 */
namespace Render.Models {
  public static class Log {
    public static void Debug (string message) {
      LogLog.Debug(message);
    }
  }
}
