/*
 * Represents one parameter as a leaf row of a tree table, exposing its fields as eight column
 * values of which only the value column can be edited. An edit is checked against the parameter's
 * Min and Max according to its type, stored as text in this node (read back through NewValue), and
 * reported to the owning model with RaiseChanged. PreparedString looks up the parameter's item id
 * among the presenter's prepared parameters to produce a bracketed suffix. CompareTo orders rows
 * by name against sections or other parameters, or by the text of any other column.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Leaf node: every child-related member returns a constant or does nothing, so callers never
	/// get children from it.
	/// </summary>
	internal class ParameterNode : IParameterTreeNode
    {
        #region Private members

        /// <summary>
        /// Created once when the type is first used and shared by every node as the icon in the
        /// parameter column.
        /// </summary>
        private static readonly Image s_image = Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(SectionNode), "PELTELOR.ElreVia.CFCEditor.Resources.ParameterSmall.ico").Handle);

        private ParameterModel _model;
        private ICFCParameter2 _parameter;
		private ICFCWatchBox _watchBox;
		/// <summary>
		/// Row position of this node, passed on as the index in the change event that SetValue
		/// raises.
		/// </summary>
		private int _nIndex;
        /// <summary>
        /// Text shown in the value column; it starts as the parameter's Value and is replaced only
        /// when SetValue accepts an edit.
        /// </summary>
        private String _stNewValue = null;
        private ITreeTableNode _parent = null;

        #endregion

        public ParameterNode(ParameterModel model, ICFCParameter2 parameter, int nIndex, 
			ICFCWatchBox watchBox = null, ITreeTableNode parent = null)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (parameter == null)
                throw new ArgumentNullException("parameter");

            _model = model;
            _parameter = parameter;
			_watchBox = watchBox;
			_nIndex = nIndex;
            // A null Value is stored as the empty string, so the value column and NewValue give a
            // string from the start.
            _stNewValue = (_parameter.Value != null) ? _parameter.Value : string.Empty;
            _parent = parent;
        }

        #region ITreeTableNode implementation

        /// <summary>
        /// Always false, just implement ITreeTableNode
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always 0, just implement ITreeTableNode
        /// </summary>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

		/// <summary>
		/// Gets the value to display depending on the column.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public object GetValue(int nColumnIndex)
        {
            // Null text fields are returned as the empty string, so renderers and CompareTo can
            // call ToString on any known column; an unknown index throws.
            switch (nColumnIndex)
            {
                case ParameterNode.COLUMNINDEX_PARAMETER:
                    // The parameter column wraps icon and name in a cell data object, which
                    // CompareTo unwraps through its Label.
                    return new IconLabelTreeTableViewCellData(s_image, _parameter.Identifier != null ? _parameter.Identifier : String.Empty);
                case ParameterNode.COLUMNINDEX_TYPE:
					return (_parameter.Type != null) ? _parameter.Type.ToString() : String.Empty;
                case ParameterNode.COLUMNINDEX_VALUE:
                    return ValueString;
                case ParameterNode.COLUMNINDEX_INITIALVALUE:
                    return (_parameter.InitialValue != null) ? _parameter.InitialValue : String.Empty;
                case ParameterNode.COLUMNINDEX_DESCRIPTION:
                    return (_parameter.Description != null) ? _parameter.Description : String.Empty;
                case ParameterNode.COLUMNINDEX_UNIT:
                    return (_parameter.Unit != null) ? _parameter.Unit : String.Empty;
                case ParameterNode.COLUMNINDEX_MIN:
                    return (_parameter.Min != null) ? _parameter.Min : String.Empty;
                case ParameterNode.COLUMNINDEX_MAX:
                    return (_parameter.Max != null) ? _parameter.Max : String.Empty;
            }

			throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        /// <summary>
        /// Scans the presenter's prepared parameters in order and uses the first entry whose key
        /// equals this parameter's item id; a value of 42 gives "[42]". With no presenter, no
        /// prepared set or no matching key the result is empty.
        /// </summary>
        internal String PreparedString
        {
            get
            {
                ICFCParameterPresenter iPresenter = _model.Presenter;
                if (iPresenter != null && iPresenter.PreparedParameters != null)
                {
                    foreach(KeyValuePair<Int64, Object> kvp in iPresenter.PreparedParameters)
                    {
                        // The parameter is cast to ICFCItem only to read its Id for the key
                        // comparison.
                        if (kvp.Key == ((ICFCItem)this.Parameter).Id)
                            return string.Format("[{0}]", kvp.Value.ToString());
                    }
                    return string.Empty;
                }
                return string.Empty;
            }
        }

		private String ValueString
		{
			get
			{
                return _stNewValue;
			}
		}

		/// <summary>
		/// Sets the value of a particular column.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <param name="value"></param>
		public void SetValue(int nColumnIndex, object value)
        {
            // Null is rejected before the column check, so a null value throws
            // ArgumentNullException even for a read-only column.
            if (value == null)
                throw new ArgumentNullException("value");

			if (nColumnIndex == ParameterNode.COLUMNINDEX_VALUE) // Value column
            {
                // Check if value is within min and max
                if (!String.IsNullOrEmpty(value.ToString()) && !String.IsNullOrEmpty(_parameter.Min) && !String.IsNullOrEmpty(_parameter.Max))
				{
					string stType = _parameter.Type.ToString();
					IConverterFromIEC iFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					String stValue = value.ToString();

                    #region Real, LReal

                    // Floating point types are chosen by comparing the type's text name, while
                    // time and date types further down are chosen by type class.
                    if (stType == "REAL" || stType == "LREAL")
					{
						Double dVal; Double dMin; Double dMax;

						// Compare regardless of where the decimal separator is
						System.Globalization.CultureInfo enUS = new System.Globalization.CultureInfo("en-US");

						// Check the range only if all values can be parsed
						if(Double.TryParse(stValue, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite |
						                   System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint |
						                   System.Globalization.NumberStyles.AllowThousands |
						                   System.Globalization.NumberStyles.AllowExponent, enUS, out dVal) &
						   Double.TryParse(_parameter.Min, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite |
						                   System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint |
						                   System.Globalization.NumberStyles.AllowThousands |
						                   System.Globalization.NumberStyles.AllowExponent, enUS, out dMin) &
						   Double.TryParse(_parameter.Max, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite |
						                   System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint |
						                   System.Globalization.NumberStyles.AllowThousands |
						                   System.Globalization.NumberStyles.AllowExponent, enUS, out dMax))
						{
                            // Both bounds are inclusive: with Min "0" and Max "10", "10" is
                            // stored, while "10.5" throws FormatException and leaves the stored
                            // value as it was.
                            CheckRange(() => { return ((dVal >= dMin) && (dVal <= dMax)); }, stValue, _parameter.Min, _parameter.Max);
						}
						else
						{
							_stNewValue = stValue;
						}
                    }

                    #endregion

                    #region UINT, USINT, UDINT, ULINT, WORD, DWORD, LWORD, BYTE

                    else if (stType == "UINT" || stType == "USINT" || stType == "UDINT" || stType == "ULINT" ||
					         stType == "WORD" || stType == "DWORD" || stType == "LWORD" || stType == "BYTE") 
					{
						Object objVal;
						TypeClass typeClass;


						// GetInteger turns the IEC literal text into a boxed integer; converting
						// value, Min and Max all to UInt64 lets one comparison serve every
						// unsigned width.
						iFromIEC.GetInteger(stValue, out objVal, out typeClass);
						UInt64 ui64Val = Convert.ToUInt64(objVal);
						iFromIEC.GetInteger(_parameter.Min, out objVal, out typeClass); 
						UInt64 ui64Min = Convert.ToUInt64(objVal);
						iFromIEC.GetInteger(_parameter.Max, out objVal, out typeClass); 
						UInt64 ui64Max = Convert.ToUInt64(objVal);

                        CheckRange(() => { return ((ui64Val >= ui64Min) && ((ui64Val <= ui64Max))); }, stValue, _parameter.Min, _parameter.Max);
                    }

                    #endregion

                    #region INT, SINT, DINT, LINT
                    
                    else if (stType == "INT" || stType == "SINT" || stType == "DINT" || stType == "LINT") 
					{
						Object objVal;
						TypeClass typeClass;


						iFromIEC.GetInteger(stValue, out objVal, out typeClass);
						// Same pattern as the unsigned branch, widened to Int64 so negative bounds
						// compare correctly.
						long i64Val = Convert.ToInt64(objVal); 
						iFromIEC.GetInteger(_parameter.Min, out objVal, out typeClass); 
						long i64Min = Convert.ToInt64(objVal);
						iFromIEC.GetInteger(_parameter.Max, out objVal, out typeClass); 
						long i64Max = Convert.ToInt64(objVal);

                        CheckRange(() => { return ((i64Val >= i64Min) && ((i64Val <= i64Max))); }, stValue, _parameter.Min, _parameter.Max);
                    }

                    #endregion

                    #region AnalogTime, LAnalogTime

                    else if (_parameter.Type.Class == TypeClass.Time || _parameter.Type.Class == TypeClass.LTime) 
				    {
						// Durations are compared as the long values GetDuration returns for the
						// value and both bounds.
						long lVal = iFromIEC.GetDuration(stValue);
						long lMin = iFromIEC.GetDuration(_parameter.Min);
						long lMax = iFromIEC.GetDuration(_parameter.Max);

                        CheckRange(() => { return ((lVal >= lMin) && ((lVal <= lMax))); }, stValue, _parameter.Min, _parameter.Max);
                    }

                    #endregion

                    #region Date

                    else if (_parameter.Type.Class == TypeClass.Date)
				    {
                        // Dates, date-and-times and times of day are each parsed with their own
                        // converter method and compared as DateTime values with inclusive bounds.
                        DateTime dtMin = iFromIEC.GetDate(_parameter.Min);
                        DateTime dtMax = iFromIEC.GetDate(_parameter.Max);
                        DateTime dtValue = iFromIEC.GetDate(stValue);

                        CheckRange(() => { return ((dtValue >= dtMin) && ((dtValue <= dtMax))); }, stValue, _parameter.Min, _parameter.Max);
				    }

                    #endregion

                    #region DateAndTimeOfDay

                    else if (_parameter.Type.Class == TypeClass.DateAndTime)
                    {
                        DateTime dtMin = iFromIEC.GetDateAndTime(_parameter.Min);
                        DateTime dtMax = iFromIEC.GetDateAndTime(_parameter.Max);
                        DateTime dtValue = iFromIEC.GetDateAndTime(stValue);

                        CheckRange(() => { return ((dtValue >= dtMin) && ((dtValue <= dtMax))); }, stValue, _parameter.Min, _parameter.Max);
                    }

                    #endregion

                    #region TimeOfDay

				    else if (_parameter.Type.Class == TypeClass.TimeOfDay)
				    {
                        DateTime dtMin = iFromIEC.GetTimeOfDay(_parameter.Min);
                        DateTime dtMax = iFromIEC.GetTimeOfDay(_parameter.Max);
                        DateTime dtValue = iFromIEC.GetTimeOfDay(stValue);

                        CheckRange(() => { return ((dtValue >= dtMin) && ((dtValue <= dtMax))); }, stValue, _parameter.Min, _parameter.Max);
				    }

                    #endregion

                }

                else 
                {
                    _stNewValue = value.ToString();
                }

                // Reached after any accepted or unchecked store; when CheckRange throws, the
                // exception skips this call, so a rejected edit raises no change event.
                _model.RaiseChanged(new TreeTableModelEventArgs(null, _nIndex, this));
			}
			else
				throw new InvalidOperationException("This cell is read-only.");
        }

        /// <summary>
        /// The predicate closes over values parsed by the caller, so one helper serves every type.
        /// On success the original text is stored, not a normalised number; on failure the message
        /// formatted from Strings.ValueNotInRange with the value, Min and Max is thrown as a
        /// FormatException.
        /// </summary>
        private void CheckRange(Func<bool> funcPositive, String stValue, String stMin, String stMax)
        {
            if (funcPositive.Invoke())
                _stNewValue = stValue;
            else
                throw new FormatException(string.Format(Strings.ValueNotInRange, stValue, stMin, stMax));
        }


		/// <summary>
		/// Returns an index in the child nodes of the node.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public int GetIndex(ITreeTableNode node)
        {
            // A leaf has no children, so no node is ever found and -1 is returned.
            return -1;
        }

        /// <summary>
        /// Swaps the order of two child nodes.
        /// </summary>
        /// <param name="nIndex1">The index of the first child node.</param>
        /// <param name="nIndex2">The index of the second child node.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// Returns a specific child of the node.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // A leaf has no children, so null is returned for any index.
            return null;
        }

        /// <summary>
        /// Returns whether the cell can be edited.
        /// Only editing of the value column is allowed.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool IsEditable(int nColumnIndex) // In this case, only value column is allowed to edit
        {
			// Must agree with SetValue, which throws for every column except the value column.
			return nColumnIndex == ParameterNode.COLUMNINDEX_VALUE;
        }

        /// <summary>
        /// Returns/sets the parent of the node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
            // The parent is settable after construction, so the node can be attached to a
            // different parent than the one passed to the constructor.
            set
            {
                _parent = value;
            }
        }
        
        #endregion

        /// <summary>
        /// Returns the ICFCParameter object.
        /// </summary>
        public ICFCParameter2 Parameter
        {
            get
            {
                return _parameter;
            }
        }

        /// <summary>
        /// Returns the new value of the node (value throughout UI).
        /// </summary>
        public String NewValue
        {
            // This is the edited text, which may differ from the parameter's own Value once
            // SetValue has accepted an edit.
            get
            {
                return _stNewValue;
            }
        }

        /// <summary>
        /// Returns the reference to the watch box object.
        /// This is only used by the graphical renderer for this node.
        /// </summary>
        public ICFCWatchBox WatchBox
        {
            get
            {
                return _watchBox;
            }
        }

        // implementation of IParameterTreeNode

        #region COLUMNINDEX

        internal const int COLUMNINDEX_PARAMETER = 0;
        /// <summary>
        /// These indices fix the column order used by GetValue; the value column index is also what
        /// the editor and renderer check to find the cell they handle.
        /// </summary>
        internal const int COLUMNINDEX_TYPE = 1;
        internal const int COLUMNINDEX_VALUE = 2;
        internal const int COLUMNINDEX_INITIALVALUE = 3;
        internal const int COLUMNINDEX_MIN = 4;
        internal const int COLUMNINDEX_MAX = 5;
        internal const int COLUMNINDEX_UNIT = 6;
        internal const int COLUMNINDEX_DESCRIPTION = 7;

		#endregion


        /// <summary>
        /// Implements the interface method with same name.
        /// </summary>
        /// <param name="otherNode"></param>
        /// <param name="sortColumn"></param>
        /// <returns></returns>
        public int CompareTo(IParameterTreeNode otherNode, int sortColumn)
        {
            // Only a null other node throws; pairs that cannot be compared give 0, which ranks
            // them as equal.
            if (otherNode == null)
                throw new ArgumentNullException("otherNode");

            if (sortColumn == COLUMNINDEX_PARAMETER)
            {
                // The label is read back through GetValue, so a null identifier compares as the
                // empty string.
                string stName = (GetValue(sortColumn) as IconLabelTreeTableViewCellData).Label.ToString();

                // Name comparisons ignore case, so "Speed" and "speed" compare equal, and a
                // parameter can be ordered against a section by the section's Name.
                if (otherNode is SectionNode)
                    return String.Compare(stName, (otherNode as SectionNode).Name, true);
                else if (otherNode is ParameterNode)
                    return String.Compare(stName, ((otherNode as ParameterNode).GetValue(sortColumn) as IconLabelTreeTableViewCellData).Label.ToString(), true);

                return 0;
            }
            else
            {
                // Other columns compare only against parameter nodes and as text, so numeric
                // values sort lexically: "10" comes before "9".
                if (otherNode is ParameterNode)
                    return String.Compare(GetValue(sortColumn).ToString(), (otherNode as ParameterNode).GetValue(sortColumn).ToString(), true);
            }

            return 0;
        }

        /// <summary>
        /// Returns the child nodes of the current node.
        /// Currently, the implementation of this method is to always return null.
        /// </summary>
        public IList<IParameterTreeNode> ChildNodes
        {
            get
            {
                // Always null rather than an empty list, so callers must check for null before
                // enumerating.
                return null;
            }
        }
    }
}
