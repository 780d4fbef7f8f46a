// Namespaces of this library that 064 names in using directives; it calls no type of theirs.
namespace CodeObject.IoMappings { }
namespace CodeObject.Online { }
