using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls
{
    /// <summary>
    /// Recognises the calls of the standard library's functions, whose result follows from their
    /// arguments alone, so that they can be written out with constant arguments.
    /// </summary>
    internal sealed class StandardLibCallFactory
    {
        internal static readonly StandardLibCallFactory Instance = new StandardLibCallFactory();

        static readonly HashSet<string> s_functions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "CONCAT", "DELETE", "FIND", "INSERT", "LEFT", "LEN", "MID", "REPLACE", "RIGHT"
        };

        StandardLibCallFactory()
        {
        }

        internal bool IsStandardLibCall(ICallExpression call)
        {
            return call.Callee != null && s_functions.Contains(call.Callee.ToString());
        }

        /// <summary>
        /// Null when the call is no standard library call.
        /// </summary>
        internal StandardLibCall GetCall(ICallExpression call, Guid gdOnlineApplication, Dictionary<object, IOnlineVarRef> onlineVarRefs)
        {
            if (!IsStandardLibCall(call))
                return null;
            return new StandardLibCall(call, gdOnlineApplication, onlineVarRefs);
        }
    }
}
