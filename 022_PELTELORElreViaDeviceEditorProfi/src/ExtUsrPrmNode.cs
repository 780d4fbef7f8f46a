/*
 * A tree-table node shows and edits one extended user parameter that lives at a byte offset inside
 * the model's parameter image. At construction it copies the parameter's name, value range,
 * changeable flag, offset and data type. It then builds one of three cell kinds: a choice list of
 * IDs with matching texts from a text table, a choice list of explicit values, or a numeric range.
 * GetValue re-reads the value from the image on every call and rebuilds the cell around it.
 * SetValue decodes the edited cell, writes the number back into the image, assigns the image to
 * the model and raises a change notification.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	using System;
	using PELTELOR.ElreVia.Controls.Controls;

	internal class ExtUsrPrmNode : BaseUsrPrmNode
	{
		private string					_name;
		private string					_valuerange;
		private bool					_editable;
		private long					_offset;
		private DataType				_datatype;
		/// <summary>
		/// Numeric choice items; left null when the parameter is edited as a plain range.
		/// </summary>
		private FixedChoiceCellTreeTableViewCellData _data;
		/// <summary>
		/// Texts at the same indices as the items of _data; set only when a text table was found.
		/// </summary>
		private FixedChoiceCellTreeTableViewCellData _dataSymbolic;
		/// <summary>
		/// Set only when neither a text table nor explicit values exist; GetValue tests it to pick
		/// range or choice display.
		/// </summary>
		private Range32CellTreeTableViewCellData _datarange;

		public ExtUsrPrmNode(BaseDPUsrPrmTreeModel model, ExtUserPrmDataRef dataref, ExtUserPrmData data, IExtUsrPrmDataProvider provider)
			: base(model)
		{
			_name = data.Name;
			_valuerange = data.ValueRange;
			_editable = data.Changeable;
			_offset = dataref.lOffset;
			_datatype = data.DataType.Duplicate();
			
			// CreateCellData reads the current image through _model, so the model from the base
			// constructor must be usable here.
			CreateCellData(provider, data);
		}
		public override bool IsEditable(int nColumnIndex)
		{
			// Only the value column can be edited, and only for parameters marked changeable.
			return (nColumnIndex == (int)Columns.Value && _editable);
		}
		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case (int)Columns.Name:
					return _name;
				case (int)Columns.Value:
					{
						// Reading the image on each call keeps the cell in step with the stored
						// bytes instead of a cached value.
						long lValue = PrmDataUtil.GetValue(_model.UsrPrm.DataImage, _offset, _datatype);
						if (_datarange != null)
						{
							// The raw number is reinterpreted by size and sign, so 0xFF in a
							// signed one-byte type shows as "-1".
							string text = GetNumericText(_datatype, lValue);
							// Min, max, sign and converter carry over unchanged; only the text is
							// refreshed.
							_datarange = new Range32CellTreeTableViewCellData(text, _datarange.Min, _datarange.Max, _datarange.Signed, _datarange.Converter );
							return _datarange;
						}
						else
						{
							// Items holds boxed longs, so the lookup needs a long to match; a
							// value not in the list gives -1, meaning no selection.
							int nIndex = _data.Items.IndexOf(lValue);
							if (_dataSymbolic != null)
							{
								_dataSymbolic = new FixedChoiceCellTreeTableViewCellData(nIndex, _dataSymbolic.Items);
							}
							_data = new FixedChoiceCellTreeTableViewCellData(nIndex, _data.Items);
							// The text list is shown only when the model is in symbolic mode and a
							// text table exists.
							return (_model.Symbolic && (_dataSymbolic != null)) ? _dataSymbolic : _data;
						}
					}
				case (int)Columns.IECMinMax:
					return " " + _valuerange;
				default:
					return string.Empty;
			}
		}
		public override void SetValue(int nColumnIndex, object value)
		{
			try
			{
				bool bChanged = false;

				GenericCellTreeTableViewCellData realvalue = value as GenericCellTreeTableViewCellData;
				// Values that are not cell data are ignored and cause no change notification.
				if (realvalue == null)
				{
					return;
				}

				if (nColumnIndex == (int)Columns.Value)
				{
					//Read value first
					long lNewValue = 0;

					if (realvalue.Type == GenericCellDataType.Range32)
					{
						Range32CellTreeTableViewCellData range32value = value as Range32CellTreeTableViewCellData;
						lNewValue = ParameterUtil.GetNumeric(range32value.Value, range32value.Signed);
						// Keeps the range limits and converter for the next rebuild in GetValue.
						_datarange = new Range32CellTreeTableViewCellData(range32value.Value, range32value.Min, range32value.Max, range32value.Signed, range32value.Converter);
					}
					else if (realvalue.Type == GenericCellDataType.FixedChoice)
					{
						FixedChoiceCellTreeTableViewCellData fixedchoicevalue = value as FixedChoiceCellTreeTableViewCellData;
						if (_dataSymbolic != null)
						{
							_dataSymbolic = new FixedChoiceCellTreeTableViewCellData(fixedchoicevalue.Selection, _dataSymbolic.Items);
						}
						_data = new FixedChoiceCellTreeTableViewCellData(fixedchoicevalue.Selection, _data.Items);
						// A selection outside the list, such as -1, returns before the image is
						// written, so nothing is stored and no change is raised.
						if (fixedchoicevalue.Selection < 0 || fixedchoicevalue.Selection >= fixedchoicevalue.Items.Count)
						{
							return;
						}
						// The selection indexes the numeric items even when texts are shown,
						// because both lists share one order.
						lNewValue = (long)_data.Items[fixedchoicevalue.Selection];
					}

					//Update UsrPrm with new value
					_model.UsrPrm.DataImage = PrmDataUtil.SetValue(_model.UsrPrm.DataImage, _offset, _datatype, (int)lNewValue);
					bChanged = true;
				}

				if (bChanged)
				{
					_model.RaiseChanged(this);
				}
			}
			catch (System.Exception ex)
			{
				// Failures such as an offset past the end of the image are reported to the user
				// and are not passed on to the tree view.
				APEnvironment.MessageService.Error("Error updating userParameter: " + ex.Message, "ErrorUpdateUserParameter");
			}
		}

		private void CreateCellData(IExtUsrPrmDataProvider provider, ExtUserPrmData data)
		{
			PrmText text = provider.GetPrmText((ushort)data.TextRef);
			if (text!=null)
			{
				System.Collections.ArrayList listID = new System.Collections.ArrayList();
				System.Collections.ArrayList listText = new System.Collections.ArrayList();
				// Keys and texts go into parallel lists, so index i of one matches index i of the
				// other.
				foreach (System.Collections.Generic.KeyValuePair<long,string> item in text.Values)
				{
					listID.Add(item.Key);
					listText.Add(item.Value);
				}

				long lValue = PrmDataUtil.GetValue(_model.UsrPrm.DataImage, _offset, _datatype);

				// -1 when the stored value is not one of the table's keys.
				int nIndex = listID.IndexOf(lValue);
				_data = new FixedChoiceCellTreeTableViewCellData(nIndex, listID);
				_dataSymbolic = new FixedChoiceCellTreeTableViewCellData(nIndex, listText);
			}
			else if (data.Values != null)
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				foreach (long v in data.Values)
				{
					list.Add(v);
				}

				long lValue = PrmDataUtil.GetValue(_model.UsrPrm.DataImage, _offset, _datatype);
				
				int nIndex = list.IndexOf(lValue);
				_data = new FixedChoiceCellTreeTableViewCellData(nIndex, list);
			}
			else
			{
				long lDefault = PrmDataUtil.GetValue(_model.UsrPrm.DataImage, _offset, _datatype);

				long lMin = 0;
				long lMax = (long)uint.MaxValue;
				// GetMinMax always assigns both outputs, so the starting values above are
				// overwritten.
				GetMinMax(data, out lMin, out lMax);

				string defaultAsText = GetNumericText(data.DataType, lDefault);
				_datarange = new Range32CellTreeTableViewCellData(defaultAsText, lMin, lMax, _datatype.IsSigned, new Range32CellTreeTableViewCellData.Range32ValueConverter(ParameterUtil.GetNumeric));
			}
		}
		/// <summary>
		/// Truncates to the type's width and applies its sign: size 2 signed with 0xFFFE gives
		/// "-2". A bitfield shows its low byte unsigned. An unknown size asserts in debug builds
		/// and yields an empty string.
		/// </summary>
		private string GetNumericText(DataType dataType, long lValue)
		{
			if (dataType.IsBitfield)
			{
				return ((byte)lValue).ToString();
			}
			else if (dataType.IsSigned)
			{
				switch (dataType.Size)
				{
					case 1:
						return ((sbyte)lValue).ToString();
					case 2:
						return ((short)lValue).ToString();
					case 4:
						return ((int)lValue).ToString();
					default:
						System.Diagnostics.Debug.Assert(false, "Invalid datatype size");
						break;
				}
			}
			else
			{
				switch (dataType.Size)
				{
					case 1:
						return ((byte)lValue).ToString();
					case 2:
						return ((ushort)lValue).ToString();
					case 4:
						return ((uint)lValue).ToString();
					default:
						System.Diagnostics.Debug.Assert(false, "Invalid datatype size");
						break;
				}
			}

			return string.Empty;
		}
		/// <summary>
		/// With an explicit range, the bounds are cast to the type's width, so a 2-byte unsigned
		/// maximum of 65535 stays 65535. Without one, the full range of the type is used. An
		/// unknown size leaves both at 0.
		/// </summary>
		private void GetMinMax(ExtUserPrmData data, out long lMin, out long lMax)
		{
			lMin = 0;
			lMax = 0;
			if (data.Range != null)
			{
				if (_datatype.IsBitfield)
				{
					lMin = (byte)data.Range.Min;
					lMax = (byte)data.Range.Max;
				}
				else if (_datatype.IsSigned)
				{
					switch (_datatype.Size)
					{
						case 1:
							lMin = (sbyte)data.Range.Min;
							lMax = (sbyte)data.Range.Max;
							break;
						case 2:
							lMin = (short)data.Range.Min;
							lMax = (short)data.Range.Max;
							break;
						case 4:
							lMin = (int)data.Range.Min;
							lMax = (int)data.Range.Max;
							break;
						default:
							System.Diagnostics.Debug.Assert(false, "Invalid datatype size");
							break;
					}
				}
				else
				{
					switch (_datatype.Size)
					{
						case 1:
							lMin = (byte)data.Range.Min;
							lMax = (byte)data.Range.Max;
							break;
						case 2:
							lMin = (ushort)data.Range.Min;
							lMax = (ushort)data.Range.Max;
							break;
						case 4:
							lMin = (uint)data.Range.Min;
							lMax = (uint)data.Range.Max;
							break;
						default:
							System.Diagnostics.Debug.Assert(false, "Invalid datatype size");
							break;
					}
				}
			}
			else
			{
				if (_datatype.IsBitfield)
				{
					lMin = 0;
					// Width is LastBit - FirstBit + 1; bits 2 to 4 give width 3 and a maximum of
					// (1 << 3) - 1 = 7.
					lMax = ((1 << (_datatype.LastBit - _datatype.FirstBit + 1)) - 1);
				}
				else if (_datatype.IsSigned)
				{
					switch (_datatype.Size)
					{
						case 1:
							lMin = SByte.MinValue;
							lMax = SByte.MaxValue;
							break;
						case 2:
							lMin = Int16.MinValue;
							lMax = Int16.MaxValue;
							break;
						case 4:
							lMin = Int32.MinValue;
							lMax = Int32.MaxValue;
							break;
						default:
							System.Diagnostics.Debug.Assert(false, "Invalid datatype size");
							break;
					}
				}
				else
				{
					switch (_datatype.Size)
					{
						case 1:
							lMin = Byte.MinValue;
							lMax = Byte.MaxValue;
							break;
						case 2:
							lMin = UInt16.MinValue;
							lMax = UInt16.MaxValue;
							break;
						case 4:
							lMin = UInt32.MinValue;
							lMax = UInt32.MaxValue;
							break;
						default:
							System.Diagnostics.Debug.Assert(false, "Invalid datatype size");
							break;
					}
				}
			}
		}
	}
}
