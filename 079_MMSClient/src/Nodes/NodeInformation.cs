/*
 * Describes one selectable data node by its path, its basic type and the IEC variable type derived
 * from that basic type.
 */
using System;
using MMS.Client.Serializers;
using MMS.Client.Types;

namespace MMS.Client.Nodes
{
    /// <summary>
    /// Provides path and Btype of MMS providers the following structure:
    /// IEDNAME_LDNAME/Prefix_PhysicalGoose.goIn1.[stValue] (path)
    /// ("func", "ENS", "xsd:string") (commonDataType, Btype, IecVariableType)
    /// </summary>
    public class NodeInformation
    {
        public NodeInformation(string path, object objBtype)
        {
            Path = path;
            // Only DA and BDA carry a basic type; any other object leaves Btype null, and the
            // variable type is then derived from null.
            if (objBtype is DA da)
            {
                Btype = da.BType;
            }
            else if (objBtype is BDA bda)
            {
                Btype = bda.BType;
            }

            // Must run after Btype is set, because the conversion reads it.
            IecVariableType = GetIecVariableType();
        }

        public string Path { get; }

        public string Btype { get; }

        public string IecVariableType { get; }

        public override bool Equals(object obj)
        {
            // Two instances are equal when all three strings match, ignoring case.
            return obj is NodeInformation information &&
                   string.Equals(Path, information.Path, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(Btype, information.Btype, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(IecVariableType, information.IecVariableType, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (Path, Btype, IecVariableType).GetHashCode();
        }

        private string GetIecVariableType()
        {
            var converter = new ConstraintType();
            return converter.GetVariableType(Btype);
        }
    }
}
