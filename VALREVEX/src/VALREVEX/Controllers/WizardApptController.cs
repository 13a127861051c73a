namespace VALREVEX.Controllers
{
    using ACFClass;
    using MVCEncrypt;
    using JalveTix.Library.Class;
    using JalveTix.Library.Interfase;
    using JalveTix.Library.Result;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Web.Mvc;
    using VALREVEX.Models;
    using Util = VALREVEX.ACFClass.Util;

    /// <summary>
    /// Drives the booking wizard. The choices made so far live in CurrentInfo, and every step
    /// action ends by redirecting to Index, which picks the next step from SelectedStep.
    /// </summary>
    public class WizardApptController : BaseController
    {
        [MVCDecryptFilter(secret = "YOUR_DECRYPT_SECRET")]
        public ActionResult Index(int flowId)
        {
            object steps = null;
            string nextAction = string.Empty;
            JalveTix.Library.Result.ObjectFlow objFlow = null;
            try
            {
                // Without a valid license, no part of the wizard runs.
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("Index", "Home");
                }
                
                if (flowId == 0)
                {
                    return RedirectToAction("Create", "Appointment");
                }

                // The flow id is kept in state so the step actions can send the user back here
                // with SelectedFlowId.Encrypt().
                CurrentInfo.SelectedFlowId = flowId;
                                                
                objFlow = EFlow.GetFlow(Util.MainURL(), CurrentInfo.SelectedLanguage, CurrentInfo.SelectedFlowId.ToString(), "");
                // A flow with no steps has nowhere to go, so it is reported as an error rather
                // than redirected.
                if (objFlow.Flow.Steps.Count == 0)
                {
                    throw EExceptionManager.EGetException(Util.MainURL(), (int)JalveTix.Library.Enums.ExceptionCode.FlowEmptySteps);
                }

                CurrentInfo.FormSteps = objFlow.Flow.Steps;
                
                // The new instance is overwritten on the next line. The state is written back only
                // when RemoveNextStepsSelection reports a change.
                CurrentInfo stateTemp = new CurrentInfo();
                stateTemp = this.CurrentInfo;
                // Clears choices that belong to steps after the selected one, so an earlier step
                // that is revisited does not keep stale later selections.
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                // Resolves the action name and route values for SelectedStep. If anything above
                // fails, nextAction stays empty and steps stays null for the redirect below.
                nextAction = VALREVEX.Models.Flow.GetAction(objFlow, ref steps, this.CurrentInfo.SelectedStep);
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return RedirectToAction(nextAction, "WizardAppt", steps);
        }

        /// <summary>
        /// With exactly one flow available, the flow list is skipped and that flow is opened
        /// directly. Otherwise the list is shown for the user to pick from.
        /// </summary>
        public ActionResult SetFlow()
        {
            JalveTix.Library.Result.ObjectFlow objFlow = null;
            try
            {
                // The fourth argument is passed as the literal "1" for every lookup of the flow
                // list.
                objFlow = EFlow.GetFlowAll(Util.MainURL(), CurrentInfo.SelectedLanguage, "1", "");
                if (objFlow.FlowList.Count == 1)
                {
                    return RedirectToAction("Index", new { flowId = objFlow.FlowList[0].Id.Encrypt() });
                }                
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(objFlow.FlowList);
        }
               
        [MVCDecryptFilter(secret = "YOUR_DECRYPT_SECRET")]
        public ActionResult Units()
        {
            string view = string.Empty;
            // Entering the location step resets paging and any chosen unit, so the list starts
            // again from page 1.
            this.CurrentInfo.CurrentPage = 1;
            this.CurrentInfo.UnitId = 0;
            this.CurrentInfo.UnitName = string.Empty;
            
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Unit", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                CurrentInfo stateTemp = new CurrentInfo();
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View();
        }

        /// <summary>
        /// Returns the unit list or map as a partial view. The content "-1" tells the caller that
        /// no flow has been chosen yet.
        /// </summary>
        [HttpPost]
        public ActionResult GetLocations(bool geoLocationIsSupported, string view, int currentPage = 1, string searchInput = "")
        {
            // No flow is selected, for example because the session is new, so no step number can
            // be resolved.
            if (this.CurrentInfo.SelectedFlowId == 0)
            {
                return Content("-1");
            }

            List<Unit> units = new List<Unit>();
            int numberOfElements = 0,
                pageCount = 0,
                maxPageSize = 0;
            // The requested page is stored before the map override below, so
            // CurrentInfo.CurrentPage can differ from the page actually loaded when the map forces
            // page 1.
            this.CurrentInfo.CurrentPage = currentPage;
            this.CurrentInfo.UnitId = 0;
            this.CurrentInfo.UnitName = string.Empty;
            
            CurrentInfo stateTemp = new CurrentInfo();
            string viewName = "_UnitsListQF";
            try
            {
                maxPageSize = Convert.ToInt32(this.Configurations.MaxPageSize);
                this.CurrentInfo.SelectedStep = GetNumberStep("Unit", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }
                
                // The map shows every unit at once. A page size of 0 on page 1 is the value passed
                // to LoadUnits for an unpaged load.
                if (geoLocationIsSupported == true && this.Configurations.EnableGoogleMaps == true)
                {
                    currentPage = 1;
                    maxPageSize = 0;
                }
                else if (!(string.IsNullOrEmpty(view)) && !(string.IsNullOrWhiteSpace(view)) && view == "_MapUnits")
                {
                    currentPage = 1;
                    maxPageSize = 0;
                }

                units = Util.LoadUnits(ref numberOfElements, ref pageCount, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName,this.CurrentInfo.ServiceTypeId, searchInput, this.CurrentInfo.ServiceAppointmentTypeId, currentPage, maxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                // Units are sorted by name after paging, so the order holds only within the page
                // returned.
                units = units.OrderBy(o => o.OTUnitName).ToList();
                this.CurrentInfo.IsAppointment = true;
                
                // The map view is chosen only when both the browser and the configuration support
                // it. A valid view name sent by the client then overrides this choice.
                if (geoLocationIsSupported == true && this.Configurations.EnableGoogleMaps == true)
                {
                    viewName = "_MapUnits";
                }
                // Only these two partial view names are accepted from the client. Anything else
                // keeps the default list view.
                if (!(string.IsNullOrEmpty(view)) && !(string.IsNullOrWhiteSpace(view)) && (view == "_UnitsListQF" || view == "_MapUnits"))
                {
                    viewName = view;
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            // The search text is stored even when loading failed, so the search box keeps the
            // user's input.
            this.CurrentInfo.Input = searchInput;
            return PartialView(viewName, units);
        }

        [HttpPost]
        public ActionResult NextUnits(string input  = "", bool visibleGoogleMaps = false)
        {
            List<Unit> units = new List<Unit>();
            int numberOfElements = 0,
                pageCount = 0;
            string view = string.Empty;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Unit", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);

                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                // The page number is moved before loading and is not checked against pageCount, so
                // the view is what limits paging.
                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage + 1;
                // The search argument here is the empty local view, not the input text. Paging
                // therefore runs without the search filter.
                units = Util.LoadUnits(ref numberOfElements, ref pageCount, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.ServiceTypeId, view, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);

                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                units = units.OrderBy(o => o.OTUnitName).ToList();
                this.CurrentInfo.IsAppointment = true;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.Input = input;
            return View("Units", units);
        }

        [HttpPost]
        public ActionResult PreviousUnits(string input  = "", bool visibleGoogleMaps = false)
        {
            List<Unit> units = new List<Unit>();
            int numberOfElements = 0,
                pageCount = 0;
            string view = string.Empty;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Unit", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                // The page can drop below 1 if this action is called on the first page. Only the
                // view's buttons limit that.
                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage - 1;
                units = Util.LoadUnits(ref numberOfElements, ref pageCount, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName,this.CurrentInfo.ServiceTypeId, view, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                units = units.OrderBy(o => o.OTUnitName).ToList();
                this.CurrentInfo.IsAppointment = true;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.Input = input;
            return View("Units", units);
        }

        /// <summary>
        /// Lists units around the given coordinates on page 1. The coordinates are passed on as the
        /// strings received.
        /// </summary>
        public ActionResult UseLocation(string lat, string lng, string input = "", bool visibleGoogleMaps = false)
        {
            List<Unit> units = new List<Unit>();
            int numberOfElements = 0,
                pageCount = 0;
            string view = string.Empty;            
            this.CurrentInfo.CurrentPage = 1;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Unit", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                units = Util.LoadUnitsByLocation(ref numberOfElements, ref pageCount, EService.ServiceQueueManagment.MustUseQueueManagment, lat, lng, string.Empty, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.ServiceTypeId, view, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);

                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                this.CurrentInfo.IsAppointment = true;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.Input = input;
            return View("Units", units);
        }

        /// <summary>
        /// Returns, as a JSON list of strings, the nearest unit's distance in miles, its latitude,
        /// its longitude and a map zoom level. The list is empty when no unit is found.
        /// </summary>
        public ActionResult GetUnitDistance(string lat, string lng)
        {
            List<Unit> units = new List<Unit>();
            List<string> sendDistance = new List<string>();
            int numberOfElements = 0,
                pageCount = 0,
                zoom;
            string view = string.Empty;
            this.CurrentInfo.CurrentPage = 1;
            CurrentInfo stateTemp = new CurrentInfo();            
            try
            {
                units = Util.LoadUnitsByLocation(ref pageCount, ref numberOfElements, EService.ServiceQueueManagment.MustUseQueueManagment, lat, lng, string.Empty, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.ServiceTypeId, view, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            if (units.Count > 0)
            {
                // Sorting by Distance puts the closest unit first, and only that unit is reported.
                units = units.OrderBy(x => x.Distance).ToList();
                sendDistance.Add(Convert.ToString(units[0].DistanceinMiles));
                sendDistance.Add(Convert.ToString(units[0].Latitude));
                sendDistance.Add(Convert.ToString(units[0].Longitude));

                // 1620 is the screen width in pixels passed to calculateZoomLevel. The distance is
                // converted from kilometres to whole metres.
                zoom = this.calculateZoomLevel(1620, Convert.ToInt32(units[0].DistanceinKilometers * 1000));
                sendDistance.Add(Convert.ToString(zoom));
            }

            return Json(sendDistance, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Halves meters/256 until, multiplied by the screen width, it is no more than 2000,
        /// counting one step per halving from 1. For example, 5000 m on 1620 px gives 19.53, then
        /// 9.77, 4.88, 2.44 and 1.22 (1977 ≤ 2000), so z = 5. A distance of 0 returns 1.
        /// </summary>
        private int calculateZoomLevel(int screenWidth, int meters)
        {
            double myMeters = meters;
            double screen = screenWidth;

            double myZoomLevel = myMeters / 256;
            // zoom level
            int z = 1;
            // testing whether we need to extend the map
            while ((myZoomLevel * screen) > 2000)
            {

                myZoomLevel = myZoomLevel / 2;
                z++;
            }
            return z;
        }

        [HttpPost]
        public ActionResult UseZipCode(FormCollection form)
        {
            List<Unit> units = new List<Unit>();
            string input = string.Empty;
            bool visibleGoogleMaps = false;
            string zipCode = string.Empty;
            int numberOfElements = 0,
                pageCount = 0,
                maxPageSize = 0,
                zipCodeInt = 0;
            string view = string.Empty;
            this.CurrentInfo.CurrentPage = 1;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Unit", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                // Each form field is optional. A missing field falls back to an empty string or to
                // false.
                input = form.AllKeys.Contains("input_units") ? form.Get("input_units") : string.Empty;
                visibleGoogleMaps = form.AllKeys.Contains("input_viewgooglemap") ? Convert.ToBoolean(form.Get("input_viewgooglemap")) : false;
                zipCode = form.AllKeys.Contains("ZipCode") ? form.Get("ZipCode") : string.Empty;
                // A postal code that is not a number leaves zipCodeInt at 0, so "0" is sent as the
                // code. Leading zeros are also lost, since the code goes through int.
                int.TryParse(zipCode, out zipCodeInt);

                units = Util.LoadUnitsByZipCode(ref numberOfElements, ref pageCount, EService.ServiceQueueManagment.MustUseQueueManagment, zipCodeInt.ToString(), input, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.ServiceTypeId, view, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize, null, null, true);

                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                this.CurrentInfo.IsAppointment = true;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.Input = input;
            return View("Units", units);
        }

        /// <summary>
        /// Stores the chosen unit and clears the service, because a service picked earlier may not
        /// be offered at the new unit.
        /// </summary>
        [HttpPost]
        public ActionResult SelectedUnit(int unitId)
        {                        
            CurrentInfo stateTemp = new CurrentInfo();            
            try
            {
                this.CurrentInfo.UnitId = unitId;
                this.CurrentInfo.ServiceId = 0;
                
                // The unit is always looked up in "en", whatever language is selected. The address
                // is kept only when ReturnCode is 0.
                JalveTix.Library.Result.ObjectUnit objUnit = JalveTix.Library.Interfase.EUnit.Get(Util.MainURL(), this.CurrentInfo.UnitId.ToString(), "en", "");                
                if (objUnit.ReturnCode == 0)
                {
                    this.CurrentInfo.UnitAddress = objUnit.Unit.Address;
                }

                stateTemp = this.CurrentInfo;
                // May fill in the service when the unit leaves no real choice. CurrentInfo is
                // replaced only when a service is found.
                if (Util.TryToFindService(ref stateTemp, EService.ServiceQueueManagment.MustUseQueueManagment) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                // Step + 1 moves the wizard past the unit step when Index redirects.
                this.CurrentInfo.SelectedStep = GetNumberStep("Unit", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
        }

        /// <summary>
        /// Service step. It resets the chosen service and paging, then loads page 1, grouped when
        /// groupBy is not 0.
        /// </summary>
        public ActionResult Services(string input = "", int groupBy = 0)
        {
            object services = null;
            int numberOfElements = 0, pageCount = 0;
            this.CurrentInfo.CurrentPage = 1;
            this.CurrentInfo.ServiceId = 0;
            this.CurrentInfo.ServiceName = string.Empty;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Service", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                // Util.LoadServices returns object, not a typed list, so the view has to handle
                // whatever shape comes back.
                services = Util.LoadServices(ref pageCount, ref numberOfElements, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.SelectedFlowId, groupBy, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceId, "", this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.SearchPhrase, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                this.ViewData["groupBy"] = groupBy;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(services);
        }

        [HttpPost]
        public ActionResult NextServices(int groupBy)
        {
            object services = null;
            int numberOfElements = 0, pageCount = 0;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Service", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage + 1;
                services = Util.LoadServices(ref pageCount, ref numberOfElements, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.SelectedFlowId, groupBy, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceId, "", this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.SearchPhrase, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return View("Services", services);
        }

        [HttpPost]
        public ActionResult PreviousServices(int groupBy)
        {
            object services = null;
            int numberOfElements = 0, pageCount = 0;
            
            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Service", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);

                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage - 1;
                services = Util.LoadServices(ref pageCount, ref numberOfElements, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.SelectedFlowId, groupBy, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceId, "", this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.SearchPhrase, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return View("Services", services);
        }

        /// <summary>
        /// When groupBy is 0, value is a numeric service id and Convert.ToInt32 throws on anything
        /// else. When groupBy is not 0, value is a service name and the id is resolved later.
        /// </summary>
        [HttpPost]
        public ActionResult SelectedService(int groupBy, string value)
        {            
            CurrentInfo stateTemp = new CurrentInfo();
            // The required-type flag is cleared so that TryToFindService can set it again for the
            // newly chosen service.
            this.CurrentInfo.AppointmentTypeIsRequired = false;
            try
            {
                if (groupBy == 0)
                {
                    this.CurrentInfo.ServiceId = Convert.ToInt32(value);
                }
                else
                {
                    this.CurrentInfo.ServiceName = value;
                }

                
                stateTemp = this.CurrentInfo;
                if (Util.TryToFindService(ref stateTemp, EService.ServiceQueueManagment.MustUseQueueManagment) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                this.CurrentInfo.SelectedStep = GetNumberStep("Service", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
        }

        /// <summary>
        /// Appointment type step. It clears any earlier type choice and decides whether a type must
        /// be picked, or whether the step can be skipped entirely.
        /// </summary>
        public ActionResult AppointmentTypes(string input = "", int groupBy = 0)
        {
            JalveTix.Library.Result.ObjectAppoimentsTypes objAppointmentsTypes;
            List<AppointmentTypeGroup> appointmentsTypesGroup = new List<AppointmentTypeGroup>();
            this.CurrentInfo.ServiceAppointmentTypeId = 0;
            this.CurrentInfo.ServiceAppointmentTypeName = "";
            int numberOfElements = 0,
                pageCount = 0;
            string unitId = string.Empty,
                serviceId = string.Empty;
            this.CurrentInfo.CurrentPage = 1;

            CurrentInfo stateTemp = new CurrentInfo();
            object listService = null;
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Appointment Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                objAppointmentsTypes = Util.LoadAppointmentsTypesByPaging(ref numberOfElements, ref pageCount,
                                                                          this.CurrentInfo.UnitId, this.CurrentInfo.ServiceId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.ServiceTypeId, unitId, serviceId, groupBy, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                this.ViewData["GroupBy"] = groupBy;
                this.ViewData["AllApptTypeSameServiceTypeExtref"] = objAppointmentsTypes.AllApptTypeSameServiceTypeExtref;
                appointmentsTypesGroup = objAppointmentsTypes.AppointmentsTypesGroup;

                // With no concrete service id, only a service name from a grouped pick, an
                // appointment type has to be chosen.
                if (objAppointmentsTypes.AppointmentsTypesGroup.Count > 0 && this.CurrentInfo.ServiceId == 0)
                {
                    this.ViewData["AppointmentIsRequired"] = true;
                    // The first group's ServiceTypeExtRef stands for all of them, which matches
                    // AllApptTypeSameServiceTypeExtref passed above.
                    this.ViewData["ServiceTypeExtref"] = objAppointmentsTypes.AppointmentsTypesGroup[0].ServiceTypeExtRef;
                }
                else if (objAppointmentsTypes.AppointmentsTypesGroup.Count > 0)
                {
                    this.ViewData["ServiceTypeExtref"] = objAppointmentsTypes.AppointmentsTypesGroup[0].ServiceTypeExtRef;
                    this.ViewData["AppointmentIsRequired"] = false;
                }
                else if (objAppointmentsTypes.AppointmentsTypesGroup.Count == 0)
                {
                    if (!(string.IsNullOrEmpty(this.CurrentInfo.ServiceName)) || !(string.IsNullOrWhiteSpace(this.CurrentInfo.ServiceName)))
                    {
                        if (this.CurrentInfo.ServiceId == 0)
                        {
                            // Page 1 with page size 0, as used for an unpaged load, so every
                            // service with that name is checked.
                            listService = Util.LoadServices(ref pageCount, ref numberOfElements, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.SelectedFlowId, 0, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceId, this.CurrentInfo.ServiceName, this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.SearchPhrase, this.CurrentInfo.ServiceAppointmentTypeId, 1, 0);
                            if (listService != null)
                            {
                                if (listService.GetType() == typeof(List<JalveTix.Library.Class.Service>))
                                {
                                    // Keeps one service per ServiceTypeId, so the count below is
                                    // the number of distinct service types.
                                    List<JalveTix.Library.Class.Service> servicesd = ((List<JalveTix.Library.Class.Service>)listService).GroupBy(x => x.ServiceTypeId).Select(x => x.First()).ToList();
                                    // Zero or one distinct service type. With more than one, the
                                    // code falls through and shows the empty list.
                                    if (servicesd.Count <= 1)
                                    {
                                        // A type is required but none is offered, so the empty
                                        // list is shown without marking it required, rather than
                                        // skipping ahead.
                                        if (servicesd.ToList().Exists(x => x.IsAppointmentTypeRequired == true) == true)
                                        {
                                            this.ViewData["AppointmentIsRequired"] = false;
                                            return View(appointmentsTypesGroup);
                                        }
                                        else
                                        {
                                            // No type is needed, so the step is skipped by
                                            // advancing past it and redirecting.
                                            this.CurrentInfo.SelectedStep = GetNumberStep("Appointment Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;
                                            return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
                                        }
                                    }
                                }                                
                            }
                        }                        
                    }

                    this.ViewData["AppointmentIsRequired"] = false;
                }

            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return View(appointmentsTypesGroup);
        }

        [HttpPost]
        public ActionResult NextAppointmentTypes(string input = "", int groupBy = 0)
        {
            List<AppointmentTypeGroup> appointmentsTypes = new List<AppointmentTypeGroup>();
            this.CurrentInfo.ServiceAppointmentTypeId = 0;
            this.CurrentInfo.ServiceAppointmentTypeName = "";
            int numberOfElements = 0,
                pageCount = 0;
            string unitId = string.Empty,
                serviceId = string.Empty;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Appointment Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }
                
                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage + 1;
                JalveTix.Library.Result.ObjectAppoimentsTypes objAppointmentsTypes = Util.LoadAppointmentsTypesByPaging(ref numberOfElements, ref pageCount,
                                                                          this.CurrentInfo.UnitId, this.CurrentInfo.ServiceId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.ServiceTypeId, unitId, serviceId, groupBy, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                appointmentsTypes = objAppointmentsTypes.AppointmentsTypesGroup;

                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                this.ViewData["GroupBy"] = groupBy;

                // This is the same rule as in AppointmentTypes: a choice is required only when the
                // service is known by name alone.
                if (objAppointmentsTypes.AppointmentsTypesGroup.Count > 0 && this.CurrentInfo.ServiceId == 0)
                {
                    this.ViewData["AppointmentIsRequired"] = true;
                }
                else
                {
                    this.ViewData["AppointmentIsRequired"] = false;
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return View("AppointmentTypes", appointmentsTypes);
        }

        [HttpPost]
        public ActionResult PreviousAppointmentTypes(string input = "", int groupBy = 0)
        {
            List<AppointmentTypeGroup> appointmentsTypes = new List<AppointmentTypeGroup>();
            this.CurrentInfo.ServiceAppointmentTypeId = 0;
            this.CurrentInfo.ServiceAppointmentTypeName = "";
            int numberOfElements = 0,
                pageCount = 0;
            string unitId = string.Empty,
                serviceId = string.Empty;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Appointment Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);

                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage - 1;
                JalveTix.Library.Result.ObjectAppoimentsTypes objAppointmentsTypes = Util.LoadAppointmentsTypesByPaging(ref numberOfElements, ref pageCount,
                                                                          this.CurrentInfo.UnitId, this.CurrentInfo.ServiceId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.ServiceTypeId, unitId, serviceId, groupBy, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                appointmentsTypes = objAppointmentsTypes.AppointmentsTypesGroup;

                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                this.ViewData["GroupBy"] = groupBy;

                if (objAppointmentsTypes.AppointmentsTypesGroup.Count > 0 && this.CurrentInfo.ServiceId == 0)
                {
                    this.ViewData["AppointmentIsRequired"] = true;
                }
                else
                {
                    this.ViewData["AppointmentIsRequired"] = false;
                }

            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return View("AppointmentTypes", appointmentsTypes);
        }

        /// <summary>
        /// Saves the chosen appointment type along with its payment flag and cost, then advances.
        /// On failure it shows the type list again.
        /// </summary>
        [HttpPost]
        public ActionResult SelectAppointmentType(string apptType, int groupBy = 0)
        {            
            JalveTix.Library.Result.ObjectAppoimentsTypes listAppType;
            List<AppointmentTypeGroup> appointmentsTypes = new List<AppointmentTypeGroup>();
            this.CurrentInfo.ServiceAppointmentTypeId = 0;
            this.CurrentInfo.ServiceAppointmentTypeName = "";
            bool appTypeIsRequired = false;
            int serviceId = 0,
                serviceTypeId = 0,
                appointmentTypeId = 0;
            string appointmentTypeName = string.Empty,
                appointmentTypeExtRef = string.Empty;
            bool appointmentTypeRequirePayment =false;
            double appointmentTypePaymentCost = 0.0;

            try
            {
                // With a concrete service id, the types come from that service, which may also
                // correct ServiceId and ServiceTypeId.
                if (this.CurrentInfo.ServiceId > 0)
                {
                    Util.LoadAppointmentTypesByServiceId(out listAppType, out appTypeIsRequired, out serviceId, out serviceTypeId, 
                                                         this.CurrentInfo.UnitId, this.CurrentInfo.ServiceId, this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceName,
                                                         this.CurrentInfo.ServiceAppointmentTypeName, EService.ServiceQueueManagment.MustUseQueueManagment, 
                                                         this.CurrentInfo.SelectedLanguage);                    
                    this.CurrentInfo.ServiceId = serviceId;
                    this.CurrentInfo.ServiceTypeId = serviceTypeId;                                        
                }
                else
                {
                    listAppType = new JalveTix.Library.Result.ObjectAppoimentsTypes();
                    // With only a service name, the types are grouped by name. A non-zero
                    // ReturnCode becomes an exception carrying the library's message.
                    listAppType = EAppointmentType.GetGroupByName(Util.MainURL(), this.CurrentInfo.ServiceAppointmentTypeName, this.CurrentInfo.ServiceTypeId, true, true, this.CurrentInfo.SelectedLanguage, "", this.CurrentInfo.ServiceName, 2);
                    if (listAppType.ReturnCode != 0)
                    {
                        throw new Exception(listAppType.ReturnMessage);
                    }
                }

                if (listAppType.AppointmentsTypesGroup != null && listAppType.AppointmentsTypesGroup.Count > 0)
                {
                    appointmentsTypes = listAppType.AppointmentsTypesGroup;
                    if (this.CurrentInfo.ServiceId == 0)
                    {
                        this.ViewData["AppointmentIsRequired"] = true;
                    }
                    else
                    {
                        this.ViewData["AppointmentIsRequired"] = appTypeIsRequired;
                    }                    
                }

                // An empty or whitespace apptType leaves the type cleared, so moving on without
                // choosing a type is allowed here. DateAndTime enforces the requirement later.
                if (!(string.IsNullOrEmpty(apptType)) && !(string.IsNullOrWhiteSpace(apptType)))
                {
                    Util.GetAppointmentTypeInfo(apptType, out appointmentTypeId, out appointmentTypeName, out appointmentTypeExtRef, out appointmentTypeRequirePayment, out appointmentTypePaymentCost, this.CurrentInfo.ServiceName, this.CurrentInfo.ServiceTypeId, this.CurrentInfo.SelectedLanguage);
                    this.CurrentInfo.ServiceAppointmentTypeId = appointmentTypeId;
                    this.CurrentInfo.ServiceAppointmentTypeName = appointmentTypeName;
                    // These two values decide which cost ConfirmationPayment charges.
                    this.CurrentInfo.AppointmentTypeRequirePayment = appointmentTypeRequirePayment;
                    this.CurrentInfo.AppointmentTypePaymentCost = appointmentTypePaymentCost;
                }

                this.CurrentInfo.SelectedStep = GetNumberStep("Appointment Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;
                return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return View("AppointmentTypes", appointmentsTypes);
        }

        /// <summary>
        /// Service type step. It clears the chosen type and loads page 1.
        /// </summary>
        public ActionResult ServiceTypes(string input = "")
        {
            this.CurrentInfo.ServiceTypeId = 0;            
            List<JalveTix.Library.Class.ServiceType> listServiceType = new List<JalveTix.Library.Class.ServiceType>();
            JalveTix.Library.Result.ObjectServiceType objServiceType = new JalveTix.Library.Result.ObjectServiceType();
            List<int> serviceType = new List<int>();
            int numberOfElements = 0,
                pageCount = 0;
            this.CurrentInfo.CurrentPage = 1;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Service Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                objServiceType = Util.LoadServiceTypetByFilteringWithPaging(ref numberOfElements, ref pageCount, this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceAppointmentTypeName, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.SelectedLanguage, true, true, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                listServiceType = objServiceType.ListServiceType;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(listServiceType);
        }

        [MVCDecryptFilter(secret = "YOUR_DECRYPT_SECRET")]
        public ActionResult NextServiceType(string input = "")
        {
            this.CurrentInfo.ServiceTypeId = 0;
            List<JalveTix.Library.Class.ServiceType> listServiceType = new List<JalveTix.Library.Class.ServiceType>();
            List<int> serviceType = new List<int>();
            int numberOfElements = 0,
                pageCount = 0;

            CurrentInfo stateTemp = new CurrentInfo();
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Service Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);

                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage + 1;
                JalveTix.Library.Result.ObjectServiceType objServiceType = Util.LoadServiceTypetByFilteringWithPaging(ref numberOfElements, ref pageCount, this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceAppointmentTypeName, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.SelectedLanguage, true, true, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                listServiceType = objServiceType.ListServiceType;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View("ServiceTypes", listServiceType);
        }

        [HttpPost]
        [MVCDecryptFilter(secret = "YOUR_DECRYPT_SECRET")]
        public ActionResult PreviousServiceType(string input = "")
        {
            this.CurrentInfo.ServiceTypeId = 0;
            List<JalveTix.Library.Class.ServiceType> listServiceType = new List<JalveTix.Library.Class.ServiceType>();
            int numberOfElements = 0,
                pageCount = 0;

            CurrentInfo stateTemp = new CurrentInfo();
            
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Service Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);

                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage - 1;
                JalveTix.Library.Result.ObjectServiceType objServiceType = Util.LoadServiceTypetByFilteringWithPaging(ref numberOfElements, ref pageCount, this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceAppointmentTypeName, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.SelectedLanguage, true, true, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;
                listServiceType = objServiceType.ListServiceType;
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View("ServiceTypes", listServiceType);
        }

        [HttpPost]
        [MVCDecryptFilter(secret = "YOUR_DECRYPT_SECRET")]
        public ActionResult SelectServiceType(string serviceType)
        {
            List<JalveTix.Library.Class.ServiceType> listServiceType = new List<JalveTix.Library.Class.ServiceType>();
            int numberOfElements = 0,
                pageCount = 0;

            try
            {
                // The result of this call is not kept. It only refreshes the paging counts in
                // ViewData.
                Util.LoadServiceTypetByFilteringWithPaging(ref numberOfElements, ref pageCount, this.CurrentInfo.ServiceTypeId, this.CurrentInfo.ServiceAppointmentTypeName, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.SelectedLanguage, true, true, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);
                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;

                // An empty selection shows the list again. A value that is not a number throws
                // from Convert.ToInt32 and is reported.
                if (!(string.IsNullOrEmpty(serviceType)) && !(string.IsNullOrWhiteSpace(serviceType)))
                {
                    this.CurrentInfo.ServiceTypeId = Convert.ToInt32(serviceType);
                    this.CurrentInfo.SelectedStep = GetNumberStep("Service Type", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;

                    return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return View("ServiceTypes", listServiceType);
        }
                        
        /// <summary>
        /// Date and time step. It releases any held slot, resolves the service, and loads the
        /// calendars as a string for the view, together with the nearest available slot.
        /// </summary>
        public ActionResult DateAndTime()
        {                        
            string calendars = string.Empty;
            int serviceId = 0,
                serviceTypeId = 0;
            DateTime closeNextAvailableDate = DateTime.Today;
            CurrentInfo stateTemp;
            ObjectGroupCalendarSlots objList = new ObjectGroupCalendarSlots();
            int closeNextAvailableCalendarId = 0,
                closeNextAvailableStartTime = 0;
            this.CurrentInfo.AppointmentTypeIsRequired = false;
            this.CurrentInfo.NextAvailableCalendarId = 0;
            this.CurrentInfo.NextAvailableStartTime = 0;
            
            try
            {
                this.CurrentInfo.SelectedStep = GetNumberStep("Date and Time", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                // The earlier time choice is cleared before any slot lock is released, so no
                // selection remains that points at an unheld slot.
                this.CurrentInfo.SelectedTime = 0;
                this.CurrentInfo.SelectedDate = DateTime.MinValue;

                // A hold exists only when both the first locked slot and its calendar are set.
                // Both are zeroed after release so the same hold is never released twice.
                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }

                stateTemp = this.CurrentInfo;
                if (Util.TryToFindService(ref stateTemp, EService.ServiceQueueManagment.MustUseQueueManagment) == true)
                {
                    this.CurrentInfo = stateTemp;
                    // A required type that is missing stops the step with an informational
                    // message. The goto skips loading calendars and the no-calendar error.
                    if (this.CurrentInfo.AppointmentTypeIsRequired == true && this.CurrentInfo.ServiceAppointmentTypeId == 0)
                    {
                        this.ViewData["MessageView"] = new MessageView(MessageView.Types.Info, HttpContext.GetGlobalResourceObject("Appointment", "AppointmentTypeRequired").ToString());
                        goto DoesNotHaveCalendars;
                    }

                    calendars = Util.LoadCalendarsWithFiltering(ref serviceId, ref serviceTypeId, ref closeNextAvailableCalendarId, ref closeNextAvailableDate, this.CurrentInfo.ServiceId, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.ServiceAppointmentTypeName);
                    // The calendar lookup may resolve the service or service type. It fills in
                    // only values that are still 0 and never overwrites a choice.
                    if (this.CurrentInfo.ServiceId == 0 && serviceId > 0)
                    {
                        this.CurrentInfo.ServiceId = serviceId;
                    }
                    if (this.CurrentInfo.ServiceTypeId == 0 && serviceTypeId > 0)
                    {
                        this.CurrentInfo.ServiceTypeId = serviceTypeId;
                    }

                    if (this.CurrentInfo.ServiceId > 0 && closeNextAvailableCalendarId > 0)
                    {
                        objList = Util.GetFilterSlots(closeNextAvailableDate, closeNextAvailableCalendarId, this.CurrentInfo.ServiceAppointmentTypeId);
                        if (objList != null)
                        {
                            // The earliest group start time on the nearest calendar becomes the
                            // next-available suggestion. First() throws if the list is empty, and
                            // the catch reports that.
                            closeNextAvailableStartTime = objList.GroupCalendarSlots.OrderBy(x => x.GroupStartTime).First().GroupStartTime;
                            this.CurrentInfo.NextAvailableCalendarId = closeNextAvailableCalendarId;
                            this.CurrentInfo.NextAvailableDate = closeNextAvailableDate;
                            this.CurrentInfo.NextAvailableStartTime = closeNextAvailableStartTime;
                        }
                    }
                }

                // An empty calendar string means no bookable dates, which is reported as an error
                // while the view still renders.
                if (string.IsNullOrEmpty(calendars) || string.IsNullOrWhiteSpace(calendars)) 
                {
                    this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, Resources.WizardAppt.NoCalendar);
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            DoesNotHaveCalendars:
            return View((object)calendars);
        }

        /// <summary>
        /// Same as DateAndTime, but it opens with the "time no longer available" message. The
        /// slot-check failures below redirect here.
        /// </summary>
        public ActionResult DateAndTimeException()
        {            
            string calendars = string.Empty;
            int serviceId = 0,
                serviceTypeId = 0;
            DateTime closeNextAvailableDate = DateTime.Today;
            CurrentInfo stateTemp;
            ObjectGroupCalendarSlots objList = new ObjectGroupCalendarSlots();
            int closeNextAvailableCalendarId = 0,
                closeNextAvailableStartTime = 0;
            this.CurrentInfo.AppointmentTypeIsRequired = false;
            this.CurrentInfo.NextAvailableCalendarId = 0;
            this.CurrentInfo.NextAvailableStartTime = 0;

            try
            {
                this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, Resources.WizardAppt.TimeNotLongerAvailable.ToString());
                this.CurrentInfo.SelectedStep = GetNumberStep("Date and Time", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                stateTemp = this.CurrentInfo;
                if (Flow.RemoveNextStepsSelection(ref stateTemp) == true)
                {
                    this.CurrentInfo = stateTemp;
                }

                this.CurrentInfo.SelectedTime = 0;
                this.CurrentInfo.SelectedDate = DateTime.MinValue;

                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }

                stateTemp = this.CurrentInfo;
                if (Util.TryToFindService(ref stateTemp,EService.ServiceQueueManagment.MustUseQueueManagment) == true)
                {
                    this.CurrentInfo = stateTemp;
                    if (this.CurrentInfo.AppointmentTypeIsRequired == true && this.CurrentInfo.ServiceAppointmentTypeId == 0)
                    {
                        this.ViewData["MessageView"] = new MessageView(MessageView.Types.Info, HttpContext.GetGlobalResourceObject("Appointment", "AppointmentTypeRequired").ToString());
                        goto DoesNotHaveCalendars;
                    }

                    calendars = Util.LoadCalendarsWithFiltering(ref serviceId, ref serviceTypeId, ref closeNextAvailableCalendarId, ref closeNextAvailableDate, this.CurrentInfo.ServiceId, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.ServiceAppointmentTypeName);
                    if (this.CurrentInfo.ServiceId == 0 && serviceId > 0)
                    {
                        this.CurrentInfo.ServiceId = serviceId;
                    }
                    if (this.CurrentInfo.ServiceTypeId == 0 && serviceTypeId > 0)
                    {
                        this.CurrentInfo.ServiceTypeId = serviceTypeId;
                    }

                    if (this.CurrentInfo.ServiceId > 0 && closeNextAvailableCalendarId > 0)
                    {
                        objList = Util.GetFilterSlots(closeNextAvailableDate, closeNextAvailableCalendarId, this.CurrentInfo.ServiceAppointmentTypeId);
                        if (objList != null)
                        {
                            closeNextAvailableStartTime = objList.GroupCalendarSlots.OrderBy(x => x.GroupStartTime).First().GroupStartTime;
                            this.CurrentInfo.NextAvailableCalendarId = closeNextAvailableCalendarId;
                            this.CurrentInfo.NextAvailableDate = closeNextAvailableDate;
                            this.CurrentInfo.NextAvailableStartTime = closeNextAvailableStartTime;
                        }
                    }
                }

                if (string.IsNullOrEmpty(calendars) || string.IsNullOrWhiteSpace(calendars))
                {
                    this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, Resources.WizardAppt.NoCalendar);
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            DoesNotHaveCalendars:
            return View("DateAndTime", (object)calendars);            
        }

        /// <summary>
        /// Takes the picked date and time, confirms the slot is still free, locks it and advances.
        /// The lock is held until booking or until a later step releases it.
        /// </summary>
        [HttpPost]        
        public ActionResult DateAndTime(FormCollection form)
        {
            string result = string.Empty;
            DateTime selectedDate = DateTime.MinValue;
            string errors = string.Empty;
            bool EnableVALREVEXTrace = true;
            try
            {
                // Any earlier hold is released first, so each session holds at most one set of
                // locked slots.
                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }
                if (this.CurrentInfo.AppointmentTypeIsRequired == true && this.CurrentInfo.ServiceAppointmentTypeId == 0)
                {
                    throw new JalveTixException(HttpContext.GetGlobalResourceObject("Appointment", "AppointmentTypeRequired").ToString());
                }
                errors = Util.LoadCalendars(this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.ServiceId);
                result = Util.MainURL();
                
                // The date is parsed with en-US rules. A value that cannot be parsed leaves
                // DateTime.MinValue.
                DateTime.TryParse(form.Get("Pickeddate"), new CultureInfo("en-US"), DateTimeStyles.None, out selectedDate);
                // A missing start time becomes 0. A value that is not numeric throws.
                this.CurrentInfo.SelectedTime = form.AllKeys.Contains("Pickedstartime") ? Convert.ToInt32(form.Get("Pickedstartime")) : 0;
                this.CurrentInfo.SelectedDate = selectedDate;
                // The slots are read from the calendar stored in state by SlotsTime, not from the
                // posted date.
                List<JalveTix.Library.Class.GroupCalendarSlot> listCalendarSlots = ECalendar.GetSlotsGrouped(result, this.CurrentInfo.CalendarId, this.CurrentInfo.ServiceAppointmentTypeId, 0, "").GroupCalendarSlots;
                // The slot may have been taken since the page loaded. Checking before the lock
                // sends the user to the exception page instead of locking a slot that is gone.
                if (!listCalendarSlots.Exists(x => x.GroupStartTime == this.CurrentInfo.SelectedTime))
                {                    
                    return RedirectToAction("DateAndTimeException");
                }                
            
                // The first locked slot is kept so the hold can be released later with
                // CalendarUnlockSlots.
                var objResult = ECalendar.CustomLockSlots(result, this.CurrentInfo.CalendarId, 20, 0, this.CurrentInfo.SelectedTime, this.CurrentInfo.ServiceAppointmentTypeId, "");
                this.CurrentInfo.FirstLockSlot = objResult.fistLockedSlot;

                this.CurrentInfo.SelectedStep = this.GetNumberStep("Date and Time", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;

                return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, EnableVALREVEXTrace), MessageView.Types.Error);
            }

            return View((object)errors);
        }

        /// <summary>
        /// AJAX call that returns the grouped slots for one date. Errors come back as Code -1 with
        /// a message instead of an HTTP error.
        /// </summary>
        public JsonResult SlotsTime(string date)
        {
            JsonResponse result = new JsonResponse();
            DateTime dateTime = new DateTime();
            try
            {

                // The calendar is reset first, so a date with no open calendar ends with
                // CalendarId 0. The one chosen before is kept for PreviousCalendarId.
                int previousCalendarId = this.CurrentInfo.CalendarId;
                this.CurrentInfo.CalendarId = 0;
                DateTime.TryParse(date, new CultureInfo("en-US"), DateTimeStyles.None, out dateTime);
                ObjectGroupCalendarSlots groupCalendarSlots = new ObjectGroupCalendarSlots();
                int idCalendar = 0;

                if (this.CurrentInfo.AppointmentTypeIsRequired == true && this.CurrentInfo.ServiceAppointmentTypeId == 0)
                {
                    throw new JalveTixException(HttpContext.GetGlobalResourceObject("Appointment", "AppointmentTypeRequired").ToString());
                }
                JalveTix.Library.Result.ObjectService objService = Util.GetCalendars(this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.ServiceId);
                if (objService.ReturnCode != 0)
                {
                    throw new Exception(objService.ReturnMessage);
                }
                // Full calendars are dropped so that a full day never matches the requested date.
                objService.Calendars.RemoveAll(x => x.IsFull == true);

                foreach (JalveTix.Library.Class.Calendar item in objService.Calendars)
                {
                    // An exact DateTime comparison, so the parsed date must carry the same time
                    // part as CalendarDate.
                    if (item.CalendarDate == dateTime)
                    {
                        idCalendar = item.Id;
                        break;
                    }
                }

                // The first pick records this calendar. Later picks record the calendar chosen
                // before, so PreviousCalendarId trails CalendarId by one selection.
                if (this.CurrentInfo.PreviousCalendarId == 0)
                {
                    this.CurrentInfo.PreviousCalendarId = idCalendar;
                }
                else
                {
                    this.CurrentInfo.PreviousCalendarId = previousCalendarId;
                }

                this.CurrentInfo.CalendarId = idCalendar;
                result.FocusedDate = dateTime.ToLongDateString();

                groupCalendarSlots = Util.GetFilterSlots(dateTime, idCalendar, this.CurrentInfo.ServiceAppointmentTypeId);
                if (groupCalendarSlots != null)
                {
                    result.Result = groupCalendarSlots.GroupCalendarSlots;
                }
            }
            catch (Exception ex)
            {
                result.Message = new MessageView(MessageView.Types.Error, ex.Message);
                result.Code = -1;
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Books the suggested next-available slot directly. Errors travel through TempData because
        /// the action always redirects.
        /// </summary>
        [HttpPost]
        public ActionResult DateAndTimeNextAvailableBookNow(int calendarId, int startime, DateTime dateselected)
        {            
            string result = string.Empty;
            bool EnableVALREVEXTrace = true;

            try
            {
                result = Util.MainURL();
                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }
                List<JalveTix.Library.Class.GroupCalendarSlot> listCalendarSlots = ECalendar.GetSlotsGrouped(result, calendarId, this.CurrentInfo.ServiceAppointmentTypeId, 0, "").GroupCalendarSlots;
                if (!listCalendarSlots.Exists(x => x.GroupStartTime == startime))
                {
                    return RedirectToAction("DateAndTimeException");
                }

                var objResult = ECalendar.CustomLockSlots(result, calendarId, 20, 0, startime, this.CurrentInfo.ServiceAppointmentTypeId, "");
                this.CurrentInfo.FirstLockSlot = objResult.fistLockedSlot;
                
                if (this.CurrentInfo.PreviousCalendarId == 0)
                {
                    this.CurrentInfo.PreviousCalendarId = calendarId;
                }
                else
                {
                    this.CurrentInfo.PreviousCalendarId = CurrentInfo.CalendarId;
                }

                // This value is replaced by dateselected three lines below.
                this.CurrentInfo.SelectedDate = this.CurrentInfo.NextAvailableDate;
                this.CurrentInfo.CalendarId = calendarId;
                this.CurrentInfo.SelectedTime = startime;
                this.CurrentInfo.SelectedDate = dateselected;
                this.CurrentInfo.SelectedStep = this.GetNumberStep("Date and Time", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;                
            }
            catch (JalveTixException ex)
            {                
                TempData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, EnableVALREVEXTrace), MessageView.Types.Error);
            }

            return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
        }

        /// <summary>
        /// Customer details step. It shows the web-appointment form and the custom process
        /// properties, narrowed to the chosen service when one is set.
        /// </summary>
        public ActionResult Customer()
        {
            List<JalveTix.Library.Class.CustomerForm> Form = new List<JalveTix.Library.Class.CustomerForm>();
            try
            {                
                Form = Util.GetCustomerForm(JalveTix.Library.Class.CustomerForm.FormTypeFilter.WebAppt, this.CurrentCustomerState.Id, this.CurrentInfo.SelectedLanguage);
                List<JalveTix.Library.Class.ProcessCustomProperty> processCustomPropertiesList = EEntityType.GetCustomPropertiesWithFiltering(Util.MainURL(), "customer", true, "", "WA", "", "", "", "");
                if (this.CurrentInfo.ServiceId > 0)
                {
                    Util.FilterProcessPropertiesByServiceConfiguration(this.CurrentInfo.ServiceId, ref processCustomPropertiesList, this.CurrentInfo.SelectedLanguage);
                }


                this.CurrentInfo.SelectedStep = GetNumberStep("Customer", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                this.ViewData["processCustomPropertiesList"] = processCustomPropertiesList;
                this.ViewData["reCaptchaPublicKey"] = Util.reCaptchaPublicKey();
                this.ViewData["reCaptchaPrivateKey"] = Util.reCaptchaPrivateKey();

            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(Form);
        }

        [HttpPost]
        public ActionResult Customer(FormCollection form)
        {
            List<JalveTix.Library.Class.CustomerForm> Form = new List<JalveTix.Library.Class.CustomerForm>();
            
            try
            {
                Form = Util.GetCustomerForm(JalveTix.Library.Class.CustomerForm.FormTypeFilter.WebAppt, this.CurrentCustomerState.Id, this.CurrentInfo.SelectedLanguage);
                List<JalveTix.Library.Class.ProcessCustomProperty> processCustomPropertiesList = EEntityType.GetCustomPropertiesWithFiltering(Util.MainURL(), "customer", true, "", "WA", "", "", "", "");
                if (this.CurrentInfo.ServiceId > 0)
                {
                    Util.FilterProcessPropertiesByServiceConfiguration(this.CurrentInfo.ServiceId, ref processCustomPropertiesList, this.CurrentInfo.SelectedLanguage);
                }

                this.CurrentInfo.SelectedStep = GetNumberStep("Customer", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
                
                this.ViewData["processCustomPropertiesList"] = processCustomPropertiesList;
                int customerId = Util.SaveCustomer(form, JalveTix.Library.Class.CustomerForm.FormTypeFilter.WebAppt, this.CurrentCustomerState.Id, this.CurrentInfo.SelectedLanguage);

                // The saved customer is reloaded so that the session holds the stored record,
                // including a newly assigned id.
                this.CurrentCustomerState = ECustomer.Get(Util.MainURL(), customerId.ToString(), "").Customer;

                JalveTix.Library.Class.SerializableDictionary<int, string> ProCustomProperties = new JalveTix.Library.Class.SerializableDictionary<int, string>();
                string valuey = string.Empty;
                // Collects the custom property answers. Each property's form fields are named with
                // the prefix "pcp" followed by its id, and a property with several fields has
                // their values joined with commas.
                foreach (var item in processCustomPropertiesList)
                {
                    // A property id that appears twice in the list is stored once, with the first
                    // occurrence.
                    if (!ProCustomProperties.ContainsKey(item.Id))
                    {
                        valuey = string.Empty;
                        // A field belongs to the property when no further digit follows its id,
                        // so "pcp1" does not pick up the fields of "pcp12".
                        foreach (string fullName in form.AllKeys.ToList().FindAll(x => System.Text.RegularExpressions.Regex.IsMatch(x, "^pcp" + item.Id.ToString() + "(\\D|$)")))
                        {
                            if (!string.IsNullOrEmpty(valuey) || !string.IsNullOrWhiteSpace(valuey))
                            {
                                valuey = valuey + ",";
                            }

                            valuey = valuey + form[fullName];                            
                            
                            // The property named NUMBER APPLICANTS, compared after trimming and
                            // upper-casing, also sets the participant count. With several fields,
                            // the last one wins.
                            if (item.Name.Trim().ToUpper() == "NUMBER APPLICANTS")
                            {
                                this.CurrentInfo.NumberOfParticipants = form[fullName].ToString();
                            }
                        }
                        ProCustomProperties.Add(item.Id, valuey);
                    }
                }
                this.CurrentInfo.ProCustomProperties = ProCustomProperties;

                this.CurrentInfo.SelectedStep = GetNumberStep("Customer", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;

                return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(Form);
        }

        public ActionResult Confirmation()
        {
            this.CurrentInfo.SelectedStep = GetNumberStep("Confirmation", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);
            // Services that require payment go to the payment confirmation view instead.
            if (this.CurrentInfo.ServiceRequirePayment == true)
            {
                return View("ConfirmationPayment");
            }
            else
            {
                return View();
            }
        }

        public ActionResult ConfirmationPayment()
        {
            return View();
        }

        /// <summary>
        /// Books a new appointment when ProcessId is 0, or reschedules the existing one, then opens
        /// its detail page.
        /// </summary>
        [HttpPost]
        public ActionResult Confirmation(FormCollection form)
        {
            int processId = 0;
            List<int> processClasificationIds = new List<int>();
            try
            {
                // The service must carry the configured classification. Otherwise booking stops
                // with error 100005.
                if (Util.ValidateServiceHasClassification(this.Configurations.VALREVEXClassificationMark, this.CurrentInfo.ServiceId) == false)
                {
                    throw EExceptionManager.EGetException(Util.MainURL(), (int)EExceptionManager.ExceptionCode.AppointmentRequired);
                }

                processClasificationIds.Add(this.Configurations.VALREVEXClassificationMark);
                if (this.CurrentInfo.ProcessId == 0)
                {
                    processId = Util.SaveAppoitnment(this.Configurations, this.CurrentInfo, processClasificationIds, this.CurrentCustomerState.Id);
                    // After booking, the slot hold belongs to the appointment, so the state no
                    // longer tracks it and later steps will not unlock it.
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }
                else
                {
                    processId = Util.RescheduleProcess(this.Configurations, this.CurrentInfo, processClasificationIds);
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }

                return RedirectToAction("Detail", "Appointment", new { appointmentId = processId.Encrypt()});
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View();
        }

        /// <summary>
        /// Charges the card, then books or reschedules. Any payment failure shows the payment view
        /// again without booking.
        /// </summary>
        [HttpPost]
        public ActionResult ConfirmationPayment(FormCollection collection)
        {
            int processId = 0;
            List<int> processClasificationIds = new List<int>();
            double paymentCost = 0.0;
            string errorMessage = string.Empty;
            try
            {
                if (Util.ValidateServiceHasClassification(this.Configurations.VALREVEXClassificationMark, this.CurrentInfo.ServiceId) == false)
                {
                    throw EExceptionManager.EGetException(Util.MainURL(), (int)EExceptionManager.ExceptionCode.AppointmentRequired);
                }

                // The appointment type's cost takes precedence over the service's cost when the
                // type requires payment.
                if (this.CurrentInfo.AppointmentTypeRequirePayment)
                {
                    paymentCost = this.CurrentInfo.AppointmentTypePaymentCost;
                }
                else
                {
                    paymentCost = this.CurrentInfo.ServicePaymentCost;
                }

                // The card token is posted by the payment form. Without it, no charge is
                // attempted.
                if (collection.GetValue("payment_token") == null)
                {
                    this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, Resources.CustomErrors.ResourceManager.GetString("PE_1000"));
                    return View("ConfirmationPayment");
                }

                this.ViewBag.TokenInfo = collection.GetValue("payment_token").AttemptedValue;
                var objPayment = new PaymentLogic(this.ViewBag.TokenInfo, this.Configurations.PayScapeUserName, this.Configurations.PayScapePassword);
                objPayment.DoPayment(paymentCost);

                if (objPayment.IsSuccessPayment == false)
                {
                    if (objPayment.ResponseCode != 0)
                    {
                        // Gateway response codes map to resource keys of the form "PE_" plus the
                        // code. The gateway's full message is used when the lookup throws.
                        errorMessage = "PE_" + objPayment.ResponseCode.ToString().Trim();
                        try
                        {
                            this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, Resources.CustomErrors.ResourceManager.GetString(errorMessage));
                        }
                        catch (Exception)
                        {
                            this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, objPayment.FullWsMessage);
                        }
                    }
                    else
                    {
                        this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, objPayment.FullWsMessage);
                    }                    
                    return View("ConfirmationPayment");
                }

                // The transaction id is stored before booking so that the saved appointment can
                // refer to the payment.
                this.CurrentInfo.CurrentPaymentToken = objPayment.TransactionId;

                processClasificationIds.Add(this.Configurations.VALREVEXClassificationMark);
                if (this.CurrentInfo.ProcessId == 0)
                {
                    // The slot hold fields are not cleared on this path, unlike in Confirmation.
                    processId = Util.SaveAppoitnment(this.Configurations, this.CurrentInfo, processClasificationIds, this.CurrentCustomerState.Id);
                }
                else
                {
                    processId = Util.RescheduleProcess(this.Configurations, this.CurrentInfo, processClasificationIds);
                }

                return RedirectToAction("Detail", "Appointment", new { appointmentId = processId.Encrypt() });
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View();
        }

        /// <summary>
        /// Lists units together with each unit's next available slot. Any held slot is released
        /// first, and a message left by a failed booking redirect is shown.
        /// </summary>
        public ActionResult UnitDatesNextAvailable(string input  = "", bool visibleGoogleMaps = false)
        {
            VALREVEX.Models.ModelUnitsNextAvailable list = new VALREVEX.Models.ModelUnitsNextAvailable();
            List<Unit> units = new List<Unit>();
            // The parameter is always overridden, so the map never shows on this view.
            visibleGoogleMaps = false;
            int numberOfElements = 0,
                pageCount = 0;
            string sort = string.Empty;
            this.CurrentInfo.CurrentPage = 1;
            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.UnitId = 0;
            this.CurrentInfo.UnitName = string.Empty;
            
            try
            {
                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }

                // A message is read from TempData once and then cleared, so it is not shown again
                // on the next request.
                if (TempData["MessageView"] != null)
                {
                    VALREVEX.ACFClass.MessageView viewMessage = (VALREVEX.ACFClass.MessageView) TempData["MessageView"];
                    TempData["MessageView"] = null;
                    this.ViewData["MessageView"] = viewMessage;
                }

                TempData["MessageView"] = null;

                units = Util.LoadUnits(ref numberOfElements, ref pageCount, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName,this.CurrentInfo.ServiceTypeId, sort, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);

                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;

                this.CurrentInfo.SelectedStep = GetNumberStep("UnitDatesNextAvailable", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);

                for (int i = 0; i < units.Count; i++)
                {
                    list.UnlitNAIList.Add(new VALREVEX.Models.ModelUnitNextAvailableItem
                    {
                        UnitInformation = units[i],
                        NextAvailableCalendar = units[i].CloseNextAvailableCalendarId,
                        NextAvailableTime = units[i].CloseNextAvailableStartTime,
                        NextAvailableServiceId = units[i].CloseNextAvailableServiceId,
                        NextAvailableCalendarInfo = units[i].CloseNextAvailableCalendarInfo
                    });
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.Input = input;
            return View(list); 
        }

        public ActionResult UnitDatesNextAvailableNextUnits(string input  = "", bool visibleGoogleMaps = false)
        {
            VALREVEX.Models.ModelUnitsNextAvailable list = new VALREVEX.Models.ModelUnitsNextAvailable();
            List<Unit> units = new List<Unit>();
            visibleGoogleMaps = false;
            int numberOfElements = 0,
                pageCount = 0;
            string view = string.Empty;
            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.UnitId = 0;
            this.CurrentInfo.UnitName = string.Empty;
           
            try
            {
                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }

                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage + 1;

                units = Util.LoadUnits(ref numberOfElements, ref pageCount, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName,this.CurrentInfo.ServiceTypeId, view, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);

                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;

                this.CurrentInfo.SelectedStep = GetNumberStep("UnitDatesNextAvailable", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);

                for (int i = 0; i < units.Count; i++)
                {
                    list.UnlitNAIList.Add(new VALREVEX.Models.ModelUnitNextAvailableItem
                    {
                        UnitInformation = units[i],
                        NextAvailableCalendar = units[i].CloseNextAvailableCalendarId,
                        NextAvailableTime = units[i].CloseNextAvailableStartTime,
                        NextAvailableServiceId = units[i].CloseNextAvailableServiceId,
                        NextAvailableCalendarInfo = units[i].CloseNextAvailableCalendarInfo
                    });
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.Input = input;
            return View("UnitDatesNextAvailable", list);
        }

        public ActionResult UnitDatesNextAvailablePreviousUnits(string input = "", bool visibleGoogleMaps = false)
        {
            VALREVEX.Models.ModelUnitsNextAvailable list = new VALREVEX.Models.ModelUnitsNextAvailable();
            List<Unit> units = new List<Unit>();
            visibleGoogleMaps = false;
            int numberOfElements = 0,
                pageCount = 0;
            string view = string.Empty;
            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.UnitId = 0;
            this.CurrentInfo.UnitName = string.Empty;
           
            try
            {
                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }

                this.CurrentInfo.CurrentPage = this.CurrentInfo.CurrentPage - 1;

                units = Util.LoadUnits(ref numberOfElements, ref pageCount, EService.ServiceQueueManagment.MustUseQueueManagment, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceName, this.CurrentInfo.SelectedLanguage, this.CurrentInfo.ServiceAppointmentTypeName,this.CurrentInfo.ServiceTypeId, view, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.CurrentPage, this.Configurations.MaxPageSize);

                this.ViewData["PageCount"] = pageCount;
                this.ViewData["RowCount"] = numberOfElements;
                this.ViewData["CurrentPage"] = this.CurrentInfo.CurrentPage;

                this.CurrentInfo.SelectedStep = GetNumberStep("UnitDatesNextAvailable", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage);

                for (int i = 0; i < units.Count; i++)
                {
                    list.UnlitNAIList.Add(new VALREVEX.Models.ModelUnitNextAvailableItem
                    {
                        UnitInformation = units[i],
                        NextAvailableCalendar = units[i].CloseNextAvailableCalendarId,
                        NextAvailableTime = units[i].CloseNextAvailableStartTime,
                        NextAvailableServiceId = units[i].CloseNextAvailableServiceId,
                        NextAvailableCalendarInfo = units[i].CloseNextAvailableCalendarInfo
                    });
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            this.CurrentInfo.Input = input;
            return View("UnitDatesNextAvailable", list);
        }

        /// <summary>
        /// Locks a unit's next available slot and stores the unit, service and time. On failure it
        /// returns to the list with the message kept in TempData.
        /// </summary>
        public ActionResult UnitDatesNextAvailableBookNow(int serviceId, int unitId, int calendarId, int startime, DateTime dateselected, string serviceName = "", string unitName = "", string input = "", bool visibleGoogleMaps = false)
        {            
            string result = string.Empty;
            bool enableVALREVEXTrace = true;

            try
            {
                result = Util.MainURL();
                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }
                List<JalveTix.Library.Class.GroupCalendarSlot> listCalendarSlots = ECalendar.GetSlotsGrouped(result, calendarId, this.CurrentInfo.ServiceAppointmentTypeId, 0, "").GroupCalendarSlots;
                if (!listCalendarSlots.Exists(x => x.GroupStartTime == startime))
                {
                    // Only this expected case uses the controller's trace setting. Unexpected
                    // errors are always traced.
                    enableVALREVEXTrace = this.EnableVALREVEXTrace;
                    throw new Exception(Resources.WizardAppt.TimeNotLongerAvailable.ToString());
                }

                var objResult = ECalendar.CustomLockSlots(result, calendarId, 20, 0, startime, this.CurrentInfo.ServiceAppointmentTypeId, "");
                this.CurrentInfo.FirstLockSlot = objResult.fistLockedSlot;
                
                if (this.CurrentInfo.PreviousCalendarId == 0)
                {
                    this.CurrentInfo.PreviousCalendarId = calendarId;
                }
                else
                {
                    this.CurrentInfo.PreviousCalendarId = CurrentInfo.CalendarId;
                }
                
                this.CurrentInfo.CalendarId = calendarId;
                this.CurrentInfo.SelectedTime = startime;
                this.CurrentInfo.ServiceId = serviceId;
                this.CurrentInfo.SelectedDate = dateselected;
                this.CurrentInfo.ServiceName = serviceName;
                this.CurrentInfo.UnitId = unitId;
                this.CurrentInfo.UnitName = unitName;
                // The step name here has spaces, unlike "UnitDatesNextAvailable" used when the
                // list is shown. Both names must match the flow's step names.
                this.CurrentInfo.SelectedStep = this.GetNumberStep("Unit Dates Next Available", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;

                return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTixException ex)
            {                
                TempData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {                
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, enableVALREVEXTrace), MessageView.Types.Error);
            }

            return RedirectToAction("UnitDatesNextAvailable", new { input = input, visibleGoogleMaps = visibleGoogleMaps });
        }

        /// <summary>
        /// AJAX call that returns the calendars for a unit and service. sId and uId must be
        /// numeric, or Convert throws and Code -1 is returned.
        /// </summary>
        public JsonResult GetUnitDatesNextAvailableCalendars(string sId, string uId)
        {
            JsonResponse result = new JsonResponse();
            string calendars = string.Empty;
            int serviceId = 0,
                serviceTypeId = 0;
            this.CurrentInfo.AppointmentTypeIsRequired = false;
            this.CurrentInfo.SelectedTime = 0;
            this.CurrentInfo.SelectedDate = DateTime.MinValue;
            CurrentInfo stateTemp;
            int closeNextAvailableCalendarId = 0;
            DateTime closeNextAvailableDate = DateTime.Today;

            try
            {
                this.CurrentInfo.ServiceId = Convert.ToInt32(sId);
                this.CurrentInfo.UnitId = Convert.ToInt32(uId);

                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }

                stateTemp = this.CurrentInfo;
                if (Util.TryToFindService(ref stateTemp, EService.ServiceQueueManagment.MustUseQueueManagment) == true)
                {
                    this.CurrentInfo = stateTemp;
                    if (this.CurrentInfo.AppointmentTypeIsRequired == true && this.CurrentInfo.ServiceAppointmentTypeId == 0)
                    {
                        throw new Exception(Resources.Appointment.AppointmentTypeRequired);
                    }

                    calendars = Util.LoadCalendarsWithFiltering(ref serviceId, ref serviceTypeId, ref closeNextAvailableCalendarId, ref closeNextAvailableDate, this.CurrentInfo.ServiceId, this.CurrentInfo.UnitId, this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.ServiceAppointmentTypeName);
                    if (this.CurrentInfo.ServiceId == 0 && serviceId > 0)
                    {
                        this.CurrentInfo.ServiceId = serviceId;
                    }
                    if (this.CurrentInfo.ServiceTypeId == 0 && serviceTypeId > 0)
                    {
                        this.CurrentInfo.ServiceTypeId = serviceTypeId;
                    }
                }

                if (string.IsNullOrEmpty(calendars) || string.IsNullOrWhiteSpace(calendars))
                {
                    throw new Exception(Resources.WidgetAppt.NoCalendar);
                }

                result.Result = calendars;
                result.Code = 0;
            }
            catch (JalveTixException ex)
            {
                result.Message = new MessageView(MessageView.Types.Error, ex.Message);
                result.Code = -1;
            }
            catch (Exception ex)
            {
                result.Message = new MessageView(MessageView.Types.Error, ex.Message);
                result.Code = -1;
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetUnitDatesNextAvailableSlotsTime(string sId, string uId, string date)
        {
            JsonResponse result = new JsonResponse();
            DateTime dateTime = new DateTime();
            try
            {
                this.CurrentInfo.ServiceId = Convert.ToInt32(sId);
                this.CurrentInfo.UnitId = Convert.ToInt32(uId);

                // The date is tried as en-US, then es-MX, then exact MM/dd/yyyy, then dd/MM/yyyy.
                // If the last one fails, the exception is reported as Code -1.
                if (!DateTime.TryParse(date, new CultureInfo("en-US"), DateTimeStyles.None, out dateTime) && !DateTime.TryParse(date, new CultureInfo("es-MX"), DateTimeStyles.None, out dateTime))
                {
                    try
                    {
                        dateTime = DateTime.ParseExact(date, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        dateTime = DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    }
                }

                ObjectGroupCalendarSlots groupCalendarSlots = new ObjectGroupCalendarSlots();
                int idCalendar = 0;

                JalveTix.Library.Result.ObjectService objService = Util.GetCalendars(this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.ServiceId);
                if (objService.ReturnCode != 0)
                {
                    throw new Exception(objService.ReturnMessage);
                }
                objService.Calendars.RemoveAll(x => x.IsFull == true);

                foreach (JalveTix.Library.Class.Calendar item in objService.Calendars)
                {
                    if (item.CalendarDate == dateTime)
                    {
                        idCalendar = item.Id;
                        break;
                    }
                }

                if (this.CurrentInfo.PreviousCalendarId == 0)
                {
                    this.CurrentInfo.PreviousCalendarId = idCalendar;
                }
                else
                {
                    this.CurrentInfo.PreviousCalendarId = CurrentInfo.CalendarId;
                }

                this.CurrentInfo.CalendarId = idCalendar;
                this.CurrentInfo.SelectedDate = dateTime;

                groupCalendarSlots = Util.GetFilterSlots(dateTime, idCalendar, this.CurrentInfo.ServiceAppointmentTypeId);
                // GetFilterSlots may return null, as the null check in SlotsTime allows. Here that
                // would throw and be reported as Code -1.
                result.Result = groupCalendarSlots.GroupCalendarSlots;
            }
            catch (JalveTixException ex)
            {
                result.Message = new MessageView(MessageView.Types.Error, ex.Message);
                result.Code = -1;
            }
            catch (Exception ex)
            {
                result.Message = new MessageView(MessageView.Types.Error, ex.Message);
                result.Code = -1;
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Handles a pick posted from the next-available list: it checks the slot, locks it and
        /// fills in service and unit names. A missing date or time returns to the list with a
        /// message.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult UnitDatesNextAvailable(FormCollection form, string input = "", bool visibleGoogleMaps = false)
        {
            VALREVEX.Models.ModelUnitsNextAvailable list = new VALREVEX.Models.ModelUnitsNextAvailable();
            List<Unit> units = new List<Unit>();
            JalveTix.Library.Result.ObjectService objServices = new ObjectService();
            visibleGoogleMaps = false;
            string view = string.Empty;            
            this.CurrentInfo.CurrentPage = 1;
            this.CurrentInfo.VisibleGoogleMaps = visibleGoogleMaps;
            int previousCalendarId = this.CurrentInfo.CalendarId;
            this.CurrentInfo.CalendarId = 0;

            int selectedPickedserviceId = 0,
                selectedUnitId = 0,
                selectedStartime = 0,
                selectedCalendarId = 0;
            string result = string.Empty,
                errors = string.Empty,
                sort = string.Empty;
            DateTime selectedDate = DateTime.MinValue;
            bool enableVALREVEXTrace = true;

            try
            {
                if (form["PickedserviceId"] != null) { selectedPickedserviceId = Convert.ToInt32(form["PickedserviceId"]); }
                if (form["Pickeddateselected"] != null)
                {
                    if (string.IsNullOrEmpty(form["Pickeddateselected"]) || string.IsNullOrWhiteSpace(form["Pickeddateselected"]))
                    {
                        this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, Resources.WizardAppt.MustSelectDate);
                        // The goto skips lookup and locking, but still clears the selection at
                        // CarryOn before redirecting.
                        goto CarryOn;
                    }

                    selectedDate = Convert.ToDateTime(form["Pickeddateselected"]);
                }
                if (form["Pickedstartime"] != null) 
                { 
                    selectedStartime = Convert.ToInt32(form["Pickedstartime"]);
                    // A start time of -1 is what the form sends when no time is picked.
                    if (selectedStartime == -1)
                    {
                        this.ViewData["MessageView"] = new MessageView(MessageView.Types.Error, Resources.WizardAppt.MustSelectTime);
                        goto CarryOn;
                    }
                }
                if (form["PickedunitId"] != null) { selectedUnitId = Convert.ToInt32(form["PickedunitId"]); }

                JalveTix.Library.Result.ObjectService objService = Util.GetCalendars(this.CurrentInfo.ServiceAppointmentTypeId, this.CurrentInfo.ServiceId);
                if (objService.ReturnCode != 0)
                {
                    throw new Exception(objService.ReturnMessage);
                }

                objService.Calendars.RemoveAll(x => x.IsFull == true);
                foreach (JalveTix.Library.Class.Calendar item in objService.Calendars)
                {
                    if (item.CalendarDate == selectedDate)
                    {
                        selectedCalendarId = item.Id;
                        break;
                    }
                }
                if (this.CurrentInfo.PreviousCalendarId == 0)
                {
                    this.CurrentInfo.PreviousCalendarId = selectedCalendarId;
                }
                else
                {
                    this.CurrentInfo.PreviousCalendarId = previousCalendarId;
                }
                this.CurrentInfo.CalendarId = selectedCalendarId;


                objServices = EService.GetExtended(Util.MainURL(), selectedPickedserviceId, this.CurrentInfo.SelectedLanguage, true, true, "");
                // The slot is locked only when the picked service loads. Otherwise the code falls
                // through to CarryOn and the selection is cleared.
                if (objServices.ReturnCode == 0)
                {
                    result = Util.MainURL();
                    List<JalveTix.Library.Class.GroupCalendarSlot> listCalendarSlots = ECalendar.GetSlotsGrouped(result, selectedCalendarId, this.CurrentInfo.ServiceAppointmentTypeId, 0, "").GroupCalendarSlots;
                    if (!listCalendarSlots.Exists(x => x.GroupStartTime == selectedStartime))
                    {
                        enableVALREVEXTrace = this.EnableVALREVEXTrace;
                        throw new Exception(Resources.WizardAppt.TimeNotLongerAvailable.ToString());
                    }

                    var objResult = ECalendar.CustomLockSlots(result, selectedCalendarId, 20, 0, selectedStartime, this.CurrentInfo.ServiceAppointmentTypeId, "");
                    this.CurrentInfo.FirstLockSlot = objResult.fistLockedSlot;

                    this.CurrentInfo.SelectedTime = selectedStartime;
                    this.CurrentInfo.ServiceId = selectedPickedserviceId;
                    this.CurrentInfo.SelectedDate = selectedDate;
                    this.CurrentInfo.UnitId = selectedUnitId;
                    this.CurrentInfo.ServiceName = objServices.ServiceInfoExtended.ServiceInformation.Name;
                    this.CurrentInfo.UnitName = objServices.ServiceInfoExtended.UnitInformation.Name;
                    this.CurrentInfo.SelectedStep = this.GetNumberStep("Unit Dates Next Available", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;

                    return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
                }
            // Reached after a validation message or a failed service lookup. It resets the choices
            // so that the list starts fresh.
            CarryOn: ;
                this.CurrentInfo.ServiceId = 0;
                this.CurrentInfo.SelectedDate = DateTime.Today;
                this.CurrentInfo.UnitId = 0;
                this.CurrentInfo.ServiceName = string.Empty;
                this.CurrentInfo.UnitName = string.Empty;
            }
            catch (JalveTixException ex)
            {
                TempData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, enableVALREVEXTrace), MessageView.Types.Error);
            }

            return RedirectToAction("UnitDatesNextAvailable", new { input = input, visibleGoogleMaps = visibleGoogleMaps });
        }

        /// <summary>
        /// Single-page variant in which appointment type, date and time are picked from cascading
        /// lists for the current service.
        /// </summary>
        public ActionResult UnitAppTypeDate()
        {            
            VALREVEX.Models.UnitAppTypeDate unitAppTypes = new VALREVEX.Models.UnitAppTypeDate();
            JalveTix.Library.Result.ObjectService objService = new JalveTix.Library.Result.ObjectService();
            string result = string.Empty;

            try
            {
                if (this.CurrentInfo.FirstLockSlot > 0 && this.CurrentInfo.PreviousCalendarId > 0)
                {
                    ECalendar.CalendarUnlockSlots(Util.MainURL(), this.CurrentInfo.PreviousCalendarId, this.CurrentInfo.FirstLockSlot, 0, "");
                    this.CurrentInfo.FirstLockSlot = 0;
                    this.CurrentInfo.PreviousCalendarId = 0;
                }

                objService = EService.GetExtended(Util.MainURL(), this.CurrentInfo.ServiceId, this.CurrentInfo.SelectedLanguage, true, true, "");
                result = objService.ReturnCode.ToString();
                if (objService.ServiceInfoExtended.ServiceInformation.Id > 0)
                {
                    this.CurrentInfo.UnitId = objService.ServiceInfoExtended.UnitInformation.Id;
                    // The unit's OTDescription is read as two parts separated by '|': working
                    // hours and contact details, each split on '_'. Any other number of parts is
                    // ignored.
                    string[] myStringArray = objService.ServiceInfoExtended.UnitInformation.OTDescription.Split('|');
                    if (myStringArray.Length == 2)
                    {
                        string[] workingHrsOperations = myStringArray[0].Split('_');
                        for (int i = 0; i < workingHrsOperations.Length; i++)
                        {
                            unitAppTypes.WorkingHrsOperation.Add(workingHrsOperations[i]);
                        }

                        string[] requestOperations = myStringArray[1].Split('_');
                        for (int i = 0; i < requestOperations.Length; i++)
                        {
                            unitAppTypes.ContactInformation.Add(requestOperations[i]);
                        }
                    }

                    this.ViewData["HasAppointmentsTypes"] = (objService.ServiceInfoExtended.AllowedAppointmentsTypes.Count > 0 ? true : false);
                    this.ViewData["RequiredAppointmentType"] = objService.ServiceInfoExtended.ServiceInformation.IsAppointmentTypeRequired;                    
                }
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(unitAppTypes);
        }

        public ActionResult UnitAppTypeDateTrainig()
        {
            VALREVEX.Models.UnitAppTypeDate unitAppTypes = new VALREVEX.Models.UnitAppTypeDate();

            return View(unitAppTypes);
        }        
        
        /// <summary>
        /// Fills the appointment type list. On error it serializes the type list of a new, empty
        /// ObjectService.
        /// </summary>
        public JsonResult Cascading_Get_UnitAppTypes()
        {
            string result = string.Empty;
            JalveTix.Library.Result.ObjectService objService = new JalveTix.Library.Result.ObjectService();

            try
            { 
                objService = EService.GetExtended(Util.MainURL(), this.CurrentInfo.ServiceId, this.CurrentInfo.SelectedLanguage, true, true, "");
            }
            catch (JalveTixException)
            {
                objService = new ObjectService();
            }
            catch (Exception)
            {
                objService = new ObjectService();
            }

            return Json(objService.ServiceInfoExtended.AllowedAppointmentsTypes.Select(c => new { id = c.Id, name = c.OTName }), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the dates for the chosen type. The type is stored only when dates exist and the
        /// id is positive, so a type with no dates leaves it at 0.
        /// </summary>
        public JsonResult Cascading_Get_AvailableDates(int? ddlAppType)
        {
            List<JalveTix.Library.Class.Calendar> listCalendar = new List<JalveTix.Library.Class.Calendar>();
            int serviceId = 0,
                serviceTypeId = 0;
            this.CurrentInfo.ServiceAppointmentTypeId = 0;

            try
            {
                listCalendar = Util.LoadCalendarsWithFilteringAsListString(ref serviceId, ref serviceTypeId, this.CurrentInfo.ServiceId, this.CurrentInfo.UnitId, Convert.ToInt32(ddlAppType), string.Empty);
                if (listCalendar.Count > 0 && Convert.ToInt32(ddlAppType) > 0)
                {
                    this.CurrentInfo.ServiceAppointmentTypeId = Convert.ToInt32(ddlAppType);
                }
            }
            catch (JalveTixException)
            {
                listCalendar = new List<JalveTix.Library.Class.Calendar>();
            }
            catch (Exception)
            {
                listCalendar = new List<JalveTix.Library.Class.Calendar>();
            }

            return Json(listCalendar.OrderBy(x => x.CalendarDate).Select(c => new { id = c.Id, name = c.CalendarDate.ToShortDateString() }), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the times for a chosen calendar. An id of 0 means no dates were offered and
        /// returns the empty list.
        /// </summary>
        public JsonResult Cascading_Get_AvailableTimes(int? ddlDates)
        {
            ObjectGroupCalendarSlots calendars = new ObjectGroupCalendarSlots();
            ObjectCalendar objCalendar = new ObjectCalendar();
            int idCalendar = 0;                                  

            try
            {
                //If no dates available return empty filler.
                if (ddlDates == 0 && ddlDates != null)
                {
                    return Json(calendars.GroupCalendarSlots.Select(p => new { id = p.GroupStartTime, name = p.GroupStartTimeDisplay }), JsonRequestBehavior.AllowGet);
                }

                idCalendar = Convert.ToInt32(ddlDates);
                if (this.CurrentInfo.PreviousCalendarId == 0)
                {
                    this.CurrentInfo.PreviousCalendarId = idCalendar;
                }
                else
                {
                    this.CurrentInfo.PreviousCalendarId = CurrentInfo.CalendarId;
                }

                this.CurrentInfo.CalendarId = idCalendar;                
                objCalendar = ECalendar.GetCalendarById(Util.MainURL(), Convert.ToInt32(idCalendar), "");
                // An unknown calendar clears CalendarId and returns an empty list.
                if (objCalendar.ReturnCode != 0)
                {
                    calendars = new ObjectGroupCalendarSlots();
                    this.CurrentInfo.CalendarId = 0;
                    goto ExitFunction;
                }

                this.CurrentInfo.SelectedDate = objCalendar.Calendar.CalendarDate;                
                calendars = Util.GetFilterSlotsAsString(this.CurrentInfo.SelectedDate, this.CurrentInfo.CalendarId, this.CurrentInfo.ServiceAppointmentTypeId);                
                if (calendars != null && calendars.GroupCalendarSlots.Count > 0)
                {
                    return Json(calendars.GroupCalendarSlots.Select(p => new { id = p.GroupStartTime, name = p.GroupStartTimeDisplay }), JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                calendars = new ObjectGroupCalendarSlots();
            }

        ExitFunction:
            return Json(calendars.GroupCalendarSlots.Select(p => new { id = p.GroupStartTime, name = p.GroupStartTimeDisplay }), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Checks and locks the picked slot, then stores the type, calendar, date and the unit's
        /// description details before advancing.
        /// </summary>
        [HttpPost]
        public ActionResult UnitAppTypeDate(FormCollection form)
        {
            VALREVEX.Models.UnitAppTypeDate unitAppTypes = new VALREVEX.Models.UnitAppTypeDate();
            JalveTix.Library.Result.ObjectService objService = new JalveTix.Library.Result.ObjectService();
            JalveTix.Library.Result.ObjectCalendar objCalendar = new JalveTix.Library.Result.ObjectCalendar();
            string result = string.Empty;
            int selectedAppType = 0,
                calendarId = 0,
                selectedDatetime = 0;

            try
            {
                if (form["ddlAppType"] != null) { selectedAppType = Convert.ToInt32(form["ddlAppType"]); }
                if (form["ddlDates"] != null) { calendarId = Convert.ToInt32(form["ddlDates"]); }
                if (form["ddlTime"] != null) { selectedDatetime = Convert.ToInt32(form["ddlTime"]); }
                result = Util.MainURL();


                List<JalveTix.Library.Class.GroupCalendarSlot> listCalendarSlots = ECalendar.GetSlotsGrouped(result, calendarId, this.CurrentInfo.ServiceAppointmentTypeId, 0, "").GroupCalendarSlots;
                if (!listCalendarSlots.Exists(x => x.GroupStartTime == selectedDatetime))
                {
                    throw new Exception(Resources.WizardAppt.TimeNotLongerAvailable.ToString());
                }

                var objResult = ECalendar.CustomLockSlots(result, calendarId, 20, 0, selectedDatetime, this.CurrentInfo.ServiceAppointmentTypeId, "");

                // The slot check and lock above use the appointment type already in state, and
                // only then is the newly posted type stored.
                this.CurrentInfo.ServiceAppointmentTypeId = selectedAppType;
                this.CurrentInfo.CalendarId = calendarId;
                if (this.CurrentInfo.PreviousCalendarId == 0)
                {
                    this.CurrentInfo.PreviousCalendarId = calendarId;
                }
                else
                {
                    this.CurrentInfo.PreviousCalendarId = CurrentInfo.CalendarId;
                }
                this.CurrentInfo.SelectedTime = selectedDatetime;
                this.CurrentInfo.FirstLockSlot = objResult.fistLockedSlot;

                objService = EService.GetExtended(result, this.CurrentInfo.ServiceId, this.CurrentInfo.SelectedLanguage, true, true, "");
                if (objService.ServiceInfoExtended.ServiceInformation.Id > 0)
                {
                    this.CurrentInfo.UnitId = objService.ServiceInfoExtended.UnitInformation.Id;
                    this.CurrentInfo.UnitName = objService.ServiceInfoExtended.UnitInformation.Name;
                    string[] myStringArray = objService.ServiceInfoExtended.UnitInformation.OTDescription.Split('|');
                    if (myStringArray.Length == 2)
                    {
                        string[] workingHrsOperations = myStringArray[0].Split('_');
                        for (int i = 0; i < workingHrsOperations.Length; i++)
                        {
                            unitAppTypes.WorkingHrsOperation.Add(workingHrsOperations[i]);
                        }

                        string[] requestOperations = myStringArray[1].Split('_');
                        for (int i = 0; i < requestOperations.Length; i++)
                        {
                            unitAppTypes.ContactInformation.Add(requestOperations[i]);
                        }
                    }

                    this.ViewData["HasAppointmentsTypes"] = (objService.ServiceInfoExtended.AllowedAppointmentsTypes.Count > 0 ? true : false);
                    this.ViewData["RequiredAppointmentType"] = objService.ServiceInfoExtended.ServiceInformation.IsAppointmentTypeRequired;


                }

                if (selectedAppType > 0)
                {
                    // Find returns null for a type the service does not allow, and reading .Name
                    // then throws, which the catch reports.
                    this.CurrentInfo.ServiceAppointmentTypeName = objService.ServiceInfoExtended.AllowedAppointmentsTypes.Find(x => x.Id == selectedAppType).Name;
                }
        
                objCalendar = ECalendar.GetCalendarById(result, calendarId, "");
                if (objCalendar.ReturnCode == 0)
                {
                    this.CurrentInfo.SelectedDate = objCalendar.Calendar.CalendarDate;
                }
                this.CurrentInfo.SelectedStep = GetNumberStep("Unit AppType Date", this.CurrentInfo.SelectedFlowId, this.CurrentInfo.SelectedLanguage) + 1;

                return RedirectToAction("Index", new { flowId = this.CurrentInfo.SelectedFlowId.Encrypt() });
            }
            catch (JalveTixException ex)
            {
                this.ViewData["MessageView"] = new MessageView(ex, MessageView.Types.Error);
            }
            catch (Exception ex)
            {
                this.ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(unitAppTypes);
        }
    }
}
