/*
 * Read-only view of a producer's output queue: whether it is full, whether the end of the list has
 * been reached, and how many entries it holds.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IOutQueue
    {	
        Boolean Full { get; }
        Boolean EndOfList { get; }
        Int32 Count { get; }
    }   
}
