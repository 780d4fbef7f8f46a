/*
 * Maps PowerPC load and store mnemonics to their primary opcode numbers, with none as zero for no
 * instruction.
 */
namespace PELTELOR.ElreVia.CodePPC
{
	#region PPC Commands

	public enum PPCLoadCommand : uint
	{
		none=0,
		lbz=0x22,				//34
		lha=0x2a,				//42
		lhz=0x28,				//40
		lwz=0x20,				//32
		lfs=0x30,				//48
		lfd=0x32,				//50
	}

	public enum PPCStoreCommand : uint
	{
		none=0,
		stb=0x26,				//38
		sth=0x2C,				//44
		stfs=0x34,				//52
		stfd=0x36,				//54
		stw=0x24,				//36
	}

	#endregion
}
