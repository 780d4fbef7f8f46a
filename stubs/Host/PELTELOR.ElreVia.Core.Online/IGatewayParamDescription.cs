// Stands in for the host framework's IGatewayParamDescription.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayParamDescription
	{
		uint Id { get; }

		string Name { get; }

		string Description { get; }

		ParamType ParamType { get; }

		object Default { get; }

		void Validate(object value);
	}
}
