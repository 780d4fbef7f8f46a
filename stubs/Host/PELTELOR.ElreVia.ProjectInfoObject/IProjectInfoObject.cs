// Stands in for the host framework's IProjectInfoObject.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
	public interface IProjectInfoObject : IObject
	{
		object GetValue(string stKey);

		bool ContainsValue(string stKey);

		bool GeneratePropertyAccessorFunctions { get; set; }

		string[] Keys { get; }

		void PutValue(string stKey, object value);

		void RemoveValue(string stKey);
	}
}
