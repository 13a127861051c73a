/*
 * Drives a widget wizard for creating an e-ticket. First a flow is chosen: SetFlow redirects when
 * only one exists, and Index stores it. The page then calls the JSON actions in turn to list and
 * pick a unit (by list, location or zip code), a service type and a service. Each pick is written
 * into the CurrentInfo object, and later actions read it as filters, so one step's choice shapes
 * the next step's query. Create ends the sequence by saving the customer form and raising a ticket
 * for the stored ServiceId.
 */
using MVCEncrypt;
using Newtonsoft.Json;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using VALREVEX.ACFClass;
using VALREVEXLibrary;
using static JalveTix.Library.Class.JalveTixException;
using static JalveTix.Library.Interfase.EService;
using Util = VALREVEX.ACFClass.Util;


namespace VALREVEX.Controllers
{
    /// <summary>
    /// Most JSON actions here reply in one shape: Code 0 with Result on success, or Code -1 with a
    /// MessageView holding the exception text. They use JsonRequestBehavior.AllowGet so plain GET
    /// calls from the page are answered.
    /// </summary>
    public class WidgetETicketController : BaseController
    {
        /// <summary>
        /// The flowId reaching this action is the value SetFlow passed through Encrypt(); this
        /// filter is applied so the action receives it as the int parameter.
        /// </summary>
        [MVCDecryptFilterAttribute(secret = "VALREVEXKey")]
        public ActionResult Index(int flowId)
        {
            string extraInfo = string.Empty;
            List<CustomerForm> customerForms = new List<CustomerForm>();
            // Loaded outside the try, so a failure here is not turned into a MessageView and
            // escapes the action.
            customerForms = Util.GetCustomerForm(CustomerForm.FormTypeFilter.NewETicket, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);

            try
            {
                // The license check comes first, so an invalid license always goes Home, even when
                // a flowId is given.
                if (!Configurations.VALREVEXLicenseValid)
                {
                    return RedirectToAction("Index", "Home");
                }
                else
                if (flowId == 0)
                {
                    // A flowId of 0 means no flow was chosen, so the request goes to the regular
                    // ETicket creation page instead of the widget.
                    return RedirectToAction("Create", "ETicket");
                }

                CurrentInfo.SelectedFlowId = flowId;
                CurrentInfo.FormSteps = Util.GetFormSteps(flowId, Configurations.DefaultLanguage);
                // The returned flow is not kept. An exception it raises still reaches the catch
                // blocks and is shown on the view.
                EFlow.GetFlow(Util.MainURL(), CurrentInfo.SelectedLanguage, CurrentInfo.SelectedFlowId.ToString());

            }
            catch (JalveTixException exc)
            {
                ViewData["MessageView"] = new MessageView(exc, MessageView.Types.Error);
            }
            catch (Exception exc)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), exc), MessageView.Types.Error);
            }

            return View(customerForms);
        }

        public ActionResult SetFlow()
        {
            ObjectFlow flow = null;

            try
            {
                // As in MobileETicket.SetFlow, a new ticket starts with nothing chosen.
                CurrentInfo.ResetCurrentInformationData();
                // Lists every flow for the selected language. The user is only asked to choose
                // when more than one comes back.
                flow = EFlow.GetFlowAll(Util.MainURL(), CurrentInfo.SelectedLanguage, "0", "");

                if (flow.FlowList.Count == 1)
                {
                    // With exactly one flow there is nothing to choose, so Index is opened
                    // directly with that flow's id encrypted.
                    return RedirectToAction("Index", new { flowId = flow.FlowList[0].Id.Encrypt() });
                }

            }
            catch (JalveTixException oEx)
            {
                TempData["MessageView"] = new MessageView(oEx, MessageView.Types.Error);
            }
            catch (Exception exc)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), exc), MessageView.Types.Error);
            }

            // If the lookup threw, flow is still null and the view gets a null model, with the
            // error left in TempData.
            return View(flow?.FlowList);
        }

        public JsonResult GetSteps()
        {
            JsonResponse jsonResponse = new JsonResponse();
            try
            {
                List<Step> appointmentSteps = new List<Step>();
                // SelectedFlowId is set by Index. A value of 0 or less means the wizard was opened
                // without a flow, so no steps are fetched.
                if (CurrentInfo.SelectedFlowId > 0)
                {
                    appointmentSteps = (EFlow.GetFlow(Util.MainURL(), CurrentInfo.SelectedLanguage, CurrentInfo.SelectedFlowId.ToString())).Flow.Steps;
                    jsonResponse.Code = 0;
                    jsonResponse.Result = appointmentSteps;
                }
                else
                {
                    jsonResponse.Code = -1;
                    jsonResponse.Message = new MessageView(MessageView.Types.Error, "Flow not selected");
                }

            }
            catch (Exception exc)
            {
                jsonResponse.Message = new MessageView(MessageView.Types.Error, exc.Message);
                jsonResponse.Code = -1;
            }

            return Json(jsonResponse, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Units(string input = "")
        {
            JsonResponse jsonResp = new JsonResponse();
            List<Unit> Units = new List<Unit>();
            int totalPages = 0;
            int totalRecords = 0;
            string appointmentTypes = string.Empty;

            // Paging and the current unit are cleared before the search, so the LoadUnits call
            // below always receives UnitId 0 and page 1.
            CurrentInfo.CurrentPage = 1;
            CurrentInfo.UnitId = 0;
            CurrentInfo.UnitName = string.Empty;

            try
            {
                Units = Util.LoadUnits(ref totalRecords, ref totalPages, ServiceQueueManagment.Disabled, CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                    string.Empty, CurrentInfo.ServiceTypeId, appointmentTypes, 0, 1, 0, null, null, 0, false);

                ViewData["PageCount"] = totalPages;
                ViewData["RowCount"] = totalRecords;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

                // Results are sorted by OTUnitName here, whatever order LoadUnits returned.
                Units = Units.OrderBy(o => o.OTUnitName).ToList();

                jsonResp.Result = Units;
                jsonResp.Code = 0;

                // The unit stays cleared after listing; a unit counts as chosen only after
                // SelectUnit stores one.
                CurrentInfo.UnitId = 0;
            }
            catch (Exception exc)
            {
                jsonResp.Message = new MessageView(MessageView.Types.Error, exc.Message);
                jsonResp.Code = -1;
            }

            return Json(jsonResp, JsonRequestBehavior.AllowGet);
        }

        public JsonResult SelectUnit(int unitId)
        {
            JsonResponse jsonResp = new JsonResponse();
            CurrentInfo curtemInf = new CurrentInfo();
            try
            {
                // The chosen unit is stored first, so TryToFindService works with it in the info
                // it receives.
                CurrentInfo.UnitId = unitId;

                curtemInf = CurrentInfo;
                // The call gets CurrentInfo by ref and may hand back a different object. It is
                // written back only when the call reports success. Code is 0 either way, so a
                // failed lookup is not reported to the caller.
                if (Util.TryToFindService(ref curtemInf, ServiceQueueManagment.Disabled))
                {
                    CurrentInfo = curtemInf;
                }

                jsonResp.Code = 0;
            }
            catch (Exception exc)
            {
                jsonResp.Message = new MessageView(MessageView.Types.Error, exc.Message);
                jsonResp.Code = -1;
            }

            return Json(jsonResp, JsonRequestBehavior.AllowGet);
        }

        public JsonResult UseMyLocation(string lat, string lng)
        {
            JsonResponse jsonResp = new JsonResponse();
            List<Unit> Units = new List<Unit>();
            int totalRecords = 0;
            int totalPages = 0;
            string appointmentTypes = string.Empty;

            CurrentInfo.CurrentPage = 1;
            CurrentInfo.UnitId = 0;
            CurrentInfo.UnitName = string.Empty;

            try
            {
                // lat and lng are passed on as the raw strings from the request, with no parsing
                // or range check here.
                Units = Util.LoadUnitsByLocation(ref totalRecords, ref totalPages, ServiceQueueManagment.Disabled, lat, lng, string.Empty, CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                    CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId, appointmentTypes, CurrentInfo.ServiceAppointmentTypeId, 1, 0, 0, false);

                jsonResp.Result = Units;
                jsonResp.Code = 0;

            }
            catch (Exception exc)
            {
                jsonResp.Message = new MessageView(MessageView.Types.Error, exc.Message);
                jsonResp.Code = -1;
            }

            return Json(jsonResp, JsonRequestBehavior.AllowGet);
        }

        public JsonResult UseZipCode(string zipCode)
        {
            JsonResponse jsonResp = new JsonResponse();
            List<Unit> Units = new List<Unit>();
            string country = string.Empty;
            int totalPages = 0;
            int totalRecords = 0;
            string appointmentTypes = string.Empty;

            CurrentInfo.CurrentPage = 1;
            CurrentInfo.UnitId = 0;
            CurrentInfo.UnitName = string.Empty;

            try
            {
                // country is always empty here, so only the zip code narrows the search.
                Units = Util.LoadUnitsByZipCode(ref totalRecords, ref totalPages, ServiceQueueManagment.Disabled, zipCode, country, CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage,
                    CurrentInfo.ServiceAppointmentTypeName, CurrentInfo.ServiceTypeId, appointmentTypes, CurrentInfo.ServiceAppointmentTypeId, 1, 0, null, null, true);

                ViewData["PageCount"] = totalPages;
                ViewData["RowCount"] = totalRecords;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

                jsonResp.Result = Units;
                jsonResp.Code = 0;

            }
            catch (Exception excGetUnits)
            {
                jsonResp.Message = new MessageView(MessageView.Types.Error, excGetUnits.Message);
                jsonResp.Code = -1;
            }

            return Json(jsonResp, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Services()
        {
            JsonResponse jsonResponse = new JsonResponse();
            int totalPages = 0;
            int totalRecords = 0;
            ObjectFlow flow = new ObjectFlow();
            int serviceOrder = 0;

            try
            {
                // Looks for the flow step whose Form is "Service"; its Grouped setting decides how
                // services are ordered.
                var currentStep = EFlow.GetFlow(Util.MainURL(), CurrentInfo.SelectedLanguage, CurrentInfo.SelectedFlowId.ToString()).Flow.Steps.FirstOrDefault(x => x.Form.ToString() == "Service");
                if (currentStep == null)
                {
                    // When the flow has no Service step, the action returns null instead of a
                    // JsonResponse, so the caller gets no JSON body.
                    return (null);
                }

                // The match ignores case and surrounding spaces. For example, " grouped by id "
                // becomes "GROUPED BY ID" and selects order 0. Any other text, including empty,
                // selects 1. A null Grouped throws, and the catch reports it as Code -1.
                if (currentStep.Grouped.Trim().ToUpper() == "GROUP BY ID" ||
                    currentStep.Grouped.Trim().ToUpper() == "GROUPED BY ID")
                {
                    serviceOrder = 0;
                }
                else
                {
                    serviceOrder = 1;
                }

                // Filters by the unit, service, service type and search phrase already stored in
                // CurrentInfo. Paging uses CurrentPage and Configurations.MaxPageSize.
                jsonResponse.Result = Util.LoadServices(ref totalRecords, ref totalPages, ServiceQueueManagment.Disabled, CurrentInfo.SelectedFlowId,
                    serviceOrder, CurrentInfo.UnitId, CurrentInfo.ServiceId, string.Empty, CurrentInfo.ServiceTypeId, CurrentInfo.ServiceAppointmentTypeName,
                    CurrentInfo.SelectedLanguage, CurrentInfo.SearchPhrase, CurrentInfo.ServiceAppointmentTypeId, CurrentInfo.CurrentPage, Configurations.MaxPageSize);

                // Options tells the page which ordering was used, mirroring serviceOrder: 0 gives
                // "OrderBy_Id" and 1 gives "OrderBy_Name".
                if (serviceOrder == 0)
                {
                    jsonResponse.Options = "OrderBy_Id";
                }
                else
                {
                    jsonResponse.Options = "OrderBy_Name";
                }

                jsonResponse.Code = 0;
            }
            catch (Exception exc)
            {
                jsonResponse.Message = new MessageView(MessageView.Types.Error, exc.Message);
                jsonResponse.Code = -1;
            }

            return Json(jsonResponse, JsonRequestBehavior.AllowGet);
        }

        public JsonResult SelectService(string service)
        {
            JsonResponse jsonResp = new JsonResponse();
            int serviceId = 0;
            CurrentInfo curtemInf = new CurrentInfo();

            try
            {
                // The argument may be an id or a name. For example, "42" sets ServiceId to 42,
                // while "Passport" fails to parse and is stored as ServiceName. "0" and negative
                // numbers are also stored as a name.
                int.TryParse(service, out serviceId);

                if (serviceId > 0)
                {
                    CurrentInfo.ServiceId = serviceId;
                }
                else
                {
                    CurrentInfo.ServiceName = service;
                }

                curtemInf = CurrentInfo;
                // Same write-back rule as SelectUnit: CurrentInfo is replaced only when
                // TryToFindService returns true.
                if (Util.TryToFindService(ref curtemInf, ServiceQueueManagment.Disabled))
                {
                    CurrentInfo = curtemInf;
                }

                jsonResp.Code = 0;
            }
            catch (Exception exc)
            {
                jsonResp.Message = new MessageView(MessageView.Types.Error, exc.Message);
                jsonResp.Code = -1;
            }

            return Json(jsonResp, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Always records the name, but looks up the id and cost only when the name has non-space
        /// text and a unit is already chosen. Otherwise ServiceId and PaymentServiceCost keep their
        /// previous values.
        /// </summary>
        private void CalculateServiceId(string serviceName)
        {
            CurrentInfo.ServiceName = serviceName;
            if (!String.IsNullOrEmpty(serviceName) && !String.IsNullOrWhiteSpace(serviceName) && CurrentInfo.UnitId > 0)
            {
                Service service = Util.GetServiceId(ServiceQueueManagment.Disabled, CurrentInfo.UnitId, CurrentInfo.ServiceName, CurrentInfo.SelectedLanguage);
                CurrentInfo.ServiceId = service.Id;
                CurrentInfo.PaymentServiceCost = (double)service.Cost;
            }

        }

        [HttpPost]
        public ActionResult LoadProcessCustomProperties(string service)
        {
            List<ProcessCustomProperty> props = new List<ProcessCustomProperty>();
            int serviceId = 0;

            try
            {
                // Only a positive id that differs from the stored one replaces ServiceId.
                // Unparsable or non-positive input keeps the earlier selection.
                if (int.TryParse(service, out serviceId) && serviceId > 0 && serviceId != CurrentInfo.ServiceId)
                {
                    CurrentInfo.ServiceId = serviceId;
                }

                props = EEntityType.GetCustomPropertiesWithFiltering(Util.MainURL(), "customer", true, "", "", "ET", "", "", "");

                // With no service selected, the full unfiltered property list is rendered.
                if (CurrentInfo.ServiceId > 0)
                {
                    Util.FilterProcessPropertiesByServiceConfiguration(CurrentInfo.ServiceId, ref props, CurrentInfo.SelectedLanguage);
                }

            }
            catch (JalveTixException oEx)
            {
                TempData["MessageView"] = new MessageView(oEx, MessageView.Types.Error);
            }
            catch (Exception exc)
            {
                TempData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), exc), MessageView.Types.Error);
            }

            // The partial is rendered even after an error, with whatever props held at that point;
            // the error itself travels in TempData.
            return PartialView("_ProcessCustomProperties", props);
        }

        public JsonResult ServiceTypes()
        {
            JsonResponse jsonResp = new JsonResponse();
            List<ServiceType> ServiceTypes = new List<ServiceType>();
            ObjectServiceType objectServiceType = new ObjectServiceType();
            int totalPages = 0;
            int totalRecords = 0;

            // Clears the page and the service type before listing, so the call below receives
            // ServiceTypeId 0.
            CurrentInfo.CurrentPage = 1;
            CurrentInfo.ServiceTypeId = 0;

            try
            {
                objectServiceType = Util.LoadServiceTypetByFilteringWithPaging(ref totalRecords, ref totalPages, CurrentInfo.ServiceTypeId,
                    CurrentInfo.ServiceAppointmentTypeName, ServiceQueueManagment.Disabled, CurrentInfo.SelectedLanguage, true, true, 1, 0); //nao retirar o disabled

                ViewData["PageCount"] = totalPages;
                ViewData["RowCount"] = totalRecords;
                ViewData["CurrentPage"] = CurrentInfo.CurrentPage;

                ServiceTypes = objectServiceType.ListServiceType;

                jsonResp.Result = ServiceTypes;
                jsonResp.Code = 0;

                // As with units, the type stays cleared until SelectServiceType stores one.
                CurrentInfo.ServiceTypeId = 0;
            }
            catch (Exception exc)
            {
                jsonResp.Message = new MessageView(MessageView.Types.Error, exc.Message);
                jsonResp.Code = -1;
            }

            return Json(jsonResp, JsonRequestBehavior.AllowGet);
        }

        public JsonResult SelectServiceType(string serviceType)
        {
            JsonResponse jsonResp = new JsonResponse();

            try
            {
                // An empty string leaves the earlier type in place. Null passes this test and
                // Convert.ToInt32 turns it into 0. Non-numeric text throws FormatException, which
                // is reported as Code -1.
                if (serviceType != string.Empty)
                {
                    CurrentInfo.ServiceTypeId = Convert.ToInt32(serviceType);
                }

                jsonResp.Code = 0;
            }
            catch (Exception exc)
            {
                jsonResp.Message = new MessageView(MessageView.Types.Error, exc.Message);
                jsonResp.Code = -1;
            }

            return Json(jsonResp, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the view with no model.
        /// </summary>
        public ActionResult ConfirmationPayment()
        {
            return View();
        }

        /// <summary>
        /// Returns the view with no model.
        /// </summary>
        public ActionResult ConfirmationNoPayment()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            List<CustomerForm> customerForms = new List<CustomerForm>();

            int customerID = 0;
            List<int> valrevexSelectedClassificationIds = new List<int>();
            int ticketId = 0;

            try
            {
                // When Configurations.LoginPage is false, the posted form is saved as the customer
                // and CurrentCustomerState is reloaded from the saved id. The ticket below is then
                // raised for that customer.
                if (!Configurations.LoginPage)
                {
                    customerForms = Util.GetCustomerForm(CustomerForm.FormTypeFilter.NewETicket, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                    customerID = Util.SaveCustomer(collection, CustomerForm.FormTypeFilter.NewETicket, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);
                    CurrentCustomerState = ECustomer.Get(Util.MainURL(), customerID.ToString()).Customer;
                }
                // A ticket is created only if the stored service carries the configured
                // VALREVEXClassificationMark. That one classification is the only one attached to
                // the ticket.
                if (Util.ValidateServiceHasClassification(Configurations.VALREVEXClassificationMark, CurrentInfo.ServiceId))
                {
                    valrevexSelectedClassificationIds.Add(Configurations.VALREVEXClassificationMark);
                    ticketId = Util.CreateNewETicket(CurrentInfo.ServiceId, valrevexSelectedClassificationIds, CurrentCustomerState.Id, CurrentInfo.SelectedLanguage);

                    if (ticketId == 0)
                    {
                        // A ticketId of 0 is treated as a failed creation and thrown as an error,
                        // so it is never used in the redirect.
                        throw EExceptionManager.EGetException(Util.MainURL(), 100006, false, null);
                    }

                    return RedirectToAction("Details", "ETicket", new { processId = ticketId.Encrypt() });
                }
                else
                {
                    throw EExceptionManager.EGetException(Util.MainURL(), 100005, false, null);
                }
            }
            catch (JalveTixException oEx)
            {
                ViewData["MessageView"] = new MessageView(oEx, MessageView.Types.Error);
            }
            catch (Exception exc)
            {
                ViewData["MessageView"] = new MessageView(EExceptionManager.EGetException(Util.MainURL(), exc), MessageView.Types.Error);
            }

            // Reached only on failure. customerForms is filled only when the LoginPage branch ran
            // before the error, otherwise the view gets an empty list.
            return View(customerForms);
        }
    }
}
