using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    /// <summary>
    /// This class wraps the scripting functionality of the different 
    /// IRequiredLib* interfaces.
    /// </summary>
    public class ScriptRequiredLib : IScriptDeviceRequiredLib
    {
        /// <summary>
        /// Snapshot taken once at construction; the getters that still read this cached object
        /// may not show values written through PerformWithWriteableCopy until a new wrapper is
        /// made.
        /// </summary>
        private readonly IRequiredLib _reqLib;
        private readonly ScriptDriverInfo _scriptDriverInfo;
        /// <summary>
        /// Position in the driver info's RequiredLibs list; the wrapper stays valid only while that
        /// list keeps the same order and length.
        /// </summary>
        private readonly int _nIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptRequiredLib"/> class.
        /// </summary>
        public ScriptRequiredLib(int nIndex, ScriptDriverInfo scriptDriverInfo)
        {
            _scriptDriverInfo = scriptDriverInfo;
            _nIndex = nIndex;
            _reqLib = GetReadable<IRequiredLib>();
        }

        internal TRequiredLib GetReadable<TRequiredLib>() where TRequiredLib : IRequiredLib
        {
            // Re-resolves through the driver info on every call rather than using _reqLib, so
            // callers get the current readable object for this index.
            return (TRequiredLib)_scriptDriverInfo.GetReadable<IDriverInfo>().RequiredLibs[_nIndex];
        }

        internal void PerformWithWriteableCopy<TRequiredLib>(Action<TRequiredLib> action) where TRequiredLib : IRequiredLib
        {
            // Writes go through the driver info's writeable copy, indexing RequiredLibs by the
            // same position, so the change lands on the matching entry of the copy.
            _scriptDriverInfo.PerformWithWriteableCopy<IDriverInfo>(driverInfo => action((TRequiredLib)driverInfo.RequiredLibs[_nIndex]));
        }


        #region Implementation of IScriptDeviceRequiredLib

        /// <summary>
        /// Gets or sets the name of the required library.
        /// </summary>
        /// <value>
        /// The name of the library.
        /// </value>
        public string LibName 
        { 
            get
            {
                return GetReadable<IRequiredLib>().LibName;
            }
            set
            {
                // Setters cast to IRequiredLib4 while getters use the base interface; a library
                // object that lacks IRequiredLib4 throws InvalidCastException on write.
                PerformWithWriteableCopy<IRequiredLib>(lib => ((IRequiredLib4)lib).LibName = value);
            }
        }

        /// <summary>
        /// Gets or sets the vendor of the library.
        /// </summary>
        /// <value>
        /// The vendor.
        /// </value>
        public string Vendor 
        { 
            get
            {
                return GetReadable<IRequiredLib>().Vendor;
            }
            set
            {
                PerformWithWriteableCopy<IRequiredLib>(lib => ((IRequiredLib4)lib).Vendor = value);
            }
        }

        /// <summary>
        /// Gets or sets the version of the library.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version 
        {
            get
            {
                return GetReadable<IRequiredLib>().Version;
            }
            set
            {
                PerformWithWriteableCopy<IRequiredLib>(lib => ((IRequiredLib4)lib).Version = value);
            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Identifier 
        { 
            get
            {
                return ((IRequiredLib4)GetReadable<IRequiredLib>()).Identifier;
            }
            set
            {
                PerformWithWriteableCopy<IRequiredLib>(lib => ((IRequiredLib4)lib).Identifier = value);
            }
        }

        /// <summary>
        /// Gets the function-block instances.
        /// </summary>
        /// <value>
        /// The function-block instances.
        /// </value>
        public IList<IScriptDeviceInstance> FbInstances
        {
            get
            {
                // Builds a fresh list of index-based wrappers on each read; with zero instances it
                // returns an empty list.
                var instances = new List<IScriptDeviceInstance>();
                for(int n = 0; n < _reqLib.FbInstances.Count; n++)
                {
                    // Each wrapper holds only its index n and this library, and resolves the
                    // instance lazily through them.
                    instances.Add(new ScriptDeviceInstance(n, this));
                }
                return instances;
            }
        }

        /// <summary>
        /// Gets the client.
        /// </summary>
        /// <value>
        /// The client.
        /// </value>
        public string Client
        {
            get
            {
                // Throws InvalidCastException if the underlying library does not implement
                // IRequiredLib2.
                return ((IRequiredLib2)_reqLib).Client;
            }
        }

        /// <summary>
        /// Gets the place holder lib.
        /// </summary>
        /// <value>
        /// The place holder lib.
        /// </value>
        public string PlaceHolderLib
        {
            get
            {
                return ((IRequiredLib3)_reqLib).PlaceHolderLib;
            }
        }
        #endregion
    }
}
