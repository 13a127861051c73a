/*
 * Holds a blocked e-mail address and a reference date. The date starts at DateTime.MinValue, the
 * value Util.MinDateToNull turns into DBNull.
 */
using System;

namespace JalveTix.Library.Class
{
    public class VALREVEX_EmailBlackList : ObjectBase
    {
        public string EMail { get; set; }

        public DateTime ReferenceDate { get; set; }

        public VALREVEX_EmailBlackList()
        {
            this.EMail = string.Empty;
            this.ReferenceDate = DateTime.MinValue;
        }

    }
}
