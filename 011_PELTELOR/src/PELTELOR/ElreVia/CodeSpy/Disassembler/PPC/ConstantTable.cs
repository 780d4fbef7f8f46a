/*
 * Builds a constant pool of float32, float64, narrow string and wide string entries that is
 * written out as one code entry. Callers add constants through the InsertConstantReference
 * overloads and get back each constant's byte offset from the start of the table. Equal floats and
 * strings are shared, and a float64 inserted with bAlign may be pushed to an 8-byte offset by a
 * 4-byte gap slot that a later float32 can fill. CodeSize, WriteCode and Disassemble walk the same
 * list in the same order, so the offsets handed out stay valid as long as each entry's Size
 * matches what Dump writes.
 */
using System;
using System.Diagnostics;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using System.Text;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
	internal class ConstantTable : IRiscCompiledCodeEntry
	{
		/// <summary>
		/// Created on the first insert and null until then; Empty treats null and zero entries
		/// alike.
		/// </summary>
		ArrayList m_alConstantTableEntries;

		public UInt32 CodeSize
		{
			get
			{
				UInt32 uiSize = 0;
				foreach (ConstantTableEntry entry in m_alConstantTableEntries)
					uiSize += (UInt32)entry.Size;
				return uiSize;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			// Entries are written in list order and each one pads itself to a multiple of 4, so
			// the bytes written add up to CodeSize.
			foreach (ConstantTableEntry entry in m_alConstantTableEntries)
				entry.Dump(bw, BackEnd.Options.MotorolaByteOrder, BackEnd);
		}

		public bool IsInstruction()
		{
			return false;
		}

		public IBreakpoint Breakpoint
		{
			get { return null; }
			set { Debug.Assert(false, "No breakpoint position"); }
		}

		public void AddRelocations(IRiscRelocationList rl, Int32 nCurrentOffset)
		{}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{}
		
		public bool ResolveLabel(int nDistance, String stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}
		
		public bool Disassemble(UInt32 uiStartAddress, System.Text.StringBuilder sb, IRiscBackEnd BackEnd)
		{
			// The address advances by each entry's Size, so printed addresses line up with the
			// offsets returned by InsertConstantReference; the first failing entry stops the
			// listing and returns false.
			sb.Append(";Begin constant table:\r\n");
			foreach (ConstantTableEntry entry in m_alConstantTableEntries)
			{
				if (!entry.Disassemble(uiStartAddress, sb, BackEnd.Options.MotorolaByteOrder))
					return false;
				uiStartAddress += (UInt32)entry.Size;
			}
			return true;
		}

		public string ErrorMessage
		{
			get { return null; }
		}

		/// <summary>
		/// Walks the list while adding up offsets. It returns the offset of the first entry that
		/// IsEqual matches, or of the first gap if the new entry is a float32; the gap takes the
		/// value even when an equal constant sits later in the list. Otherwise the entry is
		/// appended. Example: a float32 sits at 0 and a float64 is added with bAlign, so nOffset is
		/// 4, a gap goes in at 4 and the double gets 8; the next new float32 fills the gap and gets
		/// 4.
		/// </summary>
		int InsertConstantReference(ConstantTableEntry entry, Boolean bAlign)
		{
			if (m_alConstantTableEntries == null)
				m_alConstantTableEntries = new ArrayList();
			int nOffset = 0;
			foreach (ConstantTableEntry entryTest in m_alConstantTableEntries)
			{
				if (entryTest.IsEqual(entry))
					return nOffset;
				// A gap is a 4-byte float32 slot, so only a float32 can take it over without
				// shifting any later offset.
				if (entryTest.m_bGap && entry.m_tc == TypeClass.t_float32)
				{
					entryTest.m_tc = TypeClass.t_float32;
					entryTest.m_union.m_float = entry.m_union.m_float;
					entryTest.m_bGap = false;
					return nOffset;
				}
				nOffset += entryTest.Size;
			}
			// Alignment is counted from the table start; without bAlign a double may land at 4
			// modulo 8.
			if (bAlign && (entry.m_tc == TypeClass.t_float64 && nOffset % 8 != 0))
			{
				ConstantTableEntry entryGap = new ConstantTableEntry(0.0f);
				entryGap.m_bGap = true;
				m_alConstantTableEntries.Add(entryGap);
				nOffset += 4;
			}
			m_alConstantTableEntries.Add(entry);
			return nOffset;
		}

		public int InsertConstantReference(float fConstant)
		{
			return InsertConstantReference(new ConstantTableEntry(fConstant), false);
		}

		public int InsertConstantReference(double dConstant, bool bAlign)
		{
			return InsertConstantReference(new ConstantTableEntry(dConstant), bAlign);
		}

		public int InsertConstantReference(string stConstant, TypeClass tc)
		{
			return InsertConstantReference(new ConstantTableEntry(stConstant, tc), false);
		}

		public bool Empty
		{
			get { return m_alConstantTableEntries == null || m_alConstantTableEntries.Count == 0; }
		}

		internal int InsertConstantReference(string stConstant, byte[] bytes, TypeClass tc)
		{
			return InsertConstantReference(new ConstantTableEntry(stConstant, bytes, tc), false);
		}
        }

	/// <summary>
	/// One pooled constant: m_tc selects whether m_union, m_string or _bytes holds the data, and
	/// m_bGap marks a reserved float32 slot that holds no value.
	/// </summary>
	internal class ConstantTableEntry
	{
		public bool m_bGap = false;
		public Int64Union m_union;
		public TypeClass m_tc = TypeClass.t_null;
		public string m_string = string.Empty;
		public byte[] _bytes;

        public ConstantTableEntry()
        {
        }

		public ConstantTableEntry(float f)
		{
			m_tc = TypeClass.t_float32;
			m_union.m_float = f;
		}

		public ConstantTableEntry(double d)
		{
			m_tc = TypeClass.t_float64;
			m_union.m_double = d;
		}

		public ConstantTableEntry(string st, TypeClass tc)
		{
			m_tc = tc;
			m_string = st;
		}
		public ConstantTableEntry(string st, byte[] bytes, TypeClass tc)
		{
			m_tc = tc;
			m_string = st;
			_bytes = bytes;
		}
		/// <summary>
		/// Gaps never match. Both float kinds compare the union's m_ulong field and strings compare
		/// their text; any other type class returns false, so such entries are never shared.
		/// </summary>
		public bool IsEqual(ConstantTableEntry entryPrm)
		{
			if (m_bGap)
				return false;
			if (m_tc != entryPrm.m_tc)
				return false;
			switch (m_tc)
			{
				case TypeClass.t_float32:
				case TypeClass.t_float64:
					return m_union.m_ulong == entryPrm.m_union.m_ulong;
				case TypeClass.t_string:
				case TypeClass.t_wstring:
					return m_string == entryPrm.m_string;
			}
			return false;
		}

		/// <summary>
		/// Byte length rounded up to a multiple of 4. Strings count a terminator unless preset
		/// bytes are given: "abc" in a one-byte encoding is 3+1=4, "abcd" is 5 and rounds up to 8,
		/// and a wide "ab" is (2+1)*2=6, which rounds up to 8. Unknown type classes take 0 bytes.
		/// </summary>
		public int Size
		{
			get
			{
				switch (m_tc)
				{
					case TypeClass.t_float32:
						return 4;
					case TypeClass.t_float64:
						return 8;
					case TypeClass.t_string: 
					{
						int nSize = _bytes != null ? _bytes.Length : Encoding.Default.GetByteCount(m_string) + 1;
						if (nSize % 4 != 0)
							nSize += 4 - (nSize % 4);
						return nSize;
					}
					case TypeClass.t_wstring:
					{
						int nSize = _bytes != null ? _bytes.Length : (m_string.Length + 1) * 2;
						if (nSize % 4 != 0)
							nSize += 4 - (nSize % 4);
						return nSize;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Floats print their raw union bits, passed through BitHelper.Swap when bMotorola is set,
		/// followed by the value text. Narrow strings print in single quotes and wide strings in
		/// double quotes. The method always returns true.
		/// </summary>
		public bool Disassemble(UInt32 uiStartAddress, StringBuilder sb, bool bMotorola)
		{
			switch (m_tc)
			{
				case TypeClass.t_float32:
					uint uiTemp = m_union.m_uint0;
					if (bMotorola)
						BitHelper.Swap(ref uiTemp);
					sb.AppendFormat("{0:X8}    {1:X8}:   {2}\r\n", uiStartAddress, uiTemp, m_union.m_float.ToString());
					break;
				case TypeClass.t_float64:
					ulong ulTemp = m_union.m_ulong;
					if (bMotorola)
						BitHelper.Swap(ref ulTemp);
					sb.AppendFormat("{0:X8}    {1:X16}:   {2}\r\n", uiStartAddress, ulTemp, m_union.m_double.ToString());
					break;
				case TypeClass.t_string:
					sb.AppendFormat("{0:X8}    '{1}'\r\n", uiStartAddress, m_string);
					break;
				case TypeClass.t_wstring:
					sb.AppendFormat("{0:X8}    \"{1}\"\r\n", uiStartAddress, m_string);
					break;
			}
			return true;
		}

		/// <summary>
		/// Floats follow the bMotorola argument, but wide strings choose big-endian UTF-16 from the
		/// back end's MotorolaByteOrder option; narrow strings use Encoding.Default.
		/// </summary>
		public void Dump(BinaryWriter bw, bool bMotorola, IRiscBackEnd BackEnd)
		{
			switch (m_tc)
			{
				case TypeClass.t_float32:
				{
					if (bMotorola)
						bw.Write(BitHelper.Swap(m_union.m_uint0));
					else
						bw.Write(m_union.m_uint0);
					break;
				}
				case TypeClass.t_float64:
				{
					if (bMotorola)
						bw.Write(BitHelper.Swap(m_union.m_ulong));
					else
						bw.Write(m_union.m_ulong);
					break;
				}
				case TypeClass.t_string:
				case TypeClass.t_wstring:
				{
                    Encoding encoding = null;
					if (m_tc == TypeClass.t_string)
						encoding = Encoding.Default;
					else
					{
						encoding = Encoding.Unicode;
						if (BackEnd.Options.MotorolaByteOrder)
							encoding = Encoding.BigEndianUnicode;
					}
					byte[] bytes = _bytes ?? encoding.GetBytes(m_string);
					bw.Write(bytes);
					int nPad = 0;
					// Preset bytes are written as they are, with no terminator added.
					if (_bytes == null)
					{
						// Generated text gets one zero terminator byte for a narrow string or two
						// for a wide string.
						nPad = 1;
						if (m_tc == TypeClass.t_wstring)
							nPad++;
					}
					// Padding keeps the written length equal to Size.
					if (((bytes.Length + nPad) % 4) != 0)
						nPad += 4 - ((bytes.Length + nPad) % 4);
					for (int i = 0; i < nPad; i++)
						bw.Write((byte)0);
					break;
				}
			}
		}
        }
}
