using PELTELOR.ElreVia.Core.LanguageModel;

using CodeBase.CommonInterfaces;

using CommunityToolkit.Diagnostics;
using System;

namespace Protocols
{
	/// <summary>
	/// Contains additional data for events concerning compiling.
	/// </summary>
	public class ExtendedCompileEventArgs : IExtendedCompileEventArgs
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="compileEventArgs">
		/// Arguments as handled by <see cref="PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager.AfterCompile"/>
		/// and <see cref="PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager.BeforeCompile"/>.
		/// </param>
		/// <param name="groupEditors">
		/// Contains access to editors that are used for accessing objects.
		/// </param>
		public
		ExtendedCompileEventArgs(
			CompileEventArgs compileEventArgs,
			CdsObjectsHelper.Editors.IGroupEditors groupEditors
		)
		{
			// These guards mean CompileEventArgs and Editors are never null on a constructed
			// instance.
			Guard.IsNotNull(compileEventArgs, nameof(compileEventArgs));
			Guard.IsNotNull(groupEditors, nameof(groupEditors));

			CompileEventArgs = compileEventArgs;
			Editors = groupEditors;
		}

		/// <summary>
		/// ApplicationGuid of the appplication that is compiled.
		/// </summary>
		public Guid
		ApplicationGuid =>
			CompileEventArgs.ApplicationGuid;
		/// <summary>
		/// Underlying <see cref="PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs"/>.
		/// </summary>
		public CompileEventArgs
		CompileEventArgs
		{
			// Set only in the constructor.
			get;
		}

		/// <summary>
		/// Contains access to editors that are used for accessing objects.
		/// </summary>
		public CdsObjectsHelper.Editors.IGroupEditors
		Editors
		{
			get;
		}
	}
}
