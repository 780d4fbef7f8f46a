using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Interprets an expression for an online application: writes it as a constant expression of
    /// the application's current values, or qualifies its names with an instance path.
    /// </summary>
    public class OnlineExpressionInterpreter
    {
        Guid _gdOnlineApplication;

        public OnlineExpressionInterpreter(Guid gdOnlineApplication)
        {
            _gdOnlineApplication = gdOnlineApplication;
        }

        /// <summary>
        /// Parses the text as one expression; null when it is none.
        /// </summary>
        internal static IExpression ParseExpression(string stExpression)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
            IParser2 parser = (IParser2)APEnvironment.LanguageModelMgr.CreateParser(scanner);
            return parser.ParseExpression();
        }

        static IExpression ParseAndCheck(string stExpression)
        {
            IExpression expression = ParseExpression(stExpression);
            if (expression == null)
                throw new ArgumentException(string.Format("'{0}' is no expression.", stExpression), "stExpression");
            return expression;
        }

        /// <summary>
        /// The expression with each value-bearing part replaced by its current value in the online
        /// application, as a typed literal, together with the type of the whole expression.
        /// </summary>
        public string GetConstantExpression(string stExpression, out ICompiledType type)
        {
            IExpression expression = ParseAndCheck(stExpression);
            ((IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(_gdOnlineApplication, -1, true, false)).TypifyExpression(expression);
            IOnlineVarRefProvider2 ovp = APEnvironment.OnlineMgr.GetApplication(_gdOnlineApplication) as IOnlineVarRefProvider2;
            Dictionary<object, IOnlineVarRef> onlineVarRefs = new ExpressionTreeAnalyzer(ovp).GetOnlineVarRefs(expression);
            try
            {
                ExpressionTreeEvaluator evaluator = new ExpressionTreeEvaluator(_gdOnlineApplication, expression, onlineVarRefs, ovp);
                type = evaluator.GetTypeOfExpression(expression);
                return evaluator.ConstantExpression;
            }
            finally
            {
                foreach (IOnlineVarRef onlineVarRef in onlineVarRefs.Values)
                    onlineVarRef.Release();
            }
        }

        /// <summary>
        /// The expression with each name prefixed by the instance path; names that do not resolve
        /// there are left out.
        /// </summary>
        public string GetQualifiedExpression(string stExpression, string stInstancePath)
        {
            return new ExpressionQualifier(_gdOnlineApplication, stInstancePath).GetQualifiedExpression(ParseAndCheck(stExpression));
        }
    }
}
