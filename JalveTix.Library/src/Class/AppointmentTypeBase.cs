using System;


using JalveTix.Library.Interfase;
using JalveTix.Library.Result;


namespace JalveTix.Library.Class
{
    /// <summary>
    /// AppointmentTypebase class.
    /// </summary>
    public class AppointmentTypeBase : OT_ObjectPayment
    {
        // Append new colors at the end of this array
        private static int[] _Colors = new int[] { 0, 16764159, 13421823, 10079487, 6737151, 16764108, 16777164, 13434879, 10092543, 
                                                   6750207, 65484, 10092492, 13434828, 16777062, 13434726, 10092390, 6750054, 
                                                   10092339, 10092288, 16764006, 13421670, 16750950, 16737894, 13421721, 16764057 };


        /// <summary>
        /// ColorCode.
        /// </summary>
        public byte ColorCode { get; set; }
        /// <summary>
        /// Duration.
        /// </summary>
        public int Duration { get; set; }
        /// <summary>
        /// ColorHex.
        /// </summary>
        public string ColorHex
        {
            // ColorCode indexes _Colors directly, so any value above 24 throws
            // IndexOutOfRangeException. GetColorHex catches this case, but this getter does not.
            get
            {
                // "X" gives uppercase hex with no padding. For example, 65484 becomes "FFCC",
                // which is padded to "00FFCC". Index 0 gives "0", which stays one character.
                string ret = _Colors[ColorCode].ToString("X");
                if (ret.Length == 4)
                    ret = "00" + ret;
                return ret;
            }
        }
        /// <summary>
        /// IdAndDuration.
        /// </summary>
        public string IdAndDuration
        {
            get
            {
                // Produces "Id_Duration", for example Id 12 and Duration 30 give "12_30".
                return (Convert.ToString(Id) + "_" + Convert.ToString(Duration));
            }
        }

        /// <summary>
        /// Gets a color number of an type.
        /// </summary>
        public static string GetColorHex(TypeColorCode colorIndex)
        {
            string ret;
            try
            {
                // An out-of-range enum value, such as (TypeColorCode)30, lands in the catch and
                // falls back to the None entry.
                ret = _Colors[(byte)colorIndex].ToString("X");
                if (ret.Length == 4)
                    ret = "00" + ret;
            }
            catch (Exception)
            {
                // The None entry is 0, so the fallback string is "0", not six digits.
                ret = _Colors[(byte)TypeColorCode.None].ToString("X");
            }
            return ret;
        }

        /// <summary>
        /// Flag to decide color code of the object. None = 0.Color1 = 1. Color2 = 2. Color3 = 3. Color4 = 4.
        /// Color5 = 5. Color6 = 6. Color7 = 7. Color8 = 8. Color9 = 9. Color10 = 10. Color11 = 11. Color12 = 12.
        /// Color13 = 13. Color14 = 14. Color15 = 15. Color16 = 16. Color17 = 17. Color18 = 18. Color19 = 19.
        /// Color20 = 20. Color21 = 21. Color22 = 22. Color23 = 23. Color24 = 24.
        /// </summary>
        public enum TypeColorCode : byte
        {
            None = 0,
            Color1 = 1,
            Color2 = 2,
            Color3 = 3,
            Color4 = 4,
            Color5 = 5,
            Color6 = 6,
            Color7 = 7,
            Color8 = 8,
            Color9 = 9,
            Color10 = 10,
            Color11 = 11,
            Color12 = 12,
            Color13 = 13,
            Color14 = 14,
            Color15 = 15,
            Color16 = 16,
            Color17 = 17,
            Color18 = 18,
            Color19 = 19,
            Color20 = 20,
            Color21 = 21,
            Color22 = 22,
            Color23 = 23,
            Color24 = 24
        }
    }
}
