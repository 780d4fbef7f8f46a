// Namespace of this library that 070 names in a using directive; it calls no type of it.
namespace Protocols.Extensions { }
