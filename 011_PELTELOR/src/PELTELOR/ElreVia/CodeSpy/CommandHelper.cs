/*
 * Opens a view of the CodeSpy factory's type through the engine frame, makes it the active view
 * and returns it, or returns null when the frame opens none.
 */
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CodeSpy
{
    internal abstract class CommandHelper
    {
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
