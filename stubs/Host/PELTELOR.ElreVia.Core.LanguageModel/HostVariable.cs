// Stands in for the host framework's variables: a variable of a signature as the host's compiler gives it, holding what is set on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostVariable : IVariable2, IVariable3
	{
		public HostVariable(string stName, ICompiledType type)
		{
			Name = stName;
			Type = type;
		}

		public string Name { get; }

		public string OrgName => Name;

		public ICompiledType Type { get; }

		public ICompiledType CompiledType => Type;

		public IType OriginalType => Type;

		public IDirectVariable Address => null;

		public IDataLocation DataLocation { get; set; }

		public int Id { get; set; }

		public ICrossReference[] CrossReferences { get; set; } = new ICrossReference[0];

		/// <summary>
		/// The stand-in declares no function block instances, so no variable has input assignments.
		/// </summary>
		public IAssignmentExpression[] InputAssignments => new IAssignmentExpression[0];

		/// <summary>
		/// The initial value that the declaration gives; null for none.
		/// </summary>
		public IExpression Initial { get; set; }

		public string Comment { get; set; }

		public ISourcePosition SourcePosition => null;

		public Dictionary<string, string> AttributeValues { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string[] Attributes => AttributeValues.Keys.ToArray();

		public bool HasAttribute(string stAttribute) => AttributeValues.ContainsKey(stAttribute);

		public string GetAttributeValue(string stAttribute)
		{
			string stValue;
			return AttributeValues.TryGetValue(stAttribute, out stValue) ? stValue : null;
		}

		/// <summary>
		/// The flags of the section that declares the variable (e.g. Input and IsInput for VAR_INPUT); none for a global variable.
		/// </summary>
		public HashSet<VarFlag> Flags { get; } = new HashSet<VarFlag>();

		public bool GetFlag(VarFlag flag) => Flags.Contains(flag);

		public bool HasFlag(VarFlag flag) => GetFlag(flag);
	}
}
