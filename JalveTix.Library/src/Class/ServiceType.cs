/*
 * Describes a service type: an image id and the OT name, description and external reference, set
 * to zero or empty by the constructor, so none is null.
 */
namespace JalveTix.Library.Class
{
    public class ServiceType : ObjectBase
    {
        public int ImageId { get; set; }
        public string OTServiceTypeName { get; set; }
        public string OTDescription { get; set; }
        public string OTExtRef { get; set; }

        /// <summary>
        /// Contructor method
        /// </summary>
        public ServiceType()
        {
            ImageId = 0;
            OTServiceTypeName = string.Empty;
            OTDescription = string.Empty;
            OTExtRef = string.Empty;
        }
    }
}
