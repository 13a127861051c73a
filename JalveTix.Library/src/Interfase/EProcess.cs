/*
 * Wraps the Process endpoints of a remote service as static calls. Each call adds a trailing slash
 * to the base address, builds a form-style key=value body and POSTs it with
 * EClassResultBase.WRequest to MainURL plus the endpoint path. Get instead puts its fields in a
 * GET query string. Replies are deserialized into ResultObjectBase, or ObjectProcess for Get. Only
 * ProcessRecheduleAppointment, CancelCase and ProcessEnqueue throw on a nonzero ReturnCode; the
 * others return the result as received, so their callers must check ReturnCode themselves. The
 * calls share no state.
 */
using JalveTix.Library.Result;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    public class EProcess
    {
        public static ResultObjectBase ProcessCancelAppointment(string MainURL, int ProccessId, int CancelReasonId= 0, int ParentCaseId = 0, int CancelationType = 0, string Comment="", bool RemoveWaitingListRequest = false, int CustomerTreatmentPlan = 0, int UserId = 0, int TreatmentPlantype = 0, string TypeSerializer = "")
        {
            ResultObjectBase _result = new ResultObjectBase();
            // MainURL must not be null, since EndsWith is called on it. The slash lets
            // "Process/..." be appended directly.
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }
            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                // Free-text values such as Comment are URL encoded, so a "&" or "=" in them cannot
                // split the body into extra fields.
                MyBuffer.Append("ProccessId=" + ProccessId);                
                // Integer fields go through ToString and need no encoding. Zero defaults are still
                // sent, so CancelReasonId 0 yields "&CancelReasonId=0".
                MyBuffer.Append("&CancelReasonId=" + CancelReasonId.ToString());
                MyBuffer.Append("&ParentCaseId=" + ParentCaseId.ToString());
                MyBuffer.Append("&CancelationType=" + CancelationType.ToString());
                MyBuffer.Append("&Comment=" + System.Web.HttpUtility.UrlEncode(Comment));
                // bool.ToString yields "True" or "False", so by default the body carries
                // RemoveWaitingListRequest=False.
                MyBuffer.Append("&RemoveWaitingListRequest=" + RemoveWaitingListRequest.ToString());
                // The wire key is spelled CustomerTretmentPlaneId, not after the parameter.
                // ProcessRecheduleAppointment sends the same key, so keep the two in step if it
                // changes.
                MyBuffer.Append("&CustomerTretmentPlaneId=" + CustomerTreatmentPlan.ToString());
                MyBuffer.Append("&UserId=" + UserId.ToString());
                MyBuffer.Append("&TreatmentPlantype=" + TreatmentPlantype.ToString());
                // TypeSerializer is appended unencoded and must not be null, because ToString is
                // called on it. The same holds in every method below.
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // No ReturnCode check follows. A refused cancellation comes back as a result with
                // a nonzero ReturnCode, not as an exception.
                _result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Process/ProcessCancelAppointment", "POST", MyBuffer.ToString()));
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }

        
        public static ResultObjectBase ProcessRecheduleAppointment(string MainURL, int OriginalProcessId, int CancelReasonId, int serviceId, DateTime DateandTime, int AppoimentTypeId = 0, int TreatmentPlantype = 0, string Subject = "", string Notes = "", string ExtRef = "", List<int> ClassificationsIdinJson = null, bool RemoveWaitingListRequest = false,int CustomerTreatmentPlan = 0, int UserId = 0, bool PreventAutoQueue = false, string LanguageCode = "en", bool IsWalkIn = false, bool ForceSimultaneousAppoiment = false, bool ForceWastedDuration = false, bool AutoFreeUp = false, int SlotOrdinalNumber= 0, string Comment = "", string TypeSerializer = "", Dictionary<int, string> proCustomProperties = null)
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }
            ResultObjectBase _result = new ResultObjectBase();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                
                // The key order is not tied to the parameter list. The body starts with
                // OriginalProcessId, and the new slot is described by ServiceId and DateandTime.
                MyBuffer.Append("OriginalProcessId=" + OriginalProcessId.ToString());
                MyBuffer.Append("&CancelReasonId=" + CancelReasonId.ToString());
                MyBuffer.Append("&ServiceId=" +serviceId.ToString());
                // DateandTime is passed through Util.DTToDTMiddleware, and its output is appended
                // without URL encoding.
                MyBuffer.Append("&DateandTime=" + Util.DTToDTMiddleware(DateandTime));
                MyBuffer.Append("&AppoimentTypeId=" + AppoimentTypeId.ToString());
                MyBuffer.Append("&TreatmentPlantype=" + TreatmentPlantype.ToString());
                // Subject, Notes, ExtRef and Comment are URL encoded because they carry free text.
                // Empty defaults encode to empty values.
                MyBuffer.Append("&Subject=" + System.Web.HttpUtility.UrlEncode(Subject));
                MyBuffer.Append("&Notes=" + System.Web.HttpUtility.UrlEncode(Notes));
                MyBuffer.Append("&ExtRef=" + System.Web.HttpUtility.UrlEncode(ExtRef));
                MyBuffer.Append("&PreventAutoQueue=" + PreventAutoQueue.ToString());
                MyBuffer.Append("&RemoveWaitingListRequest=" + RemoveWaitingListRequest.ToString());
                MyBuffer.Append("&CustomerTretmentPlaneId=" + CustomerTreatmentPlan.ToString());
                MyBuffer.Append("&UserId=" + UserId.ToString());
                // LanguageCode is appended as is, unlike in ProcessEnqueue where it is encoded. It
                // must not be null, because ToString is called on it.
                MyBuffer.Append("&LanguageCode=" + LanguageCode.ToString());
                MyBuffer.Append("&PreventAutoQueue=" + PreventAutoQueue.ToString());
                MyBuffer.Append("&IsWalkIn=" + IsWalkIn.ToString());
                MyBuffer.Append("&ForceSimultaneousAppoiment=" + ForceSimultaneousAppoiment.ToString());
                MyBuffer.Append("&ForceWastedDuration=" + ForceWastedDuration.ToString());
                MyBuffer.Append("&AutoFreeUp=" + AutoFreeUp.ToString());
                // The classification list is handed to Util.ListIntToString even when null. Its
                // output goes into the body unencoded.
                MyBuffer.Append("&ClassificationsIdinJson=" + Util.ListIntToString(ClassificationsIdinJson));
                MyBuffer.Append("&SlotOrdinalNumber=" + SlotOrdinalNumber.ToString());
                MyBuffer.Append("&Comment=" + System.Web.HttpUtility.UrlEncode(Comment));
                // ProcessCP is added only when custom properties are given. With null, the key is
                // absent from the body rather than sent empty; when present, the converted
                // dictionary text is URL encoded.
                if (proCustomProperties != null)
                {
                    MyBuffer.Append("&ProcessCP=" + System.Web.HttpUtility.UrlEncode(Util.DiccionaryIntStringToString(proCustomProperties)));
                }
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Process/ProcessRecheduleAppointment", "POST", MyBuffer.ToString()));
                // A nonzero ReturnCode becomes an Exception carrying ReturnException. The catch
                // below passes it on together with request and deserialization failures.
                if (_result.ReturnCode != 0)
                {
                    throw new System.Exception(_result.ReturnException);
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }

        /// <summary>
        /// Throws JalveTixException carrying ReturnCode, so callers can tell failure kinds apart by
        /// code; other methods here throw plain Exception.
        /// </summary>
        public static ResultObjectBase CancelCase(string MainURL, int ProcessId, int UserId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }
            ResultObjectBase _result = new ResultObjectBase();
            try
            {
                StringBuilder MyBuffer = new StringBuilder();

                MyBuffer.Append("ProcessId=" + ProcessId.ToString());
                MyBuffer.Append("&UserId=" + UserId.ToString());
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The body is just ProcessId, UserId and TypeSerializer. UserId 0 is sent when no
                // user is given.
                _result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Process/CancelCase", "POST", MyBuffer.ToString()));
                if (_result.ReturnCode != 0)
                {
                    throw new JalveTixException(_result.ReturnMessage, _result.ReturnCode);
                }
            }
            catch (System.Exception ex)
            {

                // Rethrowing the caught object keeps the JalveTixException raised above, so its
                // type and code still reach the caller.
                throw ex;
            }
            return _result;
        }

        public static ResultObjectBase ProcessEnqueue(string MainURL,  int ServiceId, int UserId = 0, int ReceptionPointId = 0, int CustomerId = 0, string LanguageCode= "", string Subject = "", string Notes= "", string ExtRef = "", List<int> ListIntClassificationId = null, bool PrintTicket = false, int AssingToUserId = 0, int AgentAssignmentType = 0, int ProcedureId = 0, int ActOptionId = 0, string ProcessNeeds = "", int PriorityLevel = 0, int SuspendDuration = 0, int AvatarId = 0, string TypeSerializer = "", Dictionary<int, string> proCustomProperties = null)
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }
            ResultObjectBase _result = new ResultObjectBase();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();

                // The service key is lower-case serviceId, while the other keys are Pascal case.
                // Keep that spelling when adding fields.
                MyBuffer.Append("serviceId=" + ServiceId.ToString());
                MyBuffer.Append("&UserId=" + UserId.ToString());
                MyBuffer.Append("&ReceptionPointId=" + ReceptionPointId.ToString());
                MyBuffer.Append("&CustomerId=" + CustomerId.ToString());
                // LanguageCode is URL encoded here, so its empty default becomes an empty value.
                MyBuffer.Append("&LanguageCode=" + System.Web.HttpUtility.UrlEncode(LanguageCode));
                MyBuffer.Append("&Subject=" + System.Web.HttpUtility.UrlEncode(Subject));
                MyBuffer.Append("&Notes=" + System.Web.HttpUtility.UrlEncode(Notes));
                MyBuffer.Append("&ExtRef=" + System.Web.HttpUtility.UrlEncode(ExtRef));
                // The classification list goes through Util.ListIntToString unencoded, even when
                // it is null.
                MyBuffer.Append("&ListIntClassificationId=" + Util.ListIntToString(ListIntClassificationId));
                MyBuffer.Append("&PrintTicket=" + PrintTicket.ToString());
                MyBuffer.Append("&AssingToUserId=" + AssingToUserId.ToString());
                MyBuffer.Append("&AgentAssignmentType=" + AgentAssignmentType.ToString());
                MyBuffer.Append("&ProcedureId=" + ProcedureId.ToString());
                MyBuffer.Append("&ActOptionId=" + ActOptionId.ToString());
                // ProcessNeeds is appended without encoding and must not be null, because ToString
                // is called on it.
                MyBuffer.Append("&ProcessNeeds=" + ProcessNeeds.ToString());
                MyBuffer.Append("&PriorityLevel=" + PriorityLevel.ToString());
                MyBuffer.Append("&SuspendDuration=" + SuspendDuration.ToString());
                MyBuffer.Append("&AvatarId=" + AvatarId.ToString());
                // As in ProcessRecheduleAppointment, ProcessCP is sent only for a non-null
                // dictionary, and its converted text is URL encoded.
                if (proCustomProperties != null)
                {
                    MyBuffer.Append("&ProcessCP=" + System.Web.HttpUtility.UrlEncode(Util.DiccionaryIntStringToString(proCustomProperties)));
                }
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                _result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Process/ProcessEnqueue", "POST", MyBuffer.ToString()));

                if (_result.ReturnCode != 0)
                {
                    // Unlike the reschedule call, the thrown text here is ReturnMessage.
                    throw new System.Exception(_result.ReturnMessage);
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }
        public static ResultObjectBase UnfrezzeCase(string MainURL, int ProcessId, int UserId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }
            ResultObjectBase _result = new ResultObjectBase();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();

                MyBuffer.Append("ProcessId=" + ProcessId.ToString());
                MyBuffer.Append("&UserId=" + UserId.ToString());
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The result is returned without a ReturnCode check, so the caller decides what a
                // nonzero code means.
                _result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Process/UnfrezzeCase", "POST", MyBuffer.ToString()));
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }
        public static ResultObjectBase RequeueAbsent(string MainURL, int ProcessId, int UserId = 0, int DelegateId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }
            ResultObjectBase _result = new ResultObjectBase();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();

                MyBuffer.Append("ProcessId=" + ProcessId.ToString());
                MyBuffer.Append("&UserId=" + UserId.ToString());
                // DelegateId is always sent, as 0 when not given.
                MyBuffer.Append("&DelegateId=" + DelegateId.ToString());
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // No ReturnCode check follows, so failures reported by the service come back
                // inside the result.
                _result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Process/RequeueAbsent", "POST", MyBuffer.ToString()));
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }

        public static ResultObjectBase Revive(string MainURL, int ProcessId, int UserId = 0, int  DelegateId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }
            ResultObjectBase _result = new ResultObjectBase();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();

                MyBuffer.Append("ProcessId=" + ProcessId.ToString());
                MyBuffer.Append("&UserId=" + UserId.ToString());
                MyBuffer.Append("&DelegateId=" + DelegateId.ToString());
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // Posts the same three fields as RequeueAbsent but to the Revive path. The
                // ReturnCode is again left to the caller.
                _result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Process/Revive", "POST", MyBuffer.ToString()));
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }

        

        public static ResultObjectBase AddTipToProcessCase(string MainURL, int ProcessId, string TipMessage, int TipGroupId = 0, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }
            ResultObjectBase _result = new ResultObjectBase();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();

                MyBuffer.Append("ProcessId=" + ProcessId.ToString());
                // TipMessage is URL encoded but not null-checked; null appends as an empty value.
                MyBuffer.Append("&TipMessage=" + System.Web.HttpUtility.UrlEncode(TipMessage));
                // TipGroupId is sent as 0 when no group is given.
                MyBuffer.Append("&TipGroupId=" + TipGroupId.ToString());
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The result is returned unchecked, so a rejected tip shows only as a nonzero
                // ReturnCode.
                _result = ResultObjectBase.Deserialization(EClassResultBase.WRequest(MainURL + "Process/AddTipToProcessCase", "POST", MyBuffer.ToString()));
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }
        public static ObjectProcess Get(string MainURL, int ProcessId, string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL += "/";
            }

            ObjectProcess _result = new ObjectProcess();

            try
            {
                StringBuilder MyBuffer = new StringBuilder();
                // Get uses GET: the path and the ProcessId query are built into the URL, and the
                // request body is empty.
                MyBuffer.Append(MainURL + "Process/Get?");

                MyBuffer.Append("ProcessId=" + ProcessId.ToString());
                MyBuffer.Append("&TypeSerializer=" + TypeSerializer.ToString());
                // The reply is deserialized into ObjectProcess and returned without a ReturnCode
                // check.
                _result = ObjectProcess.Deserialization(EClassResultBase.WRequest(MyBuffer.ToString(), "GET", ""));
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
            return _result;
        }             
    }
}
