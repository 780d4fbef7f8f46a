// Stands in for the host framework's expression typifier: the compiler is not rebuilt, so it gives a name the type that is set for it on the language model manager stand-in (HostLanguageModelManager.VariableTypes), else the type the last build declared for it, and any other expression keeps the type it has.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostExpressionTypifier : IExpressionTypifier5
	{
		private readonly IDictionary<string, ICompiledType> _variableTypes;

		private readonly IScope _scope;

		public HostExpressionTypifier()
			: this(new Dictionary<string, ICompiledType>())
		{
		}

		public HostExpressionTypifier(IDictionary<string, ICompiledType> variableTypes, IScope scope = null)
		{
			_variableTypes = variableTypes;
			_scope = scope;
		}

		/// <summary>
		/// Types the expression and each expression in it.
		/// </summary>
		public void TypifyExpression(IExpression expression)
		{
			HostParser.Node node = expression as HostParser.Node;
			IVariable declared = node?.Declared(_scope);
			ICompiledType type;
			if (node != null && (expression is IVariableExpression || expression is ICompoAccessExpression || expression is IIndexAccessExpression) && _variableTypes.TryGetValue(expression.ToString(), out type))
				node.Type = type;
			else if (declared != null)
				node.Type = declared.Type;
			// A name (or the component of GVL.x) learns the signature that declares it, or that it names, and its variable's id.
			HostParser.VariableExpression name = (expression as HostParser.CompoAccessExpression)?.Right as HostParser.VariableExpression ?? expression as HostParser.VariableExpression;
			ISignature signature = name != null ? node.SignatureOf(_scope, declared) : null;
			if (signature != null)
			{
				name.SignatureId = signature.Id;
				name.VariableId = declared?.Id ?? -1;
			}
			if (expression is IOperatorExpression)
				Array.ForEach(((IOperatorExpression)expression).Operands, TypifyExpression);
			else if (expression is ICallExpression)
				Array.ForEach(((ICallExpression)expression).InputAssigns, input => TypifyExpression(input.RValue));
			else if (expression is IIndexAccessExpression)
				Array.ForEach(((IIndexAccessExpression)expression).Accesses, TypifyExpression);
			else if (expression is HostParser.ParenthesisExpression)
				TypifyExpression(((HostParser.ParenthesisExpression)expression).Inner);
			else if (expression is HostParser.ConversionExpression)
			{
				// A conversion is of the type it converts to.
				node.Type = new HostCompiledType(((IConversionExpression)expression).To);
				TypifyExpression(((IConversionExpression)expression).Exp);
			}
		}
	}
}
