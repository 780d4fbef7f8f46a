// Stands in for the host framework's ILanguageModelManager21.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager21 : ILanguageModelManager20
	{
		IParser CreateParser(IScanner scanner);

		ISignature FindSignature(Guid objectGuid, out IPreCompileContext pcc);

		int PendingLibrariesInLoadQueue { get; }

		bool GenerateCode(Guid applicationGuid, bool bOnlineChange, bool bKeepCompileInfo);

		IApplicationContent BuildApplicationContentFromUpload(byte[] code, bool bMotorolaByteOrder);

		ISignature[] FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName);

		IVariable2[] GetAllVariables(ISignature2 signature);

		event SignatureChangedEventHandler SignatureChanged;

		event SignatureChangedEventHandler SignatureInserted;

		event SignatureChangedEventHandler SignatureDeleted;


		byte[] ConvertToRaw(object value, IType type, Guid applicationGuid, ByteOrder byteOrder);
	}
}
