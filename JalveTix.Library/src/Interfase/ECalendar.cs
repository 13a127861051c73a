using System;
using System.Linq;
using System.Text;
using JalveTix.Library.Class;
using JalveTix.Library.Result;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Static wrappers over the calendar endpoints. Each method builds a request, sends it through
    /// EClassResultBase.WRequest, and turns a nonzero ReturnCode into an exception, so a returned
    /// object always carries ReturnCode 0.
    /// </summary>
    public class ECalendar
    {
        /// <summary>
        /// Devuelve un calendario con sus características básicas, según el identificador de calendario indicado
        /// </summary>        
        /// <param name="CalendarId">Identificador del calendario</param>
        /// <param name="TypeSerializer"> Formato de respuest: XML, JSON, PROTOBUR</param>
        /// <returns>El objeto</returns>
        public static ObjectCalendar GetCalendarById(string MainURL, int CalendarId, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ObjectCalendar _resultado = new ObjectCalendar();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                // For GET, the query string is appended to the URL itself and WRequest is sent an
                // empty body. WRequest then adds an "&rnd=" parameter, which relies on the "?"
                // already being present.
                _PostData.Append(MainURL + "Calendar/GetCalendarById?");
                _PostData.Append("CalendarId=" + CalendarId.ToString());
                // This pair sends TypeSerializer as a named parameter. With the default empty
                // value it is sent as "TypeSerializer=".
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The raw response text is handed straight to the deserializer. A non-200 reply
                // arrives as a "Server Error MW: ..." string and is not thrown by WRequest.
                _resultado = ObjectCalendar.Deserialization(EClassResultBase.WRequest(_PostData.ToString(), "GET", ""));
                if (_resultado.ReturnCode != 0)
                {
                    // GET methods in this file build the exception from ReturnException, while the
                    // POST methods use ReturnMessage.
                    throw new Exception(_resultado.ReturnException);
                }
            }
            catch (Exception _Error)
            {
                // Rethrowing the caught variable restarts the stack trace at this line.
                throw _Error;
            }
            return _resultado;
        }

        /// <summary>
        /// Bloquea una cantidad de slots de un calendario, oculatando el ofrecimiento de un hueco
        /// </summary>
        /// <param name="MainURL">url base del servicio</param>
        /// <param name="calendarId">Identificador del calendario sobre el que aplicar el bloqueo</param>
        /// <param name="blockingTime">Cantidad en minutos que durará el bloqueo, de no indicarse se aplica un bloqueo por defecto definido en la configuración del proveedor</param>
        /// <param name="slotOrdinal">Posición dentro del calendario a partir de la cual se aplica el bloqueo al tiempo disponible</param>
        /// <param name="startTime">Fecha a partir de la cual aplicar el bloqueo al tiempo disponible</param>
        /// <param name="appointmentTypeId">Identificador del tipo de cita para el que se aplicará el bloqueo</param>
        /// <param name="TypeSerializer">Indica el tipo de salida de los datos: xml, json, protobuf, csv</param>
        /// <returns></returns>
        public static ResultObjectBase CustomLockSlots(string MainURL, int calendarId, int blockingTime = 0, int slotOrdinal = 0, int startTime = 0, int appointmentTypeId = 0, string TypeSerializer = "")
        {
            // Same slash normalisation as the other methods. A null MainURL throws before any
            // request is made.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ResultObjectBase _resultado = new ResultObjectBase();
            try
            {
                // The form body is sent as application/x-www-form-urlencoded without any escaping.
                // All values here are ints, so they need none.
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                // Construyo los datos de entrada
                _PostData.Append("calendarId=" + calendarId.ToString());
                // A value of 0 for blockingTime, slotOrdinal, startTime or appointmentTypeId is
                // sent literally as "0", not left out.
                _PostData.Append("&blockingTime=" + blockingTime.ToString());
                _PostData.Append("&slotOrdinal=" + slotOrdinal.ToString());
                _PostData.Append("&startTime=" + startTime.ToString());
                _PostData.Append("&appointmentTypeId=" + appointmentTypeId.ToString());
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The endpoint is the same one CalendarCustomLockSlots calls, but the parameter
                // names differ in case (calendarId vs CalendarId) and this method sends no UserId.
                _resultado = JalveTix.Library.Result.ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Calendar/CustomLockSlots", "POST", _PostData.ToString()));
                if (_resultado.ReturnCode != 0)
                {
                    // A rejected lock is reported as an exception, never as a returned result.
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
        /// Anula los bloqueos de slots sobre un calendario determinado
        /// </summary>
        /// <param name="MainURL">Url base del servicio</param>
        /// <param name="CalendarId">Identificador del calendario sobre el que anular el bloqueo</param>
        /// <param name="StartTime">Fecha de inicio a partir de la cada slot sitema un result de anulación</param>
        /// <param name="AppointmentType">Identificador del tipo de cita sobre la que anular el bloqueo</param>
        /// <param name="TypeSerializer">Indica el tipo de salida de los datos: xml, json, protobuf, csv</param>
        /// <returns></returns>
        public static ResultObjectBase CalendarFreeUpSlootsCustom(string MainURL, int CalendarId, int StartTime, int AppointmentType = 0, int UserId = 0, string TypeSerializer = "")
        {
            // The method frees slot locks for a calendar from StartTime on. The route name is kept
            // exactly as the service spells it.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ResultObjectBase _resultado = new ResultObjectBase();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                // Construyo los datos de entrada
                _PostData.Append("CalendarId=" + CalendarId.ToString());
                _PostData.Append("&StartTime=" + StartTime.ToString());
                _PostData.Append("&AppointmentType=" + AppointmentType.ToString());
                _PostData.Append("&UserId=" + UserId.ToString());
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The body is sent via POST, so WRequest does not append the rnd cache-buster.
                _resultado = JalveTix.Library.Result.ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Calendar/CalendarFreeUpSlootsCustom", "POST", _PostData.ToString()));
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
        /// Busca los slots de citas de un calendario aplicando agrupación por fecha
        /// </summary>
        /// <param name="MainURL">Url base del servicio</param>
        /// <param name="CalendarId">Identificador del calendario a consultar</param>
        /// <param name="appointmentsOnly">Filtra por slots donde hayan citas</param>
        /// <param name="UserName">Nombre del usuario que realiza la consulta</param>
        /// <param name="includeVacantTime">Indica si se muestran los huecos vacios</param>
        /// <param name="includeReservedTime">Indica si se muestran los huecos ocupados</param>
        /// <param name="TypeSerializer">Indica el tipo de salida de los datos: xml, json, protobuf, csv</param>
        /// <returns></returns>
        public static ObjectGroupCalendarSlots GetSlotsGrouped(string MainURL, int CalendarId, bool appointmentsOnly = false, string UserName = "", bool includeVacantTime = true, bool includeReservedTime = false, string TypeSerializer = "")
        {
            // This overload is told apart from the next one only by its bool and string
            // parameters. A call with just MainURL and CalendarId is ambiguous and will not
            // compile.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ObjectGroupCalendarSlots _resultado = new ObjectGroupCalendarSlots();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                _PostData.Append(MainURL + "Calendar/GetSlotsGrouped?");
                _PostData.Append("CalendarId=" + CalendarId.ToString());
                // bool.ToString() produces "True" or "False" with a capital first letter. The
                // service has to accept that casing.
                _PostData.Append("&appointmentsOnly=" + appointmentsOnly.ToString());
                // UserName is concatenated without escaping, so spaces, "&" or "=" in it would
                // change the query string. A null UserName throws a NullReferenceException, which
                // the catch rethrows.
                _PostData.Append("&UserName=" + UserName.ToString());
                _PostData.Append("&includeVacantTime=" + includeVacantTime.ToString());
                _PostData.Append("&includeReservedTime=" + includeReservedTime.ToString());
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _resultado = ObjectGroupCalendarSlots.Deserialization(EClassResultBase.WRequest(_PostData.ToString(), "GET", ""));
                if (_resultado.ReturnCode != 0)
                {
                    throw new Exception(_resultado.ReturnException);
                }
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
            return _resultado;
        }


        /// <summary>
        /// Busca los slots de citas de un calendario aplicando agrupación por fecha
        /// </summary>
        /// <param name="MainURL">Url base del servicio</param>
        /// <param name="CalendarId">Identificador del calendario a consultar</param>        
        /// <param name="TypeSerializer">Indica el tipo de salida de los datos: xml, json, protobuf, csv</param>
        /// <returns></returns>
        public static ObjectGroupCalendarSlots GetSlotsGrouped( string MainURL, int CalendarId, int AppointmentTypeId = 0, int UserId = 0,  string TypeSerializer = "")
        {
            // This overload filters by appointment type and user instead of by vacancy flags, and
            // it calls the GetSlotsGrouped2 route.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ObjectGroupCalendarSlots _resultado = new ObjectGroupCalendarSlots();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                // The route is GetSlotsGrouped2 even though the method name matches the overload
                // above.
                _PostData.Append(MainURL + "Calendar/GetSlotsGrouped2?");
                _PostData.Append("CalendarId=" + CalendarId.ToString());
                _PostData.Append("&AppointmentTypeId=" + AppointmentTypeId.ToString());
                _PostData.Append("&UserId=" + UserId.ToString());
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _resultado = ObjectGroupCalendarSlots.Deserialization(EClassResultBase.WRequest(_PostData.ToString(), "GET", ""));
                if (_resultado.ReturnCode != 0)
                {
                    throw new Exception(_resultado.ReturnException);
                }
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
            return _resultado;
        }

         
        /// <summary>
        /// Bloquea una cantidad de slots de un calendario, oculatando el ofrecimiento de un hueco
        /// </summary>
        /// <param name="MainURL">url base del servicio</param>        
        /// <param name="CalendarId">Identificador del calendario sobre el que aplicar el bloqueo</param>
        /// <param name="blockingTime">Cantidad en minutos que durará el bloqueo, de no indicarse se aplica un bloqueo por defecto definido en la configuración del proveedor</param>
        /// <param name="slotOrdinal">Posición dentro del calendario a partir de la cual se aplica el bloqueo al tiempo disponible</param>
        /// <param name="StartTime">Fecha a partir de la cual aplicar el bloqueo al tiempo disponible</param>
        /// <param name="AppointmentType">Identificador del tipo de cita para el que se aplicará el bloqueo</param>
        /// <param name="TypeSerializer">Indica el tipo de salida de los datos: xml, json, protobuf, csv</param>
        /// <returns></returns>
        public static ResultObjectBase CalendarCustomLockSlots(
            string MainURL, 
            int CalendarId,
            int StartTime, 
            int slotOrdinal = 0, 
            int blockingTime = 0, 
            int AppointmentType = 0, 
            int UserId = 0,
            string TypeSerializer = "")
        {
            // Unlike CustomLockSlots, StartTime is required here and UserId is sent. Both methods
            // post to the same Calendar/CustomLockSlots route.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ResultObjectBase _resultado = new ResultObjectBase();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                // Construyo los datos de entrada
                _PostData.Append("CalendarId=" + CalendarId.ToString());
                // Field order in the form body does not matter to the service. The names and their
                // casing do.
                _PostData.Append("&StartTime=" + StartTime.ToString());
                _PostData.Append("&AppointmentType=" + AppointmentType.ToString());
                _PostData.Append("&slotOrdinal=" + slotOrdinal.ToString());                
                _PostData.Append("&blockingTime=" + blockingTime.ToString());
                _PostData.Append("&UserId=" + UserId.ToString());
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The route is the same one CustomLockSlots uses, so any change to that endpoint
                // affects both methods.
                _resultado = JalveTix.Library.Result.ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Calendar/CustomLockSlots", "POST", _PostData.ToString()));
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
        /// Hace un desbloqueo de los slots bloqueados dentro de un calendario
        /// </summary>
        /// <param name="MainURL">url base del servicio</param>        
        /// <param name="CalendarId">Identificador del calendario sobre el que desbloquear</param>
        /// <param name="firstLockedSlots">Número de slots a desbloquear, desde el inicio enpezando por el principio</param>        
        /// <param name="TypeSerializer">Indica el tipo de salida de los datos: xml, json, protobuf, csv</param>
        /// <returns></returns>
        public static ResultObjectBase CalendarUnlockSlots(
           string MainURL,
           int CalendarId,
           int firstLockedSlots,
           int UserId = 0,
           string TypeSerializer = "")
        {
            // The method releases the first firstLockedSlots locked slots of the calendar, counted
            // from the start.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ResultObjectBase _resultado = new ResultObjectBase();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                // Construyo los datos de entrada
                _PostData.Append("CalendarId=" + CalendarId.ToString());
                // firstLockedSlots has no default, so callers must always give a count.
                _PostData.Append("&firstLockedSlots=" + firstLockedSlots.ToString());
                _PostData.Append("&UserId=" + UserId.ToString());
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _resultado = JalveTix.Library.Result.ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Calendar/CalendarUnlockSlots", "POST", _PostData.ToString()));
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
        /// Devuelve los calendarios que cumplen con los filtros de disponibilidad de tiempo indicados.
        /// </summary>        
        /// <param name="serviceId">Identificador del Servicio</param>
        /// <param name="startDate">Fecha de inicio de disponibilidad</param>
        /// <param name="endDate">Fecha de fin de disponibilidad</param>
        /// <param name="unitId">Identificador de la Unidad</param>
        /// <param name="appointmentTypeId">Identificador de tipo de cita</param>
        /// <param name="appointmentTypeName">Nombre de tipo de cita</param>
        /// <param name="bestServiceIdMatch">Identificador del mejor servicio por coincidencia</param>
        /// <param name="bestServiceTypeIdMatch">Identificador del mejor servicio según el tipo</param>
        /// <param name="TypeSerializer"> Formato de respuest: XML, JSON, PROTOBUR</param>
        /// <returns>El objeto</returns>
        public static ObjectCalendar GetCalendarsWithFiltering(
            string MainURL,
            ref int bestServiceIdMatch,
            ref int bestServiceTypeIdMatch,
            DateTime startDate,
            DateTime endDate,
            int serviceId = 0,            
            int unitId = 0,
            int appointmentTypeId = 0,
            string appointmentTypeName = "",            
            string TypeSerializer = "")
        {
            // The two ref parameters are never assigned in this method and reach the caller
            // unchanged.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            ObjectCalendar _resultado = new ObjectCalendar();
            try
            {
                System.Text.StringBuilder _PostData = new System.Text.StringBuilder();
                _PostData.Append(MainURL + "Calendar/GetCalendarsWithFiltering?");
                _PostData.Append("serviceId=" + serviceId.ToString());
                // The dates are converted by Util.DTToDTMiddleware and sent as FromDate/ToDate,
                // not as startDate/endDate.
                _PostData.Append("&FromDate=" + Util.DTToDTMiddleware(startDate));
                _PostData.Append("&ToDate=" + Util.DTToDTMiddleware(endDate));
                _PostData.Append("&unitId=" + unitId.ToString());
                _PostData.Append("&appointmentTypeId=" + appointmentTypeId.ToString());
                _PostData.Append("&appointmentTypeName=" + System.Web.HttpUtility.UrlEncode(appointmentTypeName));
                _PostData.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _resultado = ObjectCalendar.Deserialization(EClassResultBase.WRequest(_PostData.ToString(), "GET", ""));
                if (_resultado.ReturnCode != 0)
                {
                    throw new Exception(_resultado.ReturnException);
                }
            }
            catch (Exception _Error)
            {
                throw _Error;
            }
            return _resultado;
        }
    }
}
