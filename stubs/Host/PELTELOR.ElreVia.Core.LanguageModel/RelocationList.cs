// Stands in for the host framework's RelocationList.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>
	/// The places in a compiled code block that the linker must patch: addresses in a data area
	/// and addresses of called signatures, each at its offset in the code.
	/// </summary>
	public class RelocationList : IRiscRelocationList2, IRelocationList, IEnumerable<IRelocation>
	{
		private readonly List<IRelocation> _relocations = new List<IRelocation>();

		public void AddRelocation(int nArea, int nOffset)
		{
			_relocations.Add(new Relocation(nOffset, nArea, -1));
		}

		public void AddCallRelocation(int nOffset, int nSignatureId)
		{
			_relocations.Add(new Relocation(nOffset, -1, nSignatureId));
		}

		public int Count
		{
			get { return _relocations.Count; }
		}

		public IEnumerator<IRelocation> GetEnumerator()
		{
			return _relocations.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private class Relocation : IRelocation
		{
			public Relocation(int nOffset, int nArea, int nSignatureId)
			{
				Offset = nOffset;
				Area = nArea;
				SignatureId = nSignatureId;
			}

			public int Offset { get; }

			public int Area { get; }

			public int SignatureId { get; }
		}
	}
}
