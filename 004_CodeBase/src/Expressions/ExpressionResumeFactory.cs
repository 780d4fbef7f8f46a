/*
 * Turns expression text into an ExpressionResume holding the text, data location, compiled type
 * and size. The constructor gets the precompile and compile contexts, a typifier and a global
 * scope for one application once. GetExpression reuses them on each call: it scans and parses the
 * text, typifies and locates the expression, and then sizes its type in the global scope.
 */
using System;

namespace CodeBase.Expressions
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Parses expression text and resolves its memory location, type and size in the compile
    /// context of an application.
    /// </summary>
    public class ExpressionResumeFactory : IExpressionResumeFactory
    {
        private Guid _applicationGuid;

        private string _applicationName;

        private IPreCompileContext _preCompileContext;

        private ICompileContext _compileContext;

        private IExpressionTypifier5 _typifier;

        private IScope _scope;

        /// <summary>
        /// Resolves the active application of the project and delegates to the stub constructor.
        /// </summary>
        public ExpressionResumeFactory(int projectHandle)
            : this(CodeObject.Finder.GetActiveApplication(projectHandle))
        {
        }

        public ExpressionResumeFactory(IMetaObjectStub applicationStub)
        {
            this._applicationGuid = applicationStub.ObjectGuid;
            this._applicationName = applicationStub.Name;
            this._preCompileContext = AP.Deps.LanguageModelMgr.GetPrecompileContext(this._applicationGuid);
            this._compileContext = AP.Deps.LanguageModelMgr.GetCompileContext(this._applicationGuid);
            this._typifier = (IExpressionTypifier5)AP.Deps.LanguageModelMgr.CreateTypifier(this._applicationGuid, -1, false, false);
            // The cast requires the compile context to implement ICompileContext12; otherwise an
            // InvalidCastException is thrown here.
            this._scope = ((ICompileContext12)this._compileContext).CreateGlobalIScope();
        }

        public ExpressionResume GetExpression(string expressionText)
        {
            // A leading application name plus dot is removed case-insensitively, but the dot is
            // kept: with application 'App', 'app.GVL.x' becomes '.GVL.x'. The result still stores
            // the original expressionText.
            var exprText = expressionText.StartsWith(
                _applicationName + ".",
                StringComparison.OrdinalIgnoreCase)
                ? expressionText.Substring(_applicationName.Length)
                : expressionText;

            var languageModelManager = AP.Deps.LanguageModelMgr;
            var scanner = languageModelManager.CreateScanner(
                exprText,
                true,
                false,
                false,
                false);
            var parser = (IParser2)languageModelManager.CreateParser(scanner);
            var expression = parser.ParseExpression();

            // GetDataLocation runs the typifier on the expression before its type is checked here;
            // a null type makes the whole result null and discards the location.
            var dataLoc = this.GetDataLocation(expression);
            if (expression.Type == null)
            {
                return null;
            }

            var dataSize = expression.Type.Size(this._scope);
            return new ExpressionResume(expressionText, dataLoc, expression.Type, dataSize);
        }

        private IDataLocation GetDataLocation(IExpression expression)
        {
            // Every expression is typified first. Address expressions are located through the
            // compile context from their direct address, and the unresolved flag is ignored; any
            // other expression asks for its own location in the global scope.
            var addrExpression = expression as IAddressExpression;
            this._typifier.TypifyExpression(expression);
            if (addrExpression != null)
            {
                bool unresolvedAddress;
                return this._compileContext.LocateAddress(
                    out unresolvedAddress,
                    addrExpression.DirectAddress);
            }

            return expression.DataLocation(this._scope);
        }
    }

    /// <summary>
    /// Values are set only by the constructor because the setters are private.
    /// </summary>
    public class ExpressionResume
    {
        public ExpressionResume(string text, IDataLocation dataLocation, ICompiledType type, int size)
        {
            this.Text = text;
            this.Type = type;
            this.DataLocation = dataLocation;
            this.Size = size;
        }

        public string Text { get; private set; }

        public IDataLocation DataLocation { get; private set; }

        public ICompiledType Type { get; private set; }

        public int Size { get; private set; }
    }
}
