using System.Runtime.CompilerServices;
using _3S.ElreVia.Core.Components;
