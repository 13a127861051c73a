using System;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// An entity type record (customer, appointment, process...) and the states an entity goes through.
    /// </summary>
    [Serializable]
    public class EntityType : ObjectBase
    {
        public enum EntityStatus
        {
            Unknown = 0,
            Expected = 1,
            Waiting = 2,
            CheckedIn = 3,
            Served = 4,
            Cancelled = 5,
            NoShow = 6
        }
    }

    /// <summary>
    /// Error numbers that the library raises itself.
    /// </summary>
    public enum EErrorCodes
    {
        CannotFindCustomerWithSearchCriteria = 100013
    }
}

namespace JalveTix.Library.Class.EntityProperties { }
namespace JalveTix.Library.Serializacion { }
