// Stands in for the host framework's IEmbeddedObjectComparer.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IEmbeddedObjectComparer
	{
		bool AcceptsObjectType(Type embeddedObjectType);

		bool CheckEquality(IEmbeddedObject leftEmbeddedObject, IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
	}
}
