// Stands in for ServiceStack.Logging, which cannot be had here: every logger writes to the console.
using System;

namespace ServiceStack.Logging
{
    public interface ILog
    {
        void Info(object message);
        void Error(object message, Exception exception = null);
    }

    public static class LogManager
    {
        /// <summary>
        /// Always a console logger here, while ServiceStack's LogManager by default uses a null
        /// factory that writes nothing.
        /// </summary>
        public static ILog GetLogger(Type type) => new ConsoleLogger(type.Name);

        class ConsoleLogger : ILog
        {
            readonly string name;
            public ConsoleLogger(string name) { this.name = name; }

            public void Info(object message) => Write("INFO", message);
            public void Error(object message, Exception exception = null) => Write("ERROR", message + (exception == null ? "" : ": " + exception.Message));

            void Write(string level, object message) => Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {name}: {message}");
        }
    }
}
