/*
 * Three EntityTypes service queries. Each one normalizes the base URL, composes a GET query, calls
 * WRequest and deserializes into ObjectEntityTypes. A result that deserializes to null passes the
 * ReturnCode check unchallenged. GetAll and EntityGetCustomProperties hand back the whole reply.
 * GetCustomPropertiesWithFiltering returns only its ProcessCustomPropertiesDictionary list.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Result;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Wrappers for the EntityTypes service; failures are raised as JalveTixException carrying the
    /// service's return code.
    /// </summary>
    public class EEntityType
    {
        /// <summary>
        /// Returns the whole deserialized reply. Because activeOnly defaults to false, inactive
        /// types are not filtered out unless the caller asks.
        /// </summary>
        public static ObjectEntityTypes GetAll(string MainURL
                                                , bool activeOnly = false
                                                , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectEntityTypes result;
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "EntityTypes/GetAll?activeOnly=" + System.Web.HttpUtility.UrlEncode(activeOnly.ToString()));
                // Here TypeSerializer is appended as given, while the other two methods URL-encode
                // it.
                parameters.Append("&TypeSerializer=" + TypeSerializer);

                result = ObjectEntityTypes.Deserialization(EClassResultBase.WRequest(parameters.ToString()
                                                            , "GET"
                                                            , "")
                                                            );
                // The null test comes first, so a null reply is returned to the caller as null
                // rather than raising.
                if (result != null && result.ReturnCode != 0)
                {
                    // The service's code travels in the exception, so callers can tell failures
                    // apart by number.
                    throw new JalveTixException(result.ReturnMessage, result.ReturnCode);
                }
            }

            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Requests the custom properties of one entity type, selected by numeric id. Every query
        /// value is URL-encoded.
        /// </summary>
        public static ObjectEntityTypes EntityGetCustomProperties(string MainURL
                                                , int entityTypeId
                                                , bool activeOnly = false
                                                , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            ObjectEntityTypes result;
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "EntityTypes/GetCustomProperties?activeOnly=" + System.Web.HttpUtility.UrlEncode(activeOnly.ToString()));
                parameters.Append("&entityTypeId=" + System.Web.HttpUtility.UrlEncode(entityTypeId.ToString()));
                parameters.Append("&TypeSerializer=" + System.Web.HttpUtility.UrlEncode(TypeSerializer));

                result = ObjectEntityTypes.Deserialization(EClassResultBase.WRequest(parameters.ToString()
                                                            , "GET"
                                                            , "")
                                                            );
                if (result != null && result.ReturnCode != 0)
                {
                    throw new JalveTixException(result.ReturnMessage, result.ReturnCode);
                }
            }

            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Filters an entity type's custom properties by name and by "like" patterns on the name,
        /// the description and three arguments. Patterns left at their empty defaults are still
        /// sent, as empty values. A null entityTypeName or pattern fails on ToString before any
        /// request is made.
        /// </summary>
        public static List<ProcessCustomProperty> GetCustomPropertiesWithFiltering(string MainURL
                                                , string entityTypeName
                                                , bool activeOnly = false
                                                , string cpNameLike = ""
                                                , string cpDescriptionLike = ""
                                                , string cpArgument1Like = ""
                                                , string cpArgument2Like = ""
                                                , string cpArgument3Like = ""
                                                , string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/")) { MainURL = MainURL + @"/"; }
            try
            {
                StringBuilder parameters = new StringBuilder();
                parameters.Append(MainURL + "EntityTypes/GetCustomPropertiesWithFiltering?activeOnly=" + System.Web.HttpUtility.UrlEncode(activeOnly.ToString()));
                parameters.Append("&entityTypeName=" + System.Web.HttpUtility.UrlEncode(entityTypeName.ToString()));
                parameters.Append("&cpNameLike=" + System.Web.HttpUtility.UrlEncode(cpNameLike.ToString()));
                parameters.Append("&cpDescriptionLike=" + System.Web.HttpUtility.UrlEncode(cpDescriptionLike.ToString()));
                parameters.Append("&cpArgument1Like=" + System.Web.HttpUtility.UrlEncode(cpArgument1Like.ToString()));
                parameters.Append("&cpArgument2Like=" + System.Web.HttpUtility.UrlEncode(cpArgument2Like.ToString()));
                parameters.Append("&cpArgument3Like=" + System.Web.HttpUtility.UrlEncode(cpArgument3Like.ToString()));
                parameters.Append("&TypeSerializer=" + System.Web.HttpUtility.UrlEncode(TypeSerializer));

                ObjectEntityTypes result;
                result = ObjectEntityTypes.Deserialization(EClassResultBase.WRequest(parameters.ToString()
                                                            , "GET"
                                                            , "")
                                                            );
                if (result != null && result.ReturnCode != 0)
                {
                    throw new JalveTixException(result.ReturnMessage, result.ReturnCode);
                }
                // Only the ProcessCustomProperty list is handed back. ReturnCode and ReturnMessage
                // are not visible to the caller, which is why the failure check must come before
                // this line.
                return result.ProcessCustomPropertiesDictionary;
            }

            catch (Exception)
            {
                // A bare throw rethrows without wrapping, so JalveTixException and other errors
                // keep their type and stack trace.
                throw;
            }
        }
    }
}
