// Namespaces of this library that 027, 070 and 064 name in using directives; they call no type of theirs.
namespace CodeBaseUI.Grid.Navigation { }
namespace CodeBaseUI.Helper { }
namespace CodeBaseUI.Inspector { }
namespace CodeBaseUI.Managers { }
namespace CodeBaseUI.Pages { }
namespace CodeBaseUI.Registration { }
namespace CodeBaseUI.Common { }
namespace CodeBaseUI.Eca { }
namespace CodeBaseUI.UpdateControl { }
