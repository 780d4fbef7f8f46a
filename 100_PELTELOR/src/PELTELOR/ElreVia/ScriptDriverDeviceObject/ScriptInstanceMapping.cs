using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    /// <summary>
    /// This class wraps the scripting functionality of the different 
    /// IVariableMapping* interfaces.
    /// </summary>
    public class ScriptInstanceMapping : IScriptIoVariableMapping
    {
        private readonly IVariableMapping _mapping;
        private readonly ScriptDeviceInstance _fbInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptInstanceMapping"/> class.
        /// </summary>
        public ScriptInstanceMapping(ScriptDeviceInstance fbInstance)
        {
            _fbInstance = fbInstance;
            // Mapping read at construction; the getters read the current mapping on each call.
            _mapping = GetReadable<IVariableMapping>();
        }

        internal TVariableMapping GetReadable<TVariableMapping>() where TVariableMapping : IVariableMapping
        {
            // Each fb instance has a single mapping, reached through Instance, so no index is kept
            // here.
            return (TVariableMapping)_fbInstance.GetReadable<IFbInstance>().Instance;
        }

        internal void PerformWithWriteableCopy<TVariableMapping>(Action<TVariableMapping> action) where TVariableMapping : IVariableMapping
        {
            // Mapping edits go through the fb instance, which goes through the library and then
            // the driver info, so every write uses one writeable copy from the top.
            _fbInstance.PerformWithWriteableCopy<IFbInstance>(fbInstance => action((TVariableMapping)fbInstance.Instance));
        }

        #region Implementation of IScriptIoVariableMapping

        /// <summary>
        /// Gets the mapping ID.
        /// </summary>
        /// <value>
        /// The mapping ID.
        /// </value>
        public long Id
        {
            get
            {
                return GetReadable<IVariableMapping>().Id;
            }
        }

        /// <summary>
        /// Gets or sets the variable.
        /// </summary>
        /// <value>
        /// The variable.
        /// </value>
        public string variable 
        { 
            get
            {
                return GetReadable<IVariableMapping>().Variable;
            }
            set
            {
                PerformWithWriteableCopy<IVariableMapping>(mapping => mapping.Variable = value);
            }
        }

        /// <summary>
        /// Gets the default variable.
        /// </summary>
        /// <value>
        /// The default variable.
        /// </value>
        public string default_variable
        {
            get
            {
                return GetReadable<IVariableMapping2>().DefaultVariable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the mapping creates a new variable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the mapping creates a new variable; otherwise, <c>false</c>.
        /// </value>
        public bool mapping_creates_variable
        {
            get
            {
                return GetReadable<IVariableMapping>().CreateVariable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the mapping maps to an existing variable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the mapping maps to an existing variable; otherwise, <c>false</c>.
        /// </value>
        public bool maps_to_existing_variable
        {
            get
            {
                // Always the inverse of mapping_creates_variable; both read CreateVariable.
                return !GetReadable<IVariableMapping>().CreateVariable;
            }
        }
        #endregion
    }
}
