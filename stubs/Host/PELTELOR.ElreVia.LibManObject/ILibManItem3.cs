// Stands in for the host framework's ILibManItem3.
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManItem3 : ILibManItem
	{
		Dictionary<string, IExpression> GetParameterValues();
	}
}
