// Stands in for the host framework's factories of the objects whose contents are text: the declaration and the implementation
// language's factory guid are taken from the arguments at the places the factory names.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.Core.Objects
{
	public abstract class HostTextObjectFactory<T> : HostObjectFactory<T> where T : HostTextObject, new()
	{
		private readonly int _nDeclaration;

		private readonly int _nLanguage;

		private readonly string _stDefaultDeclaration;

		protected HostTextObjectFactory(string stBaseName, int nDeclaration, int nLanguage, string stDefaultDeclaration) : base(stBaseName)
		{
			_nDeclaration = nDeclaration;
			_nLanguage = nLanguage;
			_stDefaultDeclaration = stDefaultDeclaration;
		}

		public override IObject Create(string[] stBatchArguments)
		{
			T obj = new T();
			if (obj.Interface != null)
				obj.DeclarationText = _nDeclaration >= 0 && stBatchArguments.Length > _nDeclaration ? stBatchArguments[_nDeclaration] : _stDefaultDeclaration;
			if (_nLanguage >= 0 && stBatchArguments.Length > _nLanguage && !string.IsNullOrEmpty(stBatchArguments[_nLanguage]))
				obj.Implementation = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(new Guid(stBatchArguments[_nLanguage])).Create();
			return obj;
		}
	}
}
