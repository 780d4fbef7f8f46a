// Stands in for the host framework's NWL implementation object: what the language model asks of a network body. The hidden
// variables its networks need are declared by the NWL object's providers (088), and its ST is built by the NWL object's structured
// snippet providers (088) over the language-model builder the language model hands in (the host's builder when asked for text).
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	public partial class HostNWLImplementationObject : IStructuredLanguageModelSnippetProvider
	{
		/// <summary>
		/// False while a project is being loaded: boxes whose signatures are not known yet are then checked afterwards.
		/// The stand-in reads a project in one step before any body is asked for code, so it is true.
		/// </summary>
		public static bool ProjectLoadAlreadyFinished { get; set; } = true;

		internal static List<ObjectToCheckAfterProjectLoad> ObjectsToCheckAfterLoad { get; } = new List<ObjectToCheckAfterProjectLoad>();

		/// <summary>
		/// The ST of all networks that are not commented out.
		/// </summary>
		public string GetImplementationSnippet()
		{
			return GetStructuredImplementationSnippet(new HostLanguageModelBuilder()).ToString();
		}

		/// <summary>
		/// The statements of all networks that are not commented out, one network after the other.
		/// </summary>
		public object GetStructuredImplementationSnippet(ILanguageModelBuilder builder)
		{
			NWLStructuredImplementationSnippetProvider provider = new NWLStructuredImplementationSnippetProvider((ILanguageModelBuilder5)builder, OwnerObject, SnippetParams.ReportErrors);
			foreach (INetwork network in _networks.Where(n => !n.OutCommented))
				provider.Walk(network);
			return provider.Result;
		}

		/// <summary>
		/// The declarations of the implicit variables of all networks that are not commented out; a body selects no case.
		/// </summary>
		public object GetStructuredDeclarationSnippet(ILanguageModelBuilder builder, out Operator typeOfCase, out string stSelector)
		{
			typeOfCase = Operator.None;
			stSelector = null;
			NWLStructuredDeclarationSnippetProvider provider = new NWLStructuredDeclarationSnippetProvider((ILanguageModelBuilder5)builder, OwnerObject, SnippetParams.None);
			foreach (INetwork network in _networks.Where(n => !n.OutCommented))
				provider.Walk(network);
			return provider.Result;
		}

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
