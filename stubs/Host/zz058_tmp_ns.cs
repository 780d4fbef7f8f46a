namespace PELTELOR.ElreVia.Engine { }
namespace PELTELOR.ElreVia.ObjectManagerUtilities { }
namespace PELTELOR.ElreVia.OnlineCommands { }
namespace PELTELOR.ElreVia.MessageService { }
namespace ELREVIA.InstallerIntegration { }
namespace Microsoft.Web.WebView2.Core { }
namespace Microsoft.Web.WebView2.WinForms { }
namespace PELTELOR.ElreVia.FileCommands.Properties { }
