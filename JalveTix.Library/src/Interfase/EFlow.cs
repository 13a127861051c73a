/*
 * Queries flows and their steps. Each method builds a GET URL, calls WRequest and deserializes
 * into ObjectFlow or ObjectStep. A nonzero ReturnCode raises a plain Exception with ReturnMessage.
 * GetFlow and GetFlowSteps fall back to language "en" when none is given, while GetFlowAll passes
 * the language through as received. Query values are appended as given, without URL encoding.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    public class EFlow
    {
        /// <summary>
        /// FlowType is a string defaulting to "2" and is sent unchanged. LanguageCode has no
        /// fallback here.
        /// </summary>
        public static ObjectFlow GetFlowAll(string MainURL, string LanguageCode, string FlowType = "2", string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectFlow objFlow = new ObjectFlow();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "Flow/GetFlowAll?");
                // This parameter is appended with a leading "&" directly after the "?".
                parameters.Append("&LanguageCode=" + LanguageCode);
                parameters.Append("&FlowType=" + FlowType);
                parameters.Append("&TypeSerializer=" + TypeSerializer);
                objFlow = ObjectFlow.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (objFlow.ReturnCode != 0)
                {
                    throw new Exception(objFlow.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objFlow;

        }

        public static ObjectFlow GetFlow(string MainURL, string LanguageCode
                                        , string FlowId
                                        , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            // A null, empty or whitespace-only language code becomes "en" before the request is
            // built.
            if (string.IsNullOrEmpty(LanguageCode) || string.IsNullOrWhiteSpace(LanguageCode))
            {
                LanguageCode = "en";
            }
            ObjectFlow objFlow = new ObjectFlow();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "Flow/GetFlow?");
                parameters.Append("LanguageCode=" + LanguageCode);
                parameters.Append("&TypeSerializer=" + TypeSerializer);
                parameters.Append("&FlowId=" + FlowId);
                objFlow = ObjectFlow.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (objFlow.ReturnCode != 0)
                {
                    throw new Exception(objFlow.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objFlow;

        }

        /// <summary>
        /// Fetches the steps of one flow from Step/GetStepbyflowId and returns ObjectStep rather
        /// than ObjectFlow.
        /// </summary>
        public static ObjectStep GetFlowSteps(string MainURL, string LanguageCode
                                        , string FlowId
                                        , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            if (string.IsNullOrEmpty(LanguageCode) || string.IsNullOrWhiteSpace(LanguageCode))
            {
                LanguageCode = "en";
            }
            ObjectStep objFlow = new ObjectStep();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "Step/GetStepbyflowId?");
                // This endpoint takes the language under the name "Language", not "LanguageCode".
                parameters.Append("Language=" + LanguageCode);
                parameters.Append("&TypeSerializer=" + TypeSerializer);
                parameters.Append("&FlowId=" + FlowId);
                objFlow = ObjectStep.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (objFlow.ReturnCode != 0)
                {
                    throw new Exception(objFlow.ReturnMessage);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objFlow;

        }
    }
}
