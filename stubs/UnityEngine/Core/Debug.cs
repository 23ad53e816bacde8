// Unity stand-in: UnityEngine.Debug, printing to the console and passing each message to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            // A null message becomes an empty string here, where Unity prints "Null".
            Write(message + "", "", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message + "", "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message + "", "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        static void Write(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition + (stackTrace == "" ? "" : "\n" + stackTrace));
            Application.Log(condition, stackTrace, type);
        }
    }
}
