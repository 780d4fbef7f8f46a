using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    /// <summary>
    /// This class wraps the scripting functionality of the IFbInstance* 
    /// interfaces.
    /// </summary>
    public class ScriptDeviceInstance : IScriptDeviceInstance
    {
        private readonly IFbInstance _fbInstance;
        private readonly ScriptRequiredLib _reqLib;
        private readonly int _nIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptDeviceInstance"/> class.
        /// </summary>
        public ScriptDeviceInstance(int nIndex, ScriptRequiredLib reqLib)
        {
            _nIndex = nIndex;
            _reqLib = reqLib;
            // Cached at construction; the FbName getter reads it, so it reflects the state at the time
            // this wrapper was created.
            _fbInstance = GetReadable<IFbInstance>();
        }

        internal TFbInstance GetReadable<TFbInstance>() where TFbInstance : IFbInstance
        {
            return (TFbInstance)_reqLib.GetReadable<IRequiredLib>().FbInstances[_nIndex];
        }

        internal void PerformWithWriteableCopy<TFbInstance>(Action<TFbInstance> action) where TFbInstance : IFbInstance
        {
            // The chain library, then driver info, performs the copy; this only selects
            // FbInstances[_nIndex] inside it.
            _reqLib.PerformWithWriteableCopy<IRequiredLib>(reqLib => action((TFbInstance)reqLib.FbInstances[_nIndex]));
        }

        #region IScriptDeviceInstance Members

        /// <summary>
        /// Gets the name of the function-block instance.
        /// </summary>
        public string FbName
        {
            get
            {
                return _fbInstance.FbName;
            }
        }

        /// <summary>
        /// Gets or sets the function block diagnostics variant name.
        /// </summary>
        /// <value>
        /// The function block diagnostics variant name.
        /// </value>
        public string FbNameDiag
        {
            get
            {
                return ((IFbInstance3)GetReadable<IFbInstance>()).FbNameDiag;
            }
            set
            {
                // Requires IFbInstance3; IFbInstance5 is needed for BaseName, and the cast throws
                // if missing.
                PerformWithWriteableCopy<IFbInstance>(fb => ((IFbInstance3)fb).FbNameDiag = value);
            }
        }

        /// <summary>
        /// Gets or sets the base name.
        /// </summary>
        /// <value>
        /// The base name.
        /// </value>
        public string BaseName 
        {
            get
            {
                return ((IFbInstance5)GetReadable<IFbInstance>()).BaseName;
            }
            set
            {
                PerformWithWriteableCopy<IFbInstance>(fb => ((IFbInstance5)fb).BaseName = value);

            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public IScriptIoVariableMapping Instance
        {
            get
            {
                // A new mapping wrapper on each access, reading the instance's mapping at that
                // moment.
                return new ScriptInstanceMapping(this);
            }
        }

        /// <summary>
        /// Gets or sets the name of the init method.
        /// </summary>
        /// <value>
        /// The name of the init method.
        /// </value>
        public string InitMethodName 
        { 
            get
            {
                return GetReadable<IFbInstance>().InitMethodName;
            }
            set
            {
                PerformWithWriteableCopy<IFbInstance>(fb => fb.InitMethodName = value);
            }
        }
        #endregion
    }
}
