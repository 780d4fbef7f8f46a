// Stands in for the host framework's VersionUpdateFlags: the project update kinds in the low bits, the version selection providers and modes above them.
using System;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	[Flags]
	public enum VersionUpdateFlags
	{
		UpdateProject = 0,
		UpdateLibraryFileInclusion = 0x2,
		UpdateLibraryFunctionBlocksCompiler = 0x4,
		UpdateVisualisationReferences = 0x8,
		UpdateLibraryVersionVisualisation = 0x10,
		UpdateVisualisationTextLists = 0x20,
		UpdateVisualisationUsedLanguages = 0x40,
		UpdateVisualisationStyleReferences = 0x80,
		UpdateCallOfObsoleteConstructors = 0x100,
		UpdateLibraryVersion = 0x200,
		UpdatePlcOpenXml = 0x400,
		UpdatePlcOpenXml2 = 0x800,
		UpdateParameterListAsLibraryVersion = 0x1000,
		UpdateComponentsInApplication = 0x2000,
		UpdateComponentsInLibrary = 0x4000,
		AddLibraryBinaries = 0x8000,
		UpdateLibraryFunctionBlocksLibraryManager = 0x10000,
		UpdateNamedParameterInLibraryReferences = 0x20000,
		CheckReferencesSilent = 0x40000,
		NoUpdateWorkspaceObject = 0x80000,
		UpdateAll = 0x37ffe,
		UpdateAllExceptFunctionBlocks_LibraryManager = UpdateAll & ~UpdateLibraryFunctionBlocksLibraryManager,

		LMMVersionSelection = 0x100000,
		LibmanVersionSelection = 0x200000,
		DeviceVersionSelection = 0x400000,
		VisuVersionSelection = 0x800000,
		VisuStylesVersionSelection = 0x1000000,
		UnboundPlaceholder = 0x2000000,
		CustomVersionSelection = 0x4000000,
		AllKnownProviders = 0x7f00000,
		SilentNewestVersionMode = 0x8000000,
		VersionSelectionDone = 0x10000000,
		NoUpdate = VersionSelectionDone,
		UpdateNo = VersionSelectionDone
	}
}
