/*
 * Shows and removes the remembered devices of the signed-in customer through ECustomer service
 * calls keyed by CurrentCustomerState.Id. Index fetches the list and renders it; Delete removes
 * one device by UUID and redirects to Index. Service errors are stored as ViewData messages rather
 * than thrown, and ViewData does not survive the redirect, so a failed delete shows no message on
 * the next page.
 */
#region

using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web.Mvc.Filters;
using VALREVEX.ACFClass;
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Modules;
using JalveTix.Library.Result;
using VALREVEX.Models;
using Util = VALREVEX.ACFClass.Util;

#endregion

namespace VALREVEX.Controllers
{
    public class TrustedDeviceController : BaseController
    {
        

        public ActionResult Index()
        {
            
            var devices = new List<VALREVEX_CustomerTrustedDevice>();

            try
            {
                // GetTrustedDevices catches its own service errors, so these handlers only see
                // what escapes it.
                devices = GetTrustedDevices();
                
            }
            
            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception, MessageView.Types.Error);
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }

            return View(devices);
        }

        [HttpPost]
        public ActionResult Delete(string UUID)
        {
            // The boolean result is ignored; the redirect happens either way.
            DeleteDevice(UUID);
            return RedirectToAction("Index");
        }

        #region WCF_API

        /// <summary>
        /// On a failed call, the message goes to ViewData and the list of the freshly constructed
        /// result object is returned.
        /// </summary>
        private List<VALREVEX_CustomerTrustedDevice> GetTrustedDevices()
        {
            var result = new ObjectVALREVEX_CustomerTrustedDevice();

            try
            {

                result = ECustomer.TrustedDeviceGet(Util.MainURL(), CurrentCustomerState.Id);


            }

            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception, MessageView.Types.Error);
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            return result.TrustedDeviceList;
        }

        /// <summary>
        /// The UUID is passed through unchanged, and the service decides whether it belongs to this
        /// customer.
        /// </summary>
        private Boolean DeleteDevice(string UUID)
        {
            var result = new ObjectVALREVEX_CustomerTrustedDevice();

            try
            {

                result = ECustomer.TrustedDeviceDelete(Util.MainURL(), CurrentCustomerState.Id, UUID);


            }

            catch (JalveTixException Exception)
            {
                ViewData["MessageView"] = new MessageView(Exception, MessageView.Types.Error);
            }

            catch (Exception ex)
            {
                ViewData["MessageView"] = new MessageView(
                    EExceptionManager.EGetException(Util.MainURL(), ex, true), MessageView.Types.Error);
            }
            // After a caught failure, this reads the flag from the freshly constructed result
            // object.
            return result.TrustedDeviceDeleteResult;
        }
        #endregion


    }
}
