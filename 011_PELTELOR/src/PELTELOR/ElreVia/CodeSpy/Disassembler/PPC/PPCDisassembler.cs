/*
 * Decodes one 32-bit PPC word per call for a bytes-only listing. It reads the word from the
 * context's reader and byte-swaps it when MotorolaByteOrder was set. It then writes the address, a
 * BP marker and the hex word, and hands the rest of the text to CodePPC.PPCDisassembler. Result
 * and Successful hold the outcome until the next call.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
	internal class PPCDisassembler : ICodeBytesOnlyDisassembler
	{
		private string _stDisassembleResult;
		private bool _bDisassembleSuccessful;
		public bool MotorolaByteOrder
		{
			set { _bMotorolaByteOrder = value; }
		}
		public bool Isx86_64
		{
			set { }
		}
		private bool _bMotorolaByteOrder;

		public bool Successful
		{
			get { return _bDisassembleSuccessful; }
		}
		public string Result
		{
			get { return _stDisassembleResult; }
		}

		public uint Offset
		{
			get { return _uiNextOffset; }
		}

		/// <summary>
		/// Never changed, so callers always advance by 4 bytes.
		/// </summary>
		private uint _uiNextOffset = 4;

		public void Disassemble(DisassemblyContext disassemblyContext)
		{
			StringBuilder sb = new StringBuilder();
			bool bBreakpoint = disassemblyContext.IsBreakpoint;
			UInt32 uiAddr = disassemblyContext.Offset;
			uint uiCode = disassemblyContext.BinaryReader.ReadUInt32();
			if (_bMotorolaByteOrder)
				PELTELOR.ElreVia.Utilities.BitHelper.Swap(ref uiCode);
			
			string stBP = "  ";
			if (bBreakpoint)
				stBP = "BP";
			sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiAddr, stBP, uiCode);
			CodePPC.PPC ppc = new CodePPC.PPC();
			_bDisassembleSuccessful = CodePPC.PPCDisassembler.DisassemblePPCInstruction(uiCode, uiAddr, sb, ppc);
			_stDisassembleResult = sb.ToString();
		}
		
	}
}
