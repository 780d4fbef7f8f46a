// Stands in for the host framework's CodeChangeEventArgs: tells that the code of an application changed.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class CodeChangeEventArgs : CompileEventArgs
	{
		public CodeChangeEventArgs(Guid applicationGuid)
			: base(applicationGuid)
		{
		}

		/// <summary>
		/// The compile context whose code changed; null when the application must be compiled again.
		/// </summary>
		public ICompileContext CompileContext { get; set; }
	}
}
