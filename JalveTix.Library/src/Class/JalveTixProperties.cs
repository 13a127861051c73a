/*
 * Untyped key/value pair; both members start null and accept any object.
 */
namespace JalveTix.Library.Class
{
    public class JalveTixProperties
    {
        public object Key { get; set; }
        public object Value { get; set; }

        public JalveTixProperties() { }
    }
}
