using System;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Main API interface of the JalveTix Library [VALREVEX_QueueTracker Class].
    /// This interface contains all queue tracker functions and methods.
    /// </summary>
    public class EVCI_QueueTracker
    {

        /// <summary>
        /// Gets a list of cases that are placed in a service process queue.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="ProcessId">[Parameter ProcessId]The process id.</param>
        /// <param name="maxElements">[Parameter maxElements]A maximum number of elements to return.</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <returns>ObjectVALREVEX_QueueTracker.</returns>
        public static ObjectVALREVEX_QueueTracker GetProcessCurrentQueueTrackerInfo(string MainURL, int ProcessId, int maxElements = 5, string TypeSerializer = "")
        {
            ObjectVALREVEX_QueueTracker _ovci = new ObjectVALREVEX_QueueTracker();
            StringBuilder _URL = new StringBuilder();
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }
            
            try
            {                
                _URL.Append(MainURL + "VALREVEXQueueTracker/Get?");
                _URL.Append("ProcessId=" + ProcessId.ToString());
                // maxElements defaults to 5. It is sent as MaxElements, and the server applies the
                // cap.
                _URL.Append("&MaxElements=" + maxElements.ToString());
                _URL.Append("&TypeSerializer=" + TypeSerializer.ToString());

                _ovci = ObjectVALREVEX_QueueTracker.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
                if (_ovci.ReturnCode != 0)
                {
                    // A non-zero ReturnCode is surfaced as an exception built from
                    // ReturnException.
                    throw new Exception(_ovci.ReturnException);
                }
            }
            catch (Exception _e)
            {
                throw _e;
            }

            return _ovci;
        }
    }
}
