/*
 * String entry that works in two modes: as a drop-down, where CustomConverter builds a
 * ComboBoxConverter from astPossibleValues and bFreeEdit, or as plain text using the converter
 * from SetCustomConverter. MultLineEditor swaps the editor for a multi-line text editor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
	public class StringCustomProperty : CustomProperty
	{
		#region Fields

		public bool bFreeEdit { get; private set; } = true;

		private object _CustomEditor;

		private TypeConverter _CustomConverter;

		#endregion Fields

		#region Constructor

		public StringCustomProperty(uint uiKey, String sName, String sDescription, String sCategory, string value)
		{
			_uiKey = uiKey;
			Name = sName;
			Description = sDescription;
			Category = sCategory;
			DataType = typeof(string);
			_objValue = value;
		}

		#endregion Constructor

		#region Methods

		public void DisableDropDownStyle()
		{
			bDropDownStyle = false;
			// The stored value list is kept but no longer used.
			bFreeEdit = true;
		}

		/// <summary>
		/// The converter used while the entry is no drop-down list.
		/// </summary>
		public void SetCustomConverter(TypeConverter converter)
		{
			_CustomConverter = converter;
		}

		public void SetDropDownStyle(String[] values, Boolean bFreeEdit)
		{
			bDropDownStyle = true;
			astPossibleValues = values;
			// With bFreeEdit true the list only offers suggestions, and typed text is still
			// accepted.
			this.bFreeEdit = bFreeEdit;
		}

		#endregion Methods

		#region Properties

		public Boolean bDropDownStyle { get; private set; }

		public Boolean MultLineEditor
		{
			get { return _CustomEditor != null; }

			set
			{
				if (value == true)
				{
					_CustomEditor = new MultilineStringEditor();
				}
				else
				{
					_CustomEditor = null;
				}
			}
		}

		public String[] astPossibleValues { get; private set; }

		public override TypeConverter CustomConverter
		{
			get
			{
				if (bDropDownStyle == false)
					return _CustomConverter;

				// A fresh converter is built on each read, so later changes to the list or the
				// free-edit flag take effect at once.
				return new ComboBoxConverter(astPossibleValues) { FreeEdit = bFreeEdit };
			}
		}

		public override Object CustomEditor
		{
			get { return _CustomEditor; }
		}

		#endregion Properties
	}
}
