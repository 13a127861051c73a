using System;
using System.Text;
using JalveTix.Library.Result;
using JalveTix.Library.Class;

namespace JalveTix.Library.Interfase
{
    /// <summary>
    /// Main API interface of the JalveTix Library [UnitStats Class].
    /// This interface contains all UnitStats functions and methods.
    /// </summary>
    public class EUnitStats
    {
        /// <summary>
        /// Gets a Unit stats object.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="UnitId">[Parameter UnitId] Units Id.</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <returns>ObjectUnitStats.</returns>
        public static ObjectUnitStats GetUnitStats(string MainURL,
                                                       int UnitId = 0,
                                                       string TypeSerializer = "")
        {
            // The slash is normalized outside the try block, so a null MainURL throws
            // NullReferenceException directly instead of going through the rethrow.
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }

            ObjectUnitStats _res = new ObjectUnitStats();            
            try
            {
                StringBuilder _URL = new StringBuilder();
                _URL.Append(MainURL + "UnitStats/Get?");
                _URL.Append("UnitId=" + UnitId.ToString());
                _URL.Append("&TypeSerializer=" + TypeSerializer.ToString());
                
                _res = ObjectUnitStats.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
                // A non-zero ReturnCode is turned into an exception built from ReturnException, so
                // callers never receive a failed stats object.
                if (_res.ReturnCode != 0)
                {
                    throw new Exception(_res.ReturnException);
                }
            }
            catch (Exception _e)
            {
                throw _e;
            }
            return _res;
        }

        /// <summary>
        /// Gets a Unit stats list of all units.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <returns>ObjectUnitStats.</returns>
        public static ObjectUnitStats GetAllUnitStats(string MainURL,
                                                      string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }

            ObjectUnitStats _res = new ObjectUnitStats();            
            try
            {
                StringBuilder _URL = new StringBuilder();
                _URL.Append(MainURL + "UnitStats/GetAll?");
                // The '?' followed by '&' produces "GetAll?&TypeSerializer=", which has an empty
                // first parameter.
                _URL.Append("&TypeSerializer=" + TypeSerializer.ToString());
                
                _res = ObjectUnitStats.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
                if (_res.ReturnCode != 0)
                {
                    throw new Exception(_res.ReturnException);
                }
            }
            catch (Exception _e)
            {
                throw _e;
            }
            return _res;
        }

        /// <summary>
        /// Gets a Unit stats list of all units and the services linked to them.
        /// </summary>
        /// <param name="MainURL">MainURL of JalveTix_WEBAPI.</param>
        /// <param name="TypeSerializer">[Parameter TypeSerializer: null, json or xml].</param>
        /// <returns>ObjectUnitStats.</returns>
        public static ObjectUnitStats GetAllUnitStatsWithServices(string MainURL,
                                                                  string TypeSerializer = "")
        {
            if (!MainURL.EndsWith("/"))
            {
                MainURL = MainURL + "/";
            }

            ObjectUnitStats _res = new ObjectUnitStats();
            try
            {
                StringBuilder _URL = new StringBuilder();
                _URL.Append(MainURL + "UnitStats/GetAllWithServices?");
                // This builds the same "?&" query shape as GetAllUnitStats.
                _URL.Append("&TypeSerializer=" + TypeSerializer.ToString());

                _res = ObjectUnitStats.Deserialization(EClassResultBase.WRequest(_URL.ToString(), "GET", ""));
                if (_res.ReturnCode != 0)
                {
                    throw new Exception(_res.ReturnException);
                }
            }
            catch (Exception _e)
            {
                throw _e;
            }
            return _res;
        }
    }
}
