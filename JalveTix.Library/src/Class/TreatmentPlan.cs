/*
 * Adds no members to ObjectBase, and its constructor does nothing beyond the base one.
 */
namespace JalveTix.Library.Class
{
    public class TreatmentPlan : ObjectBase
    {
        public TreatmentPlan()
        {
        }
    }
}
