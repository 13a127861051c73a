/*
 * Result wrapper for trusted-device calls: it carries a device list, one device's details, an
 * integer save outcome, a boolean delete outcome and a BelongsToCustomer flag, plus the shared
 * return fields. Deserialization rebuilds it from XML whose root element is
 * ObjectVALREVEX_CustomerTrustedDevice.
 */
using JalveTix.Library.Class;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JalveTix.Library.Result
{
    public class ObjectVALREVEX_CustomerTrustedDevice : ResultObjectBase
    {
        public List<VALREVEX_CustomerTrustedDevice> TrustedDeviceList { get; set; }
        public int TrustedDeviceSaveResult { get; set; }
        public bool TrustedDeviceDeleteResult { get; set; }
        public bool BelongsToCustomer { get; set; }
        public VALREVEX_CustomerTrustedDevice TrustedDeviceInformation { get; set; }

        /// <summary>
        /// Every member except TrustedDeviceDeleteResult is set explicitly; that one keeps the bool
        /// default false, the same value BelongsToCustomer is given.
        /// </summary>
        public ObjectVALREVEX_CustomerTrustedDevice( )
        {
            TrustedDeviceList = new List<VALREVEX_CustomerTrustedDevice>( );
            TrustedDeviceSaveResult = 0;
            BelongsToCustomer = false;
            TrustedDeviceInformation = new VALREVEX_CustomerTrustedDevice( );
        }

        public static ObjectVALREVEX_CustomerTrustedDevice Deserialization( string XMLString )
        {
            ObjectVALREVEX_CustomerTrustedDevice ObjectBase = new ObjectVALREVEX_CustomerTrustedDevice( );

            try
            {
                var Serializer = new XmlSerializer( typeof( ObjectVALREVEX_CustomerTrustedDevice ) );

                XmlTextReader TheReader = new XmlTextReader( new StringReader( XMLString ) );

                // Members missing from the XML keep these constructor defaults, since
                // XmlSerializer creates the object through this parameterless constructor.
                ObjectBase = ( ObjectVALREVEX_CustomerTrustedDevice ) Serializer.Deserialize( TheReader );

                TheReader.Close();
            }
            catch ( Exception )
            {
                throw;
            }

            return ObjectBase;
        }
    }
}
