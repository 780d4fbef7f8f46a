namespace UIFactory.Resources
{
    using System.Reflection;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    var temp = new global::System.Resources.ResourceManager("UIFactory.Resources.Strings", typeof(Strings).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        internal static string ModbusPage_AccessType
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_AccessType", resourceCulture);
            }
        }

        internal static string ModbusPage_Channel
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_Channel", resourceCulture);
            }
        }

        internal static string ModbusPage_Comment
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_Comment", resourceCulture);
            }
        }

        internal static string ModbusPage_CycleTime
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_CycleTime", resourceCulture);
            }
        }

        internal static string ModbusPage_DefaultValue
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_DefaultValue", resourceCulture);
            }
        }

        internal static string ModbusPage_ErrorHandling
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_ErrorHandling", resourceCulture);
            }
        }

        internal static string ModbusPage_InitValue
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_InitValue", resourceCulture);
            }
        }

        internal static string ModbusPage_Length
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_Length", resourceCulture);
            }
        }

        internal static string ModbusPage_Name
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_Name", resourceCulture);
            }
        }

        internal static string ModbusPage_Offset
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_Offset", resourceCulture);
            }
        }

        internal static string ModbusPage_ReadOffset
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_ReadOffset", resourceCulture);
            }
        }

        internal static string ModbusPage_ReadRegister
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_ReadRegister", resourceCulture);
            }
        }

        internal static string ModbusPage_RegisterOffset
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_RegisterOffset", resourceCulture);
            }
        }

        internal static string ModbusPage_Trigger
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_Trigger", resourceCulture);
            }
        }

        internal static string ModbusPage_WriteOffset
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_WriteOffset", resourceCulture);
            }
        }

        internal static string ModbusPage_WriteRegister
        {
            get
            {
                return ResourceManager.GetString("ModbusPage_WriteRegister", resourceCulture);
            }
        }
    }
}
