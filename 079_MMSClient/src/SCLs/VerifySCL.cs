/*
 * Checks a deserialized SCL model before import, stopping at the first failed rule with one error
 * message. The SCL must have DataTypeTemplates with LNodeType, DOType and DAType collections, at
 * least one SubNetwork and at least one IED. Every IED needs a name, an AccessPoint name and
 * exactly one ConnectedAP with an Address, searched across all SubNetworks. The model is held in a
 * field so the helper checks can read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace MMS.Client.SCLs;

[TypeGuid("{4F15AE1F-BB21-4BA6-BCC5-50A5A7DDEF5C}")]
public class VerifySCL : IVerifySCL
{
    private MMS.Client.Serializers.SCL scl;

    public bool Execute(MMS.Client.Serializers.SCL scl)
    {
        // Each call overwrites the field, so the helpers see only the latest model.
        this.scl = scl;
        if (this.scl == null)
        {
            AP.Deps.MessageError.Show(Strings.SclMissing);
            return false;
        }

        return IsValid();
    }

    private bool IsValid()
    {
        if (!HasDataTypes())
        {
            return false;
        }

        var subNetworks = scl.Communication?.SubNetwork;
        // The SubNetwork array must also be non-empty; a null Communication gives null here and
        // fails the same way.
        var subNetwork = CheckExists(subNetworks, "SubNetwork", s => s.Length > 0);
        if (!subNetwork)
        {
            return false;
        }

        var ieds = scl.IEDs;
        var iedElement = CheckExists(ieds, "IED", iedsArray => iedsArray.Length > 0);
        if (!iedElement)
        {
            return false;
        }

        // This reuses the subNetworks array checked above, which cannot be null at this point.
        if (!CheckIEDs(ieds, subNetworks))
        {
            return false;
        }

        return true;
    }

    private List<MMS.Client.Serializers.ConnectedAP> GetConnectedAP(MMS.Client.Serializers.SubNetwork[] subNetworks,
        MMS.Client.Serializers.IED ied)
    {
        // SubNetworks without ConnectedAP are skipped, and IedName is compared with the IED's name
        // exactly, case included.
        return subNetworks
            .Where(subNetwork => subNetwork is { ConnectedAP: { } })
            .SelectMany(subNetwork => subNetwork.ConnectedAP, (subNetwork, connectedAp) => new { subNetwork, connectedAp })
            .Where(b => b.connectedAp.IedName == ied.Name)
            .Select(b => b.connectedAp).ToList();
    }

    private bool CheckIEDs(MMS.Client.Serializers.IED[] ieds, MMS.Client.Serializers.SubNetwork[] subNetworks)
    {
        foreach (var ied in ieds)
        {
            var connectedAps = GetConnectedAP(subNetworks, ied);
            // The ConnectedAP check runs only if the IED's own fields passed, and the first
            // failing IED ends the loop.
            if (!CheckIED(ied) || !CheckConnectedAp(connectedAps, ied.Name))
            {
                return false;
            }
        }

        return true;
    }

    private bool CheckIED(MMS.Client.Serializers.IED ied)
    {
        if (string.IsNullOrWhiteSpace(ied.Name))
        {
            AP.Deps.MessageError.Show(Strings.IedNameMissing);
            return false;
        }

        if (string.IsNullOrWhiteSpace(ied.AccessPoint?.Name))
        {
            AP.Deps.MessageError.Show(Strings.AccessPointNameMissing, ied.Name);
            return false;
        }

        return true;
    }

    private bool HasDataTypes()
    {
        var dataTypeTemplates = scl.DataTypeTemplates;
        // Only presence is checked here: the template collections may be empty, and EnumType is
        // not required.
        var dataTypesElement = CheckExists(dataTypeTemplates, "DataTypeTemplates");
        if (!dataTypesElement)
        {
            return false;
        }

        var lNodeTypes = CheckExists(dataTypeTemplates.LNodeTypes, "LNodeType");
        if (!lNodeTypes)
        {
            return false;
        }

        var doTypes = CheckExists(dataTypeTemplates.DOTypes, "DOType");
        if (!doTypes)
        {
            return false;
        }

        var daTypes = CheckExists(dataTypeTemplates.DATypes, "DAType");
        if (!daTypes)
        {
            return false;
        }

        return true;
    }

    private bool CheckExists<T>(T obj, string elementName, Func<T, bool>? condition = null)
    {
        // With no condition, only null fails; a condition adds a rule such as a non-empty array.
        // Both failures show the same NoElementDefined message with the element name.
        if (obj == null || (condition != null && !condition(obj)))
        {
            AP.Deps.MessageError.Show(Strings.NoElementDefined, elementName);
            return false;
        }

        return true;
    }

    private bool CheckConnectedAp(List<MMS.Client.Serializers.ConnectedAP> connectedAps, string iedName)
    {
        if (connectedAps.Count == 0)
        {
            AP.Deps.MessageError.Show(Strings.ConnectedApMissing, iedName);
            return false;
        }

        // Two ConnectedAPs for one IED are rejected, even when they sit in different SubNetworks.
        if (connectedAps.Count > 1)
        {
            AP.Deps.MessageError.Show(Strings.MultipleConnectedApErrorMessage, iedName);
            return false;
        }

        var connectedAp = connectedAps.FirstOrDefault()!;
        if (string.IsNullOrWhiteSpace(connectedAp.IedName))
        {
            AP.Deps.MessageError.Show(Strings.ElementMissing, "iedName", "ConnectedAP");
            return false;
        }

        if (connectedAp.Address == null)
        {
            AP.Deps.MessageError.Show(Strings.ElementMissing, "Address", "ConnectedAP");
            return false;
        }

        return true;
    }
}
