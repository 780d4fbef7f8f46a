// Stands in for the host framework's NWL implementation object: what the language model asks of a network body. The hidden
// variables its networks need are declared by the NWL object's providers (088).
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	public partial class HostNWLImplementationObject
	{
		/// <summary>
		/// The VAR section of the implicit variables of all networks that are not commented out.
		/// </summary>
		public string GetDeclarationSnippet()
		{
			LStringBuilder sb = new LStringBuilder();
			bool bFirst = true;
			foreach (INetwork network in _networks.Where(n => !n.OutCommented))
			{
				for (int i = 0; i < network.NetworkItemCount; i++)
					new NWLLanguageImplicitDeclarationProvider(sb, network.GetTree(i), OwnerObject, ref bFirst);
			}
			if (!bFirst)
				sb.Append("END_VAR\r\n");
			return sb.ToString();
		}

		/// <summary>
		/// The implicit variables of all networks: of the IL lines of a network written in IL, else of its box trees.
		/// </summary>
		public LList<ImplicitVariable> ImplicitVariables
		{
			get
			{
				LList<ImplicitVariable> vars = new LList<ImplicitVariable>();
				foreach (INetwork network in _networks.Where(n => !n.OutCommented))
				{
					INetworkWithIL il = network as INetworkWithIL;
					if (il != null && il.ILActive)
						vars.AddRange(new NWLImplicitVariablesGenerator(il, this).Vars.List);
					else
						for (int i = 0; i < network.NetworkItemCount; i++)
							vars.AddRange(new NWLImplicitVariablesGenerator(network.GetTree(i), this).Vars.List);
				}
				return vars;
			}
		}
	}
}
