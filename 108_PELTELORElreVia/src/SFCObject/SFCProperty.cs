/*
 * Stores the settings of an SFC object: the library title, company, version and namespace, the
 * CalcActiveTransOnly option, and the use and declare data for each flag. Fields are saved through
 * serialization attributes. When UseDefaults is set, every getter returns the current
 * OptionsHelper value instead of the stored one. GetFlagData then reads a separate, unsaved
 * _flagsGlobal cache filled from OptionsHelper. The stored values stay in place and return when
 * UseDefaults is cleared. Four flags are also written as separate values, and only when their Use
 * is set. GetSerializableValue rewrites several values when saving for older target versions.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectHandling;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FlagPools;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Property
	/// </summary>
	[TypeGuid("{58548D2C-F1B1-453d-9195-66C94E2A3AE0}")]
	[StorageVersion(Common.VERSION_3_3_0_0)]
	public class SFCProperty : GenericObject2, ISFCProperty2
	{
        /// <summary>
        /// The setters write these fields regardless of _bUseDefaults. With defaults on, a stored
        /// value is kept but hidden until UseDefaults is cleared.
        /// </summary>
        [DefaultSerialization("Title"), StorageVersion(Common.VERSION_3_3_0_0), DefaultDuplication(DuplicationMethod.Reference)]
        protected string _stTitle;
        [DefaultSerialization("Company"), StorageVersion(Common.VERSION_3_3_0_0), DefaultDuplication(DuplicationMethod.Reference)]
        protected string _stCompany;
        [DefaultSerialization("Version"), StorageVersion(Common.VERSION_3_3_0_0), DefaultDuplication(DuplicationMethod.Reference)]
        protected string _stVersion;
		[DefaultSerialization("Namespace"), StorageVersion(Common.VERSION_3_3_0_0), DefaultDuplication(DuplicationMethod.Reference)]
		protected string _stNamespace;
		[DefaultSerialization("CalcActiveTransOnly"), StorageVersion(Common.VERSION_3_3_0_0), DefaultDuplication(DuplicationMethod.Reference)]
		protected bool _bCalcActiveTransOnly;
		[DefaultSerialization("UseDefaults"), StorageVersion(Common.VERSION_3_5_3_0), StorageIgnorable,
			DefaultDuplication(DuplicationMethod.Reference)]
		protected bool _bUseDefaults;

		/// <summary>
		/// Starts as Guid.Empty and is filled on first access to Guid.
		/// </summary>
		private static Guid _guid;
		
		#region serialize methods

		/// <summary>
		/// Yields the entry only if it exists in _flags with Use set, otherwise null. The setter
		/// ignores null, so loading a missing value leaves any default entry in place.
		/// </summary>
		[DefaultSerialization("SFCErrorAnalyzation"), StorageVersion(Common.VERSION_3_5_3_40), StorageDefaultValue(null),
		 DefaultDuplication(DuplicationMethod.Serialize)]
		protected ISFCPropertyFlagData SFCErrorAnalyzation_ForSerializationOnly
		{
			get
			{
				ISFCPropertyFlagData data;
				if(_flags.TryGetValue(Flags.SFCErrorAnalyzation, out data) && data.Use)
				{
					return data;
				}
				return null;
			}
			// On load a null value is skipped, so no null entry is written into _flags.
			set { if(value != null) _flags[Flags.SFCErrorAnalyzation] = value; }
		}

		[DefaultSerialization("SFCErrorAnalyzationTable"), StorageVersion(Common.VERSION_3_5_3_40), StorageDefaultValue(null),
		 DefaultDuplication(DuplicationMethod.Serialize)]
		protected ISFCPropertyFlagData SFCErrorAnalyzationTable_ForSerializationOnly
		{
			get
			{
				ISFCPropertyFlagData data;
				if(_flags.TryGetValue(Flags.SFCErrorAnalyzationTable, out data) && data.Use)
				{
					return data;
				}
				return null;
			}
			set { if(value != null) _flags[Flags.SFCErrorAnalyzationTable] = value; }
		}

		/// <summary>
		/// Same pattern for CurrentSteps, which the Flags downgrade path removes from the
		/// dictionary.
		/// </summary>
		[DefaultSerialization("SFCCurrentSteps"), StorageVersion(Common.VERSION_4_0_0_0), StorageDefaultValue(null),
		 DefaultDuplication(DuplicationMethod.Serialize)]
		protected ISFCPropertyFlagData SFCCurrentSteps_ForSerializationOnly
		{
			get
			{
				ISFCPropertyFlagData data;
				if(_flags.TryGetValue(Flags.CurrentSteps, out data) 
                    && data.Use)
				{
					return data;
				}
				return null;
			}
			set { if(value != null) _flags[Flags.CurrentSteps] = value; }
		}

        [DefaultSerialization("SFCMetaSteps"), StorageVersion("4.3.0.0"), StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.Serialize)]
        protected ISFCPropertyFlagData SFCMetaSteps_ForSerializationOnly
        {
            get
            {
                ISFCPropertyFlagData data;
                if (_flags.TryGetValue(Flags.MetaSteps, out data) 
                    && data.Use)
                {
                    return data;
                }
                return null;
            }
            set { if (value != null) _flags[Flags.MetaSteps] = value; }
        }

		#endregion

        /// <summary>
        /// The main flag store, keyed by flag. It is duplicated by serialization, so a copy gets
        /// its own flag data objects instead of sharing them.
        /// </summary>
        [DefaultSerialization("Flags"), StorageVersion(Common.VERSION_3_3_0_0)]
        [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        [DefaultDuplication( DuplicationMethod.Serialize )]
        protected LDictionary<Flags, ISFCPropertyFlagData> _flags = new LDictionary<Flags, ISFCPropertyFlagData>();
		/// <summary>
		/// Holds the defaults-mode counterparts of _flags. It has no serialization attribute, is
		/// filled on demand from OptionsHelper and is emptied by ResetGlobalFlags.
		/// </summary>
		private LDictionary<Flags, ISFCPropertyFlagData> _flagsGlobal = new LDictionary<Flags, ISFCPropertyFlagData>();
		
        /// <summary>
        /// A new instance takes the built-in library values and gets every flag entry with Use and
        /// Declare both false.
        /// </summary>
        public SFCProperty()
        {
            SetEmptyDefaults();
        }
		
        public string LibTitle
        {
            // Example: with UseDefaults true, setting LibTitle to "X" stores "X", but the getter
            // returns OptionsHelper.LibraryTitle until UseDefaults becomes false.
            get { return _bUseDefaults ? DefaultTitle : _stTitle; }
            set { _stTitle = value; }
        }
        public string LibCompany
        {
            get { return _bUseDefaults ? DefaultCompany : _stCompany; }
            set { _stCompany = value; }
        }
        public string LibVersion
        {
            get { return _bUseDefaults ? DefaultVersion : _stVersion; }
            set { _stVersion = value; }
        }
		public string LibNamespace
		{
			get { return _bUseDefaults ? DefaultNamespace : _stNamespace; }
			set { _stNamespace = value; }
		}
		public bool CalcActiveTransOnly
		{
			get { return _bUseDefaults ? DefaultCalcActiveTransOnly : _bCalcActiveTransOnly; }
			set { _bCalcActiveTransOnly = value; }
		}
		
		public bool UseDefaults
		{
			get { return _bUseDefaults; }
			set { _bUseDefaults = value; }
		}
		
		public string DefaultTitle
		{
			get { return OptionsHelper.LibraryTitle; }
		}

		public string DefaultCompany
		{
			get { return OptionsHelper.LibraryCompany; }
		}

		public string DefaultVersion
		{
			get { return OptionsHelper.LibraryVersion; }
		}

		public string DefaultNamespace
		{
			get { return OptionsHelper.LibraryNamespace; }
		}
		
		public bool DefaultCalcActiveTransOnly
		{
			get { return OptionsHelper.CalcActiveTransOnly; }
		}
		public static Guid Guid
		{
			get
			{
				// Guid.Empty marks the cache as unfilled, so the attribute is read once and reused
				// afterwards.
				if(_guid == Guid.Empty)
					_guid = ((TypeGuidAttribute)typeof(SFCProperty).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
				return _guid;
			}
		}

		/// <summary>
		/// Never returns null: a missing entry is created. In defaults mode it is created in
		/// _flagsGlobal with OptionsHelper values. Otherwise it is created in _flags with Use and
		/// Declare false.
		/// </summary>
		public ISFCPropertyFlagData GetFlagData(Flags flag)
		{
			ISFCPropertyFlagData data;
			if(_bUseDefaults)
			{
				if(!_flagsGlobal.TryGetValue(flag, out data))
				{
					data = AddFlagGlobal(flag);
				}
			}
			else
			{
				if(!_flags.TryGetValue(flag, out data))
				{
					data = AddFlagDefault(flag, true);
				}
			}
			return data;
		}

        /// <summary>
        /// Copies all 16 flags, including those whose feature switch is off, so GetFlagData may
        /// create entries on both sides. Each side's UseDefaults decides whether its stored or
        /// global data is involved.
        /// </summary>
        public void AssignFlagPropertiesFrom(ISFCProperty source)
        {
            GetFlagData(Flags.Error).AssignFrom(source.GetFlagData(Flags.Error));
            GetFlagData(Flags.EnableLimit).AssignFrom(source.GetFlagData(Flags.EnableLimit));
            GetFlagData(Flags.Init).AssignFrom(source.GetFlagData(Flags.Init));
            GetFlagData(Flags.Reset).AssignFrom(source.GetFlagData(Flags.Reset));
            GetFlagData(Flags.Trans).AssignFrom(source.GetFlagData(Flags.Trans));
            GetFlagData(Flags.QuitError).AssignFrom(source.GetFlagData(Flags.QuitError));
            GetFlagData(Flags.ErrorStep).AssignFrom(source.GetFlagData(Flags.ErrorStep));
            GetFlagData(Flags.ErrorPOU).AssignFrom(source.GetFlagData(Flags.ErrorPOU));
            GetFlagData(Flags.CurrentStep).AssignFrom(source.GetFlagData(Flags.CurrentStep));
            GetFlagData(Flags.Tip).AssignFrom(source.GetFlagData(Flags.Tip));
            GetFlagData(Flags.TipMode).AssignFrom(source.GetFlagData(Flags.TipMode));
            GetFlagData(Flags.Pause).AssignFrom(source.GetFlagData(Flags.Pause));
            GetFlagData(Flags.SFCErrorAnalyzation).AssignFrom(source.GetFlagData(Flags.SFCErrorAnalyzation));
            GetFlagData(Flags.SFCErrorAnalyzationTable).AssignFrom(source.GetFlagData(Flags.SFCErrorAnalyzationTable));
            GetFlagData(Flags.CurrentSteps).AssignFrom(source.GetFlagData(Flags.CurrentSteps));
            GetFlagData(Flags.MetaSteps).AssignFrom(source.GetFlagData(Flags.MetaSteps));
        }
        
        /// <summary>
        /// Copies the current OptionsHelper build values into the stored fields, and clears and
        /// rebuilds the flags from OptionsHelper. UseDefaults itself is not changed.
        /// </summary>
        public void SetToCurrentDefaults()
        {
            SetBuildToCurrentDefaults();
            SetFlagsToCurrentDefaults();
        }
        public void SetBuildToCurrentDefaults()
        {
            SetBuildOptionsToDefaults(false);
        }
        public void SetFlagsToCurrentDefaults()
        {
            AddFlagDefaults(true, false);
        }
		
        private void SetEmptyDefaults()
        {
            SetBuildOptionsToDefaults(true);
            AddFlagDefaults(true, true);
        }
		/// <summary>
		/// Adds an entry only if the key is missing, so existing data is kept. Resetting therefore
		/// depends on AddFlagDefaults clearing _flags first. With bEmpty true, Use and Declare are
		/// false; otherwise they come from OptionsHelper.
		/// </summary>
		private ISFCPropertyFlagData AddFlagDefault(Flags flag, bool bEmpty)
		{
			ISFCPropertyFlagData data;
			if(!_flags.TryGetValue(flag, out data))
			{
				data = new SFCPropertyFlagData
				{
					Use = bEmpty ? false : OptionsHelper.GetFlagUse(flag),
					Declare = bEmpty ? false : OptionsHelper.GetFlagDeclare(flag)
				};
				_flags.Add(flag, data);
			}
			return data;
		}
		/// <summary>
		/// Same add-if-missing rule for the defaults cache, always taking OptionsHelper values.
		/// </summary>
		private ISFCPropertyFlagData AddFlagGlobal(Flags flag)
		{
			ISFCPropertyFlagData data;
			if(!_flagsGlobal.TryGetValue(flag, out data))
			{
				data = new SFCPropertyFlagData
				{
					Use = OptionsHelper.GetFlagUse(flag),
					Declare = OptionsHelper.GetFlagDeclare(flag)
				};
				_flagsGlobal.Add(flag, data);
			}
			return data;
		}

        /// <summary>
        /// Clearing the cache makes the next GetFlagData in defaults mode re-read OptionsHelper.
        /// </summary>
        internal void ResetGlobalFlags()
        {
            if(_flagsGlobal != null)
                _flagsGlobal.Clear();
        }

        /// <summary>
        /// bEmpty true takes the IecSfcLibHelper values and the fixed OptionsHelper constant. False
        /// takes the current OptionsHelper settings through the Default properties. The assignments
        /// go through the Lib setters, so they fill the stored fields.
        /// </summary>
        private void SetBuildOptionsToDefaults(bool bEmpty)
        {
            if (bEmpty)
            {
                LibTitle = IecSfcLibHelper.Title;
                LibCompany = IecSfcLibHelper.Company;
                LibVersion = IecSfcLibHelper.Version;
                LibNamespace = IecSfcLibHelper.DefaultNamespace;
                CalcActiveTransOnly = OptionsHelper.DEFAULT_CALCACTIVETRANSONLY;
            }
            else
            {
                LibTitle = DefaultTitle;
                LibCompany = DefaultCompany;
                LibVersion = DefaultVersion;
                LibNamespace = DefaultNamespace;
                CalcActiveTransOnly = DefaultCalcActiveTransOnly;
            }
		}

		/// <summary>
		/// Gates the same two features as the flags provider, so the entries match its rows.
		/// </summary>
		private void AddFlagDefaults(bool bClear, bool bEmpty)
		{
			if(bClear)
                _flags.Clear();
            AddFlagDefault(Flags.Error, bEmpty);
            AddFlagDefault(Flags.EnableLimit, bEmpty);
            AddFlagDefault(Flags.Init, bEmpty);
			AddFlagDefault(Flags.Reset, bEmpty);
			AddFlagDefault(Flags.Trans, bEmpty);
            AddFlagDefault(Flags.QuitError, bEmpty);
            AddFlagDefault(Flags.ErrorStep, bEmpty);
            AddFlagDefault(Flags.ErrorPOU, bEmpty);
            AddFlagDefault(Flags.CurrentStep, bEmpty);
            AddFlagDefault(Flags.Tip, bEmpty);
            AddFlagDefault(Flags.TipMode, bEmpty);
            AddFlagDefault(Flags.Pause, bEmpty);

            if (Common.UseAnalyzationFeature)
            {
                AddFlagDefault(Flags.SFCErrorAnalyzation, bEmpty);
                AddFlagDefault(Flags.SFCErrorAnalyzationTable, bEmpty);
            }

            AddFlagDefault(Flags.CurrentSteps, bEmpty);

            if (Common.MetaStepsFeatureEnabled())
            {
                AddFlagDefault(Flags.MetaSteps, bEmpty);
            }
		}

		#region SerializationHelper
        /// <summary>
        /// Older target versions get values in the form they expect. Any other name, or a newer
        /// target, goes to the base implementation.
        /// </summary>
        public override object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
		{
			const string flagsName = "Flags";
			if(stValueName == flagsName)
			{
				// Below 3.5.17 the flags are written from a copy, so the removals below never
				// touch _flags.
				if(info != null && info.GetTargetVersion(this) < new Version(3, 5, 17, 0))
				{
					LDictionary<Flags, ISFCPropertyFlagData> dictionary = new LDictionary<Flags, ISFCPropertyFlagData>(_flags);
					// Below 3.5.3 there is no UseDefaults, so with defaults on, each flag is
					// replaced by its global data. Example: a 3.5.0 target saves
					// OptionsHelper-based Use and Declare values.
					if(info.GetTargetVersion(this) < new Version(3, 5, 3, 0) && _bUseDefaults)
					{
						foreach(Flags flag in _flags.Keys)
							dictionary[flag] = AddFlagGlobal(flag);
					}
					//remove this flag as it is saved separately
					if(dictionary.ContainsKey(Flags.CurrentSteps))
					{
						dictionary.Remove(Flags.CurrentSteps);
					}
					// Below 3.5.2 both analyzation flags are dropped as well.
					if(info.GetTargetVersion(this) < new Version(3, 5, 2, 0))
					{
						if(dictionary.ContainsKey(Flags.SFCErrorAnalyzation))
						{
							dictionary.Remove(Flags.SFCErrorAnalyzation);
						}
						if(dictionary.ContainsKey(Flags.SFCErrorAnalyzationTable))
						{
							dictionary.Remove(Flags.SFCErrorAnalyzationTable);
						}
					}
					return dictionary;
				}
			}
			
			const string calcActiveTransOnlyName = "CalcActiveTransOnly";
            // Below 3.5.3 the effective values are saved instead of the stored fields, which means
            // the defaults whenever UseDefaults is on.
            if(stValueName == calcActiveTransOnlyName && info != null && info.GetTargetVersion(this) < new Version(3, 5, 3, 0))
			{
				return CalcActiveTransOnly;
				
			}
			const string titleName = "Title";
            if (stValueName == titleName && info != null && info.GetTargetVersion(this) < new Version(3, 5, 3, 0))
			{
				return LibTitle;
				
			}
			const string companyName = "Company";
            if (stValueName == companyName && info != null && info.GetTargetVersion(this) < new Version(3, 5, 3, 0))
			{
				return LibCompany;
				
			}
			const string versionName = "Version";
            if (stValueName == versionName && info != null && info.GetTargetVersion(this) < new Version(3, 5, 3, 0))
			{
				return LibVersion;
			}
			const string namespaceName = "Namespace";
            if (stValueName == namespaceName && info != null && info.GetTargetVersion(this) < new Version(3, 5, 3, 0))
			{
				return LibNamespace;
			}
			return base.GetSerializableValue(stValueName, info, reporter);
		}
		#endregion SerializationHelper
	}
	#region deprecated
	/// <summary>
	/// deprecated
	/// </summary>
	/// 
	/// <exclude />
	[TypeGuid("{70A2F410-22AA-43c6-81B4-86102E8FFC1F}")]
    [StorageVersion(Common.VERSION_3_3_0_0)]
	public class SFCLibraryProperty : SFCProperty
	{
		/// <summary>
		/// Adds no members. It differs from SFCProperty only by its TypeGuid and gets the same
		/// empty defaults through the base constructor.
		/// </summary>
		public SFCLibraryProperty()
		{
		}
	}
	#endregion deprecated
}
