/*
 * Decodes one x86 instruction at a given stream offset with the SharpDisasm library and keeps the
 * outcome for the caller to read back. Disassemble decodes in 64-bit mode when Isx86_64 was set
 * and in 32-bit mode otherwise. Successful, Result and Offset expose the outcome until the next
 * call overwrites it.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.Code386
{
    internal class Code386Disassembler : ICodeBytesOnlyDisassembler
    {

        /// <summary>
        /// Writes the first count bytes as two uppercase hex digits each, with no separators. For
        /// example, {0x0F, 0xA2} with count 2 gives "0FA2". Count must not exceed bytes.Length.
        /// </summary>
        private static string BytesToHexString( byte[] bytes, int count)
        {
            LStringBuilder sb = new LStringBuilder(bytes.Length * 2);
            for (int i = 0; i < count; i++)
                sb.AppendFormat("{0:X2}", bytes[i]);
            return sb.ToString();
        }
        /// <summary>
        /// Reads byte by byte until count bytes are read or ReadByte reports end of stream, then
        /// trims the array to what was read. With 3 bytes left and count 15, the result has length
        /// 3.
        /// </summary>
        private static byte[] ReadAtMostBytesFromStream( Stream stream, int count)
        {
            byte[] bytes = new byte[count];
            int i;
            for (i = 0; i < count; i++)
            {
                int byt = stream.ReadByte();
                if (byt == -1)
                    break;
                bytes[i] = (byte)byt;
            }
            Array.Resize(ref bytes, i);
            return bytes;
        }

        public void Disassemble(DisassemblyContext disassemblyContext)
        {
            Stream srm = disassemblyContext.BinaryReader.BaseStream;
            uint dstOffset = disassemblyContext.Offset;
            srm.Position = dstOffset;            
            // 15 bytes is the longest legal x86 instruction, so one read covers a full instruction
            // whenever that many bytes remain.
            byte[] buffer = ReadAtMostBytesFromStream(srm, 15);
            if (buffer.Length == 0)
            {
                _stDisassembleResult = "";
                _bDisassembleSuccessful = false;
                _uiNextOffset = (uint)srm.Length;
                return;
            }
            SharpDisasm.ArchitectureMode mode = (_bIsx86_64) ? SharpDisasm.ArchitectureMode.x86_64 : SharpDisasm.ArchitectureMode.x86_32;
            SharpDisasm.Disassembler disasm = new SharpDisasm.Disassembler(buffer, mode, 0, false);
            SharpDisasm.Instruction op = disasm.NextInstruction();
            String bp = disassemblyContext.IsBreakpoint ? "BP" : "  ";
            if (op.Error)
            {

                _stDisassembleResult = string.Format("{0:X8} {1} {2,-20:X2}: {3}",
                    dstOffset, bp, buffer[0], Strings.UnknownInstruction_Hint);
                _bDisassembleSuccessful = false;
                // On a decode failure the step is one byte, so the caller can resume at the next
                // byte. On success the step is the instruction length, while an empty read reports
                // the stream length instead.
                _uiNextOffset = (uint)(1);
                return;                
            }
            String stHex = BytesToHexString(buffer, op.Length);
            _stDisassembleResult = string.Format("{0:X8} {1} {2,-20}: {3}", dstOffset, bp, stHex, op.ToString());
            _bDisassembleSuccessful = true;
            _uiNextOffset = (uint)op.Length;                      
        }

        public bool MotorolaByteOrder
        {
            set { _bMotorolaByteOrder = value; }
        }

        public bool Isx86_64
        {
            set { _bIsx86_64 = value; }
        }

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

        private string _stDisassembleResult;
        private bool _bDisassembleSuccessful;
        private uint _uiNextOffset;
        private bool _bMotorolaByteOrder;
        private bool _bIsx86_64;
    }    
}
