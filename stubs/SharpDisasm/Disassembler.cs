// Stands in for the SharpDisasm library (x86 disassembler, not served by a registry): hands the decoding on to the Iced package.
using Iced.Intel;

namespace SharpDisasm
{
    public class Disassembler
    {
        private readonly Decoder _decoder;
        private readonly ByteArrayCodeReader _reader;

        public Disassembler(byte[] code, ArchitectureMode architecture, ulong address, bool copyBinaryToInstruction)
        {
            _reader = new ByteArrayCodeReader(code);
            int bitness = architecture == ArchitectureMode.x86_64 ? 64 : architecture == ArchitectureMode.x86_32 ? 32 : 16;
            _decoder = Decoder.Create(bitness, _reader);
            _decoder.IP = address;
        }

        /// <summary>Decodes the next instruction, or returns null at the end of the code.</summary>
        public Instruction NextInstruction()
        {
            if (!_reader.CanReadByte)
                return null;
            Iced.Intel.Instruction instr = _decoder.Decode();
            if (instr.IsInvalid || _decoder.LastError != DecoderError.None)
                return new Instruction(true, instr.Length, "invalid");
            StringOutput output = new StringOutput();
            new IntelFormatter().Format(instr, output);
            return new Instruction(false, instr.Length, output.ToStringAndReset());
        }
    }
}
