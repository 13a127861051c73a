/*
 * Runs a step-by-step mobile ticket request whose order comes from a configured flow. Index loads
 * the chosen flow, stores its steps and redirects to the action that Flow.GetAction names for
 * CurrentInfo.SelectedStep. Each selection action (unit, service, service type, customer form)
 * records its choice in CurrentInfo, sets SelectedStep to its own step number plus one and
 * redirects back to Index, which moves the user on. The list actions page through results with
 * CurrentInfo.CurrentPage: entry actions reset it to 1, and the Next and Previous variants add or
 * subtract one. Confirmation then creates the ticket for CurrentInfo.ServiceId and
 * CurrentCustomerState.
 */
using MVCEncrypt;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using VALREVEX.ACFClass;
using VALREVEX.Models;
using Util = VALREVEX.ACFClass.Util;

namespace VALREVEX.Controllers
{
    /// <summary>
    /// Mobile main controller
    /// </summary>
    public class MobileETicketController : BaseController
    {
        /// <summary>
        /// Flow
        /// </summary>
        /// <param name="flowId">Identifier of flow</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult Index(int flowId)
        {
            // Every action in this controller starts by restoring the mobile session. When a
            // trusted device restores it, the request starts again at the "SetFlow" action.
            ReviveMobileSession("SetFlow", "MobileETicket");

            // step receives the action name to redirect to, and parameter the route values
            // Flow.GetAction supplies with it. Both are used only when the try block finishes
            // without an exception.
            string step = string.Empty;
            ObjectFlow flow = null;
            object parameter = null;
            try
            {
                // Without a valid licence the flow is not entered at all, and the user is sent to
                // the mobile home page.
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("MobileIndex", "Home");
                }

                // A flow id of 0 sends the request to the Create action of the ETicket controller
                // instead of this mobile flow.
                if (flowId == 0)
                {
                    return RedirectToAction("Create", "ETicket");
                }

                // The id is stored before loading because every later action calls GetNumberStep
                // with CurrentInfo.SelectedFlowId to find its own step number.
                CurrentInfo.SelectedFlowId = flowId;
                flow = EFlow.GetFlow(Util.MainURL(), CurrentInfo.SelectedLanguage, CurrentInfo.SelectedFlowId.ToString(), "");
                // A flow without steps has nowhere to route. It is reported as a FlowEmptySteps
                // error, and the flow-selection view is shown.
                if (flow.Flow.Steps.Count == 0)
                {
                    throw EExceptionManager.EGetException(Util.MainURL(), (int)JalveTix.Library.Enums.ExceptionCode.FlowEmptySteps);
                }
                // Keeps the flow's steps in CurrentInfo for the later actions of this flow.
                CurrentInfo.FormSteps = flow.Flow.Steps;
                // Resolves the action for CurrentInfo.SelectedStep, which the selection actions
                // set to their step number plus one. Example: if the Unit step is number 2 and
                // SelectedUnit has just run, SelectedStep is 3, and the redirect goes to the
                // action that step 3 names.
                step = Flow.GetAction(flow, ref parameter, CurrentInfo.SelectedStep);

            }
            catch (JalveTixException oex)
            {
                // Library exceptions are shown as they are, and the flow-selection view is
                // rendered with the message.
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
                return View("SetFlow");
            }
            catch (Exception ex)
            {
                // Any other exception is first converted by EExceptionManager.EGetException, so
                // the view gets the same kind of message.
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
                return View("SetFlow");
            }
            // Route values from Flow.GetAction travel with the redirect, so a step that needs an
            // argument receives it here.
            return RedirectToAction(step, "MobileETicket", parameter);
        }

        /// <summary>
        /// Set flow action
        /// </summary>
        /// <returns></returns>
        public ActionResult SetFlow()
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            ObjectFlow flows = null;
            try
            {
                // Resets CurrentInfo before a flow is picked. Index then fills SelectedFlowId and
                // FormSteps again for the chosen flow.
                CurrentInfo.ResetCurrentInformationData();
                flows = EFlow.GetFlowAll(Util.MainURL(), CurrentInfo.SelectedLanguage, "0");

                // With exactly one flow there is nothing to choose, so the list is skipped and
                // Index is called with that flow's id. The id is encrypted because Index reads its
                // parameters through MVCDecryptFilter. With zero or several flows, the list view
                // is shown.
                if (flows.FlowList.Count == 1)
                {
                    return RedirectToAction("Index", new { flowId = flows.FlowList[0].Id.Encrypt() });
                }
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // If loading failed, flows is still null, and the view receives a null model along
            // with the error message.
            return View(flows?.FlowList);
        }

