// Stands in for the host framework's language model utilities: the compile utilities parse an expression with the language model's
// parser and typify it in the application; the stand-in loads libraries at once, so it has no precompile utilities.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	[SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
	public class HostLanguageModelUtilities : ILanguageModelUtilities2, ICompileUtilities
	{
		public object PreCompileUtils => null;

		public ICompileUtilities CompileUtils => this;

		/// <summary>
		/// The expression the text holds, typified in the scope of the signature (-1: the application's global scope); null, with an
		/// error message, when the text holds no expression.
		/// </summary>
		public IExpression ParseAndTypifyExpression(Guid applicationGuid, string stExpression, int nSignatureId, out IEnumerable<IMessage> messages)
		{
			ILanguageModelManager manager = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			IExpression expression = ((IParser2)manager.CreateParser(manager.CreateScanner(stExpression, false, false, false, false))).ParseExpression();
			if (expression == null)
			{
				messages = new IMessage[] { new HostBuildMessage("No expression: '" + stExpression + "'", Severity.Error) };
				return null;
			}
			((IExpressionTypifier2)manager.CreateTypifier(applicationGuid, nSignatureId, false, true)).TypifyExpression(expression);
			messages = new IMessage[0];
			return expression;
		}
	}
}
