/*
 * Turns 32-bit ARM64 instruction words from two Advanced SIMD encoding groups into assembly text,
 * and expands an 8-bit SIMD immediate into a 64-bit pattern. Each disassembly method works the
 * same way. It pulls bit fields out of the word with the shared GetBit, GetBits, GetRn, GetRd and
 * GetRm helpers, picks a mnemonic from an opcode key, and builds the operand list with
 * string.Format, padding the mnemonic to eight columns. Register names and arrangement suffixes
 * come from GetFPURegName and the GetT, GetTa and GetTb helpers of the partial class. Encodings
 * that no case handles leave the result at the "???" placeholder, and no method keeps state
 * between calls.
 */
namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
	/// <summary>
	/// https://software.intel.com/en-us/forums/intel-isa-extensions/topic/781987  
	/// https://learn.arm.com/learning-paths/cross-platform/int8mm/ 
	/// </summary>
	public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
	{

		/// <summary>
		/// Decodes the by-element vector forms, where one lane of Vm is chosen by an index built
		/// from H, L and M. How those three bits split between index and register number depends on
		/// size and on the case. Returns "???" when the U:opcode key has no case or the size is
		/// reserved for that operation.
		/// </summary>
		static string DisassembleAdvSIMDVectorXIndexedElement(uint uiInstruction)
		{
			// Stays as the result whenever no case overwrites it, for example for keys 15 and 27,
			// which have no case, or for a reserved size.
			string strInstruction = "???";

			bool Q = GetBit(uiInstruction, 30);
			bool U = GetBit(uiInstruction, 29);
			// The meaning of size differs by case: in the integer cases 1 and 2 are the accepted
			// widths, while in the floating-point cases 0 selects the half-precision form and 2 or
			// 3 the wider ones.
			uint size = GetBits(uiInstruction, 22, 2);
			uint L = GetBits(uiInstruction, 21, 1);
			uint M = GetBits(uiInstruction, 20, 1);
			// Only four bits are read here; cases that address V16-V31 prepend M as a fifth
			// register bit, while halfword forms use M as the lowest index bit instead.
			uint Vm = GetBits(uiInstruction, 16, 4);
			uint opcode = GetBits(uiInstruction, 12, 4);
			uint H = GetBits(uiInstruction, 11, 1);
			uint Vn = GetRn(uiInstruction);
			uint Vd = GetRd(uiInstruction);

			// The key packs U above the four opcode bits, giving 0-31; for example U=1 with opcode
			// 0b0101 gives key 21.
			switch (((U ? 1 : 0) << 4) | opcode)
			{
				case 0: // FMLAL
					// The index here uses all of H, L and M (0-7), and Vm stays a four-bit
					// register number; for example H=1, L=1, M=0 prints index 6.
					if (size >= 2)
					{
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.H[{6}]",
							(size == 3 ? "fmlal" : (size == 2 ? "fmlal" : "smlal")),
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, 2), // ignored (size == 2 || size == 3)
							GetFPURegName(Vn, FPUSize.None),
							(Q ? "4H" : "2H"),
							GetFPURegName(Vm, FPUSize.None),
							(H << 2) | (L << 1) | M);
					}
					break;
				case 1:
					// Size 0 is the half-precision form: the index is H:L:M (0-7) and Vm is
					// limited to V0-V15.
					if (size == 0)
					{
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.H[{6}]",
							"fmla",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, 1),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, 1),
							GetFPURegName(Vm, FPUSize.None),
							(H << 2) | (L << 1) | M);
					}
					else if (size >= 2)
					{
						if ((size != 1 || Q))
						{
							// For singles (size 2) the index is H:L (0-3); for doubles (size 3)
							// only H (0-1). In both, M becomes the top register bit.
							uint index = (size == 2) ? ((H << 1) | L) : H;

							strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
								"fmla",
								GetFPURegName(Vd, FPUSize.None),
								GetT(Q, size),
								GetFPURegName(Vn, FPUSize.None),
								GetT(Q, size),
								GetFPURegName((M << 4) | Vm, FPUSize.None),
								GetT(size),
								index);
						}
					}
					break;
				case 2: // SMLAL, SMLAL2
					{
						if (size == 0 || size == 3) { break; } // reserved 

						// With halfword elements (size 1), M is the low index bit, so Vm names
						// V0-V15 and the index is H:L:M. With word elements (size 2), M is the
						// high register bit and the index is H:L. Example: H=1, L=0, M=1, Vm=3
						// prints V3 with index 5 for size 1, and V19 with index 2 for size 2.
						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						// Q=1 selects the "2" mnemonic, which reads the upper half of Vn; GetTa
						// gives the widened destination arrangement and GetTb the narrower source
						// arrangement.
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "smlal2" : "smlal",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 3: // SQDMLAL, SQDMLAL2
					{
						if (size == 0 || size == 3) { break; } // reserved 

						// Same register and index split as the signed multiply-add case above;
						// only the mnemonic differs.
						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "sqdmlal2" : "sqdmlal",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 4:
					if (size >= 2)
					{
						// Subtracting counterpart of key 0, with the same H:L:M index and four-bit
						// Vm; Q chooses 4S or 2S for the destination.
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.H[{6}]",
							(size == 3 ? "fmlsl" : (size == 2 ? "fmlsl" : "smlsl")),
							GetFPURegName(Vd, FPUSize.None),
							Q ? "4S" : "2S", //ignored (size == 2 || size == 3)
							GetFPURegName(Vn, FPUSize.None),
							Q ? "4H" : "2H",
							GetFPURegName(Vm, FPUSize.None),
							(H << 2) | (L << 1) | M);
					}
					break;
				case 5:
					if (size == 0)
					{
						// Half-precision form, indexed like key 1 with size 0.
						uint index = (H << 2) | (L << 1) | M;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.H[{6}]",
							"fmls",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, 1),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, 1),
							GetFPURegName(Vm, FPUSize.None),
							index);
					}
					else if (size >= 2)
					{
						// For doubles (size 3) only H selects the lane; for singles H:L does, and
						// M extends Vm to five bits.
						uint index = size == 3 ? H : (H << 1) | L;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"fmls",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName((M << 4) | Vm, FPUSize.None),
							GetT(size),
							index);
					}
					break;
				case 6: // SMLSL, SMLSL2
					{
						if (size == 0 || size == 3) { break; } // reserved 

						// Widening multiply-subtract, using the same size split as the other long
						// forms: register and index both come from newM and INDEX.
						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "smlsl2" : "smlsl",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 7: // SQDMLSL, SQDMLSL2
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "sqdmlsl2" : "sqdmlsl",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 8: // MUL
					{
						if (size == 0 || size == 3) { break; } // reserved 

						// Same register and index split as the long forms, but MUL keeps one
						// arrangement for the destination and both sources, so GetT(Q, size) is
						// used for all three.
						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"mul",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 9:
					// FMUL Vd.Ta, Vn.Ta, Vm.Ts[index]          => 0x0f809800
					// FMUL <Hd>, <Hn>, <Vm>.H[<index>]         => 0x5fc09800
					// FMUL <Vd>.<Ta>, <Vn>.<Ta>, <Vm>.<Ts>[<index>]          => 0x4f809800
					if (size == 0)
					{
						// The half-precision arrangement is written out directly: 8H for Q=1, 4H
						// otherwise.
						uint index = (H << 2) | (L << 1) | M;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.H[{6}]",
							"fmul",
							GetFPURegName(Vd, FPUSize.None),
							Q ? "8H" : "4H",
							GetFPURegName(Vn, FPUSize.None),
							Q ? "8H" : "4H",
							GetFPURegName(Vm, FPUSize.None),
							index);
					}
					else if (size >= 2)
					{
						// Single and double forms use the same lane selection as key 5.
						uint index = size == 3 ? H : (H << 1) | L;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"fmul",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName((M << 4) | Vm, FPUSize.None),
							GetT(size),
							index);
					}
					break;
				case 10: // SMULL, SMULL2 (by element) 
					{
						if (size == 0 || size == 3) { break; } // reserved 

						// Widening multiply; the result arrangement comes from GetTa because
						// destination lanes are twice the source width.
						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "smull2" : "smull",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 11: // SQDMULL
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "sqdmull2" : "sqdmull",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 12: //SQDMULH (by element) 
					{
						if (size == 0 || size == 3) { break; } // reserved 

						// Non-widening saturating multiply: destination and sources share GetT(Q,
						// size) and the "2" suffix is never used.
						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"sqdmulh",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 13: // SQRDMULH (vector, by element)
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"sqrdmulh",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 14: // SDOT(by element)
					{
						// No size check here. Each 32-bit destination lane takes a group of four
						// bytes, so Vm is printed as a 4B element with index H:L and M as the high
						// register bit.
						uint newM = (M << 4) | Vm;
						uint index = (H << 1) | L;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.4B[{6}]",
							"sdot",
							GetFPURegName(Vd, FPUSize.None),
							Q ? "4S" : "2S",
							GetFPURegName(Vn, FPUSize.None),
							Q ? "16B" : "8B",
							GetFPURegName(newM, FPUSize.None),
							index);
					}
					break;
				case 16: // MLA
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"mla",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 18: // UMLAL, UMLAL2 (vector, by element)
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "umlal2" : "umlal",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 20: // MLS
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"mls",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 21: // FCMLA (by element)
					if (size == 1 || size == 2)
					{
						// For size 1 the index is H:L; for size 2 only H, since each complex pair
						// takes two lanes.
						uint newM = (M << 4) | Vm;
						uint index = size == 1 ? (H << 1) | L : H;
						// Bits 13-14 overlap the opcode field, so each FCMLA key carries its own
						// rotation: key 21 (opcode 0b0101) reads 0b10 and prints #180.
						uint rotation = GetBits(uiInstruction, 13, 2) * 90;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}], #{8}",
							"fcmla",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							index,
							rotation
						);
					}
					break;
				case 22: // UMLSL, UMLSL2 (vector, by element) 
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "umlsl2" : "umlsl",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 24: // FMLAL2 
					if (size == 2 || size == 3)
					{
						// Upper-half variant of key 0, selected by U=1, with the same H:L:M index
						// and four-bit Vm.
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.H[{6}]",
							(size == 3 ? "fmlal2" : "fmlal2"),
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, 2), // ignored 
							GetFPURegName(Vn, FPUSize.None),
							(Q ? "4H" : "2H"),
							GetFPURegName(Vm, FPUSize.None),
							(H << 2) | (L << 1) | M);
					}
					break;
				case 25:
					// FMULX Vd.Ta, Vn.Ta, Vm.Ts[index]          => 0x2f809800
					// FMULX <Hd>, <Hn>, <Vm>.H[<index>]         => 0x7fc09800
					// FMULX <Vd>.<Ta>, <Vn>.<Ta>, <Vm>.<Ts>[<index>]          => 0x6f809800
					if (size == 0)
					{
						// Same half-precision layout as key 9; only the mnemonic differs.
						uint index = (H << 2) | (L << 1) | M;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.H[{6}]",
							"fmulx",
							GetFPURegName(Vd, FPUSize.None),
							Q ? "8H" : "4H",
							GetFPURegName(Vn, FPUSize.None),
							Q ? "8H" : "4H",
							GetFPURegName(Vm, FPUSize.None),
							index);
					}
					else if (size >= 2)
					{
						uint index = size == 3 ? H : (H << 1) | L;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"fmulx",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName((M << 4) | Vm, FPUSize.None),
							GetT(size),
							index);
					}
					break;
				case 26:// UMULL, UMULL2
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							Q ? "umull2" : "umull",
							GetFPURegName(Vd, FPUSize.None),
							GetTa(size),
							GetFPURegName(Vn, FPUSize.None),
							GetTb(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 28: // FMLSL2 (by element) 
					if (size >= 2)
					{
						// Upper-half variant of key 4, selected by U=1, with the same operand
						// layout.
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.H[{6}]",
							"fmlsl2",
							GetFPURegName(Vd, FPUSize.None),
							Q ? "4S" : "2S", //ignored (size == 2 || size == 3)
							GetFPURegName(Vn, FPUSize.None),
							Q ? "4H" : "2H",
							GetFPURegName(Vm, FPUSize.None),
							(H << 2) | (L << 1) | M);
					}
					break;
				case 29: // SQRDMLAH (by element)
					{
						if (size == 0 || size == 3) { break; } // reserved 
						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"sqrdmlah",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;
				case 30: // UDOT (by element)
					{
						// Unsigned variant of key 14 (U=1), with the same operand layout.
						uint newM = (M << 4) | Vm;
						uint index = (H << 1) | L;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.4B[{6}]",
							"udot",
							GetFPURegName(Vd, FPUSize.None),
							Q ? "4S" : "2S",
							GetFPURegName(Vn, FPUSize.None),
							Q ? "16B" : "8B",
							GetFPURegName(newM, FPUSize.None),
							index);
					}
					break;
				case 31: //SQRDMLSH (by element) 
					{
						if (size == 0 || size == 3) { break; } // reserved 

						uint newM = (size == 1 ? Vm : (M << 4) | Vm);
						uint INDEX = size == 1 ? (H << 2) | (L << 1) | M : (H << 1 | L);

						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}]",
							"sqrdmlsh",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							INDEX
						);
					}
					break;

				case 17:
				case 19:
				case 23: // FCMLA (by element)
					if (size == 1 || size == 2)
					{
						uint newM = (M << 4) | Vm;
						uint index = (size == 1) ? (H << 1) | L : H;
						// Keys 17, 19 and 23 have bits 13-14 equal to 0b00, 0b01 and 0b11, so they
						// print #0, #90 and #270.
						uint rotation = GetBits(uiInstruction, 13, 2) * 90;
						strInstruction = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}[{7}], #{8}",
							"fcmla",
							GetFPURegName(Vd, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(Vn, FPUSize.None),
							GetT(Q, size),
							GetFPURegName(newM, FPUSize.None),
							GetT(size),
							index,
							rotation
						);
					}
					break;
			}				

			return strInstruction;
		}

		/// <summary>
		/// https://developer.arm.com/documentation/ddi0596/2020-12/SIMD-FP-Instructions/LD2--multiple-2-elements---Load-multiple-2-element-structures-to-two-registers-?lang=en 
		/// 
		/// Fehlerhafte Suchergebnisse ? -->
		/// https://developer.arm.com/documentation/ddi0596/2021-12/SIMD-FP-Instructions/LD2--multiple-3-elements---Load-multiple-3-element-structures-to-three-registers-?lang=en 
		/// </summary>
		static string DisassembleAdvSIMDLoadStoreMultipleStructuresPostIndexed(uint uiInstruction)
		{
			// Returned unchanged for opcodes without a case below.
			string strInstruction = "???";

			bool L = GetBit(uiInstruction, 22);
			string Rn = GetRn(uiInstruction, true, false);
			uint Rt = GetBits(uiInstruction, 0, 5);
			uint Rm = GetBits(uiInstruction, 16, 5);
			uint opcode = GetBits(uiInstruction, 12, 4);
			uint size = GetBits(uiInstruction, 10, 2);
			bool Q = GetBit(uiInstruction, 30);
			string T = GetT(Q, size);
			string strRm = "???";
			// Rm=31 selects the immediate post-index form, where the offset equals the bytes
			// transferred: the register count times 8 for 64-bit arrangements, or times 16 when
			// Q=1.
			if (Rm == 31)
			{
				// Register count by opcode: 0111 gives 1, 1000 and 1010 give 2, 0100 and 0110 give
				// 3, and 0000 and 0010 give 4. For example, a four-register load with Q=1 prints
				// #64.
				uint regs = opcode == 0b0111 ? 1u : (opcode >= 0b1000 ? 2u : (opcode >= 0b0100 ? 3u : 4u));
				strRm = "#" + (regs * 8);
				if (Q) { strRm = "#" + (regs * 16); }
			}
			else
			{
				// Otherwise Rm names the register whose value is added to the base after the
				// access.
				strRm = GetRm(uiInstruction, true, false);
			}

			// L picks the load or store prefix, and each case appends the structure size.
			string strInstr = "st";
			if (L)
			{
				strInstr = "ld";
			}

			// Each case prints the first and last register of the consecutive list that starts at
			// Rt, all with arrangement T.
			switch (opcode)
			{
				case 0b0000:
					// Four-element structures spread over four registers, so the list ends at
					// Rt+3.
					string OPC_M_4 = strInstr + "4";
					strInstruction = string.Format("{0,-8}{1}.{2} - {3}.{4},[{5}], {6}",
						OPC_M_4, GetFPURegName(Rt, FPUSize.None), T, GetFPURegName(Rt + 3, FPUSize.None), T, Rn, strRm);
					break;
				case 0b0010:
					// One-element structures in four registers.
					string OPC_M_1 = strInstr + "1";
					strInstruction = string.Format("{0,-8}{1}.{2} - {3}.{4},[{5}], {6}",
						OPC_M_1, GetFPURegName(Rt, FPUSize.None), T, GetFPURegName(Rt + 3, FPUSize.None), T, Rn, strRm);
					break;
				case 0b0100:
					// Three-element structures in three registers, so the list ends at Rt+2.
					string OPC_M_3 = strInstr + "3";
					strInstruction = string.Format("{0,-8}{1}.{2} - {3}.{4},[{5}], {6}",
						OPC_M_3, GetFPURegName(Rt, FPUSize.None), T, GetFPURegName(Rt + 2, FPUSize.None), T, Rn, strRm);
					break;
				case 0b0110:
					string OPC_M1 = strInstr + "1";
					strInstruction = string.Format("{0,-8}{1}.{2} - {3}.{4},[{5}], {6}",
						OPC_M1, GetFPURegName(Rt, FPUSize.None), T, GetFPURegName(Rt + 2, FPUSize.None), T, Rn, strRm);
					break;
				case 0b0111:
					// Single-register form, so no range is printed.
					string OPC_S1 = strInstr + "1";
					strInstruction = string.Format("{0,-8}{1}.{2},[{3}], {4}",
						OPC_S1, GetFPURegName(Rt, FPUSize.None), T, Rn, strRm);
					break;
				case 0b1000:
					// Two-element structures in two registers, so the list ends at Rt+1.
					string OPC_M_2 = strInstr + "2";
					strInstruction = string.Format("{0,-8}{1}.{2} - {3}.{4},[{5}], {6}",
						OPC_M_2, GetFPURegName(Rt, FPUSize.None), T, GetFPURegName(Rt + 1, FPUSize.None), T, Rn, strRm);
					break;
				case 0b1010:
					string OPC_M = strInstr + "1";
					strInstruction = string.Format("{0,-8}{1}.{2} - {3}.{4},[{5}], {6}",
						OPC_M, GetFPURegName(Rt, FPUSize.None), T, GetFPURegName(Rt + 1, FPUSize.None), T, Rn, strRm);
					break;
			}

			return strInstruction;
		}

		/// <summary>
		/// Builds a 64-bit immediate from imm8. Bits 1-3 of cmode choose where copies of imm8 are
		/// placed; cmode bit 0 and op pick the variant only within the last two groups.
		/// </summary>
		static ulong AdvancedSIMDExpandImm(uint op, uint cmode, uint imm8)
		{
			// Masking to three bits keeps the value in 0-7.
			uint imm = (cmode >> 1) & 0b111;
			switch (imm)
			{
				case 0b000:
					// imm8 goes into the low byte of each 32-bit half: 0xAB gives
					// 0x000000AB000000AB. The next three cases move it up one byte each.
					return ((ulong)imm8 << 32) | imm8;
				case 0b001:
					return ((ulong)imm8 << 40) | ((ulong)imm8 << 8);
				case 0b010:
					return ((ulong)imm8 << 48) | ((ulong)imm8 << 16);
				case 0b011:
					return ((ulong)imm8 << 56) | ((ulong)imm8 << 24);
				case 0b100:
					// imm8 goes into the low byte of each 16-bit lane: 0xAB gives
					// 0x00AB00AB00AB00AB. The next case uses the high byte of each lane instead.
					return ((ulong)imm8 << 48) | ((ulong)imm8 << 32) | ((ulong)imm8 << 16) | imm8;
				case 0b101:
					return ((ulong)imm8 << 56) | ((ulong)imm8 << 40) | ((ulong)imm8 << 24) | ((ulong)imm8 << 8);
				case 0b110:
					if ((cmode & 1) == 0)
					{
						// imm8 goes into byte 1 of each 32-bit half with ones filled below it:
						// 0xAB gives 0x0000ABFF0000ABFF.
						return ((ulong)imm8 << 40) | ((ulong)imm8 << 8) | 0xFF000000FF;
					}
					else
					{
						// The same shifted-ones pattern one byte higher: 0xAB gives
						// 0x00ABFFFF00ABFFFF.
						return ((ulong)imm8 << 48) | ((ulong)imm8 << 16) | 0xFFFF0000FFFF;
					}
				case 0b111:
					if ((cmode & 1) == 0 && op == 0)
					{
						// imm8 is copied into every byte.
						return ((ulong)imm8 << 56) | ((ulong)imm8 << 48) | ((ulong)imm8 << 40) | ((ulong)imm8 << 32) | ((ulong)imm8 << 24) | ((ulong)imm8 << 16) | ((ulong)imm8 << 8) | imm8;
					}
					else if ((cmode & 1) == 0 && op == 1)
					{
						// Each imm8 bit becomes a whole byte, with the most significant bit mapped
						// to the top byte: 0b10000001 gives 0xFF000000000000FF.
						ulong imm64a = (imm8 & 0b10000000) != 0 ? 0xff : (ulong)0;
						ulong imm64b = (imm8 & 0b01000000) != 0 ? 0xff : (ulong)0;
						ulong imm64c = (imm8 & 0b00100000) != 0 ? 0xff : (ulong)0;
						ulong imm64d = (imm8 & 0b00010000) != 0 ? 0xff : (ulong)0;
						ulong imm64e = (imm8 & 0b00001000) != 0 ? 0xff : (ulong)0;
						ulong imm64f = (imm8 & 0b00000100) != 0 ? 0xff : (ulong)0;
						ulong imm64g = (imm8 & 0b00000010) != 0 ? 0xff : (ulong)0;
						ulong imm64h = (imm8 & 0b00000001) != 0 ? 0xff : (ulong)0;
						return (imm64a << 56) | (imm64b << 48) | (imm64c << 40) | (imm64d << 32) | (imm64e << 24) | (imm64f << 16) | (imm64g << 8) | imm64h;
					}
					else if ((cmode & 1) == 1 && op == 0)
					{
						// Builds a single-precision value in each 32-bit half. a is the sign, b is
						// the inverse of imm8 bit 6, c repeats bit 6 over bits 25-29, and the low
						// six bits go to bits 19-24. Example: imm8=0x70 gives 0x3E000000 |
						// 0x01800000 = 0x3F800000, which is 1.0f.
						ulong a = (imm8 & 0b10000000) == 0 ? (ulong)0 : 1;
						ulong b = (imm8 & 0b01000000) == 0 ? 1UL : 0;
						ulong c = (imm8 & 0b01000000) == 0 ? (ulong)0 : 31;
						ulong d = (ulong)(imm8 & 0b00111111);
						ulong imm32 = ((a << 31) | (b << 30) | (c << 25) | (d << 19));
						return (imm32 << 32) | imm32;
					}
					else
					{
						// The same scheme for one double. The sign goes to bit 63, the inverse of
						// bit 6 to bit 62, bit 6 is repeated over bits 54-61, and the low six bits
						// go to bits 48-53. Example: imm8=0x70 gives 0x3FC0000000000000 |
						// 0x0030000000000000 = 0x3FF0000000000000, which is 1.0.
						ulong a = (imm8 & 0b10000000) == 0 ? (ulong)0 : 1;
						ulong b = (imm8 & 0b01000000) == 0 ? (ulong)1 : 0;
						ulong c = (imm8 & 0b01000000) == 0 ? (ulong)0 : 0xffUL;
						ulong d = (ulong)(imm8 & 0b00111111);
						return ((a << 63) | (b << 62) | (c << 54) | (d << 48));
					}
				default:
					return 0;
			}
		}

	}
}
