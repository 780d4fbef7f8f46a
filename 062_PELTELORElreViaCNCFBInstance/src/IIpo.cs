/*
 * Contract for the IFBInterpolator stage. IpoStatus reports its current phase, and IpoVelocityMode
 * is the mode handed to IFBAccess.CreateInterpolator. IFBInterpolator is a consumer but not a
 * producer, so it ends a chain: it reads a producer's queue and, while it runs, exposes the set
 * position, tangent, velocity, source line, switches and way position.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>
    /// The members have no explicit values, so they count up from 0 (UNKNOWN = 0, INIT = 1, and so
    /// on); inserting a member shifts the number of every later one.
    /// </summary>
    public enum IpoStatus
    {
        [ReleasedEnumMember]
        UNKNOWN,
        [ReleasedEnumMember]
        INIT,
        [ReleasedEnumMember]
        ACCEL,
        [ReleasedEnumMember]
        CONSTANT,
        [ReleasedEnumMember]
        DECEL,
        [ReleasedEnumMember]
        FINISHED,
        [ReleasedEnumMember]
        WAIT,
        [ReleasedEnumMember]
        INCREASING_ACCEL,
        [ReleasedEnumMember]
        DECREASING_ACCEL,
        [ReleasedEnumMember]
        INCREASING_DECEL,
        [ReleasedEnumMember]
        DECREASING_DECEL
    }

    public enum IpoVelocityMode
    {
        [ReleasedEnumMember]
        TRAPEZOID,
        [ReleasedEnumMember]
        SIGMOID,
        [ReleasedEnumMember]
        SIGMOID_LIMIT,
        [ReleasedEnumMember]
        QUADRATIC,
        [ReleasedEnumMember]
        QUADRATIC_SMOOTH
    }

    [ReleasedInterface]
    public interface IFBInterpolator
        : IFBInstance, IFBConsumer
    {
        /// <summary>
        /// Override is the only settable member; the other members only report state.
        /// </summary>
        Double Override { get; set; }
        IpoStatus Status { get; }
        IPosData SetPosition { get; }
        IVector3 Tangent { get; }
        Double Velocity { get; }
        int CurrentSourceLine { get; }
        int LastSwitch { get; }
        UInt32 Switches { get; }
        Double WayPos { get; }
        int CurrentMFun { get; }
    }
}
