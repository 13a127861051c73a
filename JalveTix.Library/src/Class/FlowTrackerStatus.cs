/*
 * Adds a flow tracker id and a short position to ObjectBase, and the empty constructor leaves both
 * at zero.
 */
namespace JalveTix.Library.Class
{
    public class FlowTrackerStatus : ObjectBase
    {
        #region Properties

        public int FlowTrackerId { get; set; }
        public short Position { get; set; }


        #endregion Properties

        #region Constructor

        public FlowTrackerStatus()
        {

        }

        #endregion Constructor
    }
}
