/*
 * Shows a queue-tracker view for one process, fetching at most five entries through
 * EVCI_QueueTracker.GetProcessCurrentQueueTrackerInfo. The process id goes into
 * ViewData["QTracker"] and the fetched record becomes the model. On failure the view gets an empty
 * record and an error in ViewData["MessageView"]. The desktop action is POST-only and decrypts its
 * id in the body, while the mobile action revives the mobile session and converts the id directly.
 */
using JalveTix.Library.Class;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;
using MVCEncrypt;
using System;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using VALREVEX.ACFClass;
using VALREVEX.Models;
namespace VALREVEX.Controllers
{
	public class QTrackerController : BaseController
    {
        // GET: QTracker
        [HttpPost]
        [MVCEncrypt.MVCDecryptFilter(secret = "ENCRYPTION_SECRET_PLACEHOLDER")]
        public ActionResult Index(string processid)
        {
            ObjectVALREVEX_QueueTracker record = new ObjectVALREVEX_QueueTracker();
            int _processid;
            try
            {
                // The id is decrypted and must parse as an int. For a decrypted value of "42", the
                // tracker key is "42" and process 42 is queried; a value that does not parse
                // leaves the empty record and sets no message.
                if (int.TryParse(Convert.ToString(Extensions.Decrypt(processid)), out _processid) == true)
                {
                    ViewData["QTracker"] = _processid.ToString();
                    record = EVCI_QueueTracker.GetProcessCurrentQueueTrackerInfo(MainURL: VALREVEX.ACFClass.Util.MainURL(), ProcessId: _processid, maxElements: 5);
                }

            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }

            return View(record);
        }
        /// <summary>
        /// Mobile Version
        /// </summary>

        [MVCEncrypt.MVCDecryptFilter(secret = "ENCRYPTION_SECRET_PLACEHOLDER")]
        public ActionResult IndexMobile(string processid)
        {

            // Revives the session with the MyETickets/ETicketsMobile route values before loading.
            ReviveMobileSession(controller: "MyETickets", action: "ETicketsMobile");
            ObjectVALREVEX_QueueTracker record = new ObjectVALREVEX_QueueTracker();
            try
            {
                // Unlike Index, the raw string is stored and converted with Convert.ToInt32. A
                // null string becomes process 0, and non-numeric text throws FormatException,
                // which the general catch shows as an error.
                ViewData["QTracker"] = processid;
                record = EVCI_QueueTracker.GetProcessCurrentQueueTrackerInfo(MainURL: VALREVEX.ACFClass.Util.MainURL(),
                                                                             ProcessId: Convert.ToInt32(processid),
                                                                             maxElements: 5);
            }
            catch (JalveTixException exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(exError, VALREVEX.ACFClass.MessageView.Types.Error);
            }
            catch (Exception exError)
            {
                ViewData["MessageView"] = new VALREVEX.ACFClass.MessageView(EExceptionManager.EGetException(VALREVEX.ACFClass.Util.MainURL(), exError, true), VALREVEX.ACFClass.MessageView.Types.Error);
            }

            return View(record);
        }
    }
}
