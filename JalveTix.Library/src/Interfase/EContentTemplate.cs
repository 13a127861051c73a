using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Collections.Generic;
using System.Text;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Content template lookups. Service errors throw plain Exception with ReturnMessage.
    /// </summary>
    public class EContentTemplate
    {
        /// <summary>
        /// Recupera un template de contenidos para un objeto específico, 
        /// </summary>
        /// <param name="MainURL">Url base del servicio</param>
        /// <param name="contentTemplateKey">Clave identificativa del objeto de contenido</param>
        /// <param name="objectId">Identificador del objeto de negocio sobre el que recuperar el objeto de contenido</param>
        /// <param name="TypeSerializer">XML, Protovuff, Json</param>
        /// <returns></returns>
        public static ObjectContentTemplate GetContentTemplate(string MainURL, string contentTemplateKey, int objectId, string languageCode, string TypeSerializer = "")
        {
            ObjectContentTemplate _resultado = new ObjectContentTemplate();
            // Datos de entrada
            System.Text.StringBuilder _PostData = new System.Text.StringBuilder();

            // The StringBuilder above is created before this check, but the URL is only appended
            // after normalisation.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            try
            {
                _PostData.Append(MainURL + "ContentTemplate/GetContentTemplate?");
                _PostData.Append("ContentTemplateKey=" + contentTemplateKey);
                _PostData.Append("&ObjectId=" + objectId.ToString());
                _PostData.Append("&LanguageCode=" + languageCode);
                // The parameter is spelled "TypeSerilizer" here, unlike the "TypeSerializer" used
                // in the other files. The service will only see it under this spelling.
                _PostData.Append("&TypeSerilizer=" + TypeSerializer);

                _resultado = ObjectContentTemplate.Deserialization(EClassResultBase.WRequest(_PostData.ToString(), "GET", ""));
                if (_resultado.ReturnCode != 0)
                {
                    throw new Exception(_resultado.ReturnMessage);
                }
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
            return _resultado;
        }



        /// <summary>
        /// Recupera un template de contenidos para un objeto específico, 
        /// </summary>
        /// <param name="MainURL">Url base del servicio</param>        
        /// <param name="objectId">Identificador del objeto de negocio sobre el que recuperar el objeto de contenido</param>
        /// <param name="objectType">Tipo de objeto al que asociar el contenido</param>
        /// <param name="contentType">Tipo dde contenido</param>
        /// <param name="TypeSerializer">XML, Protovuff, Json</param>
        /// <returns></returns>
        public static List<ContentTemplate> GetObjectContentTemplatesItems(
            string MainURL,            
            int objectId,
            ContentTemplate.ContentTemplateObjectType objectType,
            ContentTemplate.ContentTemplateContentType contentType = ContentTemplate.ContentTemplateContentType.All,
            string languageCode = "en",
            string TypeSerializer = "")
        {
            ObjectContentTemplate _resultado = new ObjectContentTemplate();
            // Datos de entrada
            System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
            List<ContentTemplate> response = new List<ContentTemplate>();

            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            try
            {
                _PostData.Append(MainURL + "ContentTemplate/GetObjectContentTemplatesItems?");                
                _PostData.Append("objectId=" + objectId.ToString());
                // The enums are sent as their numeric values, so reordering or renumbering their
                // members changes what the service receives.
                _PostData.Append("&objectType=" + Convert.ToInt32(objectType).ToString());
                _PostData.Append("&contentType=" + Convert.ToInt32(contentType).ToString());
                _PostData.Append("&languageCode=" + languageCode);
                _PostData.Append("&TypeSerilizer=" + TypeSerializer);

                _resultado = ObjectContentTemplate.Deserialization(EClassResultBase.WRequest(_PostData.ToString(), "GET", ""));
                if (_resultado.ReturnCode != 0)
                {
                    throw new Exception(_resultado.ReturnMessage);
                }
                else
                {
                    // An empty item list falls through to the new empty list, so the caller never
                    // gets null when ContentTemplateItems is non-null. If it is null, Count throws
                    // and is rethrown.
                    if (_resultado.ContentTemplateItems.Count > 0)
                    { 
                        // A non-empty result returns the deserialized list itself, not a copy.
                        return _resultado.ContentTemplateItems;                        
                    }
                }
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
            return response;
        }
    }
}
