// Stands in for the host framework's compiled POUs: the code that the host's compiler made for a POU, and where it lies.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostCompiledPOU : ICompiledPOU4
	{
		public HostCompiledPOU(string stName, int nSignatureId, ushort nArea, int nOffset, int nCodeSize)
		{
			Name = stName;
			SignatureId = nSignatureId;
			CompiledCode = new Code { Location = new DataLocation { Area = nArea, Offset = nOffset }, CodeSize = nCodeSize };
		}

		public string Name { get; }

		public int SignatureId { get; }

		public ICompiledCode CompiledCode { get; set; }

		public HashSet<CompiledPOUFlags> Flags { get; } = new HashSet<CompiledPOUFlags>();

		public bool GetFlag(CompiledPOUFlags flag) => Flags.Contains(flag);

		public ISequenceStatement ParseTree => null;

		public int ScratchSize => 0;

		public ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint bp) => null;

		public IBreakpointList BreakpointList { get; set; }

		private class Code : ICompiledCode
		{
			public IDataLocation Location { get; set; }

			public int CodeSize { get; set; }

			public void GetCode(System.IO.BinaryWriter binwriter)
			{
			}
		}
	}
}
