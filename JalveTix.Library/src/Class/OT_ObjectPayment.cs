/*
 * Cost attached to an object identified by type and id; it is also the base of ServiceBase and so
 * of Service.
 */
using System;

namespace JalveTix.Library.Class
{
    [Serializable()]
    public class OT_ObjectPayment : ObjectBase
    {
        #region Properties

        public decimal Cost { get; set; }
        public int ObjectType { get; set; }
        public int ObjectId { get; set; }
        public bool ActiveCost { get; set; }
        #endregion

        #region Constructors
        public OT_ObjectPayment()
        {
            // Only Cost is set explicitly; the other members keep their type defaults of 0 and
            // false.
            this.Cost = 0.00M;
        }
        #endregion
    }
}
