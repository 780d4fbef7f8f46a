using System;
using System.Text;

using PELTELOR.ElreVia.CodeCortexM3;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARMCortex
{
	/// <summary>
	/// Thumb-2 code of ARM Cortex targets, decoded by the Cortex-M3 code generator's
	/// disassemblers: a halfword whose top five bits are 11101, 11110 or 11111 starts a 32-bit
	/// instruction, any other one is a 16-bit instruction.
	/// </summary>
	internal class ARMCortexDisassembler : ICodeBytesOnlyDisassembler
	{
		private string _stDisassembleResult;
		private bool _bDisassembleSuccessful;
		private uint _uiNextOffset = 2;

		public bool MotorolaByteOrder
		{
			set { }
		}
		public bool Isx86_64
		{
			set { }
		}

		public bool Successful
		{
			get { return _bDisassembleSuccessful; }
		}
		public string Result
		{
			get { return _stDisassembleResult; }
		}

		/// <summary>
		/// The length of the last instruction: 2 or 4 bytes.
		/// </summary>
		public uint Offset
		{
			get { return _uiNextOffset; }
		}

		public void Disassemble(DisassemblyContext disassemblyContext)
		{
			StringBuilder sb = new StringBuilder();
			uint uiAddr = disassemblyContext.Offset;
			ushort usFirst = disassemblyContext.BinaryReader.ReadUInt16();
			string stBP = disassemblyContext.IsBreakpoint ? "BP" : "  ";
			if ((usFirst >> 11) >= 0x1D)
			{
				ushort usSecond = disassemblyContext.BinaryReader.ReadUInt16();
				uint uiCode = ((uint)usFirst << 16) | usSecond;
				sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiAddr, stBP, uiCode);
				_bDisassembleSuccessful = Disassembler32.DisassembleInstruction(uiCode, uiAddr, sb);
				_uiNextOffset = 4;
			}
			else
			{
				sb.AppendFormat("{0:X8} {1} {2:X4}    :\t", uiAddr, stBP, usFirst);
				_bDisassembleSuccessful = Disassembler16.DisassembleInstruction(usFirst, uiAddr, sb);
				_uiNextOffset = 2;
			}
			_stDisassembleResult = sb.ToString();
		}
	}
}
