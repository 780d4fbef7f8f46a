/*
 * Holds one parallel branch: its id, mode, input connection point and the connection points of its
 * trees; LD's terminal check searches these Trees for a block's local id.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;

using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    internal class ParallelBranchStub
    {
        public UInt64 Id { get; private set; }
        public OperationMode Mode { get; private set; }
        public ConnectionPointIn Input { get; private set; }
        public IList<ConnectionPointIn> Trees { get; set; }
        public ParallelBranchStub(UInt64 id, string stMode, ConnectionPointIn cpiInput, IList<ConnectionPointIn> cpiTrees)
        {
            this.Id = id;
            // Any mode other than "sce" in any letter case, such as "SCN" or "", selects scn; a
            // null stMode throws.
            this.Mode = (stMode.ToLowerInvariant() == "sce") ? OperationMode.sce : OperationMode.scn;
            this.Input = cpiInput;
            this.Trees = cpiTrees;
        }
    }
}
