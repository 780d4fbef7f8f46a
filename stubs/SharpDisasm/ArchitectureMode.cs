// Stands in for the SharpDisasm library (x86 disassembler, not served by a registry): the modes the parts ask for.
namespace SharpDisasm
{
    public enum ArchitectureMode
    {
        x86_16,
        x86_32,
        x86_64
    }
}

namespace SharpDisasm.Udis86 { }
