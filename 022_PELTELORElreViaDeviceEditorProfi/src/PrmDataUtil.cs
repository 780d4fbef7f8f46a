/*
 * Helpers for user parameter data. PrmDataUtil reads and writes numbers in a byte image,
 * big-endian for whole bytes and masked within a single byte for bitfields. UsrPrmContainer turns
 * a data element into a byte image and a symbolic-mode flag. BaseExtUsrPrmDataProvider passes GSD
 * file data through, defines the F-parameter block layout and reports byte ranges as public unless
 * they overlap a registered private DataRange. TreeViewHelper ends editing of the focused cell.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	using System.Diagnostics;
	using DeviceObject;
	using DeviceEditor;
	using System;
	using PELTELOR.ElreVia.Controls.Controls;

	internal abstract class PrmDataUtil
	{
		/// <summary>
		/// Whole-byte types are read big-endian: with size 2 and bytes 12 34, i = 0 takes 0x34 and
		/// i = 1 takes 0x12 &lt;&lt; 8, giving 0x1234.
		/// </summary>
		public static long GetValue(byte[] data, long lOffset, DataType type)
		{
			if (type.IsBitfield)
			{
				int nValue = 0;
				int nMask = 0;
				// A bitfield past the end of the data reads as 0 rather than failing.
				if (lOffset >= data.Length)
				{
					return 0;
				}
				nValue = data[lOffset];
				nMask = CreateBitMask(type.FirstBit, type.LastBit);
				nValue = nValue & nMask;

				// For bits 2 to 4 and the byte 0b00011100, the mask is 0x1C, masking keeps 0x1C
				// and shifting by 2 gives 7.
				return ((byte)((nValue >> (int)type.FirstBit)));
			}
			else
			{
				long lValue = 0;
				for (int i = 0; i < type.Size; i++)
				{
					long byteValue = data[lOffset + (type.Size - i - 1)] << (i * 8);
					lValue = lValue | byteValue;
				}
				return lValue;
			}
		}
		/// <summary>
		/// Changes the given array in place and returns that same array. A bitfield keeps the bits
		/// outside its field; whole-byte values are written big-endian, last byte first. An offset
		/// outside the data throws ArgumentOutOfRangeException.
		/// </summary>
		public static byte[] SetValue(byte[] data, long lOffset, DataType type, long nValue)
		{
			if (type.IsBitfield)
			{
				int nCurrValue = 0;
				int nMask = 0;
				// Only the low byte of the value is used for a bitfield, and the mask below then
				// cuts it to the field's width.
				int nNewValue = (byte)nValue;

				if (lOffset >= data.Length)
				{
					throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
				}
				nCurrValue = data[lOffset];
				nMask = CreateBitMask(type.FirstBit, type.LastBit);
				nCurrValue &= ~nMask;
				nCurrValue |= ((nNewValue << (int)type.FirstBit) & nMask);
				Debug.Assert(nCurrValue <= Byte.MaxValue);
				data[lOffset] = (byte)nCurrValue;
			}
			else
			{
				if (lOffset + type.Size > data.Length)
				{
					throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset + size has to be smaller than size of data");
				}
				long currValue = nValue;
				for (int i = type.Size - 1; i >= 0; i--)
				{
					data[lOffset + i] = (byte)(currValue & (byte.MaxValue));
					currValue >>= 8;
				}
			}
			return data;
		}
		/// <summary>
		/// Builds LastBit - FirstBit + 1 one-bits and shifts them up: (2, 4) gives 0b111 &lt;&lt; 2
		/// = 0x1C. If LastBit is below FirstBit the mask is 0.
		/// </summary>
		public static int CreateBitMask(int nFirstBit, int nLastBit)
		{
			int nMask = 0;
			for (int i = 0; i < (nLastBit - nFirstBit + 1); i++)
				nMask = (nMask | (1 << i));

			return nMask << nFirstBit;
		}
	}
	internal abstract class BaseUsrPrmFactory : IUsrPrmFactory
	{
		protected DPEditorPageHelper _helper;
		protected int _idSymbolic;

		public abstract IUsrPrmContainer CreateContainer(bool bToModify);
		public abstract IExtUsrPrmDataProvider CreateProvider(bool bToModify);

		public BaseUsrPrmFactory(DPEditorPageHelper helper, int idSymbolic)
		{
			_helper = helper;
			_idSymbolic = idSymbolic;
		}
		
		public DPEditorPageHelper Helper
		{ 
			get
			{ 
				return _helper; 
			}
		}
	}
	internal class UsrPrmContainer : IUsrPrmContainer
	{
		private IDataElement _usrprmdata;
		protected IParameter _symbolic;

		public UsrPrmContainer(IDataElement usrprmdata, IParameter symbolic)
		{
			_usrprmdata = usrprmdata;
			_symbolic = symbolic;
		}

		#region IUsrPrmContainer Members

		public byte[] DataImage
		{
			get 
			{
				if (_usrprmdata != null)
				{
					// A new array is built from the element's value on each read, so changes to a
					// returned array are stored only when assigned back through the setter.
					return ParameterUtil.FillByteArray(new byte[ParameterUtil.ByteSizeFromBitSize(_usrprmdata.GetBitSize())], _usrprmdata.Value);
				}
				return null;
			}
			set
			{
				if (_usrprmdata != null)
				{
					_usrprmdata.Value = ParameterUtil.ByteArrayToByteString(value);
				}
				else
				{
					throw new InvalidOperationException("No data element set");
				}
			}
		}

		public void SetToDefault()
		{
			if (_usrprmdata != null)
			{
				_usrprmdata.Value = _usrprmdata.DefaultValue;
			}
		}

		public bool Symbolic
		{
			get
			{
				return ParameterUtil.GetBool(_symbolic.Value);
			}
			set
			{
				// bool.ToString gives "True" or "False", so the stored text is "TRUE" or "FALSE".
				_symbolic.Value = value.ToString().ToUpperInvariant();
			}
		}
		#endregion
	}

	internal class DataRange
	{
		private long _lOffset;
		private long _lSize;

		public DataRange(long lOffset, long lSize)
		{
			_lOffset = lOffset;
			_lSize = lSize;
		}

		/// <summary>
		/// Ranges are half-open [offset, offset + size); each test checks whether one start lies
		/// inside the other range. For example, (4, 2) and (5, 1) intersect because 5 lies in [4,
		/// 6).
		/// </summary>
		public bool Intersects(long lOffset, long lSize)
		{
			if ((_lOffset >= lOffset) && (_lOffset < (lOffset + lSize)))
			{
				return true;
			}

			if ((lOffset >= _lOffset) && (lOffset < (_lOffset + _lSize)))
			{
				return true;
			}

			return false;
		}
	}

	internal abstract class BaseExtUsrPrmDataProvider : IExtUsrPrmDataProvider
	{
		protected GsdFile _gsdfile;
		
		#region Constants
		/// <summary>
		/// The layout values are virtual; the derived ones below follow any override. With the
		/// defaults, CRC1 sits at 14 - 2 = 12, the visible length is 12, and the flag bytes are at
		/// 4 and 5.
		/// </summary>
		public virtual int FPARAMETERS_LENGTH
		{
			get { return 14; }
		}
		public virtual int FPARAMETERS_CRC1_DATASTART
		{
			get { return 4; }
		}
		public virtual int FPARAMETERS_CRC1_SIZE
		{
			get { return 2; }
		}
		public virtual int FPARAMETERS_CRC1_OFFSET
		{
			get { return (FPARAMETERS_LENGTH - FPARAMETERS_CRC1_SIZE); }
		}
		public virtual int FPARAMETERS_VISIBLELENGTH
		{
			get { return (FPARAMETERS_CRC1_OFFSET); }
		}
		public virtual int FPARAMETERS_FPRMFLAG1_OFFSET
		{
			get { return FPARAMETERS_CRC1_DATASTART; }
		}
		public virtual int FPARAMETERS_FPRMFLAG2_OFFSET
		{
			get { return FPARAMETERS_FPRMFLAG1_OFFSET + 1; }
		}
		#endregion
		protected System.Collections.Generic.List<DataRange> _privateRanges = new System.Collections.Generic.List<DataRange>();

		public BaseExtUsrPrmDataProvider(GsdFile gsdfile)
		{
			_gsdfile = gsdfile;
		}

		#region IUsrPrmDataProvider Members

		public virtual bool HasData
		{
			get
			{
				return _gsdfile.HasExtUserPrmData;
			}
		}

		public virtual System.Collections.IList DataRef
		{
			get
			{
				return _gsdfile.ExtUserPrmDataRef;
			}
		}

		public System.Collections.Generic.Dictionary<ushort, ExtUserPrmData> Data
		{
			get
			{
				return _gsdfile.ExtUserPrmData;
			}
		}

		public PrmText GetPrmText(ushort usReferenceNumber)
		{
			return _gsdfile.GetPrmText(usReferenceNumber);
		}

		#endregion

		/// <summary>
		/// A range is public unless it overlaps a private range; with no private ranges every range
		/// is public.
		/// </summary>
		public virtual bool RangeIsPublic(long lOffset, long lSize)
		{
			foreach (DataRange range in _privateRanges)
			{
				if (range.Intersects(lOffset, lSize))
				{
					return false;
				}
			}

			return true;
		}
	}
	
	internal abstract class TreeViewHelper
	{
		/// <summary>
		/// Ends editing on the focused node and column, committing or cancelling; does nothing when
		/// no node has focus.
		/// </summary>
		public static void EndEdit(TreeTableView treeview, bool bCancel)
		{
			int nColumnIndex = 0;
			TreeTableViewNode editingnode = treeview.GetFocusedNode(out nColumnIndex);
			if (editingnode != null)
			{
				editingnode.EndEdit(nColumnIndex, bCancel);
			}
		}
	}
}
