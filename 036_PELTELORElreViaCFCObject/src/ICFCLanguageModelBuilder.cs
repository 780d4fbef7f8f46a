using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Provides a factory interface to build a CFC language mode..
    /// </summary>
    [ReleasedInterface]
    public interface ICFCLanguageModelBuilder
    {
        /// <summary>
        /// Gets or sets the current item within the context of this factory.
        /// </summary>
        ICFCItem CurrentItem { get; set; }
        
        #region Language Model Element Creation

        /// <summary>
        /// Parses a snippet comprised in an interface declaration.
        /// </summary>
        /// <param name="snippet">The snippet to parse.</param>
        /// <returns>The declaration parsed.</returns>
        ISequenceStatement ParseInterfaceSnippet(string snippet);

        /// <summary>
        /// Parses a structured text snippet comprised in an interface declaration.
        /// </summary>
        /// <param name="snippet">The snippet to parse.</param>
        /// <returns>The structured text language model.</returns>
        ISequenceStatement2 ParseSTSnippet(string snippet);

        /// <summary>
        /// Gets a new expression for a given element.
        /// </summary>
        /// <param name="item">The element to get an expression for.</param>
        /// <param name="index">An index specifying where the expression has got to be placed.</param>
        /// <returns>A new expression.</returns>
        IExpression GetExpressionForItem(ICFCItem item, int index);

        /// <summary>
        /// Determines if an expression of a given element is an implicit variable or not. 
        /// </summary>
        /// <param name="item">The item to check the expression of for beeing an implicit variable.</param>
        /// <param name="index">An index referencing an expression within the container of expressions of a given element.</param>
        /// <returns>true if the referenced expression is an implicit variable; otherwise false.</returns>
        bool IsExpressionForItemAnImplicitVariable(ICFCItem item, int index);

        /// <summary>
        /// Creates an expression from text.
        /// </summary>
        /// <param name="text">The text of the expression.</param>
        /// <returns>A new expression.</returns>
        IExpression CreateExpression(string text);

        /// <summary>
        /// Creates a new variable expression.        
        /// </summary>
        /// <param name="name">The identifier of the variable.</param>
        /// <returns>A new variable expression.</returns>
        IExpression CreateVariableExpression(string name);

        /// <summary>
        /// Creates a new variable expression with compo access.        
        /// </summary>
        /// <param name="name">The identifier of the variable.</param>
        /// <param name="member">The identifier of the accessed member.</param>
        /// <returns>A new variable expression with compo access.</returns>
        IExpression CreateCompoAccessExpression (string name, string member);

        /// <summary>
        /// Creates a negated expression.
        /// </summary>
        /// <param name="expression">The expression to negate.</param>
        /// <returns>The expression negated.</returns>
        IOperatorExpression CreateNegatedExpression(IExpression expression);

		/// <summary>
		/// Creates a new assignment expression.
		/// </summary>
		/// <param name="lhs">The left-hand side of the assignment.</param>
		/// <param name="rhs">The right-hand side of the assignment.</param>
		/// <param name="outputAssignment">true when the assignment expression is an output assignment; otherwise false.</param>
		/// <returns>A new assignment expression.</returns>
		IAssignmentExpression CreateAssignmentExpression(IExpression lhs, IExpression rhs, bool outputAssignment);
		
        /// <summary>
        /// Creates an error statement.
        /// </summary>
        /// <param name="pattern">The format control of the error to receive.</param>
        /// <param name="args">Arguments to format pattern to.</param>
        /// <returns>An error statement.</returns>
        IStatement CreateErrorStatement(string pattern, params object[] args);

        /// <summary>
        /// Create a new assignment statement.
        /// </summary>
        /// <param name="lhs">The left hand side of the assignment.</param>
        /// <param name="rhs">The right hand side of the assignment.</param>
        /// <param name="setResetRef">true when the assignment is a SETRESET here; otherwise false.</param>
        /// <param name="noBp">True when the assignment has no breakpoint</param>
        /// <returns>A new assignment statement.</returns>
        IStatement CreateAssignmentStatement(IExpression lhs, IExpression rhs, SetResetRef setResetRef, bool noBp);

        /// <summary>
        /// Creates a new jump statement.
        /// </summary>
        /// <param name="label">The target of the jump.</param>
        /// <returns>A new jump statement.</returns>
        IJumpStatement CreateJumpStatement(string label);

        /// <summary>
        /// Creates a new label statement.
        /// </summary>
        /// <param name="label">The name of the label.</param>
        /// <returns>A new label statement.</returns>
        ILabelStatement CreateLabelStatement(string label);

        /// <summary>
        /// Creates a return statement.
        /// </summary>
        /// <returns>A new return statement.</returns>
        IReturnStatement CreateReturnStatement();

        /// <summary>
        /// Creates a new if statement.
        /// </summary>
        /// <param name="condition">The condition expression.</param>
        /// <param name="thenBlock">The statement to be executed when expression is true.</param>
        /// <returns>A new if statement.</returns>
        IIfStatement CreateIfStatement(IExpression condition, IStatement thenBlock);

        /// <summary>
        /// Creates a new implicit variable declaration.
        /// </summary>
        /// <param name="variableNames">An enumeration of identifiers expressing the variables to be declared.</param>
        /// <param name="type">The type of the variables to be declared.</param>
        /// <param name="action">The name of an action the declarations are placed into.</param>
        /// <returns>A new variable declaration.</returns>
        IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IEnumerable<string> variableNames, string type, string action);

        /// <summary>
        /// Creates a new sequence statement.
        /// </summary>
        /// <returns>A new sequence statement.</returns>
        ISequenceStatement CreateSequenceStatement();

        /// <summary>
        /// Creates a new call statement (SFC_Call, Method call, action call and so on)
        /// </summary>
        /// <remarks>The object containing the instance is not provided; it is retrieved from the callee.</remarks>
        /// <param name="target">The target/instance of the call.</param>
        /// <param name="negate">Indicates if the call has to be negated.</param>
        /// <param name="callee">The identifier of the call itself.</param>
        /// <param name="inputAssignments">The input assignments.</param>
        /// <param name="outputAssignments">The output assignments.</param>
        /// <returns>A new call statement.</returns>
        IStatement CreateCallStatement(IExpression target, bool negate, string callee, List<IAssignmentExpression> inputAssignments, List<IOutputAssignmentExpression> outputAssignments);

        /// <summary>
        /// Creates a new type assertion statement.
        /// </summary>
        /// <param name="instance">The identifier of the instance in SFC terms.</param>
        /// <param name="name">The name of the method or action.</param>
        /// <param name="qualifiedActionName">True, if the action, which is meant, is specified with its qualified name, e.g. FB.Action</param>
        /// <returns>A new type assertion statement.</returns>
        IStatement CreateTypeAssertionStatement(string instance, string name, bool qualifiedActionName);

        /// <summary>
        /// Creates a new type assertion statement.
        /// </summary>
        /// <param name="name">The name of the method or action.</param>
        /// <param name="error">Error enum output value</param>
        /// <returns>A new type assertion statement.</returns>
        IStatement CreateNotIsEnumTypeAssertionStatement(string name, string error);

        /// <summary>
        /// Creates an output assignment expression.
        /// </summary>
        /// <param name="assignmentExpression">The assignment expression to be used.</param>
        /// <param name="negate">Indicates if the assignment expression needs to be negated.</param>
        /// <returns>A new output assignment expression.</returns>
        IOutputAssignmentExpression CreateOutputAssignmentExpression(IAssignmentExpression assignmentExpression, bool negate);

        /// <summary>
        /// Determines whether a name is a valid type specification.
        /// </summary>
        /// <param name="name">The name of the type.</param>
        /// <returns>true if the name is a valid type specification; otherwise false.</returns>
        bool IsValidTypeSpecification(string name);
        #endregion
    }

    /// <summary>
    /// Enhanced ICFCLanguageModelBuilder.  
    /// </summary>
    [ReleasedInterface]
    public interface ICFCLanguageModelBuilder2 : ICFCLanguageModelBuilder
    {
        /// <summary>
        /// Creates a warning statement.
        /// </summary>
        /// <param name="pattern">The format control of the warning to receive.</param>
        /// <param name="args">Arguments to format pattern to.</param>
        /// <returns>A warning statement.</returns>
        IStatement CreateWarningStatement(string pattern, params object[] args);
    }

    /// <summary>
    /// Enhanced ICFCLanguageModelBuilder.  
    /// </summary>
    [ReleasedInterface]
    public interface ICFCLanguageModelBuilder3 : ICFCLanguageModelBuilder2, ICFCLanguageModelBuilder
    {
        /// <summary>
        /// Creates a new variable expression.        
        /// </summary>
        /// <param name="name">The identifier of the variable.</param>
        /// <returns>A new variable expression.</returns>
        IExpression CreateVariableExpression(ICFCText name);
    }

    /// <summary>
    /// Enhanced ICFCLanguageModelBuilder3.  
    /// </summary>
    [ReleasedInterface]
    public interface ICFCLanguageModelBuilder4 : ICFCLanguageModelBuilder3, ICFCLanguageModelBuilder2, ICFCLanguageModelBuilder
    {
        /// <summary>
        /// Creates a new parameter inizialization statement.
        /// </summary>
        /// <param name="stVariable">Name of the variable</param>
        /// <param name="stVariableType">Type of the variable</param>
        /// <param name="stMethod">The name of the corresponding method to initialize the variable</param>
        /// <returns>A new parameter inizialization statement</returns>
        IStatement CreateParameterInitializationStatement(string stVariable, string stVariableType, string stMethod);

    }

    /// <summary>
    /// Enhanced ICFCLanguageModelBuilder4.  
    /// </summary>
    [ReleasedInterface]
    public interface ICFCLanguageModelBuilder5 : ICFCLanguageModelBuilder4, ICFCLanguageModelBuilder3, ICFCLanguageModelBuilder2, ICFCLanguageModelBuilder
    {
        /// <summary>
        /// Creates a new implicit variable declaration.
        /// </summary>
        /// <param name="variableNames">A dictionary of identifiers and their corresponding connection Ids expressing the variables to be declared.</param>
        /// <param name="type">The type of the variables to be declared.</param>
        /// <param name="action">The name of an action the declarations are placed into.</param>
        /// <returns>A new variable declaration.</returns>
        IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IDictionary<long, string> variableNames, string type, string action);

        /// <summary>
        /// Creates a new non formal call statement (SFC_Call, Method call, action call and so on) with direct output assignments possibility.
        /// </summary>
        /// <remarks>The object containing the instance is not provided; it is retrieved from the callee.</remarks>
        /// <param name="target">The target/instance of the call.</param>
        /// <param name="negate">Indicates if the call has to be negated.</param>
        /// <param name="callee">The identifier of the call itself.</param>
        /// <param name="inputarguments">The input assignments list.</param>
        /// <param name="outputassignments">The output assignments list.</param>
        /// <returns>A new call statement.</returns>
        IStatement CreateNonFormalCallStatement(IExpression target, bool negate, string callee,
            IList<IExpression> inputarguments, IList<IOutputAssignmentExpression> outputassignments);

    }

    /// <summary>
    /// Enhanced ICFCLanguageModelBuilder5. 
    /// </summary>
    [ReleasedInterface]
    public interface ICFCLanguageModelBuilder6 : ICFCLanguageModelBuilder5, ICFCLanguageModelBuilder4, ICFCLanguageModelBuilder3, ICFCLanguageModelBuilder2, ICFCLanguageModelBuilder
    {
        /// <summary>
        /// Creates a new call statement (SFC_Call, Method call, action call and so on)
        /// </summary>
        /// <remarks>The object containing the instance is not provided; it is retrieved from the callee.</remarks>
        /// <param name="target">The target/instance of the call.</param>
        /// <param name="negate">Indicates if the call has to be negated.</param>
        /// <param name="callee">The identifier of the call itself.</param>
        /// <param name="inputAssignments">The input assignments.</param>
        /// <param name="outputAssignments">The output assignments.</param>
        /// <param name="bPrefix">True: use call prefix (call 'SFCSetStep' / direct output attribute active).</param>
        /// <param name="inoutAssignments">The inOut assignments.</param>
        /// <returns>A new call statement.</returns>
        IStatement CreateCallStatement(IExpression target, bool negate, string callee, List<IAssignmentExpression> inputAssignments, List<IOutputAssignmentExpression> outputAssignments, bool bPrefix, List<IAssignmentExpression> inoutAssignments);

    }

    /// <summary>
    /// Enhanced ICFCLanguageModelBuilder6.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCLanguageModelBuilder7 : ICFCLanguageModelBuilder6, ICFCLanguageModelBuilder5, ICFCLanguageModelBuilder4, ICFCLanguageModelBuilder3, ICFCLanguageModelBuilder2, ICFCLanguageModelBuilder
    {
        /// <summary>
        /// Creates a new structure value input expression.
        /// </summary>
        /// <param name="inputPin">The input pin.</param>
        /// <param name="inputExpression">The input expression.</param>
        /// <param name="access">The access of the variable.</param>
        /// <returns>A new structure value input expression.</returns>
        IExpression GetStructureValueInputExpression(ICFCPin inputPin, IExpression inputExpression, out ProcessValueAccess access);

        /// <summary>
        /// Creates a new structure value input expression.
        /// </summary>
        /// <param name="stDefinedValue">The defined input value.</param>
        /// <param name="inputExpression">The input expression.</param>
        /// <returns>A new structure value input expression.</returns>
        IExpression GetStructureValueInputExpression(String stDefinedValue, IExpression inputExpression);
    }

    /// <summary>
    /// Builds expressions for pins that carry a defined input value, either from the pin or from a
    /// raw value string.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface ICFCLanguageModelHelper
    {
        IExpression GetDefinedInputValueExpression(ICFCPin inputPin, string stInputExpression);
        IExpression GetDefinedInputValueExpression(string stDefinedValue, string stInputExpression);
    }
}
