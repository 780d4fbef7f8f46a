// Stands in for the host framework's signatures: the declaration of a POU as the host's compiler gives it, holding what is set on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostSignature : ISignature5, ISignature6, _ISignature
	{
		public HostSignature(int nId, string stName, Operator pouType)
		{
			Id = nId;
			Name = stName;
			OrgName = stName;
			POUType = pouType;
		}

		public int Id { get; }

		public string Name { get; }

		public string OrgName { get; }

		public Operator POUType { get; }

		public Guid ObjectGuid { get; set; }

		public string LibraryPath { get; set; }

		/// <summary>
		/// The bytes of stack that a call of the POU uses.
		/// </summary>
		public int CalleeSize { get; set; }

		public int Size { get; set; }

		public int ParentSignatureId { get; set; } = -1;

		public List<ISignature> SubSignatureList { get; } = new List<ISignature>();

		public ISignature[] SubSignatures => SubSignatureList.ToArray();

		public Guid ParentObjectGuid { get; set; }

		public int BaseSignatureId { get; set; } = -1;

		public int[] InterfaceIds { get; set; } = new int[0];

		public Guid MessageGuid { get; set; }

		public long TimeStamp { get; set; }

		public int[] CallerIds { get; set; } = new int[0];

		public int[] CalleeIds { get; set; } = new int[0];

		/// <summary>
		/// Null for a POU without virtual functions.
		/// </summary>
		public IVirtualFunctionTable VirtualFunctionTable { get; set; }

		public DataLocation FPDataLocation { get; set; }

		public List<IVariable> Variables { get; } = new List<IVariable>();

		public Dictionary<string, string> AttributeValues { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public IVariable[] All => Variables.ToArray();

		public IVariable[] AllVariables => All;

		public IVariable this[string stName] => Variables.FirstOrDefault(v => string.Equals(v.Name, stName, StringComparison.OrdinalIgnoreCase));

		public IVariable[] AllInputs => Inputs;

		public IVariable[] Inputs => Variables.Where(variable => variable.GetFlag(VarFlag.Input)).ToArray();

		public IVariable[] Outputs => Variables.Where(variable => variable.GetFlag(VarFlag.Output)).ToArray();

		public IVariable[] InOuts => Variables.Where(variable => variable.GetFlag(VarFlag.InOut)).ToArray();

		public IVariable[] Statics => new IVariable[0];

		public IVariable[] Temps => new IVariable[0];

		public IVariable[] Locals => All;

		public PELTELOR.ElreVia.Core.Messages.IMessage[] Messages => new PELTELOR.ElreVia.Core.Messages.IMessage[0];

		public bool GetFlag(SignatureFlag flag) => false;

		public bool HasAttribute(string stAttribute) => AttributeValues.ContainsKey(stAttribute);

		public string GetAttributeValue(string stAttribute)
		{
			string stValue;
			return AttributeValues.TryGetValue(stAttribute, out stValue) ? stValue : null;
		}

		public string[] Attributes => AttributeValues.Keys.ToArray();

		public IVariable this[int nVariableId] => Variables.FirstOrDefault(v => v.Id == nVariableId);

		public IVariable[] Externals => new IVariable[0];

		/// <summary>
		/// The ids of the signatures that declare this one.
		/// </summary>
		public int[] DeclarerIds { get; set; } = new int[0];

		/// <summary>
		/// The ids of the tasks that call the POU.
		/// </summary>
		public int[] TaskReferenceList { get; set; } = new int[0];

		public ISignature GetSubSignature(string stName) => SubSignatureList.FirstOrDefault(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));

		/// <summary>
		/// The variables declared as constants.
		/// </summary>
		public IVariable[] Constant => Variables.Where(variable => variable.GetFlag(VarFlag.Constant)).ToArray();

		/// <summary>
		/// The name of the POU that this one EXTENDS; null when it extends none.
		/// </summary>
		public string BaseExpression { get; set; }

		public IExpression[] InterfaceExpressions { get; set; } = new IExpression[0];

		public IExpression NameExpression => new HostParser.VariableExpression(OrgName);

		/// <summary>
		/// The CRC-32 of the declaration as the stand-in knows it: the POU's type and name and each variable's name and type.
		/// </summary>
		public uint Checksum
		{
			get
			{
				PELTELOR.ElreVia.Compression.Checksums.Crc32 crc = new PELTELOR.ElreVia.Compression.Checksums.Crc32();
				crc.Update((int)POUType);
				crc.Update(System.Text.Encoding.UTF8.GetBytes(OrgName + ";" + string.Join(";", Variables.Select(v => v.Name + ":" + v.Type))));
				return (uint)crc.Value;
			}
		}

		public int PackMode => 0;

		public IVariable[] InstanceLocals => new IVariable[0];

		/// <summary>
		/// The stand-in makes no compiled libraries: every signature comes from source.
		/// </summary>
		public bool IsCompiledLibraryObject => false;
	}
}
