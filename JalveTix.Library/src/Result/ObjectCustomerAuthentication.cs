/*
 * Holds the outcome of customer authentication calls as flags, ids, dates and password fields,
 * read back from XML by XmlSerializer with DTDs prohibited.
 */
using System;
using System.Xml;
using System.IO;

namespace JalveTix.Library.Result
{
    /// <summary>
    /// This is the result (container) class for getting user authentication 
    /// </summary>
	public class ObjectCustomerAuthentication : ResultObjectBase {

		// Class Atributes
		public int CustomerId { get; set; }
		/// <summary>
		/// Bools default to false and ints to 0 when the XML omits them, so a missing
		/// IsValidCustomer reads as not valid.
		/// </summary>
		public bool IsValidCustomer { get; set; } 
		public bool IsValidUserName { get; set; }
		public string NewPassword { get; set; }
		public string PasswordQuestion { get; set; }
		public string PasswordAnswer { get; set; }
		/// <summary>
		/// An absent date stays DateTime.MinValue.
		/// </summary>
		public DateTime LastSignInDate { get; set; }
		public DateTime PreviousSignInDate {get; set; }
		public bool WasSignInActualize { get; set; }
		public bool WasNewPasswordReset { get; set; }
		public bool AvailableUserName { get; set; }
		/// <summary>
		/// A 0 here cannot be told apart from an id the XML never supplied.
		/// </summary>
		public int TrustedDeviceId { get; set; }
		public bool TrustedDeviceAdded { get; set; }
		
		/// <summary>
		/// Static factory: callers pass the response XML and get a new instance, and nothing is
		/// kept between calls.
		/// </summary>
		public static ObjectCustomerAuthentication Deserialization(string XMLString) {
    		ObjectCustomerAuthentication results = new ObjectCustomerAuthentication();
    		try {
    			System.Xml.Serialization.XmlSerializer sx = new System.Xml.Serialization.XmlSerializer(typeof(ObjectCustomerAuthentication));
				XmlTextReader reader = new XmlTextReader(new StringReader(XMLString));
				reader.DtdProcessing = DtdProcessing.Prohibit;
				results = (ObjectCustomerAuthentication)sx.Deserialize(reader);
				reader.Close();
    		}
    		catch (Exception) {
				throw;
			}
    		return results;
    	}
		
	}
}
