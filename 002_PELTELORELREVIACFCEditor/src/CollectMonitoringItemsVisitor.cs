/*
 * Sorts the CFC elements a visitor reaches into three lists by type guid: inputs, outputs and
 * boxes. Sink connection marks join the input list and source connection marks join the output
 * list. They do so only when they implement ICFCElement8 and report IsRoutedOver2Editors. Every
 * other element type is ignored. Callers read the results through the three properties after the
 * walk, and the lists keep growing if the same visitor walks again.
 */
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class CollectMonitoringItemsVisitor : AbstractCFCItemVisitor
    {
        private LList<ICFCElement> _inputList = new LList<ICFCElement>();
        private LList<ICFCElement> _outputList = new LList<ICFCElement>();
        private LList<ICFCElement> _boxList = new LList<ICFCElement>();

        protected override bool DoAction(ICFCElement item)
        {
            System.Guid guid = TypeGuidAttribute.FromObject(item).Guid;
            if (guid == APEnvironment.CFCInputElementTypeGuid)
            {
                _inputList.Add(item);
            }
            else if (guid == APEnvironment.CFCOutputElementTypeGuid)
            {
                _outputList.Add(item);
            }
            else if (guid == APEnvironment.CFCBoxElementTypeGuid)
            {
                _boxList.Add(item);
            }
            else if (guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
            {
                // The as-cast leaves marks that do not implement ICFCElement8 out of the list
                // instead of throwing.
                ICFCElement8 elem = (item as ICFCElement8);
                if (elem != null && elem.IsRoutedOver2Editors)
                {
                    _inputList.Add(item);
                }
            }
            else if (guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
            {
                ICFCElement8 elem = (item as ICFCElement8);
                if (elem != null && elem.IsRoutedOver2Editors)
                {
                    _outputList.Add(item);
                }
            }
            return true;
        }

        public System.Collections.Generic.IEnumerable<ICFCElement> InputElements
        {
            get
            {
                // The live list is returned rather than a copy, so later additions show through an
                // earlier reference.
                return _inputList;
            }
        }

        public System.Collections.Generic.IEnumerable<ICFCElement> OutputElements
        {
            get
            {
                return _outputList;
            }
        }

        public System.Collections.Generic.IEnumerable<ICFCElement> BoxElements
        {
            get
            {
                return _boxList;
            }
        }
    }
}
