// The site shows the library's error messages (Properties.ErrorMessages) by their keys.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VALREVEX")]
