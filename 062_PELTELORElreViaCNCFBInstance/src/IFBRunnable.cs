using System;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IFBInstance
    {
        Boolean Done();
        void Run();
    }

    [ReleasedInterface]
    public interface IFBConsumer
    {
        void Connect(IFBProducer fb);
    }

    [ReleasedInterface]
    public interface IFBProducer
    {
        IOutQueue GetOutQueue();
    }

    /// <summary>
    /// Start of a chain: a block that offers its records to the next one.
    /// </summary>
    [ReleasedInterface]
    public interface IFBSource
    : IFBInstance, IFBProducer
    {
    }

    /// <summary>
    /// Processing block in the chain: it takes a producer's output and offers its own queue.
    /// </summary>
    [ReleasedInterface]
    public interface IFBFilter
    : IFBInstance, IFBProducer, IFBConsumer
    {
    }

    /// <summary>
    /// Counter block that sits in the chain like any filter: it takes a producer's output and
    /// offers its own queue.
    /// </summary>
    [ReleasedInterface]
    public interface IFBCount
    : IFBFilter, IFBSource, IFBInstance, IFBProducer, IFBConsumer
    {
        /// <summary>
        /// Number of geometry records that have passed through.
        /// </summary>
        int NumGeoInfos { get; }
    }
}
