// Namespaces of this library that 009, 016 and 017 name in using directives; they call no type of theirs.
namespace NetExtensions.Collections.Generic { }
namespace NetExtensions.Object { }
namespace NetExtensions.Logging { }
namespace NetExtensions.Blocking { }
namespace NetExtensions.PropertyChange { }
