// Stands in for the host framework's ISignature.

using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISignature
	{
		IVariable[] All { get; }

		string LibraryPath { get; }

		Guid ObjectGuid { get; }

		Operator POUType { get; }

		string Name { get; }
		IVariable this[string stName] { get; }
		IVariable[] AllInputs { get; }
		int CalleeSize { get; }
		DataLocation FPDataLocation { get; }
		bool GetFlag(SignatureFlag flag);
		bool HasAttribute(string stAttribute);
		int Id { get; }
		IVariable[] Outputs { get; }
		int ParentSignatureId { get; }
		int Size { get; }
		string OrgName { get; }

		PELTELOR.ElreVia.Core.Messages.IMessage[] Messages { get; }

		string GetAttributeValue(string stAttribute);

		string[] Attributes { get; }

		IVariable[] Inputs { get; }

		IVariable[] InOuts { get; }

		IVariable[] Statics { get; }

		IVariable[] Temps { get; }

		IVariable[] Locals { get; }

		ISignature[] SubSignatures { get; }

		Guid ParentObjectGuid { get; }

		int BaseSignatureId { get; }

		int[] InterfaceIds { get; }

		Guid MessageGuid { get; }

		long TimeStamp { get; }

		int[] CallerIds { get; }

		int[] CalleeIds { get; }

		IVirtualFunctionTable VirtualFunctionTable { get; }

		IVariable this[int nVariableId] { get; }

		IVariable[] Externals { get; }

		int[] DeclarerIds { get; }

		int[] TaskReferenceList { get; }

		ISignature GetSubSignature(string stName);

		IVariable[] Constant { get; }
	}
}
