/*
 * Wraps an ILanguageModelBuilder5 and forwards most calls unchanged, adding a flag-to-operator
 * mapping for assignments, declaration lists built from ImplicitVariable records, and positional
 * call expressions. It remembers the last position requested through CreateExprementPosition, and
 * each error or warning first requests a default position for CurrentItem when that last position
 * is not one of the item's. Callers set CurrentItem before creating messages for an item; while it
 * is null no position is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Builds the statements of network items over the host's language-model builder: an assignment takes the set/reset
	/// modifier of the item's flags, and each error or warning statement is placed at the current item when the position
	/// last set is not one of it.
	/// </summary>
	internal class NWLLanguageModelBuilder : INWLLanguageModelBuilder
	{
		/// <summary>
		/// The host builder; every created object comes from it.
		/// </summary>
		private readonly ILanguageModelBuilder5 _builder;

		/// <summary>
		/// -1 until the first position is requested; updated by every CreateExprementPosition call,
		/// whether from this class or from callers.
		/// </summary>
		private long _lPosition = -1;

		internal NWLLanguageModelBuilder(ILanguageModelBuilder5 builder)
		{
			_builder = builder;
		}

		/// <summary>
		/// Set by the caller per item; PositionAtCurrentItem reads it to decide whether to request
		/// a position.
		/// </summary>
		public INWLItem CurrentItem { get; set; }

		public IStatement CreateAssignmentStatement(IExpression exprLValue, IExpression exprRValue, IFlags2 flags, bool bOutput)
		{
			// Set2 takes precedence over Reset; null flags or neither set give a plain Assign,
			// e.g. both true gives Operator.Set.
			Operator kind = flags != null && flags.Set2 ? Operator.Set : flags != null && flags.Reset ? Operator.Reset : Operator.Assign;
			return _builder.CreateAssignmentStatement(exprLValue, exprRValue, kind, bOutput);
		}

		public IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IList<ImplicitVariable> variables, string stActionName)
		{
			// These declarations go to a VAR section.
			return CreateDeclarations(Operator.VAR, variables);
		}

		public IVariableDeclarationListStatement CreateStaticImplicitVariableDeclarations(IList<ImplicitVariable> variables)
		{
			// Static implicit variables go to a VAR_STAT section instead.
			return CreateDeclarations(Operator.VAR_STAT, variables);
		}

		private IVariableDeclarationListStatement CreateDeclarations(Operator section, IList<ImplicitVariable> variables)
		{
			// Three parallel lists in variable order; each attribute string concatenates
			// {attribute 'name'} per attribute without separators, e.g. a and b give {attribute
			// 'a'}{attribute 'b'}, and no attributes give an empty string.
			return _builder.CreateImplicitVariableDeclarationListStatement(section,
				variables.Select(v => v.Name).ToList(),
				variables.Select(v => v.Type).ToList(),
				variables.Select(v => string.Concat(v.Attributes.Select(a => "{attribute '" + a.Name + "'}"))).ToList());
		}

		public ICallExpression2 CreateNonFormalCallExpression(IExpression exprCondition, bool bNegatedCondition, string stCallee, IList<IExpression> inputs, List<IAssignmentExpression> outputs)
		{
			// Each input becomes an assignment with a null left side, keeping its order, which
			// makes the call non-formal; outputs pass through as given.
			List<IAssignmentExpression> positional = inputs.Select(input => _builder.CreateAssignmentExpression(null, input, false)).ToList();
			return _builder.CreateCallExpression(exprCondition, bNegatedCondition, stCallee, positional, outputs);
		}

		/// <summary>
		/// Places the next message at the current item, unless the position last set is already one of that item.
		/// </summary>
		private void PositionAtCurrentItem()
		{
			// If combining the item id into the last position leaves it unchanged, that position
			// already belongs to the item and nothing is requested; otherwise the item's default
			// position is requested through CreateExprementPosition, so _lPosition is updated too.
			if (CurrentItem != null && NWLElementPosition.Combine(CurrentItem.Id, _lPosition) != _lPosition)
				CreateExprementPosition(NWLElementPosition.Combine(CurrentItem.Id, NWLElementPosition.AllOnelineDefault));
		}

		public IStatement CreateErrorStatement(string stError)
		{
			// The position is requested before the error is created, so the host builder receives
			// the position first.
			PositionAtCurrentItem();
			return _builder.CreateErrorStatement(stError);
		}

		public IStatement CreateErrorStatement(string stError, string stDetail)
		{
			PositionAtCurrentItem();
			return _builder.CreateErrorStatement(stError, stDetail);
		}

		public IStatement CreateWarningStatement(string stWarning)
		{
			PositionAtCurrentItem();
			return _builder.CreateWarningStatement(stWarning);
		}

		/// <summary>
		/// From here on, calls forward unchanged to the host builder, except that
		/// CreateExprementPosition also records the position.
		/// </summary>
		public ICompiledType CreateSimpleType(TypeClass typeClass) => _builder.CreateSimpleType(typeClass);

		public IExpression CreateLiteralExpression(ISourcePosition position, long lValue, TypeClass typeClass) => _builder.CreateLiteralExpression(position, lValue, typeClass);

		public ILMGlobVarlist CreateGlobVarlist(string stName, Guid guid) => _builder.CreateGlobVarlist(stName, guid);

		public ILMPOU CreatePou(string stName, Guid guid) => _builder.CreatePou(stName, guid);

		public IVariableDeclarationList ParseInterfaceSnippet(string stSnippet, bool bAllowImplicit) => _builder.ParseInterfaceSnippet(stSnippet, bAllowImplicit);

		public IStatement ParseSTSnippet(string stSnippet, bool bAllowImplicit) => _builder.ParseSTSnippet(stSnippet, bAllowImplicit);

		public IExprementPosition CreateExprementPosition(long lPosition)
		{
			// Recorded before forwarding, so PositionAtCurrentItem compares against the latest
			// requested position, whoever asked for it.
			_lPosition = lPosition;
			return _builder.CreateExprementPosition(lPosition);
		}

		public ISequenceStatement ParseSTSnippet(string stSnippet) => _builder.ParseSTSnippet(stSnippet);

		public ISequenceStatement CreateSequenceStatement() => _builder.CreateSequenceStatement();

		public ILabelStatement CreateLabelStatement(string stLabel) => _builder.CreateLabelStatement(stLabel);

		public IExpression CreateExpression(string stExpression) => _builder.CreateExpression(stExpression);

		public IExpression CreateExpression(string stExpression, string stText) => _builder.CreateExpression(stExpression, stText);

		public IExpression CreateVariableExpression(string stName) => _builder.CreateVariableExpression(stName);

		public IExpression CreateNegatedExpression(IExpression expression) => _builder.CreateNegatedExpression(expression);

		public IExpression CreateOperatorExpression(Operator op, IList<IExpression> operands) => _builder.CreateOperatorExpression(op, operands);

		public IExpression CreateConversionExpression(string stFromType, string stToType, IExpression expression) => _builder.CreateConversionExpression(stFromType, stToType, expression);

		public IExpression CreateCompoAccessExpression(string stInstance, string stComponent) => _builder.CreateCompoAccessExpression(stInstance, stComponent);

		public IAssignmentExpression CreateAssignmentExpression(IExpression exprLValue, IExpression exprRValue, bool bOutput) => _builder.CreateAssignmentExpression(exprLValue, exprRValue, bOutput);

		public ICallExpression2 CreateCallExpression(IExpression exprCondition, bool bNegatedCondition, string stCallee, List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs)
			=> _builder.CreateCallExpression(exprCondition, bNegatedCondition, stCallee, inputs, outputs);

		public IExpressionStatement CreateExpressionStatement(IExpression expression) => _builder.CreateExpressionStatement(expression);

		/// <summary>
		/// Takes the kind directly, so no flag mapping applies, unlike the IFlags2 overload above.
		/// </summary>
		public IStatement CreateAssignmentStatement(IExpression exprLValue, IExpression exprRValue, Operator kind, bool bOutput) => _builder.CreateAssignmentStatement(exprLValue, exprRValue, kind, bOutput);

		public IStatement CreateCallStatement(ICallExpression call) => _builder.CreateCallStatement(call);

		public IStatement CreateIfStatement(IExpression exprCondition, IStatement statement) => _builder.CreateIfStatement(exprCondition, statement);

		public IIfStatement CreateIfStatement(IList<IExpression> conditions, IList<ISequenceStatement2> statements, ISequenceStatement2 elseStatement) => _builder.CreateIfStatement(conditions, statements, elseStatement);

		public IStatement CreateReturnStatement(IExpression exprCondition) => _builder.CreateReturnStatement(exprCondition);

		public IStatement CreateJumpStatement(IExpression exprCondition, string stLabel) => _builder.CreateJumpStatement(exprCondition, stLabel);

		public IStatement CreateTypeAssertionStatement(string stInstance, string stType, bool bAddDotThis) => _builder.CreateTypeAssertionStatement(stInstance, stType, bAddDotThis);

		public IVariableDeclarationListStatement CreateImplicitVariableDeclarationListStatement(Operator section, IList<string> names, IList<string> types, IList<string> attributes)
			=> _builder.CreateImplicitVariableDeclarationListStatement(section, names, types, attributes);
	}
}
