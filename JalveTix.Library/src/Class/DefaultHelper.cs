/*
 * Carries a data string, a command, a target page and seven context values between pages: Id,
 * Name, CustomerId, ServiceId, AppointmentId, ProcessId and UnitId. The first constructor fills
 * those values from '#'-prefixed dictionary keys. ResolveContextParameters then puts the same
 * tokens into text and copies the current values into ScriptContextParams, which stays empty until
 * a resolve or AddContextParameter call.
 */
using System;
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    /// <summary>
    /// A xml serializable method to transport all information passed by the "default.aspx.cs" and
    /// "Default_AjaxHelper.ashx.cs" pages to the "Default_AjaxHelper.ashx.cs" and "DefaultHelper.aspx.cs" pages.
    /// </summary>
    public class DefaultHelper
    {
        public string Data { get; set; }

        public string GotoPage { get; set; }

        public string Command { get; set; }

        public SerializableDictionary<string, string> ScriptContextParams { get; set; }

        #region Context Parameters

        public int Id { get; set; }

        public string Name { get; set; }

        public int CustomerId { get; set; }

        public int ServiceId { get; set; }

        public int AppointmentId { get; set; }

        public int ProcessId { get; set; }

        public int UnitId { get; set; }
        #endregion
        /// <summary>
        /// Only keys that are present are read, and a missing key leaves its field at 0, or null
        /// for Name. Int32.Parse throws on a non-numeric value such as "abc", on null and on a
        /// number outside int range, so one bad entry stops the whole construction.
        /// </summary>
        public DefaultHelper(string data, string command, Dictionary<string, string> contextDictionary)
        {
            this.Data = data;
            this.Command = command;
            this.ScriptContextParams = new SerializableDictionary<string, string>();
            if (contextDictionary.ContainsKey("#Id"))
                this.Id = Int32.Parse(contextDictionary["#Id"]);
            if (contextDictionary.ContainsKey("#Name"))
                this.Name = contextDictionary["#Name"];
            if (contextDictionary.ContainsKey("#CustomerId"))
                this.CustomerId = Int32.Parse(contextDictionary["#CustomerId"]);
            if (contextDictionary.ContainsKey("#ServiceId"))
                this.ServiceId = Int32.Parse(contextDictionary["#ServiceId"]);
            if (contextDictionary.ContainsKey("#AppointmentId"))
                this.AppointmentId = Int32.Parse(contextDictionary["#AppointmentId"]);
            if (contextDictionary.ContainsKey("#ProcessId"))
                this.ProcessId = Int32.Parse(contextDictionary["#ProcessId"]);
            if (contextDictionary.ContainsKey("#UnitId"))
                this.UnitId = Int32.Parse(contextDictionary["#UnitId"]);
        }

        public DefaultHelper(string data, string command)
        {
            this.Data = data;
            this.Command = command;
            this.ScriptContextParams = new SerializableDictionary<string, string>();
            
        }

        public DefaultHelper()
        {
            this.ScriptContextParams = new SerializableDictionary<string, string>();
        }

        #region Methods

        /// <summary>
        /// Removing first means a repeated key ends up with the newest value instead of reaching
        /// Add as a duplicate.
        /// </summary>
        public void AddContextParameter(string key, string value)
        {
            if (this.ScriptContextParams.ContainsKey(key))
                this.ScriptContextParams.Remove(key);
            this.ScriptContextParams.Add(key, value);
        }

        public string ResolveContextParameters(string textToResolve, Dictionary<string, string> contextParameters = null)
        {
            // Replace is ordinal and case-sensitive. With Id 5 and UnitId 3, "open #Id at #UnitId"
            // becomes "open 5 at 3", and "#Id" does not match inside "#UnitId" because the letter
            // after the '#' differs. A null Name removes the "#Name" token. The extra parameters
            // run after the built-in tokens, so they cannot change those tokens but can change
            // text that the built-ins produced.
            string newText = textToResolve.
                Replace("#Id",this.Id.ToString()).
                Replace("#Name",this.Name).
                Replace("#CustomerId",this.CustomerId.ToString()).
                Replace("#ServiceId",this.ServiceId.ToString()).
                Replace("#AppointmentId",this.AppointmentId.ToString()).
                Replace("#ProcessId",this.ProcessId.ToString()).
                Replace("#UnitId",this.UnitId.ToString());
            if (contextParameters != null)
            {
                foreach (var x in contextParameters)
                {
                    newText = newText.Replace(x.Key, x.Value);
                }
            }
            // This runs after the text is built, so ScriptContextParams receives the values used
            // in this call. Its removes let repeated calls overwrite the entries instead of adding
            // duplicates.
            AddPropertiesToContext();
            return newText;
        }

        private void AddPropertiesToContext()
        {
            this.ScriptContextParams.Remove("#Id");
            this.ScriptContextParams.Remove("#Name");
            this.ScriptContextParams.Remove("#CustomerId");
            this.ScriptContextParams.Remove("#ServiceId");
            this.ScriptContextParams.Remove("#AppointmentId");
            this.ScriptContextParams.Remove("#ProcessId");
            this.ScriptContextParams.Remove("#UnitId");
            this.ScriptContextParams.Add("#Id", this.Id.ToString());
            this.ScriptContextParams.Add("#Name", this.Name);
            this.ScriptContextParams.Add("#CustomerId",this.CustomerId.ToString());
            this.ScriptContextParams.Add("#ServiceId",this.ServiceId.ToString());
            this.ScriptContextParams.Add("#AppointmentId",this.AppointmentId.ToString());
            this.ScriptContextParams.Add("#ProcessId",this.ProcessId.ToString());
            this.ScriptContextParams.Add("#UnitId",this.UnitId.ToString());
        }

        #endregion

    }
}
