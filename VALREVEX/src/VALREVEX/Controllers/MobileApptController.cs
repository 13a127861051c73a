/*
 * Runs a mobile, step-by-step appointment booking wizard whose step order comes from a configured
 * flow. Every action first calls ReviveMobileSession and then reads and writes CurrentInfo, a
 * session object holding the flow, step number, unit, service, appointment type, calendar, date,
 * time and list page. Most selection actions store the choice, set SelectedStep one past their own
 * step and redirect to Index, which asks Models.Flow.GetAction which action comes next. List
 * actions reset their own choice and call RemoveNextStepsSelection first. The JSON actions feed
 * the date and time pickers, and a slot lock taken when a time is chosen is released when the date
 * step is shown again.
 */
using MVCEncrypt;
using Newtonsoft.Json;
using JalveTix.Library.Class;
using JalveTix.Library.Enums;
using JalveTix.Library.Interfase;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using VALREVEX.ACFClass;
using Resources;
using Util = VALREVEX.ACFClass.Util;
using ServiceQueueManagment = JalveTix.Library.Interfase.EService.ServiceQueueManagment;

namespace VALREVEX.Controllers
{
    /// <summary>
    /// The page-returning actions share one error pattern. A JalveTixException is shown as it is.
    /// Any other exception is first passed through EExceptionManager.EGetException. Either way the
    /// message goes into ViewData under MESSAGE_VIEW and the action falls through to its final
    /// return.
    /// </summary>
    public class MobileApptController : BaseController
    {
        #region Index
        // GET: MobileAppt
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult Index(int flowId)
        {
            // flowId comes in through the decrypt filter attribute, and the redirects in this
            // controller build it with Encrypt(). As in every action here, ReviveMobileSession
            // runs before CurrentInfo is touched.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            // action and route are filled only by GetAction. The final redirect is reached only
            // after that call, because every other path returns earlier.
            string action = string.Empty;
            JalveTix.Library.Result.ObjectFlow OFlow = null;
            object route = null;
            try
            {
                // Without a valid license the wizard is never entered, and the user is sent back
                // to the mobile home page.
                if (!Configurations.VALREVEXLicenseValid)
                    return RedirectToAction(Constants.MOBILE_INDEX, Constants.HOME);

                // A flow id of 0 is never looked up. The user is sent to the Create action of the
                // Appointment controller instead of this wizard.
                if (flowId == 0)
                {
                    return RedirectToAction(Constants.CREATE, Constants.APPOINTMENT);
                }
                else
                {
                    // The flow id is stored before the flow is loaded, so it stays in the session
                    // even if the lookup below throws.
                    CurrentInfo.SelectedFlowId = flowId;

                    // Loads the flow definition, including its Steps list, in the session's
                    // selected language.
                    OFlow = EFlow.GetFlow(Util.MainURL(), CurrentInfo.SelectedLanguage, CurrentInfo.SelectedFlowId.ToString(), string.Empty);

                    // A flow with no steps has nowhere to route. It becomes the library exception
                    // with code FlowEmptySteps, and the first catch shows that on the SetFlow
                    // view.
                    if (OFlow.Flow.Steps.Count == 0)
                        throw EExceptionManager.EGetException(Util.MainURL(), (int)ExceptionCode.FlowEmptySteps);

                    // The steps are cached again on every Index call, so each step change picks up
                    // the current flow definition.
                    CurrentInfo.FormSteps = OFlow.Flow.Steps;


                    // C# cannot pass a property by ref, so the session object goes through a
                    // local. The local is written back to CurrentInfo only when
                    // RemoveNextStepsSelection returns true. The same pattern appears before every
                    // list load below.
                    var currentInfo = new CurrentInfo();
                    currentInfo = CurrentInfo;
                    if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                        CurrentInfo = currentInfo;

                    // GetAction turns SelectedStep into the name of the action to run and may fill
                    // route with route values. Selection actions raise SelectedStep by one before
                    // redirecting here, and that is how the wizard moves forward.
                    action = Models.Flow.GetAction(OFlow, ref route, CurrentInfo.SelectedStep);

                }
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                // Both failure paths render the SetFlow view with an empty flow list instead of
                // redirecting, so the message placed in ViewData can be shown.
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
                return View("SetFlow", new List<JalveTix.Library.Class.JalveTixFlow>());
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
                return View("SetFlow", new List<JalveTix.Library.Class.JalveTixFlow>());
            }
            // Redirects, inside this controller, to the action GetAction chose, with whatever
            // route values it produced.
            return RedirectToAction(action, Constants.MOBILEAPPT, route);
        }
        #endregion

        #region Flow

        /// <summary>
        /// Lists the available flows for the user to choose from, and skips the choice when there
        /// is only one.
        /// </summary>
        public ActionResult SetFlow()
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            JalveTix.Library.Result.ObjectFlow OFlow = null;

            try
            {
                // Loads every flow. If this call throws, OFlow stays null, and the return at the
                // end handles that case.
                OFlow = EFlow.GetFlowAll(Util.MainURL(), CurrentInfo.SelectedLanguage, "1", string.Empty);
                // With exactly one flow there is nothing to choose, so the user goes straight to
                // Index with that flow's id encrypted. Zero flows or several flows fall through to
                // the list view.
                if (OFlow.FlowList.Count == 1)
                {
                    return RedirectToAction(Constants.INDEX, new { flowId = OFlow.FlowList[0].Id.Encrypt() });
                }
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // If loading failed before OFlow was set, the view still gets an empty, non-null list.
            return View(OFlow != null ? OFlow.FlowList : new List<JalveTix.Library.Class.JalveTixFlow>());
        }

        #endregion

        #region Unit

        // GET: Unit
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult Units(string input = "", bool visibleGoogleMaps = false)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            var viewModel = new List<Unit>();

            int pageCount = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            // Opening the unit list always starts on page 1 and clears any earlier unit choice.
            // Coming back to this step from a later one therefore forgets the chosen unit.
            CurrentInfo.CurrentPage = 1;
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.UnitId = 0;
            CurrentInfo.UnitName = string.Empty;
            var currentInfo = new CurrentInfo();

            try
            {
                // SelectedStep is set to the unit step's own number, not that number plus one.
                // This marks the unit step as current before later selections are trimmed.
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // LoadUnits fills rowCount and then pageCount by ref; LoadServices takes them in
                // the opposite order. The UnitId cleared above is passed in, along with the
                // service, appointment type and service type already held in the session.
                viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                   CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                   CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                    markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                // These three ViewData entries carry the paging state to the view. Every paged
                // action in this controller uses the same keys.
                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                // The sort runs after paging, so it orders only the units of the current page, not
                // the whole result.
                viewModel = viewModel.OrderBy(o => o.OTUnitName).ToList();

                // IsAppointment is set only on success; an exception leaves its earlier value in
                // place.
                CurrentInfo.IsAppointment = true;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            // These two values are written after the try block, so they reflect this request even
            // when loading failed. The second write of VisibleGoogleMaps keeps it in place after
            // RemoveNextStepsSelection may have replaced CurrentInfo.
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            return View(viewModel);
        }


        // GET: NextUnits
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult NextUnits(string input = "", bool visibleGoogleMaps = false)
        {
            // Shows the next page of units with the same filters as Units, but without resetting
            // the page or the unit choice first.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            var viewModel = new List<Unit>();
            int pageCount = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // Moves forward one page from the page held in the session; for example, page 2
                // becomes page 3. Unlike in Units, UnitId is not cleared here and is passed to
                // LoadUnits as the session holds it.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage + 1;
                viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                       CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                       CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                        markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                viewModel = viewModel.OrderBy(o => o.OTUnitName).ToList();

                CurrentInfo.IsAppointment = true;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            // Renders the shared UNITS view instead of a view named after this action.
            return View(Constants.UNITS, viewModel);
        }

        // GET: PreviousUnits
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult PreviousUnits(string input = "", bool visibleGoogleMaps = false)
        {
            // Shows the previous page of units, mirroring NextUnits.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            var viewModel = new List<Unit>();
            int pageCount = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // Moves back one page; for example, page 3 becomes page 2. The page is then loaded
                // and sorted exactly as in NextUnits.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage - 1;
                viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                       CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                       CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                        markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                viewModel = viewModel.OrderBy(o => o.OTUnitName).ToList();

                CurrentInfo.IsAppointment = true;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            return View(Constants.UNITS, viewModel);
        }


        // GET: UseLocation
        public ActionResult UseLocation(string lat, string lng, string input,bool visibleGoogleMaps)
        {
            // Lists units by the coordinates sent in lat and lng. Unlike Units, NextUnits and
            // PreviousUnits, this action has no decrypt filter attribute.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            var viewModel = new List<Unit>();
            int pageCount = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            // A location search restarts paging at page 1 but, unlike Units, keeps the current
            // UnitId and UnitName.
            CurrentInfo.CurrentPage = 1;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // The coordinates are passed on as the raw strings received. No sort is applied
                // afterwards, so the units keep the order LoadUnitsByLocation returns.
                viewModel = Util.LoadUnitsByLocation(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                        lat, lng, string.Empty, CurrentInfo.UnitId, CurrentInfo.ServiceName,
                                                        CurrentInfo.SelectedLanguage, CurrentInfo.ServiceAppointmentTypeName,
                                                        CurrentInfo.ServiceTypeId, markerIconUrl, CurrentInfo.ServiceAppointmentTypeId,
                                                        CurrentInfo.CurrentPage, Configurations.MaxPageSize);
                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                CurrentInfo.IsAppointment = true;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            return View(Constants.UNITS, viewModel);
        }

