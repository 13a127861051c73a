using System;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Main API interface of the JalveTix Library [VALREVEX_EmailList Class].
    /// This interface contains Email functions and methods.
    /// </summary>
    public class EVCI_EmailWhiteList
    {
        public EVCI_EmailWhiteList() { }

        /// <summary>
        /// Validates a customers email. 
        /// </summary>
        /// <param name="mainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="customerId">[Parameter customerId].The customer id.</param>
        /// <param name="typeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <returns>bool</returns>
        public static bool IsEmailValid(string mainURL, int customerId, string typeSerializer = "")
        {
            if (!mainURL.EndsWith("/"))
            {
                mainURL = mainURL + "/";
            }
            ObjectVALREVEX_EmailWhiteList _res = new ObjectVALREVEX_EmailWhiteList();            
            try
            {
                StringBuilder _URL = new StringBuilder();
                _URL.Append(mainURL + "VALREVEX_EmailWhiteList/IsEmailValid?");
                _URL.Append("customerId=" + customerId.ToString() + "&");
                _URL.Append("typeSerializer=" + typeSerializer.ToString());
                
                // The customer id is the only input; the whitelist object itself never leaves this
                // method.
                _res = ObjectVALREVEX_EmailWhiteList.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
                if (_res.ReturnCode != 0)
                {
                    throw new Exception(_res.ReturnException);
                }
            }
            catch (Exception _e)
            {
                throw _e;
            }
            // The result is only reached when ReturnCode is 0; a failure throws instead of
            // returning false.
            return _res.IsEmailValid;
        }

        /// <summary>
        /// Updates a customers Email validation status.
        /// </summary>
        /// <param name="mainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="email">[Parameter email] The email object representation. All properties must be set before the method call. ChangeEmailStatus call accepts only VALREVEX_EmailWhiteList objects, created by the module.</param>
        /// <param name="typeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <returns>int</returns>
        public static int ChangeEmailStatus(string mainURL, 
                                            VALREVEX_EmailWhiteList email, 
                                            string typeSerializer = "")
        {
            if (!mainURL.EndsWith("/"))
            {
                mainURL = mainURL + "/";
            }
            ObjectVALREVEX_EmailWhiteList _res = new ObjectVALREVEX_EmailWhiteList();            
            try
            {
                StringBuilder _URL = new StringBuilder();
                _URL.Append(mainURL + "VALREVEX_EmailWhiteList/ChangeEmailStatus?");
                // All three email properties are read unchecked, so a null email throws before any
                // request is sent.
                _URL.Append("customerId=" + email.CustomerId + "&");
                _URL.Append("validationCode=" + email.ValidationCode.ToString() + "&");
                // Status is sent as its Int16 numeric value, not by name.
                _URL.Append("status=" + Convert.ToInt16(email.Status).ToString() + "&");                
                _URL.Append("typeSerializer=" + typeSerializer.ToString());                

                _res = ObjectVALREVEX_EmailWhiteList.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
                // Unlike IsEmailValid, a failure here is returned as the non-zero ReturnCode
                // instead of being thrown. 0 means success.
                if (_res.ReturnCode != 0)
                {
                    return _res.ReturnCode;
                }
            }
            catch (Exception _e)
            {
                throw _e;
            }

            return 0;
        }
    }
}
