// Stands in for the host framework's variables category of the input assistant: the variables come from the compiler's language model, which is not rebuilt, so it lists none; it keeps its flags and callback.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.InputAssistant
{
	[SystemInterface("PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory")]
	[TypeGuid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}")] // the watch variables category, made by this guid
	public class HostVariablesInputAssistantCategory : IVariablesInputAssistantCategory2, IInputAssistantCategory2
	{
		/// <summary>
		/// The type classes of the variables to offer (all when null); held as set.
		/// </summary>
		public PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] typeClasses { get; set; }

		private readonly HashSet<CategoryFlags> _flags = new HashSet<CategoryFlags>();

		public string Name { get; set; } = "Variables";

		public bool EnableStructuredView
		{
			get { return true; }
		}

		public bool EnableWithArguments
		{
			get { return false; }
		}

		public bool Sorted
		{
			get { return true; }
		}

		public VariableAcceptCallback CallbackVariable { get; set; }

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			return new IInputAssistantItem[0];
		}

		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			return true;
		}

		public bool GetFlag(CategoryFlags cfFlag)
		{
			return _flags.Contains(cfFlag);
		}

		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
			if (bSetTrue)
				_flags.Add(cfFlag);
			else
				_flags.Remove(cfFlag);
		}
	}
}
