// Stands in for the SharpDisasm library (x86 disassembler, not served by a registry): one decoded instruction, decoded by the Iced package.
namespace SharpDisasm
{
    public class Instruction
    {
        private readonly string _text;

        internal Instruction(bool error, int length, string text)
        {
            Error = error;
            Length = length;
            _text = text;
        }

        /// <summary>True where the bytes encode no valid instruction.</summary>
        public bool Error { get; private set; }

        /// <summary>Number of bytes the instruction takes.</summary>
        public int Length { get; private set; }

        public override string ToString()
        {
            return _text;
        }
    }
}
