// Namespaces of this library that 009 names in using directives; it calls no type of theirs.
namespace NetExtensions.Collections.Generic { }
namespace NetExtensions.Object { }
