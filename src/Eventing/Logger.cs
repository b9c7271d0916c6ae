namespace Eventing
{
    using System;

    /// <summary>
    /// The severity of a log entry.
    /// </summary>
    public enum Severity
    {
        Debug,
        Trace,
        Informational,
        Pending,
        Alert,
        Error,
        Critical
    }

    /// <summary>
    /// The kind of event a log entry tells of.
    /// </summary>
    public enum EventType
    {
        ApplicationEvent
    }

    /// <summary>
    /// The application log: writes each entry to the console.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Adds an entry to the application log.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <param name="eventType">The kind of event.</param>
        /// <param name="format">The text, or its format.</param>
        /// <param name="args">The values of the format.</param>
        public static void Add(Severity severity, EventType eventType, string format, params object[] args)
        {
            Console.WriteLine(Format(severity, eventType, format, args));
        }

        /// <summary>
        /// Formats a log entry.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <param name="eventType">The kind of event.</param>
        /// <param name="format">The text, or its format.</param>
        /// <param name="args">The values of the format; none leaves the text as it is.</param>
        /// <returns>The entry.</returns>
        internal static string Format(Severity severity, EventType eventType, string format, object[] args)
        {
            string text = args == null || args.Length == 0 ? format : String.Format(format, args);
            return String.Format("{0} {1}: {2}", eventType, severity, text);
        }
    }
}