        // GET: UseZipCode
        [HttpPost]
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult UseZipCode(FormCollection form)
        {
            // Handles the posted zip-code search. Its values come from the form collection rather
            // than from action parameters.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            var viewModel = new List<Unit>();
            string input = string.Empty;
            bool visibleGoogleMaps = false;
            string zipCode = string.Empty;
            int numberOfPages = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            CurrentInfo.CurrentPage = 1;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // Each form field is read only when its key is present; otherwise it defaults to
                // empty text or false. These reads come after GetNumberStep, so if that call
                // throws, input and visibleGoogleMaps keep their defaults and are written to the
                // session that way after the catch.
                input = form.AllKeys.Contains(Constants.INPUT_UNITS) ? form.Get(Constants.INPUT_UNITS) : string.Empty;
                // Convert.ToBoolean accepts only true or false text, in any letter case and with
                // surrounding spaces. Any other text throws FormatException, which the generic
                // catch reports.
                visibleGoogleMaps = form.AllKeys.Contains(Constants.INPUT_VIEW_GOOGLE_MAP) ? Convert.ToBoolean(form.Get(Constants.INPUT_VIEW_GOOGLE_MAP)) : false;
                zipCode = form.AllKeys.Contains(Constants.ZIP_CODE) ? form.Get(Constants.ZIP_CODE) : string.Empty;
                // Both the zip code and the typed search input go to the loader. The page count
                // comes back in numberOfPages and is published under the same PAGE_COUNT key as
                // the other lists.
                viewModel = Util.LoadUnitsByZipCode(ref rowCount, ref numberOfPages, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                zipCode, input, CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId, markerIconUrl,
                                                                CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize, null, null, true);

                ViewData[Constants.PAGE_COUNT] = numberOfPages;
                ViewData[Constants.ROW_COUNT] = rowCount; ;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                CurrentInfo.IsAppointment = true;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            return View(Constants.UNITS, viewModel);
        }

