// Stands in for the host framework's ILanguageModelManager28.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager28 : ILanguageModelManager22, ILanguageModelManager27
	{
		string GetApplicationNameByGuid(Guid applicationGuid);

		Guid GetCompileContextGuidByName(string stFirstName, string stSecondName);

		ICompileContext[] CompileContexts { get; }

		IPreCompileContext[] LibraryContexts { get; }

		ICompileContext GetReferenceContextIfAvailable(Guid applicationGuid);

		IPreCompileContext GetPrecompileContextOfSignature(ISignature signature);

		ILanguageModelBuilder CreateLanguageModelBuilder();

		IEnumerable<IAttribute> RegisteredAttributes { get; }


		void CheckAllApplicationObjects(Guid applicationGuid);

		void ClearDownloadContext(Guid applicationGuid);

		void GetDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId);

		object ConvertRaw(byte[] rawData, IType type, Guid applicationGuid, ByteOrder byteOrder);

		void SavePreCompileContextToArchive(IPreCompileContext preCompileContext, PELTELOR.ElreVia.Core.Objects.IArchiveWriter archiveWriter);
	}
}
