// Stands in for the host framework's CrossRefNodeMapper: gives the refactoring operation of a cross reference.
using System;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
	public delegate Type CrossRefNodeMapper(ICrossReferenceNode node);
}
