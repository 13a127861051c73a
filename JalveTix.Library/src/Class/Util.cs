/*
 * Static helpers for database value conversion, host address lookup, date and time text formats,
 * and a compact text form for dictionaries and int lists, plus two string comparers. The ...ToNull
 * methods turn empty .NET values into DBNull, and most NullTo... methods turn DBNull back into
 * .NET defaults. The dictionary form writes key|value pairs joined by -*, and each ...ToString
 * method has a matching parser. The dictionary parsers split on -* and then on |, so a string key
 * or value holding either token does not survive a round trip. The class keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Net;
using System.Net.Sockets;

namespace JalveTix.Library.Class
{   
    [Serializable]
    public class Util
    {        
        /// <summary>
        /// Returns DBNull only when the value prints the same as the default (empty) date, down to
        /// the second. Any other date is passed through.
        /// </summary>
        public static Object EmptyDateToNull(DateTime value)
        {
            // The default date is tick 0, the same instant as DateTime.MinValue. Unlike
            // MinDateToNull, the text comparison ignores any fraction of a second.
            string emptydate = new DateTime().ToString();

            if (value.ToString() != emptydate)
            {
                return value;
            }
            else
            {
                return DBNull.Value;
            }
        }

        public static Object MinDateToNull(DateTime datetime)
        {
            // Exact tick comparison: MinValue plus one millisecond is kept as a date.
            if (datetime == DateTime.MinValue)
            {
                return DBNull.Value;
            }
            else
            {
                return datetime;
            }
        }

        public static Object EmptyStringToNull(string value)
        {
            // Null and "" become DBNull, but whitespace such as " " is kept as text.
            if (value != null && value != "")
            {
                return value;
            }
            else
            {
                return DBNull.Value;
            }
        }

        public static string GetHostIPv4()
        {
            // Takes this machine's first IPv4 address. With none, it falls back to the first
            // address of any family, and an empty list makes index 0 throw.
            IPAddress[] arrayIPAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            foreach (var ip in arrayIPAddresses)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return arrayIPAddresses[0].ToString();
        }

        public static string GetIPv4Address(string address)
        {
            string output = string.Empty;
            // Resolves the given name or literal and keeps its first IPv4 address. A name that
            // cannot be resolved throws from Dns.GetHostAddresses instead of returning empty.
            foreach (IPAddress item in Dns.GetHostAddresses(address))
            {
                if (item.AddressFamily == AddressFamily.InterNetwork)
                {
                    output = item.ToString();
                    break;
                }
            }
            // With no IPv4 result, this machine's first IPv4 address is returned instead. If it
            // has none either, the result is the empty string.
            if (output == string.Empty)
            {
                foreach (IPAddress item in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (item.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return item.ToString();
                    }
                }
            }
            return output;
        }

        public static string NullToEmptyString(object value)
        {
            // Only DBNull becomes "". A null reference reaches ToString and throws
            // NullReferenceException.
            if (value is DBNull)
            {
                return "";
            }
            else
            {
                return (value.ToString());
            }
        }

        public static bool NullToFalse(object value)
        {
            if (value is DBNull)
            {
                return false;
            }
            else
            {
                // Convert.ToBoolean accepts bools, numbers (nonzero is true) and "True" or "False"
                // in any case; any other text throws FormatException.
                return (System.Convert.ToBoolean(value));
            }
        }

        public static DateTime NullToMinDate(object value)
        {
            if (value is DBNull)
            {
                return DateTime.MinValue;
            }
            else
            {
                // Text is parsed with the current culture's date format.
                return System.Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Unlike NullToNothing, any value other than DBNull comes back unchanged, keeping its own
        /// type.
        /// </summary>
        public static object NullToNothing2(object value)
        {
            if (value is DBNull)
            {
                return null;
            }
            else
            {
                return value;
            }
        }
        public static object NullToNothing(object value)
        {
            if (value is DBNull)
            {
                return null;
            }
            else
            {
                // Any other value becomes a boxed int. 7.5 gives 8 and 6.5 gives 6 (rounding to
                // even), and text that is not an integer throws FormatException.
                return System.Convert.ToInt32(value);
            }
        }

        public static object NullToNull(object value)
        {
            // The reverse of NullToNothing2: a C# null becomes DBNull.Value, and DBNull itself
            // passes through.
            if (value == null)
            {
                return DBNull.Value;
            }
            else
            {
                return value;
            }
        }

        public static double NullToZero(object value)
        {
            if (value is DBNull)
            {
                return 0;
            }
            else
            {
                // Numeric text is parsed with the current culture.
                return System.Convert.ToDouble(value);
            }
        }

        public static object NVL(object value, object altValue)
        {
            // DBNull and a C# null both give altValue; anything else, even 0 or "", is returned as
            // it is.
            if ((value is DBNull | ReferenceEquals(value, null)))
            {
                return altValue;
            }
            else
            {
                return value;
            }
        }

        public static object ZeroToNull(double value)
        {
            // The value is already a double, so the conversion changes nothing. Both 0 and -0 give
            // DBNull, while NaN passes through.
            if (Convert.ToDouble(value) == 0)
            {
                return DBNull.Value;
            }
            else
            {
                return value;
            }
        }

        public static bool IsNumeric(string s)
        {
            float output;
            // Parses with the current culture, so thousands separators and exponents such as "1e3"
            // count as numeric. The parsed number is thrown away.
            return float.TryParse(s, out output);
        }

        public static bool CanConvertToInt(ref int returnedInt, string value)
        {
            // returnedInt is always overwritten, with the parsed value or with 0 when the text is
            // not a valid int.
            return Int32.TryParse(value, out returnedInt);
        }

        /// <summary>
        /// Converts a DateTime string from e.g '11-27-2014-T17:05:23'
        /// to an c# DateTime
        /// </summary>
        /// <param name="OutPutDatetime"></param>
        /// <param name="DateAndTime"></param>
        /// <returns></returns>
        public static bool TryToParseDTMiddlewareToDT(ref DateTime OutPutDatetime, string DateAndTime)
        {
            bool _Return = true;
            OutPutDatetime = new DateTime();
            try
            {
                // The input must be month-day-year-Ttime. "11-27-2014-T17:05:23" splits on '-'
                // into 11, 27, 2014 and T17:05:23, and dropping the first character of the last
                // part leaves 17:05:23.
                string[] strdate = DateAndTime.Split('-');
                string[] strTime = strdate[3].Substring(1, (strdate[3].Length - 1)).Split(':');

                int _Year = Convert.ToInt32(strdate[2]);
                int _Month = Convert.ToInt32(strdate[0]);
                int _Day = Convert.ToInt32(strdate[1]);
                int _Hour = Convert.ToInt32(strTime[0]);
                int _Minute = Convert.ToInt32(strTime[1]);

                // Holds the third time part cut at '.', and it goes into the seconds position
                // below, so "23.500" gives 23. If that part is missing or unreadable, it is 0.
                int _Millisecond = 0;
                try
                {
                    _Millisecond = Convert.ToInt32((strTime[2].Split('.'))[0]);
                }
                catch (Exception)
                {
                    _Millisecond = 0;
                }
                

                // This constructor's sixth argument is seconds. An out-of-range field such as
                // month 13 throws and is caught below.
                OutPutDatetime = new DateTime(_Year, _Month, _Day, _Hour, _Minute, _Millisecond);                               
            }
            catch (Exception)
            {
                // On any failure the output goes back to tick 0 and false is returned, so callers
                // must test the result, not the date.
                OutPutDatetime = new DateTime();
                _Return = false;
            }
            return _Return;
        }

        /// <summary>
        /// Converts C# DateTime string to e.g '11-27-2014-T17:05:23'
        /// </summary>
        /// <param name="aDate"></param>
        /// <returns></returns>
        public static string DTToDTMiddleware(DateTime aDate)
        {
            string wreturn = "";

            try
            {
                // Month and day are not zero-padded, and TimeOfDay adds a seven-digit fraction
                // when there is one. 5 March 2014 09:07:02.5 gives "3-5-2014-T09:07:02.5000000",
                // which TryToParseDTMiddlewareToDT reads back without the fraction.
                wreturn = aDate.Month.ToString() + "-" + aDate.Day.ToString() + "-" + aDate.Year.ToString()
                + "-T" + aDate.TimeOfDay.ToString();
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception whose message is the method name followed by the
                // original exception's text.
                throw new Exception("ACFDate.DTToDTMiddleware" + ex.ToString());
            }

            return wreturn;
        }

        public static string MinutesToTimeString(int minutes)
        {
            string strReturn;

            // 1440, a full day, is shown as midnight by formatting tick 0. Other values format
            // that many minutes as a time of day in the current culture's short time, so under
            // en-US 90 gives 1:30 AM and 1500 wraps to 1:00 AM. Negative minutes throw
            // ArgumentOutOfRangeException.
            if (minutes == 1440)
            {
                DateTime dtValReturn = new DateTime(0);
                strReturn = dtValReturn.ToShortTimeString();
            }
            else
            {
                DateTime dtValReturn = new DateTime(TimeSpan.FromMinutes(minutes).Ticks);
                strReturn = dtValReturn.ToShortTimeString();
            }

            return strReturn;
        }

        public static string GetStringTime(int time)
        {
            // Pads hours and minutes to two digits without wrapping at 24 hours: 65 gives "01:05"
            // and 1500 gives "25:00".
            string hour = time / 60 > 9 ? (time / 60).ToString() : "0" + (time / 60).ToString();
            string minutes = time % 60 > 9 ? (time % 60).ToString() : "0" + (time % 60).ToString();
            return System.Convert.ToString(hour + ":" + minutes);
        }
        public static int GetNumericTime(string time)
        {
            string[] arrTime = time.Split(':');
            // The inverse of GetStringTime: "10:05" gives 605. Both parts must be integers and the
            // colon must be there, and checked makes a total too large for an int throw
            // OverflowException instead of wrapping.
            return checked(Convert.ToInt32(arrTime[0]) * 60 + Convert.ToInt32(arrTime[1]));
        }

        #region Dictionary
        /// <summary>
        /// Writes each pair as key|value with -* before every pair but the first, so {1:"a", 2:"b"}
        /// gives "1|a-*2|b". A null dictionary gives "", and a null value throws on ToString.
        /// </summary>
        public static string DiccionaryIntStringToString(Dictionary<int, string> dictionaryIntInt)
        {
            StringBuilder sb = new StringBuilder();

            if (dictionaryIntInt != null)
            {
                foreach (var item in dictionaryIntInt)
                {
                    // The builder is empty only before the first pair, which is how the separator
                    // is left off once.
                    if (string.IsNullOrEmpty(sb.ToString()) && string.IsNullOrWhiteSpace(sb.ToString()))
                    {
                    }
                    else
                    {
                        sb.Append("-*");
                    }

                    sb.Append(item.Key.ToString());
                    sb.Append("|");
                    sb.Append(item.Value.ToString());
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads the form written by DiccionaryIntStringToString. Each item must contain '|' and
        /// start with an integer, or it throws. A repeated key keeps its first value, and "1|a|b"
        /// keeps only "a". Empty or whitespace input gives an empty dictionary, while null throws
        /// on ToString.
        /// </summary>
        public static Dictionary<int, string> IntStringToDictionary(string intIntDictionary)
        {
            Dictionary<int, string> output = new Dictionary<int, string>();

            if (!string.IsNullOrEmpty(intIntDictionary.ToString()) && !string.IsNullOrWhiteSpace(intIntDictionary.ToString()))
            {
                var dictionaryItems = intIntDictionary.Split(new string[] { "-*" }, StringSplitOptions.None);

                foreach (var item in dictionaryItems)
                {
                    var dictionaryItem = item.Split(new char[] { '|' });

                    if (dictionaryItem[0] != null && output.ContainsKey(Convert.ToInt32(dictionaryItem[0])) == false)
                    {
                        if (dictionaryItem[1] != null)
                        {
                            output.Add(Convert.ToInt32(dictionaryItem[0]), dictionaryItem[1]);
                        }
                        else
                        {
                            output.Add(Convert.ToInt32(dictionaryItem[0]), string.Empty.ToString());
                        }

                
                    }
                }

            }

            return output;
        }

        /// <summary>
        /// Same layout as DiccionaryIntStringToString, but each value has '&amp;' swapped for '~':
        /// {3:"a&amp;b"} gives "3|a~b".
        /// </summary>
        public static string CPDictionaryToString(Dictionary<int, string> Diccionary)
        {
            StringBuilder sb = new StringBuilder();

            if (Diccionary != null)
            {
                foreach (var item in Diccionary)
                {
                    if (string.IsNullOrEmpty(sb.ToString()) && string.IsNullOrWhiteSpace(sb.ToString()))
                    {
                    }
                    else
                    {
                        sb.Append("-*");
                    }

                    sb.Append(item.Key.ToString());
                    sb.Append("|");
                    sb.Append(item.Value.ToString().Replace("&", "~"));
                    
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reverses CPDictionaryToString by turning every '~' back into '&amp;', so a value that
        /// held '~' before encoding comes back with '&amp;'. The other rules match
        /// IntStringToDictionary.
        /// </summary>
        public static Dictionary<int, string> CPStringToDictionary(string CPString)
        {
            Dictionary<int, string> output = new Dictionary<int, string>();

            if (!string.IsNullOrEmpty(CPString.ToString()) && !string.IsNullOrWhiteSpace(CPString.ToString()))
            {
                var dictionaryItems = CPString.Split(new string[] { "-*" }, StringSplitOptions.None);

                foreach (var item in dictionaryItems)
                {
                    var dictionaryItem = item.Split(new char[] { '|' });

                    if (dictionaryItem[0] != null && output.ContainsKey(Convert.ToInt32(dictionaryItem[0])) == false)
                    {
                        if (dictionaryItem[1] != null)
                        {
                            output.Add(Convert.ToInt32(dictionaryItem[0]), dictionaryItem[1].ToString().Replace("~", "&"));
                        }
                        else
                        { 
                            output.Add(Convert.ToInt32(dictionaryItem[0]), string.Empty.ToString());
                        }                      

                    }
                }

            }

            return output;
        }

        /// <summary>
        /// Joins ints with -*, so [3, -7] gives "3-*-7", which StringOfIntsToList splits back into
        /// 3 and -7. A null list throws.
        /// </summary>
        public static string ListIntToString(List<int> listofInts)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var item in listofInts)
            {
                if (string.IsNullOrEmpty(sb.ToString()) && string.IsNullOrWhiteSpace(sb.ToString()))
                {
                }
                else
                {
                    sb.Append("-*");
                }

                sb.Append(item.ToString());
            }

            return sb.ToString();
        }
        /// <summary>
        /// Null or empty text gives an empty list. Unlike the dictionary parsers, items that do not
        /// parse as int are skipped without an error.
        /// </summary>
        public static List<int> StringOfIntsToList(string listOfIntsAsString)
        {
            List<int> intsList = new List<int>();

            if (!string.IsNullOrEmpty(listOfIntsAsString))
            {
                var stringItems = listOfIntsAsString.Split(new string[] { "-*" }, StringSplitOptions.None);

                foreach (var sItem in stringItems)
                {
                    int val = 0;

                    if (int.TryParse(sItem, out val))
                    {
                        intsList.Add(val);
                    }
                }

            }

            return intsList;
        }


        /// <summary>
        /// Like CPDictionaryToString, but keys are strings and get the same '&amp;' to '~' swap as
        /// values.
        /// </summary>
        public static string DiccionaryStrStrToString(Dictionary<string, string> dictionarySS)
        {
            StringBuilder sb = new StringBuilder();

            if (dictionarySS != null)
            {
                foreach (var item in dictionarySS)
                {
                    if (string.IsNullOrEmpty(sb.ToString()) && string.IsNullOrWhiteSpace(sb.ToString()))
                    {
                    }
                    else
                    {
                        sb.Append("-*");
                    }

                    sb.Append(item.Key.ToString().Replace("&", "~"));
                    sb.Append("|");
                    sb.Append(item.Value.ToString().Replace("&", "~"));
                }
            }

            return sb.ToString();
        }

        public static Dictionary<string, string> StringStringToDictionary(string strStrDictionary)
        {
            Dictionary<string, string> output = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(strStrDictionary.ToString()) && !string.IsNullOrWhiteSpace(strStrDictionary.ToString()))
            {
                var dictionaryItems = strStrDictionary.Split(new string[] { "-*" }, StringSplitOptions.None);

                foreach (var item in dictionaryItems)
                {
                    var dictionaryItem = item.Split(new char[] { '|' });

                    // Keys are decoded from '~' to '&' before the duplicate check, so "a~b" and
                    // "a&b" count as the same key and only the first is kept.
                    if (dictionaryItem[0] != null && output.ContainsKey(dictionaryItem[0].Replace("~", "&")) == false)
                    {
                        if(dictionaryItem[1] != null)
                            output.Add(dictionaryItem[0].Replace("~", "&"), dictionaryItem[1].ToString().Replace("~", "&"));
                        else
                            output.Add(dictionaryItem[0].Replace("~", "&"), string.Empty.ToString());
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Same layout as DiccionaryIntStringToString with int values: {1:10, 2:20} gives
        /// "1|10-*2|20".
        /// </summary>
        public static string DiccionaryIntIntToString(Dictionary<int, int> dictionaryIntInt)
        {
            StringBuilder sb = new StringBuilder();

            if (dictionaryIntInt != null)
            {
                foreach (var item in dictionaryIntInt)
                {
                    if (string.IsNullOrEmpty(sb.ToString()) && string.IsNullOrWhiteSpace(sb.ToString()))
                    {
                    }
                    else
                    {
                        sb.Append("-*");
                    }

                    sb.Append(item.Key.ToString());
                    sb.Append("|");
                    sb.Append(item.Value.ToString());
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Both sides of each pair must be integers: "1|10-*2|x" throws FormatException at the
        /// second item.
        /// </summary>
        public static Dictionary<int, int> IntIntToDictionary(string intIntDictionary)
        {
            Dictionary<int, int> output = new Dictionary<int, int>();

            if (!string.IsNullOrEmpty(intIntDictionary.ToString()) && !string.IsNullOrWhiteSpace(intIntDictionary.ToString()))
            {
                var dictionaryItems = intIntDictionary.Split(new string[] { "-*" }, StringSplitOptions.None);

                foreach (var item in dictionaryItems)
                {
                    var dictionaryItem = item.Split(new char[] { '|' });

                    if (dictionaryItem[0] != null && output.ContainsKey(Convert.ToInt32(dictionaryItem[0])) == false)
                    {
                        if (dictionaryItem[1] != null)
                            output.Add(Convert.ToInt32(dictionaryItem[0]), Convert.ToInt32(dictionaryItem[1]));
                        else
                            output.Add(Convert.ToInt32(dictionaryItem[0]), 0);
                    }                    
                }

            }

            return output;
        }
        #endregion
    }

    #region Sorting class
    /// <summary>
    /// Orders strings by their first space-separated token, compared as culture-sensitive text, so
    /// "10 a" sorts before "9 b". A null argument throws.
    /// </summary>
    public class StringComparer : IComparer<string>
    {
            public int Compare(string x,string y)
            {
                string[] num = x.Split(' ');
                string[] Screnum = y.Split(' ');

                string CounterXstr = num[0];
                string CounterYstr = Screnum[0];

                return CounterXstr.CompareTo(CounterYstr);
            }
    }

    /// <summary>
    /// Orders by the second space-separated token read as an int, so "Counter 9" sorts before
    /// "Counter 10". A string with no second token, or with non-numeric text there, throws.
    /// </summary>
    public class NumberComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            string[] num = x.Split(' ');
            string[] Screnum = y.Split(' ');

            int CounterXstr = int.Parse(num[1]);
            int CounterYstr = int.Parse(Screnum[1]);

            return CounterXstr.CompareTo(CounterYstr);
        }
    }
    #endregion
}
