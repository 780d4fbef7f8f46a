/*
 * Builds a WinForms tree of an SCL's IEDs for browsing. The constructor stores the SCL and its
 * data type templates and builds the tree right away. Each IED becomes IED, access point, Server,
 * logical device and logical node levels, and data objects are expanded through the templates by
 * matching type ids. Only leaf DA and BDA nodes hold the model element itself as Tag; other nodes
 * get a new empty instance of their kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MMS.Client.Serializers;
using DataObject = MMS.Client.Serializers.DataObject;

namespace MMS.Client.SCLs
{
    public class SCLNode : ISCLNode
    {
        public SCLNode(SCL scl)
        {
            Scl = scl;
            // This can be null. Template-based expansion checks it before looking up types.
            DataTypeTemplates = scl?.DataTypeTemplates;
            IedNodes = new TreeView();
            MountTreeView();
        }

        public SCL Scl { get; private set; }
        public TreeView IedNodes { get; private set; }
        private DataTypeTemplates DataTypeTemplates { get; set; }

        private void MountTreeView()
        {
            if (Scl == null || Scl.IEDs == null) return;
            foreach (IED ied in Scl.IEDs) AddNodesToTreeView(ied);
        }

        private void AddNodesToTreeView(IED ied)
        {
            AccessPoint ap = ied.AccessPoint;
            LDevice[] lDevices = ap?.Server?.LDevice;
            // An IED with no non-null logical device gets no node at all, not even its own IED
            // entry.
            if (lDevices == null || !lDevices.Any(l => l != null)) return;

            TreeNode iedNode = CreateTreeNode(ied.Name, new DataObject());
            IedNodes.Nodes.Add(iedNode);

            TreeNode apNode = CreateTreeNode(ap.Name, new AccessPoint());
            iedNode.Nodes.Add(apNode);

            TreeNode serverNode = CreateTreeNode("Server", new Server());
            apNode.Nodes.Add(serverNode);

            PopulateLogicalDevice(serverNode, lDevices);
        }

        private void PopulateLogicalDevice(TreeNode serverNode, LDevice[] lDevices)
        {
            foreach (LDevice lDevice in lDevices)
            {
                // Logical devices without an LN array are skipped, so an LN0 alone does not make a
                // device appear.
                if (lDevice?.LN == null) continue;

                TreeNode lDeviceNode = CreateTreeNode(lDevice.Inst, new LDevice());
                serverNode.Nodes.Add(lDeviceNode);

                PopulateLogicalNodes(lDeviceNode, lDevice);
            }
        }

        private void PopulateLogicalNodes(TreeNode ldeviceNode, LDevice ldevice)
        {
            // Regular LNs are added before LN0, so the LN0 node appears last under each logical
            // device.
            foreach (LN ln in ldevice.LN) PopulateLogicalNode(ln, ldeviceNode, new LN());

            if (ldevice.LN0 != null)
                PopulateLogicalNode(ldevice.LN0, ldeviceNode, new LN0());
        }

        private void PopulateLogicalNode(LN logicalNode, TreeNode ldeviceNode, object nodeTag)
        {
            string nodeText = GetLogicalNodeFormatted(logicalNode);
            TreeNode logicalNodeNode = CreateTreeNode(nodeText, nodeTag);
            ldeviceNode.Nodes.Add(logicalNodeNode);

            // The logical node itself is always added. Without templates or a matching LNodeType
            // it simply has no children.
            if (DataTypeTemplates?.LNodeTypes == null) return;

            LNodeType nodeType = GetNodeType(logicalNode);
            if (nodeType == null) return;

            foreach (DataObject dataObjectI in nodeType.DOs)
                PopulateDataObjectNodes(logicalNodeNode, dataObjectI);

            // Only LN0 nodes list report controls, and they come after its data objects.
            if (!(logicalNode is LN0 ln0)) return;
            if (ln0.ReportControls == null) return;

            foreach (ReportControl reportControl in ln0.ReportControls)
            {
                TreeNode reportControlNode = CreateTreeNode(reportControl.Name, new ReportControl());
                logicalNodeNode.Nodes.Add(reportControlNode);
            }
        }

        private LNodeType GetNodeType(LN logicalNode)
        {
            List<LNodeType> nodeTypesList = DataTypeTemplates.LNodeTypes.ToList();
            return nodeTypesList.Find(l => l.Id == logicalNode.LnType);
        }

        private void PopulateDataObjectNodes(TreeNode logicalNodeNode, DataObject doi)
        {
            TreeNode dataObjectNode = CreateTreeNode(doi.Name, new DataObject());
            logicalNodeNode.Nodes.Add(dataObjectNode);

            List<DOType> doTypesList = DataTypeTemplates.DOTypes.ToList();
            // The lookup matches DOType.Id against the DO's Type. An unknown type leaves the data
            // object node with no children.
            DOType doType = doTypesList.Find(l => l.Id == doi.Type);
            if (doType == null) return;
            AddDaNode(doType.DAs, dataObjectNode);

            // SDOs come after the DAs. Each one shows only the DAs of its own DOType, and nested
            // SDOs are not expanded further.
            AddSdiNode(doType.SDO, dataObjectNode);
        }

        private void AddDaNode(DA[] das, TreeNode node)
        {
            if (das == null) return;
            foreach (DA da in das) PopulateDaNode(node, da);
        }

        private void PopulateDaNode(TreeNode node, DA da)
        {
            // Nodes.Add(key, text) uses "DA" as the node Name and the attribute name as the
            // displayed text.
            TreeNode daNode = node.Nodes.Add("DA", da.Name);
            // Struct attributes expand into their BDAs and get no Tag. All other attributes store
            // the DA as Tag.
            if (da.BType == "Struct")
            {
                List<DAType> doTypesList = DataTypeTemplates.DATypes.ToList();
                DAType daType = doTypesList.Find(d => d.Id == da.Type);
                if (daType == null) return;

                foreach (BDA bda in daType.BDAs) PopulateBdaNode(daNode, bda);
                return;
            }

            daNode.Tag = da;
        }

        private void AddSdiNode(SDO[] sdos, TreeNode node)
        {
            if (sdos == null) return;
            foreach (SDO sdo in sdos) PopulateSdoNode(node, sdo);
        }

        private void PopulateSdoNode(TreeNode node, SDO sdo)
        {
            List<DOType> doTypesList = DataTypeTemplates.DOTypes.ToList();
            DOType doType = doTypesList.Find(d => d.Id == sdo.Type);
            if (doType == null) return;

            // An SDO node is added only when its DOType is found, unlike DA nodes, which are
            // always added.
            TreeNode sdoNode = node.Nodes.Add("SDO", sdo.Name);
            AddDaNode(doType.DAs, sdoNode);
        }

        private void PopulateBdaNode(TreeNode node, BDA bda)
        {
            TreeNode bdaNode = node.Nodes.Add("BDA", bda.Name);
            if (!string.Equals(bda.BType, "Struct")) 
                bdaNode.Tag = bda;
            else 
            {
                DAType daType = DataTypeTemplates.DATypes.ToList().Find(d => d.Id == bda.Type);
                if (daType == null) return;

                // Recurses through nested struct BDAs as deep as the templates go. Only non-struct
                // leaves get the BDA as Tag.
                foreach (BDA bdaI in daType.BDAs) PopulateBdaNode(bdaNode, bdaI);
            }
        }

        private string GetLogicalNodeFormatted(LN logicalNode)
        {
            // With Prefix "Q1", LnClass "XCBR" and Inst "1" the text is "Q1.XCBR.1". Without a
            // prefix it is "XCBR.1", and with an empty Inst it is just "XCBR".
            if (string.IsNullOrEmpty(logicalNode.Inst))
                return logicalNode.LnClass;

            return !string.IsNullOrEmpty(logicalNode.Prefix) ? 
                    $"{logicalNode.Prefix}.{logicalNode.LnClass}.{logicalNode.Inst}" : 
                    $"{logicalNode.LnClass}.{logicalNode.Inst}";
        }

        private TreeNode CreateTreeNode(string textName, object tag)
        {
            return new TreeNode(textName)
            {
                Name = textName,
                Tag = tag
            };
        }
    }
}
