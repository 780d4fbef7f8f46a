/*
 * Navigator control extension that adds a filter letting every object through and supplies no
 * extra rendering.
 */
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace Hadron
{
	[TypeGuid("{48e7ae3f-9464-47e9-ac7c-f79fcf3f7253}")]
	public class CustomizedTreeView : INavigatorControlExtension
	{
		public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
		{
            return NavigatorControlCallback;
		}

	    public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
	    {
	        // Returning null means no rendering callback is added.
	        return null;
	    }

	    /// <summary>
	    /// Always returns true, so this filter hides no object.
	    /// </summary>
	    private static bool NavigatorControlCallback(INavigatorControl control, IMetaObjectStub metaObject, object data)
		{
            return true;
		}
	}
}
