using JalveTix.Library.Result;
using System;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Case endpoints. Unlike the calendar calls, service errors here surface as JalveTixException
    /// carrying the return code.
    /// </summary>
    public class ECase
    {
        /// <summary>
        /// Obtiene los casos asociados a un cliente
        /// </summary>
        /// <param name="MainURL">URL base para los servicios web</param>
        /// <param name="CustomerId">Identificador del cliente</param>
        /// <param name="LanguageCode">Identificador del lenguaje que utilizar</param>
        /// <param name="TypeSerializer">Indica el tipo de serialización</param>
        /// <returns></returns>
        public static ObjectCase CaseGetbyCustomerId(string MainURL, int CustomerId, string LanguageCode = "en", string TypeSerializer = "")
        {
            // A null MainURL throws NullReferenceException here, outside the try, so it is not
            // wrapped by ExceptionManager.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ObjectCase _resultado = new ObjectCase();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();                
                _PostData.Append(MainURL + "Case/CaseGetbyCustomerId?");
                _PostData.Append("CustomerId=" + CustomerId.ToString());
                // LanguageCode defaults to "en". No TypeSerializer is sent even though the method
                // accepts one.
                _PostData.Append("&LanguageCode=" + LanguageCode.ToString());
                _resultado = ObjectCase.Deserialization(EClassResultBase.WRequest(_PostData.ToString(), "GET", ""));
                if (_resultado.ReturnCode != 0)
                {
                    // The service return code is kept on the exception so callers can branch on
                    // it.
                    throw new Class.JalveTixException(_resultado.ReturnMessage, _resultado.ReturnCode);
                }
            }
            catch(Class.JalveTixException)
            {
                // An JalveTixException is rethrown as-is, so it is not wrapped again by the general
                // handler below.
                throw;
            }
            catch (Exception _Error)
            {
                // Any other failure, including transport errors from WRequest, is converted
                // through ExceptionManager.
                throw Class.ExceptionManager.GetException(_Error, true);                
            }
            return _resultado;
        }


        /// <summary>
        /// Agrega un contenido a un caso en trámite
        /// </summary>
        /// <param name="MainURL"></param>
        /// <param name="CaseId">Identificador del caso al que añadir el contenido</param>
        /// <param name="TipMessage">Mensaje con el Contenido que añadir en html</param>
        /// <param name="TipGroupId">Identificador del grupo de contenidos al que asociarlo</param>
        /// <param name="TypeSerializer">Tipo de serialización</param>
        /// <returns></returns>
        public static JalveTix.Library.Result.ResultObjectBase AddTipToCase(string MainURL, int CaseId, string TipMessage, int TipGroupId = 0, string TypeSerializer = "")
        {
            // The note is sent via GET, so the escaped HTML message travels in the URL and is
            // subject to URL length limits.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            JalveTix.Library.Result.ResultObjectBase _resultado = new ResultObjectBase();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                _PostData.Append(MainURL + "Case/AddTipToProcessCase?");
                _PostData.Append("CaseId=" + CaseId.ToString());
                // The message is the only escaped value in this file. HTML contains "&", "<" and
                // "=", which would otherwise break the query. A null message is sent as an empty
                // value.
                _PostData.Append("&TipMessage=" + (TipMessage == null ? "" : Uri.EscapeDataString(TipMessage)));
                _PostData.Append("&TipGroupId=" + TipGroupId.ToString());
                // This is the one TypeSerializer parameter in this file written with "=".
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // ReturnCode is not checked, so a service rejection comes back as a result with a
                // nonzero code rather than an exception.
                _resultado = ResultObjectBase.Deserialization(EClassResultBase.WRequest(_PostData.ToString(), "GET", ""));
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
            return _resultado;
        }
    }
}
