using _3SCore = PELTELOR.ElreVia.Core;

namespace MasterTool
{
    /// <summary>
    /// The host services that the program's start uses.
    /// </summary>
    internal interface IDependencies
    {
        _3SCore.IEngine2 Engine { get; }

        _3SCore.Views.IWinFormWrapper FrameForm { get; }

        _3SCore.Messages.IMessageStorage MessageStorage { get; }

        _3SCore.Options.IOptionStorage OptionStorage { get; }
    }
}
