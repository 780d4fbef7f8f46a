using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Components;
