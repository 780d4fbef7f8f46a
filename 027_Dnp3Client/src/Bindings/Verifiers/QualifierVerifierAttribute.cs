/*
 * Restricts which qualifier a custom outstation request may use for its object group. The
 * constructor registers, under each group number as a string key, the qualifiers allowed for it.
 * Verifier derives the group from the binding and asks the base verifier whether the binding's
 * qualifier is in that group's list, passing the messages to report if it is not.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using DeviceBinding;
using DeviceBinding.Verifiers;
using Dnp3.Common.Verifiers;
using Dnp3.Common;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using System;
using System.Globalization;

namespace Dnp3.Client.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class QualifierVerifierAttribute : DnpObjectVerifierAttribute
    {
        public QualifierVerifierAttribute()
            : base()
        {
            // All group variation needs All qualifier
            base.AddConstraint("1", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            base.AddConstraint("2", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            base.AddConstraint("3", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            base.AddConstraint("4", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });

            //Static Objects
            base.AddConstraint("10", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            base.AddConstraint("20", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });

            base.AddConstraint("21", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            base.AddConstraint("22", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            base.AddConstraint("23", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            base.AddConstraint("30", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            base.AddConstraint("32", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            base.AddConstraint("40", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });

            // Group 60 is the only group limited to All alone; Range and Count are both refused
            // for it.
            base.AddConstraint("60", new Enum[] { Dnp3Qualifier.All });
        }

        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            OutstationCustomRequestBinding customReq = deviceBinding as OutstationCustomRequestBinding;
            // The group is the hundreds part of ObjectVariation: 3002 / 100 gives 30, whose list
            // allows All or Range, so a Count qualifier would fail.
            int objectVariation = customReq.ObjectVariation / 100;
            Dnp3Qualifier qualifier = customReq.Qualifier;
            // Invariant culture keeps the key a plain digit string such as "30", matching the keys
            // registered in the constructor.
            return base.Verifier(objectVariation.ToString(CultureInfo.InvariantCulture),
                qualifier, Strings.QualifierVerifier_FullMessage, Strings.QualifierVerifier_ShortMessage);
        }
    }
}
