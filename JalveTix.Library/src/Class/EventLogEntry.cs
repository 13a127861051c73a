/*
 * Holds one event log record and writes it out. The constructors chain, so each entry starts with
 * the current local time and empty Source and Description unless it is given its own.
 * EventLog.Write stamps the entry with the next number from a shared counter, replacing any Id the
 * caller set, and then sends one formatted line to the trace listeners.
 */
using System;
using System.Threading;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// One entry of the event log: what happened, where, and how bad it was.
    /// </summary>
    [Serializable]
    public class EventLogEntry
    {
        public enum EventData
        {
            NULL = 0,
            Customer = 1,
            Appointment = 2,
            Process = 3
        }

        public int Id { get; set; }
        public DateTime Date { get; set; }
        public EventLogEntryType Type { get; set; }
        public string Source { get; set; }
        public string Description { get; set; }
        public EventData Data { get; set; }
        public int Severity { get; set; }
        public int ErrorNumber { get; set; }

        public EventLogEntry()
        {
            // The three-argument-longer constructor replaces this default with its own date,
            // because its own body runs after this one.
            Date = DateTime.Now;
            Source = string.Empty;
            Description = string.Empty;
        }

        public EventLogEntry(EventLogEntryType type, string source, string description, int severity, int errorNumber)
            : this()
        {
            Type = type;
            Source = source;
            Description = description;
            Severity = severity;
            ErrorNumber = errorNumber;
        }

        public EventLogEntry(int id, DateTime date, EventLogEntryType type, string source, string description, EventData data, int severity)
            : this(type, source, description, severity, 0)
        {
            Id = id;
            Date = date;
            Data = data;
        }
    }

    /// <summary>
    /// The library's local event log: entries go to the trace listeners with a number of their own.
    /// </summary>
    public static class EventLog
    {
        /// <summary>
        /// One counter shared by every thread. It starts at 0, so the first entry written gets Id
        /// 1.
        /// </summary>
        private static int _LastId;

        public static int Write(ref EventLogEntry entry)
        {
            // Interlocked keeps the numbers unique when threads write at once. After int.MaxValue
            // the next number wraps to int.MinValue.
            entry.Id = Interlocked.Increment(ref _LastId);
            // For example, entry 3 of type Error from source "Site" gives "3 <date> [Error] Site:
            // text".
            System.Diagnostics.Trace.WriteLine(string.Format("{0} {1} [{2}] {3}: {4}", entry.Id, entry.Date, entry.Type, entry.Source, entry.Description));
            return entry.Id;
        }
    }
}
