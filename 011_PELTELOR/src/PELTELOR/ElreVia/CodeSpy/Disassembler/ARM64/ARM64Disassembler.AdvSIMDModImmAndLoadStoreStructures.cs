/*
 * Turns 32-bit ARM64 instruction words from two Advanced SIMD groups into assembly text:
 * modified-immediate moves (movi, mvni, orr, bic, fmov) and vector loads and stores of multiple
 * structures, single structures and post-indexed single structures. Each decoder pulls its fields
 * with GetBit and GetBits, tests them in a fixed order and fills a String.Format template whose
 * mnemonic is padded to eight columns. Lane numbers come from GetIndex, which packs the Q, S and
 * size bits by element width. Post-index immediates come from byte counts or GetImm2. All methods
 * are static and share no state, and an encoding that no branch accepts yields "???".
 */
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.CodeSpy.M2MCommObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
    {
		#region Advanced SIMD modified immediate
		/// <summary>
		/// Decodes one modified-immediate word by rebuilding a 5-bit cmode and an 8-bit imm8 from
		/// split fields. With o2 clear, a ladder of masked cmode compares is tested top to bottom
		/// and the first match writes sInstr. With o2 set, only cmode 0b01111 is decoded, as fmov.
		/// Any cmode that no test accepts keeps "???".
		/// </summary>
		private static string DisassembleAdvSIMDModImm(uint uiInstruction)
		{
			// In every call here GetBits takes the lowest bit and a width. The fields are: op is
			// bit 30, a is bit 29, b is bits 16..18, cmodeLow is bits 12..15, o2 is bit 11 and
			// cmode_03 is bits 5..9.
			bool op = GetBit(uiInstruction, 30);
			uint a = GetBits(uiInstruction, 29, 1);
			uint b = GetBits(uiInstruction, 16, 3);
			uint cmodeLow = GetBits(uiInstruction, 12, 4);
			uint o2 = GetBits(uiInstruction, 11, 1);
			uint cmode_03 = GetBits(uiInstruction, 5, 5);
			uint Rd = GetRd(uiInstruction);

			string sInstr = "???";

			// << binds tighter than |, so this is cmodeLow | (a << 4). Example: cmodeLow 0b0110 and a 1
			// give 0b10110.
			uint cmode = cmodeLow | a << 4;
			// b sits above the five bits of cmode_03. Example: b 0b101 and cmode_03 0b00011 give
			// 0b10100011, which is 163.
			uint imm8 = b << 5 | cmode_03;

			if (o2 == 0)
			{
				//movi    vd.t, #imm8, lsl #shift
				if ((cmode & 0b11111) == 0b01110)
				{
					//8-bit shift #0
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}", "movi", GetFPURegName(Rd), GetT(op, 0), imm8);
				}
				else if ((cmode & 0b11101) == 0b01000)
				{
					//16-bit shift #0,#8
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, LSL #{4}", "movi", GetFPURegName(Rd), GetT(op, 1), imm8, (((cmodeLow & 0b0010) == 0) ? 0 : 8));
				}
				else if ((cmode & 0b11001) == 0b00000)
				{
					//32-bit shift #0, #8, #16, #24
					uint shift = ((cmodeLow & 0b0110) == 0) ? 0 : ((cmodeLow & 0b0110) == 2) ? (uint)8 : ((cmodeLow & 0b0110) == 4) ? (uint)16 : (uint)24;
					// The shift above is 8 × bits 1..2 of cmodeLow. Masking with 0b0110 gives 0, 2, 4
					// or 6, which maps to 0, 8, 16 or 24. Example: cmodeLow 0b0100 prints LSL #16.
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, LSL #{4}", "movi", GetFPURegName(Rd), GetT(op, 2), imm8, shift);
				}
				else if ((cmode & 0b11110) == 0b01100)
				{
					//32-bit shifting, Shifting ones 
					uint shiftWord = ((cmodeLow & 0b0001) == 0) ? (uint)8 : (uint)16;
					// The MSL amount depends on cmodeLow bit 0 alone: 0 gives 8 and 1 gives 16.
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, MSL #{4}", "movi", GetFPURegName(Rd), GetT(op, 2), imm8, shiftWord);
				}
				else if ((cmode & 0b11111) == 0b11110)
				{
					if (op == false)
					{
						// op clear gives the scalar 64-bit form on a D register, and op set gives
						// the two-lane .2D form. Both print the value AdvancedSIMDExpandImm builds
						// from a, cmodeLow and imm8, not the raw imm8.
						sInstr = String.Format("{0,-8}{1}, #{2}", "movi", GetFPURegName(Rd, FPUSize.D), AdvancedSIMDExpandImm(a, cmodeLow, imm8));
					}
					else
					{
						sInstr = String.Format("{0,-8}{1}.2D, #{2}", "movi", GetFPURegName(Rd), AdvancedSIMDExpandImm(a, cmodeLow, imm8));
					}
				}
				else if ((cmode & 0b11101) == 0b11000)
				{
					//16-bit shift #0,#8
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, LSL #{4}", "mvni", GetFPURegName(Rd), GetT(op, 1), imm8, (((cmodeLow & 0b0010) == 0) ? 0 : 8));
				}
				else if ((cmode & 0b11001) == 0b10000)
				{
					//32-bit shift #0, #8, #16, #24
					uint shift = ((cmodeLow & 0b0110) == 0) ? 0 : ((cmodeLow & 0b0110) == 2) ? (uint)8 : ((cmodeLow & 0b0110) == 4) ? (uint)16 : (uint)24;
					// The mvni patterns equal the movi ones with cmode bit 4 set, and that bit
					// comes from instruction bit 29. The shift amounts are derived exactly as for
					// movi.
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, LSL #{4}", "mvni", GetFPURegName(Rd), GetT(op, 2), imm8, shift);
				}
				else if ((cmode & 0b11110) == 0b11100)
				{
					//32-bit shifting, Shifting ones 
					uint shiftWord = ((cmodeLow & 0b0001) == 0) ? (uint)8 : (uint)16;
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, MSL #{4}", "mvni", GetFPURegName(Rd), GetT(op, 2), imm8, shiftWord);
				}
				else if ((cmode & 0b11101) == 0b01001)
				{
					//16-bit shift #0,#8
					uint shift = ((cmodeLow & 0b0010) == 0) ? 0 : (uint)8;

					// The 16-bit shift depends only on cmodeLow bit 1: 0b0010 set gives LSL #8, clear
					// gives #0.
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, LSL #{4}", "orr", GetFPURegName(Rd), GetT(op, 1), imm8, shift);
				}
				else if ((cmode & 0b11001) == 0b00001)
				{
					//32-bit shift #0, #8, #16, #24
					uint shift = ((cmodeLow & 0b0110) == 0) ? 0 : ((cmodeLow & 0b0110) == 2) ? (uint)8 : ((cmodeLow & 0b0110) == 4) ? (uint)16 : (uint)24;

					// orr and bic use the same 16-bit and 32-bit shift rules, but they need cmode
					// bit 0 set, while the movi and mvni shifted forms need it clear. Bit 4 then
					// separates orr from bic, as it separates movi from mvni.
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, LSL #{4}", "orr", GetFPURegName(Rd), GetT(op, 2), imm8, shift);
				}
				else if ((cmode & 0b11101) == 0b11001)
				{
					//16-bit shift #0, #8
					uint shift = ((cmodeLow & 0b0010) == 0) ? 0 : (uint)8;

					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, LSL #{4}", "bic", GetFPURegName(Rd), GetT(op, 1), imm8, shift);
				}
				else if ((cmode & 0b11001) == 0b10001)
				{
					//32_shift #0, #8, #16, #24
					uint shift = ((cmodeLow & 0b0110) == 0) ? 0 : ((cmodeLow & 0b0110) == 2) ? (uint)8 : ((cmodeLow & 0b0110) == 4) ? (uint)16 : (uint)24;

					sInstr = String.Format("{0,-8}{1}.{2}, #{3}, LSL #{4}", "bic", GetFPURegName(Rd), GetT(op, 2), imm8, shift);
				}
				else if ((cmode & 0b11111) == 0b01111)
				{
					//FLOAT
					double floatImm8 = (GetBit(imm8, 7) ? -1 : 1) * Math.Pow(2, ((int)(GetBits(imm8, 4, 3) ^ 0b100) - 3)) * ((16 + GetBits(imm8, 0, 4)) / 16d);
					// The value is sign × 2^e × (16 + low four bits) / 16, where e = (bits 4..6
					// XOR 0b100) − 3, so e spans −3..4. The (int) cast keeps the subtraction
					// signed, and 16d forces double division so the fraction is not truncated.
					// Example: imm8 0x70 gives +1 × 2^0 × 16/16 = 1.0, and imm8 0 gives 2^1 = 2.0.
					// Another: imm8 0x3F gives e = 7 − 3 = 4 and 16 × 31/16 = 31.0.
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}", "fmov", GetFPURegName(Rd), GetT(op, 2), floatImm8);
				}
				else if ((cmode & 0b11111) == 0b11111 && (op == true))
				{
					//DOUBLE
					double floatImm8 = (GetBit(imm8, 7) ? -1 : 1) * Math.Pow(2, ((int)(GetBits(imm8, 4, 3) ^ 0b100) - 3)) * ((16 + GetBits(imm8, 0, 4)) / 16d);
					// This double form needs op set. The same 8-bit formula is used, and the
					// result is always shown on a .2D arrangement.
					sInstr = String.Format("{0,-8}{1}.2D, #{2}", "fmov", GetFPURegName(Rd), floatImm8);
				}
			}
			else
			{
				// On the o2-set path only this one pattern is decoded. It prints fmov with size
				// code 1 passed to GetT, while the o2-clear fmov passes 2.
				if ((cmode & 0b11111) == 0b01111)
				{
					double floatImm8 = (GetBit(imm8, 7) ? -1 : 1) * Math.Pow(2, ((int)(GetBits(imm8, 4, 3) ^ 0b100) - 3)) * ((16 + GetBits(imm8, 0, 4)) / 16d);
					sInstr = String.Format("{0,-8}{1}.{2}, #{3}", "fmov", GetFPURegName(Rd), GetT(op, 1), floatImm8);
				}
			}

			return sInstr;
		}
		#endregion //Advanced SIMD modified immediate

		#region Advanced SIMD load/store - vector helper methods
		/// <summary>
		/// Builds a lane number from H, L and M, with each flag inverted so that true counts as 0
		/// and false as 1. Size 0b01 packs them as H:L:M (0..7). Size 0b10 packs H:L (0..3) and
		/// ignores M. Any other size returns "???". Example: size 0b01 with H false, L true and M
		/// false gives 1&lt;&lt;2 | 0&lt;&lt;1 | 1 = 5.
		/// </summary>
		private static string GetAdvSIMDIndex(uint size, bool H, bool L, bool M)
		{
			uint hh = (uint)(H == true ? 0 : 1);
			uint ll = (uint)(L == true ? 0 : 1);
			uint mm = (uint)(M == true ? 0 : 1);

			uint index;
			if (size == 0b01)
			{
				index = hh << 2 | ll << 1 | mm;
			}
			else if (size == 0b10)
			{
				index = hh << 1 | ll;
			}
			else
			{
				return "???";
			}
			return index.ToString();
		}
		#endregion //Advanced SIMD load/store - vector helper methods

		#region Advanced SIMD load/store - vector
		/// <summary>
		/// Packs the lane number of a single-structure access, keeping fewer bits as elements
		/// widen. Bytes use Q:S:size (0..15), halfwords use Q:S:size bit 1 (0..7), words use Q:S
		/// (0..3) and doublewords use Q alone (0..1). Example: bit8 with Q 1, S 0 and size 0b10
		/// gives 8 + 2 = 10. result starts at 0, so unwritten positions stay clear. An unlisted
		/// variant returns "???".
		/// </summary>
		private static string GetIndex(BitVariant variant, bool Q, bool S, uint size)
		{
			uint result = 0;
			switch (variant)
			{
				case BitVariant.bit8:
					BitHelper.SetBit(ref result, 3, Q);
					BitHelper.SetBit(ref result, 2, S);
					BitHelper.SetBits(ref result, 0, 2, size);
					break;
				case BitVariant.bit16:
					BitHelper.SetBit(ref result, 2, Q);
					BitHelper.SetBit(ref result, 1, S);
					// Only size bit 1 is used here. Every halfword branch that calls this first
					// requires size 0b00 or 0b10, so size bit 0 is always clear.
					BitHelper.SetBit(ref result, 0, GetBit(size, 1));
					break;
				case BitVariant.bit32:
					BitHelper.SetBit(ref result, 1, Q);
					BitHelper.SetBit(ref result, 0, S);
					break;
				case BitVariant.bit64:
					BitHelper.SetBit(ref result, 0, Q);
					break;
				default: return "???";
			}

			return result.ToString();
		}

		/// <summary>
		/// Decodes the multiple-structure forms. Bit 22 picks ld or st. Bits 12..15 give the
		/// opcode, which fixes the structure count in the mnemonic and how many consecutive
		/// registers the list spans. Q and size give one arrangement shared by every register. A
		/// list prints as first - last, with last = rt + count − 1. For example, opcode 0b0100 with
		/// rt 5 lists registers 5 through 7.
		/// </summary>
		private static string DisassembleAdvSIMDLoadStoreMultipleStructures(uint uiInstruction)
		{
			string sInstr = "???";
			bool L = GetBit(uiInstruction, 22);
			string rn = GetRn(uiInstruction, true, false);
			uint rt = GetBits(uiInstruction, 0, 5);
			uint opcode = GetBits(uiInstruction, 12, 4);
			uint size = GetBits(uiInstruction, 10, 2);
			bool Q = GetBit(uiInstruction, 30);
			// arrangement is computed once and reused for both ends of every register list.
			string arrangement = GetT(Q, size);
			string sLS = "st";
			if (L == true)
			{
				sLS = "ld";
			}
			// Opcode to form: 0b0000 is ld4/st4 over four registers, 0b0010 is ld1/st1 over four,
			// 0b0100 is ld3/st3 over three, 0b0110 is ld1/st1 over three, 0b0111 is ld1/st1 over
			// one, 0b1000 is ld2/st2 over two and 0b1010 is ld1/st1 over two. Other opcodes leave
			// "???".
			switch (opcode)
			{
				case 0b0000:
					string s4 = sLS + "4";
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4},[{5}]", s4, GetFPURegName(rt), arrangement, GetFPURegName(rt + 3), arrangement, rn);
					break;
				case 0b0010:
					string s1 = sLS + "1";
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4},[{5}]", s1, GetFPURegName(rt), arrangement, GetFPURegName(rt + 3), arrangement, rn);
					break;
				case 0b0100:
					string s3 = sLS + "3";
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4},[{5}]", s3, GetFPURegName(rt), arrangement, GetFPURegName(rt + 2), arrangement, rn);
					break;
				case 0b0110:
					string s12 = sLS + "1";
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4},[{5}]", s12, GetFPURegName(rt), arrangement, GetFPURegName(rt + 2), arrangement, rn);
					break;
				case 0b0111:
					string s11 = sLS + "1";
					sInstr = String.Format("{0,-8}{1}.{2},[{3}]", s11, GetFPURegName(rt), arrangement, rn);
					break;
				case 0b1000:
					string s2 = sLS + "2";
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4},[{5}]", s2, GetFPURegName(rt), arrangement, GetFPURegName(rt + 1), arrangement, rn);
					break;
				case 0b1010:
					string s21 = sLS + "1";
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4},[{5}]", s21, GetFPURegName(rt), arrangement, GetFPURegName(rt + 1), arrangement, rn);
					break;
			}

			return sInstr;
		}

		/// <summary>
		/// Decodes one-lane and replicate loads and stores. R (bit 21) and opcode bit 0 fix the
		/// register count: R clear gives 1 for even opcodes and 3 for odd ones, and R set gives 2
		/// and 4. The printed list therefore ends at rt + count − 1. Opcode bits 1..2 with size
		/// pick the element: 00x is bytes, 01x is halfwords when size bit 0 is clear, 10x is words
		/// for size 00 or doublewords for size 01 with S clear, and 11x is replicate. Branches are
		/// tried in order and the first match wins.
		/// </summary>
		private static string DisassembleAdvSIMDLoadStoreSingleStructure(uint uiInstruction)
		{
			string sInstr = "???";
			bool L = GetBit(uiInstruction, 22);
			bool R = GetBit(uiInstruction, 21);
			bool Q = GetBit(uiInstruction, 30);
			bool S = GetBit(uiInstruction, 12);
			uint size = GetBits(uiInstruction, 10, 2);
			uint opcode = GetBits(uiInstruction, 13, 3);
			string rn = GetRn(uiInstruction, true, false);
			uint rt = GetBits(uiInstruction, 0, 5);

			string sLS = "st";
			if (L == true)
			{
				sLS = "ld";
			}
			if (R == false && opcode == 0b000)
			{
				string index1 = GetIndex(BitVariant.bit8, Q, S, size);
				string s1 = sLS + "1";
				sInstr = String.Format("{0,-8}{1}.B[{2}], [{3}]", s1, GetFPURegName(rt), index1, rn);
			}
			else if (R == false && opcode == 0b001)
			{
				string index3 = GetIndex(BitVariant.bit8, Q, S, size);
				string s3 = sLS + "3";
				sInstr = String.Format("{0,-8}{1}.B - {2}.B[{3}], [{4}]", s3, GetFPURegName(rt), GetFPURegName(rt + 2), index3, rn);
			}
			else if (R == false && opcode == 0b010 && (size == 0b00 || size == 0b10))
			{
				// Example: Q 1, S 1 and size 0b10 give halfword lane 1<<2 | 1<<1 | 1 = 7.
				string index2 = GetIndex(BitVariant.bit16, Q, S, size);
				string s2 = sLS + "1";
				sInstr = String.Format("{0,-8}{1}.H[{2}], [{3}]", s2, GetFPURegName(rt), index2, rn);
			}
			else if (R == false && opcode == 0b011 && (size == 0b00 || size == 0b10))
			{
				string index31 = GetIndex(BitVariant.bit16, Q, S, size);
				string s31 = sLS + "3";
				sInstr = String.Format("{0,-8}{1}.H - {2}.H[{3}], [{4}]", s31, GetFPURegName(rt), GetFPURegName(rt + 2), index31, rn);
			}
			else if (R == false && opcode == 0b100 && size == 0b00)
			{
				string index3 = GetIndex(BitVariant.bit32, Q, S, size);
				string s3 = sLS + "1";
				sInstr = String.Format("{0,-8}{1}.S[{2}], [{3}]", s3, GetFPURegName(rt), index3, rn);
			}
			else if (R == false && opcode == 0b100 && S == false && size == 0b01)
			{
				// The doubleword branch needs size 0b01 and S clear, so the lane number is just Q,
				// either 0 or 1.
				string index4 = GetIndex(BitVariant.bit64, Q, S, size);
				string s4 = sLS + "1";
				sInstr = String.Format("{0,-8}{1}.D[{2}], [{3}]", s4, GetFPURegName(rt), index4, rn);
			}
			else if (R == false && opcode == 0b101 && size == 0b00)
			{
				string index52 = GetIndex(BitVariant.bit32, Q, S, size);
				string s52 = sLS + "3";
				sInstr = String.Format("{0,-8}{1}.S - {2}.S[{3}], [{4}]", s52, GetFPURegName(rt), GetFPURegName(rt + 2), index52, rn);
			}
			else if (R == false && opcode == 0b101 && S == false && size == 0b01)
			{
				string index53 = GetIndex(BitVariant.bit64, Q, S, size);
				string s53 = sLS + "3";
				sInstr = String.Format("{0,-8}{1}.D - {2}.D[{3}], [{4}]", s53, GetFPURegName(rt), GetFPURegName(rt + 2), index53, rn);
			}
			else if (L == true && R == false && opcode == 0b110 && S == false)
			{
				// Replicate forms print no lane index; each register shows the Q and size
				// arrangement instead. If L is clear, this test fails and the word falls through
				// the remaining R-set tests to "???".
				string sReplicate = sLS + "1R";
				string arrangement = GetT(Q, size);
				sInstr = String.Format("{0,-8}{1}.{2}, [{3}]", sReplicate, GetFPURegName(rt), arrangement, rn);
			}
			else if (L == true && R == false && opcode == 0b111 && S == false)
			{
				string sReplicate = sLS + "3R";
				string arrangement = GetT(Q, size);
				sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4}, [{5}]", sReplicate, GetFPURegName(rt), arrangement, GetFPURegName(rt + 2), arrangement, rn);
			}
			else if (R == true && opcode == 0b000)
			{
				string index61 = GetIndex(BitVariant.bit8, Q, S, size);
				string s61 = sLS + "2";
				sInstr = String.Format("{0,-8}{1}.B - {2}.B[{3}], [{4}]", s61, GetFPURegName(rt), GetFPURegName(rt + 1), index61, rn);
			}
			else if (R == true && opcode == 0b001)
			{
				string index62 = GetIndex(BitVariant.bit8, Q, S, size);
				string s62 = sLS + "4";
				sInstr = String.Format("{0,-8}{1}.B - {2}.B[{3}], [{4}]", s62, GetFPURegName(rt), GetFPURegName(rt + 3), index62, rn);
			}
			else if (R == true && opcode == 0b010 && (size == 0b00 || size == 0b10))
			{
				string index63 = GetIndex(BitVariant.bit16, Q, S, size);
				string s63 = sLS + "2";
				sInstr = String.Format("{0,-8}{1}.H - {2}.H[{3}], [{4}]", s63, GetFPURegName(rt), GetFPURegName(rt + 1), index63, rn);
			}
			else if (R == true && opcode == 0b011 && (size == 0b00 || size == 0b10))
			{
				string index64 = GetIndex(BitVariant.bit16, Q, S, size);
				string s64 = sLS + "4";
				sInstr = String.Format("{0,-8}{1}.H - {2}.H[{3}], [{4}]", s64, GetFPURegName(rt), GetFPURegName(rt + 3), index64, rn);
			}
			else if (R == true && opcode == 0b100 && size == 0b00)
			{
				string index65 = GetIndex(BitVariant.bit32, Q, S, size);
				string s65 = sLS + "2";
				sInstr = String.Format("{0,-8}{1}.S - {2}.S[{3}], [{4}]", s65, GetFPURegName(rt), GetFPURegName(rt + 1), index65, rn);
			}
			else if (R == true && opcode == 0b100 && S == false && size == 0b01)
			{
				string index66 = GetIndex(BitVariant.bit64, Q, S, size);
				string s66 = sLS + "2";
				sInstr = String.Format("{0,-8}{1}.D - {2}.D[{3}], [{4}]", s66, GetFPURegName(rt), GetFPURegName(rt + 1), index66, rn);
			}
			else if (R == true && opcode == 0b101 && size == 0b00)
			{
				string index67 = GetIndex(BitVariant.bit32, Q, S, size);
				string s67 = sLS + "4";
				sInstr = String.Format("{0,-8}{1}.S - {2}.S[{3}], [{4}]", s67, GetFPURegName(rt), GetFPURegName(rt + 3), index67, rn);
			}
			else if (R == true && opcode == 0b101 && S == false && size == 0b01)
			{
				string index68 = GetIndex(BitVariant.bit64, Q, S, size);
				string s68 = sLS + "4";
				sInstr = String.Format("{0,-8}{1}.D - {2}.D[{3}], [{4}]", s68, GetFPURegName(rt), GetFPURegName(rt + 3), index68, rn);
			}
			else if (L == true && R == true && opcode == 0b110 && S == false)
			{
				string sReplicate = sLS + "2R";
				string arrangement = GetT(Q, size);
				sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4}, [{5}]", sReplicate, GetFPURegName(rt), arrangement, GetFPURegName(rt + 1), arrangement, rn);
			}
			else if (L == true && R == true && opcode == 0b111 && S == false)
			{
				string sReplicate = sLS + "4R";
				string arrangement = GetT(Q, size);
				sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4}, [{5}]", sReplicate, GetFPURegName(rt), arrangement, GetFPURegName(rt + 3), arrangement, rn);
			}

			return sInstr;
		}

		/// <summary>
		/// Returns the byte size of one element, 1 &lt;&lt; uiSize, as an immediate: 0 gives #1, 1
		/// gives #2, 2 gives #4 and 3 gives #8. Any larger value gives "???".
		/// </summary>
		private static string GetImm2(uint uiSize)
		{
			string sImm2 = "???";
			if (uiSize == 0b00)
			{
				sImm2 = "#1";
			}
			else if (uiSize == 0b01)
			{
				sImm2 = "#2";
			}
			else if (uiSize == 0b10)
			{
				sImm2 = "#4";
			}
			else if (uiSize == 0b11)
			{
				sImm2 = "#8";
			}

			return sImm2;
		}

		/// <summary>
		/// Uses the same fields and branch order as DisassembleAdvSIMDLoadStoreSingleStructure,
		/// plus Rm in bits 16..20 for the write-back. For the immediate form, each branch sets the
		/// amount to the bytes transferred, element bytes × registers. For example, three halfword
		/// registers give 2 × 3 = #6, and four doubleword registers give 8 × 4 = #32.
		/// </summary>
		private static string DisassembleAdvSIMDLoadStoreSingleStructurePostIndexed(uint uiInstruction)
		{
			string sInstr = "???";
			bool L = GetBit(uiInstruction, 22);
			bool R = GetBit(uiInstruction, 21);
			bool Q = GetBit(uiInstruction, 30);
			bool S = GetBit(uiInstruction, 12);
			uint size = GetBits(uiInstruction, 10, 2);
			uint opcode = GetBits(uiInstruction, 13, 3);
			string rn = GetRn(uiInstruction, true, false);
			uint rt = GetBits(uiInstruction, 0, 5);
			uint rm = GetBits(uiInstruction, 16, 5);

			bool isImm = true;
			string sPostIndex = "???";
			// Rm 0b11111 keeps isImm true, and every other value prints that register through
			// GetRm. sPostIndex stays "???" until a matching branch writes its immediate, so each
			// branch must set it whenever isImm holds.
			if (rm != 0b11111)
			{
				sPostIndex = GetRm(uiInstruction, true, false);
				isImm = false;
			}

			string sLS = "st";
			if (L == true)
			{
				sLS = "ld";
			}
			if (R == false && opcode == 0b000)
			{
				if (isImm) { sPostIndex = "#1"; }

				string index1 = GetIndex(BitVariant.bit8, Q, S, size);
				string s1 = sLS + "1";
				sInstr = String.Format("{0,-8}{1}.B[{2}], [{3}], {4}", s1, GetFPURegName(rt), index1, rn, sPostIndex);
			}
			else if (R == false && opcode == 0b001)
			{
				if (isImm) { sPostIndex = "#3"; }
				string index3 = GetIndex(BitVariant.bit8, Q, S, size);
				string s3 = sLS + "3";
				sInstr = String.Format("{0,-8}{1}.B - {2}.B[{3}], [{4}], {5}", s3, GetFPURegName(rt), GetFPURegName(rt + 2), index3, rn, sPostIndex);
			}
			else if (R == false && opcode == 0b010 && (size == 0b00 || size == 0b10))
			{
				if (isImm) { sPostIndex = "#2"; }
				string index2 = GetIndex(BitVariant.bit16, Q, S, size);
				string s2 = sLS + "1";
				sInstr = String.Format("{0,-8}{1}.H[{2}], [{3}], {4}", s2, GetFPURegName(rt), index2, rn, sPostIndex);
			}
			else if (R == false && opcode == 0b011 && (size == 0b00 || size == 0b10))
			{
				if (isImm) { sPostIndex = "#6"; }
				string index31 = GetIndex(BitVariant.bit16, Q, S, size);
				string s31 = sLS + "3";
				sInstr = String.Format("{0,-8}{1}.H - {2}.H[{3}], [{4}], {5}", s31, GetFPURegName(rt), GetFPURegName(rt + 2), index31, rn, sPostIndex);
			}
			else if (R == false && opcode == 0b100 && size == 0b00)
			{
				if (isImm) { sPostIndex = "#4"; }
				string index3 = GetIndex(BitVariant.bit32, Q, S, size);
				string s3 = sLS + "1";
				sInstr = String.Format("{0,-8}{1}.S[{2}], [{3}], {4}", s3, GetFPURegName(rt), index3, rn, sPostIndex);
			}
			else if (R == false && opcode == 0b100 && S == false && size == 0b01)
			{
				if (isImm) { sPostIndex = "#8"; }
				string index4 = GetIndex(BitVariant.bit64, Q, S, size);
				string s4 = sLS + "1";
				sInstr = String.Format("{0,-8}{1}.D[{2}], [{3}], {4}", s4, GetFPURegName(rt), index4, rn, sPostIndex);
			}
			else if (R == false && opcode == 0b101 && size == 0b00)
			{
				if (isImm) { sPostIndex = "#12"; }
				string index52 = GetIndex(BitVariant.bit32, Q, S, size);
				string s52 = sLS + "3";
				sInstr = String.Format("{0,-8}{1}.S - {2}.S[{3}], [{4}], {5}", s52, GetFPURegName(rt), GetFPURegName(rt + 2), index52, rn, sPostIndex);
			}
			else if (R == false && opcode == 0b101 && S == false && size == 0b01)
			{
				if (isImm) { sPostIndex = "#24"; }
				string index53 = GetIndex(BitVariant.bit64, Q, S, size);
				string s53 = sLS + "3";
				sInstr = String.Format("{0,-8}{1}.D - {2}.D[{3}], [{4}], {5}", s53, GetFPURegName(rt), GetFPURegName(rt + 2), index53, rn, sPostIndex);
			}
			else if (R == false && opcode == 0b110 && S == false)
			{
				// Here the L test sits inside the branch. A store word with this opcode still
				// matches this branch, skips the inner block and returns "???" without trying the
				// later branches.
				if (L == true)
				{
					string arrangement = GetT(Q, size);
					// ld1r reads one element, so the immediate is one element size. Example: size
					// 0b10 gives #4.
					if (isImm) { sPostIndex = GetImm2(size); }
					sInstr = String.Format("{0,-8}{1}.{2}, [{3}], {4}", "ld1r", GetFPURegName(rt), arrangement, rn, sPostIndex);
				}
			}
			else if (R == false && opcode == 0b111 && S == false)
			{
				if (L == true)
				{
					string arrangement = GetT(Q, size);
					// Three elements of 1 << size bytes each. Example: size 0b10 gives 3 << 2 =
					// #12.
					if (isImm) { sPostIndex = "#" + (3 << (int)size); }
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4}, [{5}], {6}", "ld3r", GetFPURegName(rt), arrangement, GetFPURegName(rt + 2), arrangement, rn, sPostIndex);
				}
			}
			else if (R == true && opcode == 0b000)
			{
				if (isImm) { sPostIndex = "#2"; }
				string index61 = GetIndex(BitVariant.bit8, Q, S, size);
				string s61 = sLS + "2";
				sInstr = String.Format("{0,-8}{1}.B - {2}.B[{3}], [{4}], {5}", s61, GetFPURegName(rt), GetFPURegName(rt + 1), index61, rn, sPostIndex);
			}
			else if (R == true && opcode == 0b001)
			{
				if (isImm) { sPostIndex = "#4"; }
				string index62 = GetIndex(BitVariant.bit8, Q, S, size);
				string s62 = sLS + "4";
				sInstr = String.Format("{0,-8}{1}.B - {2}.B[{3}], [{4}], {5}", s62, GetFPURegName(rt), GetFPURegName(rt + 3), index62, rn, sPostIndex);
			}
			else if (R == true && opcode == 0b010 && (size == 0b00 || size == 0b10))
			{
				if (isImm) { sPostIndex = "#4"; }
				string index63 = GetIndex(BitVariant.bit16, Q, S, size);
				string s63 = sLS + "2";
				sInstr = String.Format("{0,-8}{1}.H - {2}.H[{3}], [{4}], {5}", s63, GetFPURegName(rt), GetFPURegName(rt + 1), index63, rn, sPostIndex);
			}
			else if (R == true && opcode == 0b011 && (size == 0b00 || size == 0b10))
			{
				if (isImm) { sPostIndex = "#8"; }
				string index64 = GetIndex(BitVariant.bit16, Q, S, size);
				string s64 = sLS + "4";
				sInstr = String.Format("{0,-8}{1}.H - {2}.H[{3}], [{4}], {5}", s64, GetFPURegName(rt), GetFPURegName(rt + 3), index64, rn, sPostIndex);
			}
			else if (R == true && opcode == 0b100 && size == 0b00)
			{
				if (isImm) { sPostIndex = "#8"; }
				string index65 = GetIndex(BitVariant.bit32, Q, S, size);
				string s65 = sLS + "2";
				sInstr = String.Format("{0,-8}{1}.S - {2}.S[{3}], [{4}], {5}", s65, GetFPURegName(rt), GetFPURegName(rt + 1), index65, rn, sPostIndex);
			}
			else if (R == true && opcode == 0b100 && S == false && size == 0b01)
			{
				if (isImm) { sPostIndex = "#16"; }
				string index66 = GetIndex(BitVariant.bit64, Q, S, size);
				string s66 = sLS + "2";
				sInstr = String.Format("{0,-8}{1}.D - {2}.D[{3}], [{4}], {5}", s66, GetFPURegName(rt), GetFPURegName(rt + 1), index66, rn, sPostIndex);
			}
			else if (R == true && opcode == 0b101 && size == 0b00)
			{
				if (isImm) { sPostIndex = "#16"; }
				string index67 = GetIndex(BitVariant.bit32, Q, S, size);
				string s67 = sLS + "4";
				sInstr = String.Format("{0,-8}{1}.S - {2}.S[{3}], [{4}], {5}", s67, GetFPURegName(rt), GetFPURegName(rt + 3), index67, rn, sPostIndex);
			}
			else if (R == true && opcode == 0b101 && S == false && size == 0b01)
			{
				if (isImm) { sPostIndex = "#32"; }
				string index68 = GetIndex(BitVariant.bit64, Q, S, size);
				string s68 = sLS + "4";
				sInstr = String.Format("{0,-8}{1}.D - {2}.D[{3}], [{4}], {5}", s68, GetFPURegName(rt), GetFPURegName(rt + 3), index68, rn, sPostIndex);
			}
			else if (R == true && opcode == 0b110 && S == false)
			{
				if (L == true)
				{
					string arrangement = GetT(Q, size);
					// Two elements of 1 << size bytes each. Example: size 0b11 gives 2 << 3 = #16.
					if (isImm) { sPostIndex = "#" + (2 << (int)size); }
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4}, [{5}], {6}", "ld2r", GetFPURegName(rt), arrangement, GetFPURegName(rt + 1), arrangement, rn, sPostIndex);
				}
			}
			else if (R == true && opcode == 0b111 && S == false)
			{
				if (L == true)
				{
					string arrangement = GetT(Q, size);
					// Four elements of 1 << size bytes each. Example: size 0b01 gives 4 << 1 = #8.
					if (isImm) { sPostIndex = "#" + (4 << (int)size); }
					sInstr = String.Format("{0,-8}{1}.{2} - {3}.{4}, [{5}], {6}", "ld4r", GetFPURegName(rt), arrangement, GetFPURegName(rt + 3), arrangement, rn, sPostIndex);
				}
			}

			return sInstr;
		}
		#endregion //Advanced SIMD load/store - vector
	}
}
