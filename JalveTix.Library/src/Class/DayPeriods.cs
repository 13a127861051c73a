/*
 * Holds five integer counts, one for each part of the day from Morning to Night, all starting at
 * zero; the code gives them no unit or range.
 */
namespace JalveTix.Library.Class
{
    public class DayPeriods : ObjectBase
    {
        #region Properties

        public int Morning { get; set; }

        public int Noon { get; set; }

        public int Afternoon { get; set; }

        public int Evening { get; set; }

        public int Night { get; set; }

        #endregion Properties

        #region Constructor

        public DayPeriods()
        {
            Morning = 0;
            Noon = 0;
            Afternoon = 0;
            Evening = 0;
            Night = 0;
        }

        #endregion Constructor
    

    }
}
