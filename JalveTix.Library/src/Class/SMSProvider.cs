/*
 * Adds an Extension string to ObjectBase; it starts null, since no constructor sets it.
 */
namespace JalveTix.Library.Class
{
    public class SMSProvider : ObjectBase
    {
        public string Extension { get; set; }
    }
}
