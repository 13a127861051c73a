using System;

namespace JalveTix.Library
{
  /// <summary>
  /// The byte values run from 0 for Information to 2 for Error, the same as the enum of the same
  /// name in JalveTix.Library.Class.
  /// </summary>
  [Serializable]
  public enum EventLogEntryType : byte
  {
    Information,
    Warning,
    Error
  }
}
