using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.CodeSpy
{
    internal abstract class CommandHelper
    {
        /// <summary>
        /// Opens the code browser view and makes it active; returns null when the frame cannot open
        /// it.
        /// </summary>
        internal static IView OpenCodeSpy()
        {
            IView result = APEnvironment.Engine.Frame.OpenView(CodeSpyFactory.TypeGuid, null);
            if(result != null)
            {
                APEnvironment.Engine.Frame.ActiveView = result;
                return result;
            }
            return null;
        }
    }
}
