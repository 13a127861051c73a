/*
 * Abstract base that gives derived types a string dictionary created on demand: Properties stays
 * null and HasProperties false until the first AddProperty call.
 */
using System;
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    [Serializable]
    public abstract class DynamicPropertiesBase
    {
        protected Dictionary<string, string> _Properties;
        
        public Dictionary<string, string> Properties
        {
            get { return _Properties; }
        }

        public bool HasProperties
        {
            get { return (this.Properties != null); }
        }

        public void AddProperty(string key, string value)
        {
            if (this._Properties == null)
                this._Properties = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException when the key is already there.
            this._Properties.Add(key, value);
        }
    }
}
