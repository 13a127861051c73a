/*
 * Single-query wrapper. It normalizes the base URL, requests Language/GetAll with only a
 * TypeSerializer parameter and deserializes the reply into ObjectLanguage.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Lists languages; service failures become JalveTixException, other errors are wrapped and
    /// logged through ExceptionManager.
    /// </summary>
    public class ELanguage
    {
        public static ObjectLanguage LanguageGetAll(string MainURL, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectLanguage objLanguage = new ObjectLanguage();

            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "Language/GetAll?");
                parameters.Append("TypeSerializer=" + TypeSerializer.ToString());
                objLanguage = ObjectLanguage.Deserialization(EClassResultBase.WRequest(parameters.ToString(), "GET", ""));
                if (objLanguage.ReturnCode != 0)
                {
                    throw new JalveTixException(objLanguage.ReturnMessage, objLanguage.ReturnCode);
                }
            }
            catch (JalveTixException)
            {
                // This catch comes before the general one. Without it, the service error built
                // just above would be caught and wrapped again.
                throw;
            }
            catch (Exception ex)
            {
                throw ExceptionManager.GetException(ex, true);
            }
            return objLanguage;

        }
    }
}
