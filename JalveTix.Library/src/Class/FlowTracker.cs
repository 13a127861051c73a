/*
 * Adds no members to ObjectBase, and its constructor does nothing beyond creating the instance.
 */
namespace JalveTix.Library.Class
{
    public class FlowTracker : ObjectBase
    {
        #region Properties
        #endregion Properties

        #region Constructor

        public FlowTracker()
        {

        }

        #endregion Constructor
    }
}
