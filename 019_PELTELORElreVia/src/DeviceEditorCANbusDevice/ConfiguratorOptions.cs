/*
 * Reads a device's configurator options from the sub-elements of the CAN connector's
 * configurator-options host parameter. Both constructors go through ReadOptions, which leaves each
 * option at its default (false, or the built-in namespace) when the connector, the parameter or a
 * sub-element is missing. Values are converted from IEC literal text to booleans or a single-byte
 * string.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>
    /// class which reads the values of ConfiguratorOptions from 
    /// configuration parameter in device description
    /// </summary>
    public class ConfiguratorOptions
    {
        /// <summary>
        /// Sub-element names looked up inside the configurator-options parameter. Only the vendor
        /// key is private; the others are public.
        /// </summary>
        private const string s_VendorNumberReadOnlyIdentifier = "VendorNumberReadOnly";
        public const string s_ProductNumberReadOnlyIdentifier = "ProductNumberReadOnly";
        public const string s_RevisionNumberReadOnlyIdentifier = "RevisionNumberReadOnly";
        public const string s_ThirdPartyStackIdentifier = "ThirdPartyStack";
        public const string s_ConfigTypesNamespaceIdentifier = "ConfigTypesNamespace";
        public const string s_SupportVariableMappingIdentifier = "SupportVariableMapping";


        /// <summary>
        /// Default types namespace, kept when the device description gives no override.
        /// </summary>
        string _stConfigTypesNamespace = "_3SCSS";
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="device">device object</param>
        public ConfiguratorOptions(IDeviceObject device)
        {
            IConnector con = null;
            if(device != null)
            {
                con = ConfigHelper.GetCANDeviceConnector(device);
            }
            ReadOptions(con);
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="con">CAN connector</param>
        public ConfiguratorOptions(IConnector con)
        {
            ReadOptions(con);
        }

        /// <summary>
        /// Is true if the VendorNumber is read only
        /// </summary>
        public bool VendorNumberReadOnly { 
            get; 
            private set; 
        }
        /// <summary>
        /// Is true if the ProductNumber is read only
        /// </summary>
        public bool ProductNumberReadOnly { 
            get; 
            private set; 
        }
        /// <summary>
        /// Is true if the RevisionNumber is read only
        /// </summary>
        public bool RevisionNumberReadOnly { 
            get; 
            private set; 
        }

        /// <summary>
        /// Is true if ThirdPartyStack is active
        /// </summary>
        public bool ThirdPartyStack { 
            get; 
            private set; 
        }

        /// <summary>
        /// Read configuration types namespace.
        /// </summary>
        public string ConfigTypesNamespace 
        {
            get
            {
                // Trimmed on every read, so whitespace around the value in the device description
                // is dropped.
                return _stConfigTypesNamespace.Trim();
            }
        }

        /// <summary>
        /// Is true if variable mapping is supported
        /// </summary>
        public bool SupportVariableMapping
        {
            get;
            private set;
        }

        /// <summary>
        /// Each option is read with its current value as the default, so a missing sub-element
        /// keeps false or the built-in namespace.
        /// </summary>
        private void ReadOptions(IConnector con)
        {
            if (con != null)
            {
                IParameter configCheckerOptions = con.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_CONFIGURATOROPTIONS);

                if (configCheckerOptions != null)
                {
                    VendorNumberReadOnly = ReadBoolOption(configCheckerOptions, s_VendorNumberReadOnlyIdentifier, VendorNumberReadOnly);
                    ProductNumberReadOnly = ReadBoolOption(configCheckerOptions, s_ProductNumberReadOnlyIdentifier, ProductNumberReadOnly);
                    RevisionNumberReadOnly = ReadBoolOption(configCheckerOptions, s_RevisionNumberReadOnlyIdentifier, RevisionNumberReadOnly); 
                    ThirdPartyStack = ReadBoolOption(configCheckerOptions, s_ThirdPartyStackIdentifier, ThirdPartyStack);
                    _stConfigTypesNamespace = ReadStringOption(configCheckerOptions, s_ConfigTypesNamespaceIdentifier, _stConfigTypesNamespace);
                    SupportVariableMapping = ReadBoolOption(configCheckerOptions, s_SupportVariableMappingIdentifier, SupportVariableMapping);
                }
            }
        }

        private bool ReadBoolOption(IParameter param, string stIdentifier, bool bDefault)
        {
            bool bValue = bDefault;
            IConverterFromIEC converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

            if (param.SubElements.Contains(stIdentifier))
            {
                // The sub-element value is IEC literal text, so it is parsed by the language
                // model's IEC converter and not by bool.Parse.
                bValue = converter.GetBoolean(param.SubElements[stIdentifier].Value);
            }

            return bValue;
        }

        private string ReadStringOption(IParameter param, string stIdentifier, string stDefault)
        {
            string stValue = stDefault;
            IConverterFromIEC converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

            if (param.SubElements.Contains(stIdentifier))
            {
                // Converted the same way as the boolean options, as a single-byte IEC string
                // literal.
                stValue = converter.GetSingleByteString(param.SubElements[stIdentifier].Value);
            }

            return stValue;
        }
    }
}
