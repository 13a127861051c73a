/*
 * Marked serializable but adds nothing to ObjectBase; its constructor is empty.
 */
using System;

namespace JalveTix.Library.Class
{
    [Serializable]
    public class VALREVEX_DemandAction : ObjectBase
    {
        public VALREVEX_DemandAction()
        {
        }
    }
}
