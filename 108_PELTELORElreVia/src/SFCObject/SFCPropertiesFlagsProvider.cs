/*
 * Connects an SFC object's SFCProperty to the editor's flags and build-option controls.
 * PropertyFlagDefinition forwards Use and Declare to the flag data of the SFCProperty assigned to
 * it, so Property must be set before either is read. SFCPropertiesFlagsProvider builds a fixed
 * list of these definitions in its constructor and hands every new SFCProperty to all of them.
 * Writes go through GetWriteCopy, which asks the editor for a modifiable object. If the editor
 * returns none, GetWriteCopy reloads the read-only state and returns false.
 * SFCPropertyBuildOptionsProvider calls GetWriteCopy at the start of each setter, so a value lands
 * in the modifiable object's property or is dropped.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectHandling;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCObject
{
	#region PropertyFlags

    /// <summary>
    /// A flag definition holds no flag state of its own. Both accessors go to the assigned
    /// SFCProperty every time, so changing Property switches which object is shown and edited.
    /// </summary>
    public class PropertyFlagDefinition : FlagDefinition
    {
        private SFCProperty _property = null;

        public PropertyFlagDefinition(Flags flag) : base(flag) { }

        public SFCProperty Property
        {
            get { return _property; }
            set { _property = value; }
        }

        #region FlagDefinition Members

        public override bool Use
        {
            get
            {
                // GetFlagData creates a missing entry, so reading a flag can add it to the
                // property.
                return Property.GetFlagData(_flag).Use;
            }
            set
            {
                Property.GetFlagData(_flag).Use = value;
            }
        }

        public override bool Declare
        {
            get
            {
                return Property.GetFlagData(_flag).Declare;
            }
            set
            {
                Property.GetFlagData(_flag).Declare = value;
            }
        }

        #endregion
    }

	public class SFCPropertiesFlagsProvider : FlagsProvider
	{
		private IEditor _editor=null;
        private SFCProperty _property = null;
		private LList<PropertyFlagDefinition> _flags=null;
		private FlagsControl _flagsControl=null;

        public SFCPropertiesFlagsProvider(IEditor editor, FlagsControl flagsControl)
		{
			_editor=editor;
			_flagsControl=flagsControl;
			_flags=new LList<PropertyFlagDefinition>();
            // Insertion order is the index order seen through the indexer. Count is 13, 15, 14 or
            // 16, depending on which of the two feature switches are on.
            _flags.Add(new PropertyFlagDefinition(Flags.QuitError));
            _flags.Add(new PropertyFlagDefinition(Flags.CurrentStep));
            _flags.Add(new PropertyFlagDefinition(Flags.Init));
            _flags.Add(new PropertyFlagDefinition(Flags.EnableLimit));
            _flags.Add(new PropertyFlagDefinition(Flags.Trans));
            _flags.Add(new PropertyFlagDefinition(Flags.Reset));
            _flags.Add(new PropertyFlagDefinition(Flags.ErrorPOU));
            _flags.Add(new PropertyFlagDefinition(Flags.ErrorStep));
            _flags.Add(new PropertyFlagDefinition(Flags.Pause));
            _flags.Add(new PropertyFlagDefinition(Flags.Error));
            _flags.Add(new PropertyFlagDefinition(Flags.Tip));
            _flags.Add(new PropertyFlagDefinition(Flags.TipMode));
            if (Common.UseAnalyzationFeature)
            {
                _flags.Add(new PropertyFlagDefinition(Flags.SFCErrorAnalyzation));
                _flags.Add(new PropertyFlagDefinition(Flags.SFCErrorAnalyzationTable));
            }
            _flags.Add(new PropertyFlagDefinition(Flags.CurrentSteps));

            if (Common.MetaStepsFeatureEnabled())
            {
                _flags.Add(new PropertyFlagDefinition(Flags.MetaSteps));
            }
        }

        /// <summary>
        /// The property is pushed into every definition, so all rows show and edit the same object.
        /// </summary>
        public SFCProperty Property
        {
            set
            {
                _property = value;
                foreach (PropertyFlagDefinition pfd in _flags)
                    pfd.Property = _property;
            }
        }

		#region FlagsProvider methods

		public override int Count
		{
			get { return _flags.Count; }
		}

		public override FlagDefinition this[int idx]
		{
			get { return _flags[idx] as FlagDefinition; }
		}
		
		/// <summary>
		/// Returns true only when the editor supplies a modifiable object. The definitions are then
		/// re-pointed to that object's property, so a following Use or Declare write changes it.
		/// Otherwise the control is reloaded from the read-only object, and the false result tells
		/// the caller not to write.
		/// </summary>
		public override bool GetWriteCopy()
		{
			IMetaObject mo=_editor.GetObjectToModify();
            if (mo != null)
            {
                SFCProperty prop = mo.GetProperty(SFCProperty.Guid) as SFCProperty;
                Debug.Assert(prop != null);
                Property = prop;
            }
            else
                Reload(null);
			return mo!=null;
		}

		/// <summary>
		/// Unlike Reload, this ends with InvalidateModel on the control instead of Reload. The
		/// read-only object must exist, as the assertions require.
		/// </summary>
		public void Invalidate()
		{
			IMetaObject mo=_editor.GetObjectToRead();
			Debug.Assert(mo!=null);
            SFCProperty prop = mo.GetProperty(SFCProperty.Guid) as SFCProperty;
            Debug.Assert(prop != null);
			Property=prop;
			_flagsControl.InvalidateModel();
		}

        /// <summary>
        /// A null argument means the property is fetched from the editor's read-only object. Either
        /// way, every definition is re-pointed to it before the control reloads.
        /// </summary>
        public void Reload(SFCProperty prop)
        {
            if (prop == null)
            {
                IMetaObject mo = _editor.GetObjectToRead();
                Debug.Assert(mo != null);
                prop = mo.GetProperty(SFCProperty.Guid) as SFCProperty;
                Debug.Assert(prop != null);
            }

            Property = prop;
            _flagsControl.Reload();
        }

		#endregion
	}

	#endregion PropertyFlags

	#region BuildOptions
    public class SFCPropertyBuildOptionsProvider : BuildOptionsProvider
    {
		private IEditor _editor=null;
		private SFCProperty _property=null;
		private BuildControl _buildControl=null;

        public SFCPropertyBuildOptionsProvider(IEditor editor, BuildControl buildControl)
        {
			_editor=editor;
			_buildControl=buildControl;
		}

        public SFCProperty Property
        {
            set { _property = value; }
        }

        public override string LibTitle
        {
            set
            {
                // GetWriteCopy replaces _property with the modifiable object's property before the
                // assignment, so the value goes there. If no write copy is available, the value is
                // discarded and the control shows the reloaded state.
                if (GetWriteCopy())
                    _property.LibTitle = value;
            }
            // Getters read whatever _property holds, so Reload, Invalidate or the Property setter
            // must run before the first read.
            get { return _property.LibTitle; }
        }
        public override string LibCompany
        {
            set
            {
                if (GetWriteCopy())
                    _property.LibCompany = value;
            }
            get { return _property.LibCompany; }
        }

        public override string LibVersion
        {
            set
            {
                if (GetWriteCopy())
                    _property.LibVersion = value;
            }
            get { return _property.LibVersion; }
        }
        public override string LibNamespace
        {
            set
            {
                if (GetWriteCopy())
                    _property.LibNamespace = value;
            }
            get { return _property.LibNamespace; }
        }

        public override bool CalcActiveTransOnly
        {
            set
            {
				if(GetWriteCopy())
					_property.CalcActiveTransOnly=value;
			}
            get { return _property.CalcActiveTransOnly; }
        }

        public void Reload(SFCProperty prop)
        {
            if (prop == null)
            {
                IMetaObject mo = _editor.GetObjectToRead();
                Debug.Assert(mo != null);
                prop = mo.GetProperty(SFCProperty.Guid) as SFCProperty;
                Debug.Assert(prop != null);
            }

            Property = prop;
            _buildControl.Reload();
        }

        /// <summary>
        /// Always reloads from the editor's read-only object.
        /// </summary>
        public void Invalidate()
        {
            Reload(null);
        }

		/// <summary>
		/// Same logic as the flags provider's GetWriteCopy, but it re-points only this provider's
		/// _property and reloads the build control.
		/// </summary>
		private bool GetWriteCopy()
		{
			IMetaObject mo=_editor.GetObjectToModify();
            if (mo != null)
            {
                SFCProperty prop = mo.GetProperty(SFCProperty.Guid) as SFCProperty;
                Debug.Assert(prop != null);
                Property = prop;
            }
            else
                Reload(null);

			return mo!=null;
		}
    }

	#endregion BuildOptions
}
