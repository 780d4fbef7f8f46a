// Namespaces of this library that 064 names in using directives; it calls no type of theirs.
namespace CodeBase.Commands { }
namespace CodeBase.CommonInterfaces.Types { }
namespace CodeBase.Elementary { }
namespace CodeBase.Notifications { }
