// Stands in for the host framework's IPragmaAssertion.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPragmaAssertion
	{
		string ErrorOutput { get; }
	}
}