        // GET: SelectedUnit
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult SelectedUnit(int unitId)
        {
            // Stores the chosen unit, lets TryToFindService fill in what it can from it, and then
            // advances past the unit step.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            var currentInfo = new CurrentInfo();
            try
            {
                CurrentInfo.UnitId = unitId;
                //Asign Service
                currentInfo = CurrentInfo;
                // TryToFindService receives the session object by ref through the local. Its
                // result is written back only when it returns true.
                if (Util.TryToFindService(ref currentInfo, ServiceQueueManagment.GetInformationOfTheUnit))
                    CurrentInfo = currentInfo;
                // The unit step's number plus one makes Index route to the following step. For
                // example, if the unit step is 2, SelectedStep becomes 3.
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            // The redirect happens after success and after failure alike, carrying the encrypted
            // flow id that Index's decrypt filter expects.
            return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
        }
        #endregion

        #region Services
        // GET: Services
        public ActionResult Services(string input = "", int groupBy = 0)
        {
            // Unlike NextServices and PreviousServices, this action has no decrypt filter
            // attribute. groupBy is passed to LoadServices, and SelectedService treats its own
            // groupBy of 0 as meaning the value is a service id.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            // Typed as object: whatever LoadServices returns goes to the view unchanged. If
            // loading throws, the view gets null.
            object viewModel = null;
            int pageCount = 0;
            int rowCount = 0;
            // Entering the service step starts on page 1 and forgets any earlier service choice,
            // so the ServiceId and ServiceName passed below start out cleared.
            CurrentInfo.CurrentPage = 1;
            CurrentInfo.ServiceId = 0;
            CurrentInfo.ServiceName = string.Empty;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.SERVICE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // LoadServices takes pageCount before rowCount, the reverse of the unit loaders.
                // Swapping them would swap the two values in the paging ViewData. An empty string
                // and the session's SearchPhrase are passed along with the unit and type choices.
                viewModel = Util.LoadServices(ref pageCount, ref rowCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                            CurrentInfo.SelectedFlowId, groupBy, CurrentInfo.UnitId, CurrentInfo.ServiceId,
                                                            string.Empty, CurrentInfo.ServiceTypeId, CurrentInfo.ServiceAppointmentTypeName,
                                                            CurrentInfo.SelectedLanguage, CurrentInfo.SearchPhrase, CurrentInfo.ServiceAppointmentTypeId,
                                                            CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(viewModel);
        }

        // GET: NextServices
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult NextServices(int groupBy)
        {
            // Shows the next page of services with the grouping given in groupBy.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            object viewModel = null;
            int pageCount = 0;
            int rowCount = 0;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.SERVICE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // Moves forward one page; for example, page 1 becomes page 2. Unlike in Services,
                // ServiceId and ServiceName are not cleared here.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage + 1;
                viewModel = Util.LoadServices(ref pageCount, ref rowCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                            CurrentInfo.SelectedFlowId, groupBy, CurrentInfo.UnitId, CurrentInfo.ServiceId,
                                                            string.Empty, CurrentInfo.ServiceTypeId, CurrentInfo.ServiceAppointmentTypeName,
                                                            CurrentInfo.SelectedLanguage, CurrentInfo.SearchPhrase, CurrentInfo.ServiceAppointmentTypeId,
                                                            CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // Renders the shared SERVICES view.
            return View(Constants.SERVICES, viewModel);
        }


        // GET: PreviousServices
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult PreviousServices(int groupBy)
        {
            // Shows the previous page of services, mirroring NextServices.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            object viewModel = null;
            int pageCount = 0;
            int rowCount = 0;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.SERVICE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // Moves back one page; for example, page 2 becomes page 1. Loading then proceeds
                // exactly as in NextServices.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage - 1;
                viewModel = Util.LoadServices(ref pageCount, ref rowCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                  CurrentInfo.SelectedFlowId, groupBy, CurrentInfo.UnitId, CurrentInfo.ServiceId,
                                                                  string.Empty, CurrentInfo.ServiceTypeId, CurrentInfo.ServiceAppointmentTypeName,
                                                                  CurrentInfo.SelectedLanguage, CurrentInfo.SearchPhrase, CurrentInfo.ServiceAppointmentTypeId,
                                                                  CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(Constants.SERVICES, viewModel);
        }

        // GET: SelectedService
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult SelectedService(int groupBy, string value)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            var currentInfo = new CurrentInfo();
            // Reset before the lookup, so a required flag left over from an earlier service does
            // not carry over unless something below sets it again.
            CurrentInfo.AppointmentTypeIsRequired = false;

            try
            {
                // With groupBy 0 the value is a numeric service id: Convert.ToInt32 returns 0 for
                // null and throws FormatException, reported by the generic catch, for non-numeric
                // text. Any other groupBy treats the value as a service name and leaves ServiceId
                // unchanged.
                if (groupBy == 0)
                {
                    CurrentInfo.ServiceId = Convert.ToInt32(value);
                }
                else
                {
                    CurrentInfo.ServiceName = value;
                }

                currentInfo = CurrentInfo;
                if (Util.TryToFindService(ref currentInfo, ServiceQueueManagment.GetInformationOfTheUnit))
                    CurrentInfo = currentInfo;
                // Advances past the service step, so Index routes to the step that follows it.
                CurrentInfo.SelectedStep = GetNumberStep(Constants.SERVICE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
        }

        #endregion

        #region AppointmentType
        // GET: AppointmentTypes
        public ActionResult AppointmentTypes(string input = "", int groupBy = 0)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            var viewModel = new List<JalveTix.Library.Class.AppointmentTypeGroup>();


            //Import to recover the next steps if the user back to this step
            CurrentInfo.ServiceAppointmentTypeId = 0;
            // The type id and name are cleared before the list loads, so returning to this step
            // always starts with no appointment type chosen.
            CurrentInfo.ServiceAppointmentTypeName = "";
            int pageCount = 0;
            int rowCount = 0;
            string fixedNameSearch = string.Empty;
            string groupName = string.Empty;
            // Starts on page 1. The type id passed to the loader below is the 0 just assigned,
            // unless RemoveNextStepsSelection changes it.
            CurrentInfo.CurrentPage = 1;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.APPOINTMENT_TYPE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;
                JalveTix.Library.Result.ObjectAppoimentsTypes data;
                // Returns a whole result object rather than a list; rowCount and pageCount come
                // back by ref, in that order. fixedNameSearch and groupName are sent empty, and
                // groupBy is sent as received.
                data = Util.LoadAppointmentsTypesByPaging(ref rowCount, ref pageCount,
                                                                     CurrentInfo.UnitId, CurrentInfo.ServiceId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                     CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                     fixedNameSearch, groupName, groupBy, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                viewModel = data.AppointmentsTypesGroup;
                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                // groupBy reaches the view through GROUP_BY, alongside the paging values.
                ViewData[Constants.GROUP_BY] = groupBy;

                // True only when at least one type group came back and no service id is chosen.
                // For example, 3 groups with ServiceId 0 gives true, 3 groups with ServiceId 7
                // gives false, and 0 groups always gives false.
                if (data.AppointmentsTypesGroup.Count > 0 && CurrentInfo.ServiceId == 0)
                {
                    ViewData[Constants.AppointmentIsRequired] = true;
                }
                else
                {
                    ViewData[Constants.AppointmentIsRequired] = false;
                }
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            return View(viewModel);
        }

        // GET: NextAppointmentTypes
        public ActionResult NextAppointmentTypes(string input = "", int groupBy = 0)
        {
            // Shows the next page of appointment types, clearing the type choice just as
            // AppointmentTypes does.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            var viewModel = new List<JalveTix.Library.Class.AppointmentTypeGroup>();
            //Import to recover the next steps if the user back to this step
            CurrentInfo.ServiceAppointmentTypeId = 0;
            CurrentInfo.ServiceAppointmentTypeName = "";
            int pageCount = 0;
            int rowCount = 0;
            string fixedNameSearch = string.Empty;
            string groupName = string.Empty;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.APPOINTMENT_TYPE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;
                // The page moves forward after the trim; for example, page 1 becomes page 2.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage + 1;
                JalveTix.Library.Result.ObjectAppoimentsTypes data;
                data = Util.LoadAppointmentsTypesByPaging(ref rowCount, ref pageCount,
                                                                  CurrentInfo.UnitId, CurrentInfo.ServiceId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                  CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                 fixedNameSearch, groupName, groupBy, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);
                viewModel = data.AppointmentsTypesGroup;
                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                ViewData[Constants.GROUP_BY] = groupBy;
                if (data.AppointmentsTypesGroup.Count > 0 && CurrentInfo.ServiceId == 0)
                {
                    ViewData[Constants.AppointmentIsRequired] = true;
                }
                else
                {
                    ViewData[Constants.AppointmentIsRequired] = false;
                }

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // Renders the shared APPOINTMENT_TYPES view.
            return View(Constants.APPOINTMENT_TYPES, viewModel);
        }

        // GET: PreviousAppointmentTypes
        public ActionResult PreviousAppointmentTypes(string input = "", int groupBy = 0)
        {
            // Shows the previous page of appointment types, mirroring NextAppointmentTypes.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            var viewModel = new List<JalveTix.Library.Class.AppointmentTypeGroup>();
            //Import to recover the next steps if the user back to this step
            CurrentInfo.ServiceAppointmentTypeId = 0;
            CurrentInfo.ServiceAppointmentTypeName = "";
            int pageCount = 0;
            int rowCount = 0;
            string fixedNameSearch = string.Empty;
            string groupName = string.Empty;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.APPOINTMENT_TYPE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;
                // The page moves back after the trim; for example, page 2 becomes page 1.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage - 1;
                JalveTix.Library.Result.ObjectAppoimentsTypes data;
                data = Util.LoadAppointmentsTypesByPaging(ref rowCount, ref pageCount,
                                                                   CurrentInfo.UnitId, CurrentInfo.ServiceId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                   CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                   fixedNameSearch, groupName, groupBy, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);
                viewModel = data.AppointmentsTypesGroup;
                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                ViewData[Constants.GROUP_BY] = groupBy;

                if (data.AppointmentsTypesGroup.Count > 0 && CurrentInfo.ServiceId == 0)
                {
                    ViewData[Constants.AppointmentIsRequired] = true;
                }
                else
                {
                    ViewData[Constants.AppointmentIsRequired] = false;
                }
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(Constants.APPOINTMENT_TYPES, viewModel);
        }

        // GET: SelectAppointmentType
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult SelectAppointmentType(string apptType)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            JalveTix.Library.Result.ObjectAppoimentsTypes data;
            List<JalveTix.Library.Class.AppointmentTypeGroup> viewModel = new List<JalveTix.Library.Class.AppointmentTypeGroup>();
            //Import to recover the next steps if the user back to this step
            CurrentInfo.ServiceAppointmentTypeId = 0;
            CurrentInfo.ServiceAppointmentTypeName = "";
            // These locals receive the out values of the two helper calls below. They start at
            // false, 0 or empty so that unused paths keep neutral values.
            bool AppointmentTypeIsRequired = false;
            int ServiceId = 0;
            int ServiceTypeId = 0;
            int serviceAppointmentTypeId = 0;
            string serviceAppointmentTypeName = string.Empty;
            string dynamicFormId = string.Empty;
            bool appointmentTypeRequirePayment = false;
            double appointmentTypePaymentCost = 0;
            try
            {
                // With a known service id, the types come from that service. The helper also
                // reports whether a type is required and returns resolved service and service type
                // ids, which replace the session values.
                if (CurrentInfo.ServiceId > 0)
                {
                    Util.LoadAppointmentTypesByServiceId(out data, out AppointmentTypeIsRequired, out ServiceId, out ServiceTypeId, CurrentInfo.UnitId,
                                                            CurrentInfo.ServiceId, CurrentInfo.ServiceTypeId, CurrentInfo.ServiceName, CurrentInfo.ServiceAppointmentTypeName,
                                                            ServiceQueueManagment.GetInformationOfTheUnit, CurrentInfo.SelectedLanguage);

                    CurrentInfo.ServiceId = ServiceId;
                    CurrentInfo.ServiceTypeId = ServiceTypeId;
                }
                else
                {

                    // Without a service id, the groups are looked up by name, using the type name
                    // just cleared to empty, the service type, the language and the service name.
                    data = new JalveTix.Library.Result.ObjectAppoimentsTypes();
                    data = EAppointmentType.GetGroupByName(Util.MainURL(), CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                           true, true, CurrentInfo.SelectedLanguage, string.Empty, CurrentInfo.ServiceName, 2);
                    // A non-zero ReturnCode is turned into an exception carrying the library's
                    // message, which the generic catch reports.
                    if (data.ReturnCode != 0)
                        throw new Exception(data.ReturnMessage);

                }

                // A null or empty group list leaves viewModel empty and sets no
                // AppointmentIsRequired entry.
                if (data.AppointmentsTypesGroup != null)
                {
                    if (data.AppointmentsTypesGroup.Count > 0)
                    {
                        viewModel = data.AppointmentsTypesGroup;
                        // Without a service id a type is always marked required. With one, the
                        // flag returned by LoadAppointmentTypesByServiceId is used.
                        if (CurrentInfo.ServiceId == 0)
                        {
                            ViewData[Constants.AppointmentIsRequired] = true;
                        }
                        else
                        {
                            ViewData[Constants.AppointmentIsRequired] = AppointmentTypeIsRequired;
                        }
                    }
                }

                // IsNullOrWhiteSpace alone already covers null and empty text. A blank or
                // space-only apptType therefore chooses no type, and the session keeps the cleared
                // id 0 and empty name.
                if (!string.IsNullOrEmpty(apptType) && !string.IsNullOrWhiteSpace(apptType))
                {
                    // Resolves the posted apptType into the type id, name, payment requirement and
                    // payment cost, all kept in the session below.
                    Util.GetAppointmentTypeInfo(apptType, out serviceAppointmentTypeId, out serviceAppointmentTypeName,
                                                    out dynamicFormId, out appointmentTypeRequirePayment, out appointmentTypePaymentCost,
                                                    CurrentInfo.ServiceName, CurrentInfo.ServiceTypeId, CurrentInfo.SelectedLanguage);

                    CurrentInfo.ServiceAppointmentTypeId = serviceAppointmentTypeId;
                    CurrentInfo.ServiceAppointmentTypeName = serviceAppointmentTypeName;
                    CurrentInfo.AppointmentTypeRequirePayment = appointmentTypeRequirePayment;
                    CurrentInfo.AppointmentTypePaymentCost = appointmentTypePaymentCost;
                }

                // The step advances and Index is reached whether or not a type was chosen. Only an
                // exception keeps the user on this page.
                CurrentInfo.SelectedStep = GetNumberStep(Constants.APPOINTMENT_TYPE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
                return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            // Reached only after an exception. Renders the view named after this action with
            // whatever groups had been loaded.
            return View(viewModel);
        }

        #endregion
        #region ServiceType
        // GET: ServiceTypes
        public ActionResult ServiceTypes(string input = "")
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            // Clearing ServiceTypeId first drops any earlier service type choice when this step is
            // shown again, and the loader below receives that cleared value.
            CurrentInfo.ServiceTypeId = 0;
            List<ServiceType> lstServiceType = new List<ServiceType>();
            JalveTix.Library.Result.ObjectServiceType objectSType = new JalveTix.Library.Result.ObjectServiceType();
            int pageCount = 0;
            int rowCount = 0;
            CurrentInfo.CurrentPage = 1;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.SERVICE_TYPE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // The two true flags are passed as given. The counts come back by ref as rowCount
                // and then pageCount, and only ListServiceType from the result reaches the view.
                objectSType = Util.LoadServiceTypetByFilteringWithPaging(ref rowCount, ref pageCount, CurrentInfo.ServiceTypeId, CurrentInfo.ServiceAppointmentTypeName,
                                                                            ServiceQueueManagment.GetInformationOfTheUnit, CurrentInfo.SelectedLanguage,
                                                                            true, true, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                lstServiceType = objectSType.ListServiceType;

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            return View(lstServiceType);
        }
        // GET: NextServiceType
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult NextServiceType(string input = "")
        {
            // Shows the next page of service types. ServiceTypeId is cleared here too, so paging
            // also drops a chosen service type.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            CurrentInfo.ServiceTypeId = 0;
            List<ServiceType> lstServiceType = new List<ServiceType>();
            int pageCount = 0;
            int rowCount = 0;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.SERVICE_TYPE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // Moves forward one page from the session value; for example, page 1 becomes page
                // 2.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage + 1;
                JalveTix.Library.Result.ObjectServiceType objectSType = Util.LoadServiceTypetByFilteringWithPaging(ref rowCount, ref pageCount, CurrentInfo.ServiceTypeId, CurrentInfo.ServiceAppointmentTypeName,
                                                                                                                                    ServiceQueueManagment.GetInformationOfTheUnit,
                                                                                                                                    CurrentInfo.SelectedLanguage, true, true,
                                                                                                                                    CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                lstServiceType = objectSType.ListServiceType;

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(Constants.SERVICE_TYPES, lstServiceType);
        }
        // GET: PreviousServiceType
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult PreviousServiceType(string input = "")
        {
            // Shows the previous page of service types, mirroring NextServiceType.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            CurrentInfo.ServiceTypeId = 0;
            List<ServiceType> lstServiceType = new List<ServiceType>();
            int pageCount = 0;
            int rowCount = 0;
            var currentInfo = new CurrentInfo();

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.SERVICE_TYPE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // Moves back one page from the session value; for example, page 2 becomes page 1.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage - 1;
                JalveTix.Library.Result.ObjectServiceType objectSType = Util.LoadServiceTypetByFilteringWithPaging(ref rowCount, ref pageCount, CurrentInfo.ServiceTypeId,
                                                                                                                        CurrentInfo.ServiceAppointmentTypeName, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                                                                        CurrentInfo.SelectedLanguage, true, true, CurrentInfo.CurrentPage,
                                                                                                                        Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                lstServiceType = objectSType.ListServiceType;

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(Constants.SERVICE_TYPES, lstServiceType);
        }
        // GET: SelectServiceType
        [MVCDecryptFilter(secret = "<ENCRYPTION_SECRET>")]
        public ActionResult SelectServiceType(string serviceType)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            List<ServiceType> lstServiceType = new List<ServiceType>();
            int pageCount = 0;
            int rowCount = 0;

            try
            {
                // The loader's return value is not kept; this call only refreshes the paging
                // counts published below. When no service type is posted, the SERVICE_TYPES view
                // is shown with the empty list.
                Util.LoadServiceTypetByFilteringWithPaging(ref rowCount, ref pageCount, CurrentInfo.ServiceTypeId, CurrentInfo.ServiceAppointmentTypeName,
                                                                ServiceQueueManagment.GetInformationOfTheUnit, CurrentInfo.SelectedLanguage, true,
                                                                true, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;

                if (!string.IsNullOrEmpty(serviceType) && !string.IsNullOrWhiteSpace(serviceType))
                {
                    // Non-numeric text throws FormatException, which the generic catch reports. A
                    // numeric value is stored, the step advances, and Index routes onward.
                    CurrentInfo.ServiceTypeId = Convert.ToInt32(serviceType);
                    CurrentInfo.SelectedStep = GetNumberStep(Constants.SERVICE_TYPE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
                    return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
                }

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(Constants.SERVICE_TYPES, lstServiceType);
        }

        #endregion
        #region DateTime
        /// <summary>
        /// Prepares the date step. It clears earlier date and time choices, releases a slot lock
        /// held from an earlier visit, and loads the calendars for the chosen service, unit and
        /// type.
        /// </summary>
        public ActionResult DateAndTime()
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            string viewModel = string.Empty;
            int ServiceId = 0;
            int ServiceTypeId = 0;
            CurrentInfo.AppointmentTypeIsRequired = false; // just for refresh
            var currentInfo = new CurrentInfo();
            int calendarId = 0;
            DateTime date = DateTime.Today;

            try
            {
                CurrentInfo.SelectedStep = GetNumberStep(Constants.DATE_AND_TIME, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
                currentInfo = CurrentInfo;
                if (Models.Flow.RemoveNextStepsSelection(ref currentInfo))
                    CurrentInfo = currentInfo;

                // Cleared after the trim, so they stay cleared even if RemoveNextStepsSelection
                // replaced CurrentInfo.
                CurrentInfo.SelectedTime = 0; //just for refresh
                CurrentInfo.SelectedDate = System.DateTime.MinValue; //just for refresh


                // The POST action below sets FirstLockSlot when it locks a slot, and coming back
                // to this step releases that lock on CalendarId. Both values must be positive, so
                // a session that never locked anything skips the call.
                if (CurrentInfo.FirstLockSlot > 0 && CurrentInfo.CalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), CurrentInfo.CalendarId, CurrentInfo.FirstLockSlot, 0, "");
                }

                currentInfo = CurrentInfo;
                // When TryToFindService returns false, nothing is loaded. viewModel stays empty
                // and the NoCalendar error below is shown.
                if (Util.TryToFindService(ref currentInfo, ServiceQueueManagment.GetInformationOfTheUnit))
                {
                    CurrentInfo = currentInfo;
                    // If the service needs an appointment type and none is chosen, an info message
                    // is shown and the method returns early with an empty model. That skips the
                    // NoCalendar check.
                    if (CurrentInfo.AppointmentTypeIsRequired && CurrentInfo.ServiceAppointmentTypeId == 0)
                    {
                        ViewData[Constants.MESSAGE_VIEW] = (new MessageView(MessageView.Types.Info, HttpContext.GetGlobalResourceObject(Constants.APPOINTMENT, Constants.APPOINTMENT_TYPE_REQUIRED).ToString()));
                        return View((object)viewModel);
                    }
                    else
                    {
                        // Returns the calendar data as a string for the view and reports a service
                        // id, service type id, calendar id and date by ref. Only the two ids are
                        // used, and only to fill session values that are still 0.
                        viewModel = Util.LoadCalendarsWithFiltering(ref ServiceId, ref ServiceTypeId, ref calendarId, ref date, CurrentInfo.ServiceId,
                                                                    CurrentInfo.UnitId, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.ServiceAppointmentTypeName);
                        if (CurrentInfo.ServiceId == 0 && ServiceId > 0)
                            CurrentInfo.ServiceId = ServiceId;

                        if (CurrentInfo.ServiceTypeId == 0 && ServiceTypeId > 0)
                            CurrentInfo.ServiceTypeId = ServiceTypeId;
                    }

                }

                // An empty or whitespace-only string counts as no calendar found. The view is
                // still returned with that empty model.
                if (string.IsNullOrEmpty(viewModel) || string.IsNullOrWhiteSpace(viewModel))
                {
                    ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(MessageView.Types.Error, Resources.MobileAppt.NoCalendar);
                }
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View((object)viewModel);
        }

        /// <summary>
        /// Takes the posted date and time, checks that the time is still offered, locks the slot
        /// and advances the wizard.
        /// </summary>
        [HttpPost]
        public ActionResult DateAndTime(FormCollection form)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            string viewModel = String.Empty;
            DateTime date = DateTime.MinValue;
            try
            {
                // Same guard as the GET action. It is raised as a library exception, so its
                // message is shown unchanged.
                if (CurrentInfo.AppointmentTypeIsRequired && CurrentInfo.ServiceAppointmentTypeId == 0)
                {
                    throw new JalveTixException(HttpContext.GetGlobalResourceObject(Constants.APPOINTMENT, Constants.APPOINTMENT_TYPE_REQUIRED).ToString());
                }
                else
                {
                    // Loaded before anything else can fail, so the view re-rendered after an error
                    // still has the calendar data.
                    viewModel = Util.LoadCalendars(CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.ServiceId);

                    string urLmain = Util.MainURL();

                    // The date is parsed with en-US rules. On failure TryParse leaves date as
                    // DateTime.MinValue, and no error is raised here.
                    DateTime.TryParse(form.Get(Constants.DATE), new CultureInfo("en-US"), DateTimeStyles.None, out date);

                    // A missing TIME key gives 0. Present but non-numeric text throws
                    // FormatException.
                    CurrentInfo.SelectedTime = form.AllKeys.Contains(Constants.TIME) ? Convert.ToInt32(form.Get(Constants.TIME)) : 0;
                    CurrentInfo.SelectedDate = date;

                    // The time must still appear as a GroupStartTime among the grouped slots of
                    // the session's CalendarId, which SlotsTime set when the date was picked.
                    // Otherwise TimeNotLongerAvailable is raised. The posted date plays no part in
                    // this check.
                    if (!ECalendar.GetSlotsGrouped(urLmain, CurrentInfo.CalendarId, CurrentInfo.ServiceAppointmentTypeId, 0, string.Empty).GroupCalendarSlots.Exists(x => x.GroupStartTime == CurrentInfo.SelectedTime))
                    {
                        throw new Exception(Resources.MobileAppt.TimeNotLongerAvailable.ToString());
                    }

                    // Locks slots from the selected time on that calendar, with 20 and 0 passed as
                    // given. The first locked slot is kept in FirstLockSlot so that the GET action
                    // and GetUnitDatesNextAvailableCalendars can release it later.
                    JalveTix.Library.Result.ResultObjectBase objectResult = ECalendar.CustomLockSlots(urLmain, CurrentInfo.CalendarId, 20, 0, CurrentInfo.SelectedTime, CurrentInfo.ServiceAppointmentTypeId, string.Empty);
                    CurrentInfo.FirstLockSlot = objectResult.fistLockedSlot;
                    // Advances past the date step only after the lock call has returned.
                    CurrentInfo.SelectedStep = GetNumberStep(Constants.DATE_AND_TIME, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
                    return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
                }
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View((object)viewModel);
        }

        /// <summary>
        /// Returns, as JSON, the grouped time slots of the first non-full calendar whose date
        /// equals the requested date, and records that calendar as the session's CalendarId.
        /// </summary>
        public JsonResult SlotsTime(string date)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            JsonResponse response = new JsonResponse();
            DateTime selectedDate = new DateTime();
            try
            {
                // Parsed with en-US rules. An unparsable date becomes DateTime.MinValue, matches
                // no calendar, and leaves selectedCalendar at 0.
                DateTime.TryParse(date, new CultureInfo("en-US"), DateTimeStyles.None, out selectedDate);
                JalveTix.Library.Result.ObjectGroupCalendarSlots result = new JalveTix.Library.Result.ObjectGroupCalendarSlots();
                int selectedCalendar = 0;
                // Same appointment-type guard as DateAndTime. Here it ends up as a JSON error
                // reply.
                if (CurrentInfo.AppointmentTypeIsRequired && CurrentInfo.ServiceAppointmentTypeId == 0)
                {
                    throw new JalveTixException(HttpContext.GetGlobalResourceObject(Constants.APPOINTMENT, Constants.APPOINTMENT_TYPE_REQUIRED).ToString());

                }
                else
                {
                    JalveTix.Library.Result.ObjectService objectServices = Util.GetCalendars(CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.ServiceId);
                    if (objectServices.ReturnCode != 0)
                        throw new Exception(objectServices.ReturnMessage);

                    // Full calendars are removed before matching, so a date whose only calendar is
                    // full yields calendar 0.
                    objectServices.Calendars.RemoveAll(x => x.IsFull);
                    foreach (var calendar in objectServices.Calendars)
                    {
                        // DateTime equality compares the full value, including the time of day.
                        // The first calendar that matches wins.
                        if (calendar.CalendarDate == selectedDate)
                        {
                            selectedCalendar = calendar.Id;
                            break;
                        }
                    }

                    // Stored even when it is 0. The DateAndTime POST then uses it for its slot
                    // check and its lock.
                    CurrentInfo.CalendarId = selectedCalendar;
                    result = Util.GetFilterSlots(selectedDate, selectedCalendar, CurrentInfo.ServiceAppointmentTypeId);
                    response.Result = result.GroupCalendarSlots;
                }
            }
            catch (Exception ex)
            {
                // Every exception, whether a library exception or not, becomes an error message
                // with Code -1 in the JSON body. Code is not set on success here.
                response.Message = new MessageView(MessageView.Types.Error, ex.Message);
                response.Code = -1;
            }
            // AllowGet is required because MVC refuses to return JSON to GET requests by default.
            return Json(response, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Customer
        /// <summary>
        /// Shows the customer form definition for the current customer in the selected language.
        /// </summary>
        public ActionResult Customer()
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            List<JalveTix.Library.Class.CustomerForm> viewModel = new List<JalveTix.Library.Class.CustomerForm>();
            try
            {
                viewModel = Util.GetCustomerForm(CustomerForm.FormTypeFilter.Make, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                // The step is set after the form loads, so a load failure leaves SelectedStep
                // unchanged.
                CurrentInfo.SelectedStep = GetNumberStep(Constants.CUSTOMER, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(viewModel);
        }
        /// <summary>
        /// Saves the posted customer data, reloads the saved customer into the session and
        /// advances.
        /// </summary>
        [HttpPost]
        public ActionResult Customer(FormCollection form)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            List<JalveTix.Library.Class.CustomerForm> viewModel = new List<JalveTix.Library.Class.CustomerForm>();
            int customerId = 0;
            string urlMain = "";
            try
            {
                // Loaded before saving so the form can be shown again, with the error, if saving
                // throws.
                viewModel = Util.GetCustomerForm(CustomerForm.FormTypeFilter.Make, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                // SaveCustomer returns the saved customer's id, which is used to read that
                // customer back below.
                customerId = Util.SaveCustomer(form, CustomerForm.FormTypeFilter.Make, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                urlMain = Util.MainURL();
                // The customer read back replaces CurrentCustomerState. The Confirmation POST
                // later books the appointment under that customer's Id.
                CurrentCustomerState = ECustomer.Get(urlMain, customerId.ToString(), string.Empty).Customer;
                CurrentInfo.SelectedStep = GetNumberStep(Constants.CUSTOMER, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
                return RedirectToAction(Constants.INDEX, new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View(viewModel);
        }
        #endregion

        #region Confirmation
        /// <summary>
        /// Only marks the confirmation step as current; the view gets no model.
        /// </summary>
        public ActionResult Confirmation()
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            CurrentInfo.SelectedStep = GetNumberStep(Constants.CONFIRMATION, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);
            return View();
        }
        /// <summary>
        /// Books or reschedules the appointment, then shows its detail page.
        /// </summary>
        [HttpPost]
        public ActionResult Confirmation(FormCollection form)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            int confirmation = 0;
            List<int> lstClassificationsMark = new List<int>();
            string urlMain = "";
            try
            {
                urlMain = Util.MainURL();
                // The chosen service must carry the classification mark configured as
                // VALREVEXClassificationMark. Otherwise the AppointmentRequired library exception
                // is raised and shown.
                if (!Util.ValidateServiceHasClassification(Configurations.VALREVEXClassificationMark, CurrentInfo.ServiceId))
                    throw EExceptionManager.EGetException(urlMain, (int)EExceptionManager.ExceptionCode.AppointmentRequired);

                // That same mark is the only entry in the list passed to the save call or the
                // reschedule call.
                lstClassificationsMark.Add(Configurations.VALREVEXClassificationMark);
                // ProcessId 0 books a new appointment for the current customer. Any other value
                // reschedules that process, and no customer id is passed.
                if (CurrentInfo.ProcessId == 0)
                    confirmation = Util.SaveAppoitnment(Configurations, CurrentInfo, lstClassificationsMark, CurrentCustomerState.Id);
                else
                    confirmation = Util.RescheduleProcess(Configurations, CurrentInfo, lstClassificationsMark);

                // The returned number is encrypted and passed to Appointment/DetailMobile as
                // appointmentId.
                return RedirectToAction("DetailMobile", "Appointment", new { appointmentId = confirmation.Encrypt() });
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return View();
        }

        #endregion

        #region Unit Dates Next Available
        // GET: Unit
        public ActionResult UnitDatesNextAvailable(string input = "", bool visibleGoogleMaps = false)
        {
            // Lists units, each paired with its nearest next-available slot, for a step that
            // chooses unit, date and time together.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            VALREVEX.Models.ModelUnitsNextAvailable UnitModelList = new Models.ModelUnitsNextAvailable();
            List<Unit> viewModel = new List<Unit>();
            visibleGoogleMaps = false; //except visibleGoogleMaps on UnitDatesNextAvailable
            int pageCount = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            // Starts on page 1 with no unit chosen. Unlike Units, this action makes no
            // RemoveNextStepsSelection call and does not sort the units.
            CurrentInfo.CurrentPage = 1;
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.UnitId = 0;
            CurrentInfo.UnitName = string.Empty;

            try
            {
                viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                   CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                   CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                    markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                // SelectedStep is set only after the load, so a load failure leaves it unchanged.
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT_DATES_NEXT_AVAILABLE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                // Each unit is wrapped with its next-available calendar, start time, service id
                // and calendar info, copied from the unit's CloseNextAvailable fields. The wrapped
                // items go into UnlitNAIList, which is the model the view receives.
                foreach (var item in viewModel)
                {
                    VALREVEX.Models.ModelUnitNextAvailableItem UnitModel = new VALREVEX.Models.ModelUnitNextAvailableItem();
                    UnitModel.UnitInformation = item;
                    UnitModel.NextAvailableCalendar = item.CloseNextAvailableCalendarId;
                    UnitModel.NextAvailableTime = item.CloseNextAvailableStartTime;
                    UnitModel.NextAvailableServiceId = item.CloseNextAvailableServiceId;
                    UnitModel.NextAvailableCalendarInfo = item.CloseNextAvailableCalendarInfo;
                    UnitModelList.UnlitNAIList.Add(UnitModel);
                }

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            return View(UnitModelList);
        }

        // GET: NextUnits
        public ActionResult UnitDatesNextAvailableNextUnits(string input = "", bool visibleGoogleMaps = false)
        {
            // Shows the next page of the next-available unit list.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            VALREVEX.Models.ModelUnitsNextAvailable UnitModelList = new Models.ModelUnitsNextAvailable();
            List<Unit> viewModel = new List<Unit>();
            visibleGoogleMaps = false; //except visibleGoogleMaps on UnitDatesNextAvailable
            int pageCount = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.UnitId = 0;
            CurrentInfo.UnitName = string.Empty;
            try
            {
                // Moves forward one page; for example, page 1 becomes page 2. The unit choice is
                // cleared before loading, as on the first page.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage + 1;
                viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                       CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                       CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                        markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT_DATES_NEXT_AVAILABLE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                foreach (var item in viewModel)
                {
                    VALREVEX.Models.ModelUnitNextAvailableItem UnitModel = new VALREVEX.Models.ModelUnitNextAvailableItem();
                    UnitModel.UnitInformation = item;
                    UnitModel.NextAvailableCalendar = item.CloseNextAvailableCalendarId;
                    UnitModel.NextAvailableTime = item.CloseNextAvailableStartTime;
                    UnitModel.NextAvailableServiceId = item.CloseNextAvailableServiceId;
                    UnitModel.NextAvailableCalendarInfo = item.CloseNextAvailableCalendarInfo;
                    UnitModelList.UnlitNAIList.Add(UnitModel);
                }

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            // Renders the shared UNIT_DATES_NEXT_AVAILABLE view.
            return View(Constants.UNIT_DATES_NEXT_AVAILABLE, UnitModelList);
        }

        // GET: PreviousUnits
        public ActionResult UnitDatesNextAvailablePreviousUnits(string input = "", bool visibleGoogleMaps = false)
        {
            // Shows the previous page of the next-available unit list.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            VALREVEX.Models.ModelUnitsNextAvailable UnitModelList = new Models.ModelUnitsNextAvailable();
            List<Unit> viewModel = new List<Unit>();
            visibleGoogleMaps = false; //except visibleGoogleMaps on UnitDatesNextAvailable
            int pageCount = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.UnitId = 0;
            CurrentInfo.UnitName = string.Empty;

            try
            {
                // Moves back one page; for example, page 2 becomes page 1.
                CurrentInfo.CurrentPage = CurrentInfo.CurrentPage - 1;
                viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                       CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                       CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                        markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;
                CurrentInfo.SelectedStep = GetNumberStep(Constants.UNIT_DATES_NEXT_AVAILABLE, CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage);

                foreach (var item in viewModel)
                {
                    VALREVEX.Models.ModelUnitNextAvailableItem UnitModel = new VALREVEX.Models.ModelUnitNextAvailableItem();
                    UnitModel.UnitInformation = item;
                    UnitModel.NextAvailableCalendar = item.CloseNextAvailableCalendarId;
                    UnitModel.NextAvailableTime = item.CloseNextAvailableStartTime;
                    UnitModel.NextAvailableServiceId = item.CloseNextAvailableServiceId;
                    UnitModel.NextAvailableCalendarInfo = item.CloseNextAvailableCalendarInfo;
                    UnitModelList.UnlitNAIList.Add(UnitModel);
                }
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            return View(Constants.UNIT_DATES_NEXT_AVAILABLE, UnitModelList);
        }

        // GET: BookNow
        public ActionResult UnitDatesNextAvailableBookNow(int serviceId, int unitId, int calendarId, int startime, DateTime dateselected, string serviceName = "", string unitName = "", string input = "", bool visibleGoogleMaps = false)
        {
            // Books straight from a next-available entry. Every choice comes from the request
            // values and is stored as received, and then the wizard advances.
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            try
            {
                CurrentInfo.CalendarId = calendarId;
                CurrentInfo.SelectedTime = startime;
                CurrentInfo.ServiceId = serviceId;
                CurrentInfo.SelectedDate = dateselected;
                CurrentInfo.ServiceName = serviceName;
                CurrentInfo.UnitId = unitId;
                CurrentInfo.UnitName = unitName;

                // Uses a literal step name where the GET actions pass
                // Constants.UNIT_DATES_NEXT_AVAILABLE. If the two texts differ, the plus one here
                // is counted from a different step.
                CurrentInfo.SelectedStep = GetNumberStep("Unit Dates Next Available", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }
            return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
        }

        /// <summary>
        /// Returns, as JSON, the calendar data for a service and unit given as text ids. It first
        /// performs the same reset, unlock and lookup that DateAndTime does.
        /// </summary>
        public JsonResult GetUnitDatesNextAvailableCalendars(string sId, string uId)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            JsonResponse response = new JsonResponse();
            string viewModel = string.Empty;
            int ServiceId = 0;
            int ServiceTypeId = 0;
            CurrentInfo.AppointmentTypeIsRequired = false;  // just for refresh
            CurrentInfo.SelectedTime = 0;    //just for refresh
            CurrentInfo.SelectedDate = DateTime.MinValue; //just for refresh
            var currentInfo = new CurrentInfo();
            int calendarId = 0;
            DateTime date = DateTime.Today;


            try
            {
                // Convert.ToInt32 gives 0 for null and throws FormatException for non-numeric
                // text, which becomes a Code -1 reply.
                CurrentInfo.ServiceId = Convert.ToInt32(sId);
                CurrentInfo.UnitId = Convert.ToInt32(uId);
                // Releases a slot lock left by an earlier time selection before new calendars are
                // loaded.
                if (CurrentInfo.FirstLockSlot > 0 && CurrentInfo.CalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), CurrentInfo.CalendarId, CurrentInfo.FirstLockSlot, 0, "");
                }

                currentInfo = CurrentInfo;
                if (Util.TryToFindService(ref currentInfo, ServiceQueueManagment.GetInformationOfTheUnit))
                {
                    CurrentInfo = currentInfo;
                    if (CurrentInfo.AppointmentTypeIsRequired && CurrentInfo.ServiceAppointmentTypeId == 0)
                    {
                        // Here a missing required type becomes an error reply using the
                        // Appointment resource text. DateAndTime shows the same case as an info
                        // message instead.
                        throw new Exception(Resources.Appointment.AppointmentTypeRequired);
                    }
                    else
                    {
                        viewModel = Util.LoadCalendarsWithFiltering(ref ServiceId, ref ServiceTypeId, ref calendarId, ref date, CurrentInfo.ServiceId,
                                                                        CurrentInfo.UnitId, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.ServiceAppointmentTypeName);
                        if (CurrentInfo.ServiceId == 0 && ServiceId > 0)
                            CurrentInfo.ServiceId = ServiceId;

                        if (CurrentInfo.ServiceTypeId == 0 && ServiceTypeId > 0)
                            CurrentInfo.ServiceTypeId = ServiceTypeId;
                    }
                }

                // Empty calendar data is reported as an error using the WidgetAppt resource text.
                if (string.IsNullOrEmpty(viewModel) || string.IsNullOrWhiteSpace(viewModel))
                {
                    throw new Exception(Resources.WidgetAppt.NoCalendar);
                }

                // Code 0 is set explicitly on success here, unlike in SlotsTime.
                response.Result = viewModel;
                response.Code = 0;
            }
            catch (Exception ex)
            {
                response.Message = new MessageView(MessageView.Types.Error, ex.Message);
                response.Code = -1;
            }
            return Json(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Works like SlotsTime, but for a service and unit given as text ids. It parses the date
        /// more leniently, has no appointment-type guard, and also stores the parsed date.
        /// </summary>
        public JsonResult GetUnitDatesNextAvailableSlotsTime(string sId, string uId, string date)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            JsonResponse response = new JsonResponse();
            DateTime selectedDate = new DateTime();
            try
            {
                CurrentInfo.ServiceId = Convert.ToInt32(sId);
                CurrentInfo.UnitId = Convert.ToInt32(uId);

                // The date is tried with en-US rules, then es-MX. If both fail, ParseExact tries
                // CLIENT_DATE_FORMAT and then CLIENT_DATE_FORMAT_2 with the invariant culture. If
                // the last one also fails, its FormatException reaches the outer catch and becomes
                // a Code -1 reply.
                if (DateTime.TryParse(date, new CultureInfo("en-US"), DateTimeStyles.None, out selectedDate) == false && DateTime.TryParse(date, new CultureInfo("es-MX"), DateTimeStyles.None, out selectedDate) == false)
                {
                    try
                    {
                        selectedDate = DateTime.ParseExact(date, Constants.CLIENT_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {

                        selectedDate = DateTime.ParseExact(date, Constants.CLIENT_DATE_FORMAT_2, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                JalveTix.Library.Result.ObjectGroupCalendarSlots result = new JalveTix.Library.Result.ObjectGroupCalendarSlots();
                int selectedCalendar = 0;
                JalveTix.Library.Result.ObjectService objectServices = Util.GetCalendars(CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.ServiceId);
                if (objectServices.ReturnCode != 0)
                    throw new Exception(objectServices.ReturnMessage);

                // Full calendars are dropped before the first exact date match is taken, as in
                // SlotsTime.
                objectServices.Calendars.RemoveAll(x => x.IsFull);
                foreach (var calendar in objectServices.Calendars)
                {
                    if (calendar.CalendarDate == selectedDate)
                    {
                        selectedCalendar = calendar.Id;
                        break;
                    }
                }

                // Both the calendar id and the date go into the session, even when no calendar
                // matched and the id is 0.
                CurrentInfo.CalendarId = selectedCalendar;
                CurrentInfo.SelectedDate = selectedDate;
                result = Util.GetFilterSlots(selectedDate, selectedCalendar, CurrentInfo.ServiceAppointmentTypeId);
                response.Result = result.GroupCalendarSlots;

            }
            catch (Exception ex)
            {
                response.Message = new MessageView(MessageView.Types.Error, ex.Message);
                response.Code = -1;
            }
            return Json(response, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #region DateAndTimeNext Available
        /// <summary>
        /// ValidateInput(false) turns off ASP.NET request validation for this action, so posted
        /// values containing markup are not rejected before the action runs.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult UnitDatesNextAvailable(FormCollection form, string input = "", bool visibleGoogleMaps = false)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            VALREVEX.Models.ModelUnitsNextAvailable UnitModelList = new Models.ModelUnitsNextAvailable();
            List<Unit> viewModel = new List<Unit>();
            JalveTix.Library.Result.ObjectService objectService = new JalveTix.Library.Result.ObjectService();
            visibleGoogleMaps = false; //except visibleGoogleMaps on UnitDatesNextAvailable
            int pageCount = 0;
            int rowCount = 0;
            string markerIconUrl = string.Empty;
            CurrentInfo.CurrentPage = 1;
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            // Defaults for fields missing from the form: 0 for the ids and time, and DateTime's
            // default value for the date.
            int selectedserviceId = 0;
            DateTime dateselected = new DateTime();
            int startime = 0;
            int selectedUnitId = 0;
            string getUrlStart_Unit = string.Empty;
            try
            {
                // A present but empty or non-numeric value throws FormatException, which the
                // generic catch reports.
                if (form["PickedserviceId"] != null )
                {
                    selectedserviceId = Convert.ToInt32(form["PickedserviceId"]);
                }
                if (form["Pickeddateselected"] != null)
                {
                    // A posted but blank date clears the service, unit and date choice. It then
                    // reloads page 1 of units, since CurrentPage was just reset, and returns the
                    // list with the MustSelectDate error.
                    if (string.IsNullOrEmpty(form["Pickeddateselected"]) || string.IsNullOrWhiteSpace(form["Pickeddateselected"]))
                    {
                        ViewData[Constants.MESSAGE_VIEW] = new MessageView(MessageView.Types.Error, MobileAppt.MustSelectDate);
                        CurrentInfo.ServiceId = 0;
                        CurrentInfo.SelectedDate = DateTime.Today;
                        CurrentInfo.UnitId = 0;
                        CurrentInfo.ServiceName = string.Empty;
                        CurrentInfo.UnitName = string.Empty;
                        viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                           CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                           CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                            markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                        ViewData[Constants.PAGE_COUNT] = pageCount;
                        ViewData[Constants.ROW_COUNT] = rowCount;
                        ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;

                        foreach (var item in viewModel)
                        {
                            VALREVEX.Models.ModelUnitNextAvailableItem UnitModel = new VALREVEX.Models.ModelUnitNextAvailableItem();
                            UnitModel.UnitInformation = item;
                            UnitModel.NextAvailableCalendar = item.CloseNextAvailableCalendarId;
                            UnitModel.NextAvailableTime = item.CloseNextAvailableStartTime;
                            UnitModel.NextAvailableServiceId = item.CloseNextAvailableServiceId;
                            UnitModel.NextAvailableCalendarInfo = item.CloseNextAvailableCalendarInfo;
                            UnitModelList.UnlitNAIList.Add(UnitModel);
                        }
                        CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
                        CurrentInfo.Input = input;
                        return View(UnitModelList);
                    }
                    else
                    {
                        // Convert.ToDateTime parses with the current thread culture, unlike the
                        // fixed en-US parsing in SlotsTime.
                        dateselected = Convert.ToDateTime(form["Pickeddateselected"]);
                    }
                }

                if (form["Pickedstartime"] != null)
                {
                    startime = Convert.ToInt32(form["Pickedstartime"]);
                    // A start time of -1 is handled like a blank date: the choice is cleared and
                    // the list is shown again, this time with MustSelectTime.
                    if (startime == -1)
                    {
                        ViewData[Constants.MESSAGE_VIEW] = new MessageView(MessageView.Types.Error, MobileAppt.MustSelectTime);
                        CurrentInfo.ServiceId = 0;
                        CurrentInfo.SelectedDate = DateTime.Today;
                        CurrentInfo.UnitId = 0;
                        CurrentInfo.ServiceName = string.Empty;
                        CurrentInfo.UnitName = string.Empty;
                        viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                           CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                           CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                            markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                        ViewData[Constants.PAGE_COUNT] = pageCount;
                        ViewData[Constants.ROW_COUNT] = rowCount;
                        ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;

                        foreach (var item in viewModel)
                        {
                            VALREVEX.Models.ModelUnitNextAvailableItem UnitModel = new VALREVEX.Models.ModelUnitNextAvailableItem();
                            UnitModel.UnitInformation = item;
                            UnitModel.NextAvailableCalendar = item.CloseNextAvailableCalendarId;
                            UnitModel.NextAvailableTime = item.CloseNextAvailableStartTime;
                            UnitModel.NextAvailableServiceId = item.CloseNextAvailableServiceId;
                            UnitModel.NextAvailableCalendarInfo = item.CloseNextAvailableCalendarInfo;
                            UnitModelList.UnlitNAIList.Add(UnitModel);
                        }
                        CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
                        CurrentInfo.Input = input;
                        return View(UnitModelList);
                    }
                }
                if (form["PickedunitId"] != null)
                {
                    selectedUnitId = Convert.ToInt32(form["PickedunitId"]);
                }

                // The chosen service is loaded, and ReturnCode 0 is taken as success.
                getUrlStart_Unit = Util.MainURL();
                objectService = EService.GetExtended(getUrlStart_Unit, selectedserviceId, CurrentInfo.SelectedLanguage, true, true, string.Empty);
                if (objectService.ReturnCode == 0)
                {
                    // Only here is the picked choice committed to the session. The service and
                    // unit names come from the loaded service, not from the form.
                    CurrentInfo.SelectedTime = startime;
                    CurrentInfo.ServiceId = selectedserviceId;
                    CurrentInfo.SelectedDate = dateselected;
                    CurrentInfo.UnitId = selectedUnitId;
                    CurrentInfo.ServiceName = objectService.ServiceInfoExtended.ServiceInformation.Name;
                    CurrentInfo.UnitName = objectService.ServiceInfoExtended.UnitInformation.Name;
                    CurrentInfo.SelectedStep = GetNumberStep("Unit Dates Next Available", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
                    return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });

                }

                // A non-zero ReturnCode clears the choice and shows page 1 of units again, with no
                // message.
                CurrentInfo.ServiceId = 0;
                CurrentInfo.SelectedDate = DateTime.Today;
                CurrentInfo.UnitId = 0;
                CurrentInfo.ServiceName = string.Empty;
                CurrentInfo.UnitName = string.Empty;
                viewModel = Util.LoadUnits(ref rowCount, ref pageCount, ServiceQueueManagment.GetInformationOfTheUnit,
                                                                   CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                                                                   CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId,
                                                                    markerIconUrl, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                ViewData[Constants.PAGE_COUNT] = pageCount;
                ViewData[Constants.ROW_COUNT] = rowCount;
                ViewData[Constants.CURRENT_PAGE] = CurrentInfo.CurrentPage;

                foreach (var item in viewModel)
                {
                    VALREVEX.Models.ModelUnitNextAvailableItem UnitModel = new VALREVEX.Models.ModelUnitNextAvailableItem();
                    UnitModel.UnitInformation = item;
                    UnitModel.NextAvailableCalendar = item.CloseNextAvailableCalendarId;
                    UnitModel.NextAvailableTime = item.CloseNextAvailableStartTime;
                    UnitModel.NextAvailableServiceId = item.CloseNextAvailableServiceId;
                    UnitModel.NextAvailableCalendarInfo = item.CloseNextAvailableCalendarInfo;
                    UnitModelList.UnlitNAIList.Add(UnitModel);
                }
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
                // Even after an exception, the step is set one past this step while the same view
                // is shown again.
                CurrentInfo.SelectedStep = GetNumberStep("Unit Dates Next Available", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
                CurrentInfo.SelectedStep = GetNumberStep("Unit Dates Next Available", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
            }
            CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            CurrentInfo.Input = input;
            return View(UnitModelList);
        }

        #endregion


        #region UnitDateNextAvailableTypeDateDropDown

        /// <summary>
        /// Shows the chosen service's unit details and whether an appointment type can or must be
        /// picked. The Cascading_ JSON actions below supply types, dates and times from the same
        /// session values.
        /// </summary>
        public ActionResult UnitAppTypeDate()
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            VALREVEX.Models.UnitAppTypeDate UnitAppTypeDateModel = new VALREVEX.Models.UnitAppTypeDate();
            JalveTix.Library.Result.ObjectService objectService = new JalveTix.Library.Result.ObjectService();
            string urlMain = string.Empty;
            try
            {
                /*get WOrking Hrs , Contact Info , App Type and enable Appointment type dropdown*/
                objectService = EService.GetExtended(Util.MainURL(), CurrentInfo.ServiceId, CurrentInfo.SelectedLanguage, true, true, string.Empty);
                // Only a loaded service with a positive id fills the model. Otherwise the view
                // gets an empty model and no flags.
                if (objectService.ServiceInfoExtended.ServiceInformation.Id > 0)
                {
                    CurrentInfo.UnitId = objectService.ServiceInfoExtended.UnitInformation.Id;

                    // OTDescription is split on the pipe character, and the parts are used only
                    // when there are exactly two. The first part is split on underscores into
                    // working-hour lines and the second into contact lines; for example, A_B|C
                    // gives hours A and B and contact C. Text with no pipe, or with two pipes,
                    // fills neither list.
                    string[] splUltext = objectService.ServiceInfoExtended.UnitInformation.OTDescription.Split('|');
                    if (splUltext.Length == 2)
                    {
                        string[] splWorkingHrs = splUltext[0].Split('_');
                        for (int i = 0; i < splWorkingHrs.Length; i++)
                        {
                            UnitAppTypeDateModel.WorkingHrsOperation.Add(splWorkingHrs[i]);
                        }

                        string[] splContactInformation = splUltext[1].Split('_');
                        for (int i = 0; i < splContactInformation.Length; i++)
                        {
                            UnitAppTypeDateModel.ContactInformation.Add(splContactInformation[i]);

                        }
                    }
                    // HAS_APPOINTMENT_TYPES is true when the service allows at least one
                    // appointment type.
                    if (objectService.ServiceInfoExtended.AllowedAppointmentsTypes.Count > 0)
                    {
                        ViewData[Constants.HAS_APPOINTMENT_TYPES] = true;
                    }
                    else {

                        ViewData[Constants.HAS_APPOINTMENT_TYPES] = false;
                    }
                    // This flag uses a literal ViewData key where the other flag uses a constant,
                    // so the view reads it by this exact text.
                    ViewData["RequiredAppointmentType"] = objectService.ServiceInfoExtended.ServiceInformation.IsAppointmentTypeRequired;
                }

            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            return View(UnitAppTypeDateModel);
        }

        /// <summary>
        /// Returns an empty model only: no service lookup, no flags and no step change.
        /// </summary>
        public ActionResult UnitAppTypeDateTrainig() {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            VALREVEX.Models.UnitAppTypeDate UnitAppTypeDateModel = new VALREVEX.Models.UnitAppTypeDate();
            
            return View(UnitAppTypeDateModel);
        }


        /// <summary>
        /// Lists the service's allowed appointment types as pairs of Id and OTName. The catch
        /// rethrows, so a failed lookup ends as an error response rather than JSON.
        /// </summary>
        public JsonResult Cascading_Get_UnitAppTypes()
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            string urlMain = string.Empty;
            JalveTix.Library.Result.ObjectService objectService = new JalveTix.Library.Result.ObjectService();
            try
            {
                objectService = EService.GetExtended(Util.MainURL(), CurrentInfo.ServiceId, CurrentInfo.SelectedLanguage, true, true, string.Empty);
            }
            catch (Exception)
            {
                throw;
            }
            return Json(objectService.ServiceInfoExtended.AllowedAppointmentsTypes.Select(c => new { Id = c.Id, Name = c.OTName }), JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Lists the dates of calendars available for the service and unit, optionally narrowed to
        /// one appointment type, in date order.
        /// </summary>
        public JsonResult Cascading_Get_AvailableDates(int? ddlAppType)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            List<JalveTix.Library.Class.Calendar> listCalendar = new List<JalveTix.Library.Class.Calendar>();
            int ServiceId = 0;
            int serviceTypeId = 0;
            try
            {
                // A null ddlAppType is boxed as null, and Convert.ToInt32 turns it into 0, which
                // is passed as the type id.
                listCalendar = Util.LoadCalendarsWithFilteringAsListString(ref ServiceId, ref serviceTypeId, CurrentInfo.ServiceId, CurrentInfo.UnitId, Convert.ToInt32(ddlAppType), string.Empty);
                // The type is stored in the session only when at least one calendar came back and
                // the id is positive. Otherwise the earlier ServiceAppointmentTypeId stays.
                if (listCalendar.Count > 0) {

                    if (Convert.ToInt32(ddlAppType)>0) {
                        CurrentInfo.ServiceAppointmentTypeId = Convert.ToInt32(ddlAppType);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
            // Each date is labelled with ToShortDateString, which follows the current thread
            // culture. Each Id is the calendar id.
            return Json(listCalendar.OrderBy(x=>x.CalendarDate).Select(c => new { Id = c.Id, Name = (c.CalendarDate.ToShortDateString()) }), JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Lists the grouped start times for a calendar chosen by id. Every failure yields an empty
        /// JSON list instead of an error.
        /// </summary>
        public JsonResult Cascading_Get_AvailableTimes(int? ddlDates)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);
            JalveTix.Library.Result.ObjectGroupCalendarSlots objSlots = new JalveTix.Library.Result.ObjectGroupCalendarSlots();
            JalveTix.Library.Result.ObjectCalendar objectCalendar = new JalveTix.Library.Result.ObjectCalendar();
            try
            {
                // A value of 0 returns the slots of a freshly created result without touching the
                // session. A null ddlDates is not equal to 0, so it continues, and Convert.ToInt32
                // turns it into calendar id 0.
                if (ddlDates == 0)
                {
                    return Json(objSlots.GroupCalendarSlots.Select(p => new { GroupStartTime = p.GroupStartTime, GroupStartTimeDisplay = p.GroupStartTimeDisplay }), JsonRequestBehavior.AllowGet);
                }

                CurrentInfo.CalendarId = Convert.ToInt32(ddlDates);
                // Any ReturnCode other than 0 resets the session's CalendarId to 0 and yields an
                // empty list.
                objectCalendar = ECalendar.GetCalendarById(Util.MainURL(), Convert.ToInt32(ddlDates), string.Empty);
                if (objectCalendar.ReturnCode != 0) {
                    objSlots = new JalveTix.Library.Result.ObjectGroupCalendarSlots();
                    CurrentInfo.CalendarId =0;
                }
                else {

                    // The calendar's own date becomes the selected date. The slots are then
                    // filtered by that date, the calendar and the session's appointment type.
                    CurrentInfo.SelectedDate = objectCalendar.Calendar.CalendarDate;
                    objSlots = Util.GetFilterSlotsAsString(CurrentInfo.SelectedDate, CurrentInfo.CalendarId, CurrentInfo.ServiceAppointmentTypeId);

                    if (objSlots != null && objSlots.GroupCalendarSlots.Count > 0)
                    {
                        return Json(objSlots.GroupCalendarSlots.Select(p => new { GroupStartTime = p.GroupStartTime, GroupStartTimeDisplay = p.GroupStartTimeDisplay }), JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed and replaced by an empty result, so the caller always
                // receives a JSON list.
                objSlots = new JalveTix.Library.Result.ObjectGroupCalendarSlots();
            }
            return Json(objSlots.GroupCalendarSlots.Select(p => new { GroupStartTime = p.GroupStartTime, GroupStartTimeDisplay = p.GroupStartTimeDisplay }), JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Stores the picked type, calendar and time, reloads the service and unit details, and
        /// advances past the "Unit AppType Date" step.
        /// </summary>
        [HttpPost]
        public ActionResult UnitAppTypeDate(FormCollection form)
        {
            ReviveMobileSession(Constants.STEP_SET_FLOW, Constants.MOBILEAPPT);

            VALREVEX.Models.UnitAppTypeDate UnitAppTypeDateModel = new VALREVEX.Models.UnitAppTypeDate();
            JalveTix.Library.Result.ObjectService objectService = new JalveTix.Library.Result.ObjectService();
            JalveTix.Library.Result.ObjectCalendar objectCalendar = new JalveTix.Library.Result.ObjectCalendar();
            string urlMain = string.Empty;
            int selectedAppType = 0;
            int selectedcalendar = 0;
            int selectedStartTime = 0;
            try
            {
                // A missing dropdown key leaves 0. A present non-numeric value throws
                // FormatException.
                if (form["ddlAppType"] != null)
                {
                    selectedAppType = Convert.ToInt32(form["ddlAppType"]);
                }
                if (form["ddlDates"] != null)
                {
                    selectedcalendar = Convert.ToInt32(form["ddlDates"]);
                }
                if (form["ddlTime"] != null)
                {
                    selectedStartTime = Convert.ToInt32(form["ddlTime"]);
                }
                // The picks are written to the session before the service lookup, so they remain
                // even if a later step throws.
                CurrentInfo.ServiceAppointmentTypeId = selectedAppType;
                CurrentInfo.CalendarId = selectedcalendar;
                CurrentInfo.SelectedTime = selectedStartTime;
                urlMain = Util.MainURL();
                objectService = EService.GetExtended(urlMain, CurrentInfo.ServiceId, CurrentInfo.SelectedLanguage, true, true, "");
                if (objectService.ServiceInfoExtended.ServiceInformation.Id > 0)
                {
                    CurrentInfo.UnitId = objectService.ServiceInfoExtended.UnitInformation.Id;
                    CurrentInfo.UnitName = objectService.ServiceInfoExtended.UnitInformation.Name;

                    // Same two-part description split as in the GET action, rebuilding the model
                    // in case the view has to be shown again.
                    string[] splUltext = objectService.ServiceInfoExtended.UnitInformation.OTDescription.Split('|');
                    if (splUltext.Length == 2)
                    {
                        string[] splWorkingHrs = splUltext[0].Split('_');
                        for (int i = 0; i < splWorkingHrs.Length; i++)
                        {
                            UnitAppTypeDateModel.WorkingHrsOperation.Add(splWorkingHrs[i]);
                        }

                        string[] splContactInformation = splUltext[1].Split('_');
                        for (int i = 0; i < splContactInformation.Length; i++)
                        {
                            UnitAppTypeDateModel.ContactInformation.Add(splContactInformation[i]);
                        }
                    }

                    if (objectService.ServiceInfoExtended.AllowedAppointmentsTypes.Count > 0)
                    {
                        ViewData[Constants.HAS_APPOINTMENT_TYPES] = true;
                    }
                    else
                    {
                        ViewData[Constants.HAS_APPOINTMENT_TYPES] = false;
                    }
                    ViewData["RequiredAppointmentType"] = objectService.ServiceInfoExtended.ServiceInformation.IsAppointmentTypeRequired;
                }

                if (selectedAppType > 0)
                {
                    // The name comes from the allowed type with the picked id. An id not in that
                    // list makes Find return null, reading Name then throws
                    // NullReferenceException, and the generic catch reports it.
                    CurrentInfo.ServiceAppointmentTypeName = objectService.ServiceInfoExtended.AllowedAppointmentsTypes.Find(x => x.Id == selectedAppType).Name;
                }

                // When ReturnCode is not 0, SelectedDate keeps its earlier value.
                objectCalendar = ECalendar.GetCalendarById(urlMain, selectedcalendar, string.Empty);
                if (objectCalendar.ReturnCode == 0)
                {
                    CurrentInfo.SelectedDate = objectCalendar.Calendar.CalendarDate;
                }

                // Literal step name, as in BookNow. The plus one is counted from whichever step
                // GetNumberStep finds for this text.
                CurrentInfo.SelectedStep = GetNumberStep("Unit AppType Date", CurrentInfo.SelectedFlowId, CurrentInfo.SelectedLanguage) + 1;
                return RedirectToAction("Index", new { flowId = CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTix.Library.Class.JalveTixException ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                ViewData[Resources.Constants.MESSAGE_VIEW] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex), MessageView.Types.Error);
            }

            // Reached only after an exception, showing whatever model content was filled in before
            // it.
            return View(UnitAppTypeDateModel);
        }

        #endregion
    }
}
