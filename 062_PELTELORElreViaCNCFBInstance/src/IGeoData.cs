/*
 * One record passed along the block chain: identifiers, a movement type, start and end positions,
 * three IVector3 vectors, tool radius, velocity and acceleration values, length, marks and
 * per-axis arrays. IGeoData2 through IGeoData5 each extend the previous interface with more
 * fields, so a consumer can test at runtime for the richer interface.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IGeoData
    {
        int OBJ_NR { get; set; }
        int SOURCELINE_NR { get; set; }
        Int16 MOVTYP { get; set;  }
        IPosData START_POS_ { get; set; }
        IPosData DEST_POS_ { get; set; }

        /// <summary>
        /// P, HELPPOS, HELPID and the per-axis arrays are get-only, so callers write into the
        /// existing arrays and cannot replace them; their lengths are set by the implementation.
        /// </summary>
        double[] P { get; }
        double T1 { get; set; }
        double T2 { get; set; }

        IVector3 vX { get; set; }
        IVector3 vY { get; set; }
        IVector3 vN { get; set; }

        double TOOLRADIUS { get; set; }

        double VEL { get; set; }
        double VEL_END { get; set; }
        double VEL_END_STORED { get; set; }
        double ACCEL { get; set; }
        double DECEL { get; set; }

        double LENGTH { get; set; }
        UInt16 INTERN_MARK { get; set; }
        double[] HELPPOS { get; }
        Int16[] HELPID { get; }
        double[] VELADDAX { get; }
        double[] ACCADDAX { get; }
        double[] DECADDAX { get; }
        Boolean MODE_3D { get; set; }
    }

    [ReleasedInterface]
    public interface IGeoData2 : IGeoData
    {
        UInt16 INTERN_MARK2 { get; set; }
    }

    [ReleasedInterface]
    public interface IGeoData3 : IGeoData2, IGeoData
    {
        double VEL_END_SAFE { get; set; }
        int SENTENCE_NR { get; set; }
    }

    [ReleasedInterface]
    public interface IGeoData4 : IGeoData3
    {
        UInt32 FEATURE_FLAGS { get; set; }
		/// <summary>
		/// Unlike the arrays on IGeoData, this array and adToolLength have setters, so the whole
		/// array can be swapped.
		/// </summary>
		Double[] aAdditionalParams { get; set; }
    }

    [ReleasedInterface]
    public interface IGeoData5 : IGeoData4
    {
        Double[] adToolLength { get; set; }
    }
}