        /// <summary>
        /// Unit action
        /// </summary>
        /// <param name="input">Base location</param>
        /// <param name="visibleGoogleMaps">If visible google maps</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult Units(string input = "", bool visibleGoogleMaps = false)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<Unit> unitsCurrentLocation = new List<Unit>();
            int pageCount = 0;
            int count = 0;
            string tags = string.Empty;

            // Entering the unit list starts at page 1. NextUnits and PreviousUnits then move from
            // the value stored here.
            CurrentInfo.CurrentPage = 1;

            try
            {                
                // Sets the current step to the number of the Unit step in the selected flow.
                // RemoveNextStepsSelection runs right after, with this value already in place.
                CurrentInfo.SelectedStep = GetNumberStep("Unit", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                // A property cannot be passed by ref, so CurrentInfo is copied into a local and
                // handed to RemoveNextStepsSelection. The copy is written back only when that call
                // returns true.
                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }

                // Loads one page of units, filtered by the current unit, service name and service
                // type. count and pageCount are filled by reference and feed the paging entries in
                // ViewData below.
                unitsCurrentLocation = Util.LoadUnits(
                    ref count,
                    ref pageCount,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.UnitId,
                    CurrentInfo.ServiceName,
                    CurrentInfo.SelectedLanguage,
                    string.Empty,
                    CurrentInfo.ServiceTypeId,
                    tags,
                    0,
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

                // Sorting happens after paging, so units are ordered by name only within the
                // returned page, not across pages.
                unitsCurrentLocation = unitsCurrentLocation.OrderBy(o => o.OTUnitName).ToList();
                CurrentInfo.IsAppointment = false;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // These lines run after the try/catch, so the map flag and base location are stored
            // even when loading failed.
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;

            return View(unitsCurrentLocation);
        }

        /// <summary>
        /// Next unit action
        /// </summary>
        /// <param name="input">Base location</param>
        /// <param name="visibleGoogleMaps">If visible google maps</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult NextUnits(string input = "", bool visibleGoogleMaps = false)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<Unit> unitsCurrentLocation = new List<Unit>();
            int pageCount = 0;
            int count = 0;
            string tags = string.Empty;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Unit", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }

                // Advances the stored page before loading. Example: after Units sets page 1, two
                // NextUnits calls request page 3.
                CurrentInfo.CurrentPage++;

                unitsCurrentLocation = Util.LoadUnits(
                    ref count,
                    ref pageCount,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.UnitId,
                    CurrentInfo.ServiceName,
                    CurrentInfo.SelectedLanguage,
                    String.Empty,
                    CurrentInfo.ServiceTypeId,
                    tags,
                    0,
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

                unitsCurrentLocation = unitsCurrentLocation.OrderBy(o => o.OTUnitName).ToList();
                CurrentInfo.IsAppointment = false;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;

            // Renders the shared Units view. The paged variants differ from Units only in which
            // page they request.
            return View("Units", unitsCurrentLocation);
        }

        /// <summary>
        /// Previous unit action
        /// </summary>
        /// <param name="input">Base location</param>
        /// <param name="visibleGoogleMaps">If visible google maps</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult PreviousUnits(string input = "", bool visibleGoogleMaps = false)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<Unit> unitsCurrentLocation = new List<Unit>();
            int pageCount = 0;
            int count = 0;
            string tags = string.Empty;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Unit", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }

                // Steps the stored page back by one. From page 3, this requests page 2.
                CurrentInfo.CurrentPage--;

                unitsCurrentLocation = Util.LoadUnits(
                    ref count,
                    ref pageCount,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.UnitId,
                    CurrentInfo.ServiceName,
                    CurrentInfo.SelectedLanguage,
                    string.Empty,
                    CurrentInfo.ServiceTypeId,
                    tags,
                    0,
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

                unitsCurrentLocation = unitsCurrentLocation.OrderBy(o => o.OTUnitName).ToList();
                CurrentInfo.IsAppointment = false;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;

            return View("Units", unitsCurrentLocation);
        }

        /// <summary>
        /// Selected location action
        /// </summary>
        /// <param name="lat">Latitude</param>
        /// <param name="lng">Longitude</param>
        /// <param name="input">Base location</param>
        /// <param name="visibleGoogleMaps">If visible google maps</param>
        /// <returns></returns>
        public ActionResult UseLocation(string lat, string lng, string input, bool visibleGoogleMaps)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<Unit> units = new List<Unit>();
            int pageCount = 0;
            int count = 0;
            string tags = string.Empty;

            // A location search starts a new result set, so the page goes back to 1.
            CurrentInfo.CurrentPage = 1;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Unit", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }

                // Unlike LoadUnits, this call also passes the raw lat and lng strings and the
                // appointment type name and id. The result is not re-sorted, so units keep the
                // order the loader returns.
                units = Util.LoadUnitsByLocation(
                    ref count,
                    ref pageCount,
                    EService.ServiceQueueManagment.VALREVEX,
                    lat,
                    lng,
                    input,
                    CurrentInfo.UnitId,
                    CurrentInfo.ServiceName,
                    CurrentInfo.SelectedLanguage,
                    CurrentInfo.ServiceAppointmentTypeName,
                    CurrentInfo.ServiceTypeId,
                    tags,
                    CurrentInfo.ServiceAppointmentTypeId,
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;
                CurrentInfo.IsAppointment = false;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;

            // Rendered with the Units view, so it supplies the same List<Unit> model as the other
            // unit actions.
            return View("Units", units);
        }

        /// <summary>
        /// Selected location by zip code action
        /// </summary>
        /// <param name="form">Form with zip code selected</param>
        /// <returns></returns>
        [HttpPost]
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult UseZipCode(FormCollection form)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<Unit> units = new List<Unit>();
            string input = string.Empty;
            bool showMaps = false;
            string zipCode = string.Empty;
            int pageCount = 0;
            int count = 0;
            string tags = string.Empty;

            CurrentInfo.CurrentPage = 1;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Unit", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }

                // Each field is read only when its key is present. A missing key leaves an empty
                // string or false instead of raising an error.
                input = form.AllKeys.Contains("input_units") ? form.Get("input_units") : string.Empty;
                // Convert.ToBoolean accepts only "true" or "false" in any case. Any other value
                // throws FormatException, which the generic catch turns into a message. In that
                // case input is already set, while showMaps stays false and zipCode stays empty.
                showMaps = form.AllKeys.Contains("input_viewgooglemap") ? Convert.ToBoolean(form.Get("input_viewgooglemap")) : false;
                zipCode = form.AllKeys.Contains("ZipCode") ? form.Get("ZipCode") : string.Empty;

                // Takes the same filters as the location search, with the zip code in place of
                // coordinates and three further arguments passed as null, null and true.
                units = Util.LoadUnitsByZipCode(
                    ref count,
                    ref pageCount,
                    EService.ServiceQueueManagment.VALREVEX,
                    zipCode,
                    input,
                    CurrentInfo.UnitId,
                    CurrentInfo.ServiceName,
                    CurrentInfo.SelectedLanguage,
                    CurrentInfo.ServiceAppointmentTypeName,
                    CurrentInfo.ServiceTypeId,
                    tags,
                    CurrentInfo.ServiceAppointmentTypeId,
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize,
                    null,
                    null,
                    true
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;
                CurrentInfo.IsAppointment = false;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // Unlike the other unit actions, the map flag and base location come from the posted
            // form rather than from action parameters.
            CurrentInfo.VisibleGoogleMaps = showMaps;
            CurrentInfo.Input = input;
            return View("Units", units);
        }

        /// <summary>
        /// Selected unit action
        /// </summary>
        /// <param name="unitId">Identifier of unit</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult SelectedUnit(int unitId)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            try
            {
                // The chosen unit is stored first, so the copy passed to TryToFindService already
                // holds it.
                CurrentInfo.UnitId = unitId;
                CurrentInfo currentInfo = CurrentInfo;
                // TryToFindService may update the copy. As in the list actions, the copy is
                // written back only when the call returns true.
                if (Util.TryToFindService(ref currentInfo, EService.ServiceQueueManagment.VALREVEX))
                {
                    CurrentInfo = currentInfo;
                }

                // Adding one makes Index route to the step after Unit. An exception before this
                // line leaves SelectedStep at the Unit step, so the redirect leads back to the
                // unit list.
                CurrentInfo.SelectedStep = GetNumberStep("Unit", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;

            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // The redirect runs whether or not an error was caught.
            return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
        }

        /// <summary>
        /// Service action
        /// </summary>
        /// <param name="groupBy">Type of group (group Id or group name)</param>
        /// <returns></returns>
        public ActionResult Services(int groupBy = 0)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            object services = null;
            int count = 0;
            int pageCount = 0;
            // ServiceId is passed to LoadServices below, so clearing it keeps an earlier choice
            // from filtering the list. ServiceName is cleared so that SelectedService can fill
            // whichever of the two groupBy selects.
            CurrentInfo.CurrentPage = 1;
            CurrentInfo.ServiceId = 0;
            CurrentInfo.ServiceName = string.Empty;
            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Service", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }
                // The ref order here is pageCount then count, the reverse of the unit and service
                // type loaders. Swapping them would exchange PageCount and RowCount in ViewData.
                services = Util.LoadServices(
                    ref pageCount,
                    ref count,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.SelectedFlowId,
                    groupBy,
                    CurrentInfo.UnitId,
                    CurrentInfo.ServiceId,
                    string.Empty,
                    CurrentInfo.ServiceTypeId,
                    CurrentInfo.ServiceAppointmentTypeName,
                    CurrentInfo.SelectedLanguage,
                    CurrentInfo.SearchPhrase,
                    CurrentInfo.ServiceAppointmentTypeId,
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // On error, services is still null and the view gets a null model with the message.
            return View(services);
        }

        /// <summary>
        /// Next service action
        /// </summary>
        /// <param name="groupBy">Type of group (group Id or group name)</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult NextServices(int groupBy)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            object services = null;
            int count = 0;
            int pageCount = 0;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Service", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }

                // Moves to the next page of the service list. groupBy is passed again on each page
                // request, so the grouping holds across pages only if the caller repeats it.
                CurrentInfo.CurrentPage++;

                services = Util.LoadServices(
                    ref pageCount,
                    ref count,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.SelectedFlowId,
                    groupBy,
                    CurrentInfo.UnitId,
                    CurrentInfo.ServiceId,
                    String.Empty,
                    CurrentInfo.ServiceTypeId,
                    CurrentInfo.ServiceAppointmentTypeName,
                    CurrentInfo.SelectedLanguage,
                    CurrentInfo.SearchPhrase,
                    CurrentInfo.ServiceAppointmentTypeId,
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View("Services", services);
        }

        /// <summary>
        /// Previous service action
        /// </summary>
        /// <param name="groupBy">Type of group (group Id or group name)</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult PreviousServices(int groupBy)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            object services = null;
            int count = 0;
            int pageCount = 0;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Service", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }
                // Steps the stored page back by one. From page 2, this requests page 1.
                CurrentInfo.CurrentPage--;
                services = Util.LoadServices(
                    ref pageCount,
                    ref count,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.SelectedFlowId,
                    groupBy,
                    CurrentInfo.UnitId,
                    CurrentInfo.ServiceId,
                    String.Empty,
                    CurrentInfo.ServiceTypeId,
                    CurrentInfo.ServiceAppointmentTypeName,
                    CurrentInfo.SelectedLanguage,
                    CurrentInfo.SearchPhrase,
                    CurrentInfo.ServiceAppointmentTypeId,
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View("Services", services);
        }

        /// <summary>
        /// Selected service action
        /// </summary>
        /// <param name="groupBy">Type of group (group Id or group name)</param>
        /// <param name="value">Value of service selected</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult SelectedService(int groupBy, string value)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            try
            {
                // groupBy 0 means value is a service id, parsed with Convert.ToInt32; for example,
                // "12" gives ServiceId 12. A non-numeric value throws FormatException and ends in
                // the generic catch. Any other groupBy stores value as the service name.
                if (groupBy == 0)
                    CurrentInfo.ServiceId = Convert.ToInt32(value);
                else
                    CurrentInfo.ServiceName = value;

                CurrentInfo currentInfo = CurrentInfo;
                if (Util.TryToFindService(ref currentInfo, EService.ServiceQueueManagment.VALREVEX))
                {
                    CurrentInfo = currentInfo;
                }

                // Advances past the Service step, so Index redirects to the action that follows it
                // in the flow.
                CurrentInfo.SelectedStep = GetNumberStep("Service", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
        }

        /// <summary>
        /// Service type action
        /// </summary>
        /// <param name="input">Base location</param>
        /// <returns></returns>
        public ActionResult ServiceTypes(string input = "")
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            // Cleared before loading because the loader receives CurrentInfo.ServiceTypeId as its
            // filter argument. The Next and Previous variants clear it in the same way.
            CurrentInfo.ServiceTypeId = 0;
            List<ServiceType> lstST = new List<ServiceType>();
            int count = 0;
            int pageCount = 0;

            CurrentInfo.CurrentPage = 1;
            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Service Type", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }

                // The two boolean arguments are passed as given. The list is paged with
                // CurrentInfo.CurrentPage and Configurations.MaxPageSize, like the unit and
                // service lists.
                ObjectServiceType serviceTypes = Util.LoadServiceTypetByFilteringWithPaging(
                    ref count,
                    ref pageCount,
                    CurrentInfo.ServiceTypeId,
                    string.Empty,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.SelectedLanguage,
                    true, // IsActive
                    true, // IsDeleted
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;
                // On error, lstST stays the empty list, so the view gets an empty model rather
                // than null.
                lstST = serviceTypes.ListServiceType;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(lstST);
        }

        /// <summary>
        /// Next service types action
        /// </summary>
        /// <param name="input">Base location</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult NextServiceType(string input = "")
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            CurrentInfo.ServiceTypeId = 0;
            List<ServiceType> lstST = new List<ServiceType>();
            int count = 0;
            int pageCount = 0;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Service Type", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }

                // Advances the page after the id is cleared. From page 1, this requests page 2.
                CurrentInfo.CurrentPage++;
                ObjectServiceType serviceTypes = Util.LoadServiceTypetByFilteringWithPaging(
                    ref count,
                    ref pageCount,
                    CurrentInfo.ServiceTypeId,
                    string.Empty,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.SelectedLanguage,
                    true, // IsActive
                    true, // IsDeleted
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;
                lstST = serviceTypes.ListServiceType;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            return View("ServiceTypes", lstST);
        }

        /// <summary>
        /// Previous service types action
        /// </summary>
        /// <param name="input">Base location</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult PreviousServiceType(string input = "")
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            CurrentInfo.ServiceTypeId = 0;
            List<ServiceType> lstST = new List<ServiceType>();
            int count = 0;
            int pageCount = 0;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep("Service Type", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                CurrentInfo currentInfo = CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref currentInfo))
                {
                    CurrentInfo = currentInfo;
                }
                // Steps the page back by one before loading. From page 2, this requests page 1.
                CurrentInfo.CurrentPage--;
                ObjectServiceType serviceTypes = Util.LoadServiceTypetByFilteringWithPaging(
                    ref count,
                    ref pageCount,
                    CurrentInfo.ServiceTypeId,
                    string.Empty,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.SelectedLanguage,
                    true, // IsActive
                    true, // IsDeleted
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;
                lstST = serviceTypes.ListServiceType;
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            return View("ServiceTypes", lstST);
        }

        /// <summary>
        /// Selected service type action
        /// </summary>
        /// <param name="serviceType">Identifier of service type selected</param>
        /// <returns></returns>
        [MVCDecryptFilter(secret = "VALREVEXKey")]
        public ActionResult SelectServiceType(int serviceType)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<ServiceType> lstST = new List<ServiceType>();
            int count = 0;
            int pageCount = 0;
            try
            {
                // Only an exception from the loader call below changes the outcome. It skips the
                // step advance and the redirect, and the ServiceTypes view is rendered with an
                // empty list.
                CurrentInfo.ServiceTypeId = serviceType;
                Util.LoadServiceTypetByFilteringWithPaging(
                    ref count,
                    ref pageCount,
                    CurrentInfo.ServiceTypeId,
                    string.Empty,
                    EService.ServiceQueueManagment.VALREVEX,
                    CurrentInfo.SelectedLanguage,
                    true, // IsActive
                    true, // IsDeleted
                    CurrentInfo.CurrentPage,
                    Configurations.MaxPageSize
                    );

                ViewData["PageCount"] = pageCount;
                ViewData["RowCount"] = count;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

                // Adding one moves past the Service Type step, so Index redirects to the next
                // action in the flow.
                CurrentInfo.SelectedStep = GetNumberStep("Service Type", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;

                return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });

            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            // Reached only after an error was caught. SelectedStep is left where it was.
            return View("ServiceTypes", lstST);
        }

        /// <summary>
        /// Shows the reservation customer form for the current customer id and language. It marks
        /// Customer as the current step without advancing past it.
        /// </summary>
        public ActionResult Customer()
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<CustomerForm> LstFormulario = new List<CustomerForm>();
            try
            {
                LstFormulario = Util.GetCustomerForm(CustomerForm.FormTypeFilter.Reservation, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                CurrentInfo.SelectedStep = GetNumberStep("Customer", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(LstFormulario);
        }

        /// <summary>
        /// Customer action 
        /// </summary>
        /// <param name="collection">Customer info</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Customer(FormCollection collection)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<CustomerForm> LstFormulario = new List<CustomerForm>();
            int customerId = 0;
            try
            {
                // The form definition is loaded first so it can be shown again if saving fails.
                LstFormulario = Util.GetCustomerForm(CustomerForm.FormTypeFilter.Reservation, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                // SaveCustomer returns the id of the saved customer. That id is used to reload
                // CurrentCustomerState, so Confirmation creates the ticket for that record.
                customerId = Util.SaveCustomer(collection, CustomerForm.FormTypeFilter.Reservation, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                CurrentCustomerState = ECustomer.Get(Util.MainURL(), customerId.ToString(), "").Customer;
                // The step advances and the redirect happens only when saving and reloading both
                // succeed. Otherwise the same form is shown again with the message.
                CurrentInfo.SelectedStep = GetNumberStep("Customer", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
                return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            return View(LstFormulario);
        }

        /// <summary>
        /// Confirmation action
        /// </summary>
        /// <returns></returns>
        public ActionResult Confirmation()
        {
            ReviveMobileSession("SetFlow", "MobileETicket");
            // Only marks Confirmation as the current step. This GET action loads no data and has
            // no try/catch.
            CurrentInfo.SelectedStep = GetNumberStep("Confirmation", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
            return View();
        }

        /// <summary>
        /// Confirmation action
        /// </summary>
        /// <param name="form">Form</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Confirmation(FormCollection form)
        {
            ReviveMobileSession("SetFlow", "MobileETicket");

            List<int> lstClass = new List<int>();
            int id = 0;

            try
            {
                // A ticket is created only when the selected service carries the classification
                // set in Configurations.VALREVEXClassificationMark. Otherwise an
                // AppointmentRequired error is raised and shown on this view.
                if (Util.ValidateServiceHasClassification(Configurations.VALREVEXClassificationMark, CurrentInfo.ServiceId))
                {
                    lstClass.Add(Configurations.VALREVEXClassificationMark);

                    // The ticket is created for the current service and customer, with exactly
                    // that one classification in its list.
                    id = Util.CreateNewETicket(CurrentInfo.ServiceId, lstClass, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                    // An id of 0 means no ticket was created. It is reported with error code
                    // 100006.
                    if (id == 0)
                    {
                        throw EExceptionManager.EGetException(Util.MainURL(), 100006);
                    }

                    // The new id is encrypted for the route to the DetailsMobile action of the
                    // ETicket controller.
                    return RedirectToAction("DetailsMobile", "ETicket", new { processId = id.Encrypt() });

                }
                else
                {
                    throw EExceptionManager.EGetException(Util.MainURL(), (int)EExceptionManager.ExceptionCode.AppointmentRequired);
                }

            }
            catch (JalveTixException oex)
            {
                ViewData["MessageView"] = new MessageView(oex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // Reached only after an error was caught. The confirmation view is shown again with
            // the message.
            return View();
        }
    }
}
