/*
 * Bridges handler objects between the plug-in side and the browser engine in both directions. The
 * first four classes implement a CefSharp interface and hold the plug-in's handler, so they can be
 * passed to the engine. The last two hold an engine object behind a plug-in interface and expose
 * it only as object through IWBIWebbrowserExtension. Each wrapper keeps its wrapped object in a
 * get-only property set once in the constructor.
 */
using CefSharp;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    // The browser engine's handlers that carry a plug-in's handler, so that the plug-in sees no type of the engine.

    class WBIDisplayHandler : IDisplayHandler
    {
        public WBIDisplayHandler(IWBIDisplayHandler wrappedObject)
        {
            WrappedObject = wrappedObject;
        }

        /// <summary>
        /// Null is not checked, so a wrapper can be built around no handler.
        /// </summary>
        public IWBIDisplayHandler WrappedObject { get; }
    }

    class WBIContextMenuHandler : IContextMenuHandler
    {
        public WBIContextMenuHandler(IWBIContextMenuHandler wrappedObject)
        {
            WrappedObject = wrappedObject;
        }

        public IWBIContextMenuHandler WrappedObject { get; }
    }

    class WBIKeyboardHandler : IKeyboardHandler
    {
        public WBIKeyboardHandler(IWBIKeyboardHandler wrappedObject)
        {
            WrappedObject = wrappedObject;
        }

        public IWBIKeyboardHandler WrappedObject { get; }
    }

    class WBIResourceRequestHandlerFactory : IResourceRequestHandlerFactory
    {
        public WBIResourceRequestHandlerFactory(IWBIResourceHandlerFactory wrappedObject)
        {
            WrappedObject = wrappedObject;
        }

        public IWBIResourceHandlerFactory WrappedObject { get; }
    }

    class WBIJavascriptObjectRepository : IWBIJavascriptObjectRepository, IWBIWebbrowserExtension
    {
        public WBIJavascriptObjectRepository(IJavascriptObjectRepository wrappedObject)
        {
            WrappedObject = wrappedObject;
        }

        public object WrappedObject { get; }
    }

    class WBIResourceHandler : IWBIResourceHandler, IWBIWebbrowserExtension
    {
        public WBIResourceHandler(ResourceHandler wrappedObject)
        {
            WrappedObject = wrappedObject;
        }

        public object WrappedObject { get; }
    }
}
