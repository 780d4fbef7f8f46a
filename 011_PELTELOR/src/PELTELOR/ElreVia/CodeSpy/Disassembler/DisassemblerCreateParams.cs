/*
 * Immutable carrier of the disassembler selection computed by Utils.DetermineDisassemblerParams:
 * the Guid identifying the disassembler type, the byte-order flag and the 64-bit flag.
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler
{
	internal class DisassemblerCreateParams
	{
		private bool _bMotorolaByteOrder;
		private bool _bIsx86_64;
		private Guid _guid = Guid.Empty;

		internal DisassemblerCreateParams(System.Guid guid, bool bMotorolaByteOrder, bool bIsx86_64)
		{
			_guid = guid;
			_bMotorolaByteOrder = bMotorolaByteOrder;
			_bIsx86_64 = bIsx86_64;
		}

		internal Guid Guid
		{
			get { return _guid; }
		}

		internal bool MotorolaByteOrder
		{
			get { return _bMotorolaByteOrder; }
		}

		internal bool Isx86_64
		{
			get { return _bIsx86_64; }
		}
	}
}
