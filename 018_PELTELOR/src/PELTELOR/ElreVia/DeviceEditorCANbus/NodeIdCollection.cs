/*
 * Gathers NodeIdInfo entries for bus devices and answers queries over them. It can list the
 * entries that use a node id, those that produce heartbeat for a node id, the heartbeat producer
 * settings keyed by node id, and node id collisions. Collisions are also turned into CanErrors.
 * Entries keep insertion order, duplicates are allowed, and every query makes a linear scan that
 * builds a new result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    class NodeIdCollection
    {
        private readonly List<NodeIdInfo> _NodeIdInfos = new List<NodeIdInfo>();

        public void AddNodeIdInfo(NodeIdInfo info)
        {
            _NodeIdInfos.Add(info);
        }

        public List<NodeIdInfo> GetByNodeId(UInt32 nodeId)
        {
            List<NodeIdInfo> nodeIdInfos = new List<NodeIdInfo>();

            foreach (NodeIdInfo nodeIdInfo in _NodeIdInfos)
            {
                if (nodeIdInfo.HasNodeId(nodeId))
                {
                    nodeIdInfos.Add(nodeIdInfo);
                }
            }
            return nodeIdInfos;
        }

        public List<NodeIdInfo> GetByHeartbeatProducerNodeId(UInt32 nodeId)
        {
            List<NodeIdInfo> nodeIdInfos = new List<NodeIdInfo>();

            foreach (NodeIdInfo nodeIdInfo in _NodeIdInfos)
            {
                if (nodeIdInfo.HasHeartbeatProducerNodeId(nodeId))
                {
                    nodeIdInfos.Add(nodeIdInfo);
                }
            }
            return nodeIdInfos;
        }

        /// <summary>
        /// Keyed by each setting's uiNodeID; Dictionary.Add throws ArgumentException if two entries
        /// carry producer settings with the same node id.
        /// </summary>
        public Dictionary<uint, HeartbeatProducingParameter> GetHeartbeatProducerSettings()
        {
            Dictionary<uint, HeartbeatProducingParameter> heartbeatProducers
                = new Dictionary<uint, HeartbeatProducingParameter>();

            foreach (NodeIdInfo nodeIdInfo in _NodeIdInfos)
            {
                if (nodeIdInfo.HeartbeatProducerSettings.HasValue)
                {
                    heartbeatProducers.Add(nodeIdInfo.HeartbeatProducerSettings.Value.uiNodeID,
                        nodeIdInfo.HeartbeatProducerSettings.Value);
                }
            }
            return heartbeatProducers;
        }

        /// <summary>
        /// The first entry to claim an id is remembered; on the second claim a list is started with
        /// that first owner, then the current entry is appended. For example, entries A {5}, B {5}
        /// and C {5, 7} give {5: [A, B, C]}, and 7 is absent. An entry whose GetNodeIds returns the
        /// same id twice collides with itself, as {5: [A, A]}.
        /// </summary>
        public Dictionary<uint, List<NodeIdInfo>> GetNodeIdCollisions()
        {
            Dictionary<uint, List<NodeIdInfo>> dtNodeIdCollisions = new Dictionary<uint, List<NodeIdInfo>>();
            Dictionary<uint, NodeIdInfo> dtNodeIds = new Dictionary<uint, NodeIdInfo>();

            foreach (NodeIdInfo nodeIdInfo in _NodeIdInfos)
            {
                foreach (uint nodeId in nodeIdInfo.GetNodeIds())
                {
                    if (dtNodeIds.ContainsKey(nodeId)==false)
                    {
                        dtNodeIds.Add(nodeId, nodeIdInfo);
                    }
                    else
                    {
                        List<NodeIdInfo> liNodeIdInfos;
                        if (dtNodeIdCollisions.ContainsKey(nodeId)==false)
                        {
                            liNodeIdInfos = new List<NodeIdInfo>();
                            liNodeIdInfos.Add(dtNodeIds[nodeId]);
                            dtNodeIdCollisions.Add(nodeId, liNodeIdInfos);
                        }
                        else
                        {
                            liNodeIdInfos = dtNodeIdCollisions[nodeId];
                        }
                        liNodeIdInfos.Add(nodeIdInfo);
                    }
                }
            }
            return dtNodeIdCollisions;
        }

        /// <summary>
        /// Makes one Nodeid error per colliding id and charges it to the device of the first listed
        /// entry. The HashSet skips an entry that appears twice in a collision list, so its display
        /// texts are added once. Texts are joined with ", "; for example, entries showing "A" and
        /// "B" for id 5 give "A, B".
        /// </summary>
        public List<CanErrors> GetNodeIdCollisionErrors()
        {
            List<CanErrors> lNodeErrors = new List<CanErrors>();

            foreach (KeyValuePair<uint, List<NodeIdInfo>> nodeIdCollision in GetNodeIdCollisions())
            {
                uint nodeId = nodeIdCollision.Key;
                NodeIdInfo firstNodeIdInfo = nodeIdCollision.Value[0];
                StringBuilder names = new StringBuilder();
                HashSet<NodeIdInfo> hsInfos = new HashSet<NodeIdInfo>();
                foreach (NodeIdInfo nodeIdInfo in nodeIdCollision.Value)
                {
                    if (hsInfos.Contains(nodeIdInfo)==false)
                    {
                        hsInfos.Add(nodeIdInfo);
                        List<string> lNodeIdDisplayTexts = nodeIdInfo.GetNodeIdDisplayTexts(nodeId);
                        foreach (string nodeIdDisplayText in lNodeIdDisplayTexts)
                        {
                            if (names.Length > 0)
                            {
                                names.Append(", ");
                            }
                            names.Append(nodeIdDisplayText);
                        }
                    }
                }

                CanErrors error = new CanErrors(CanErrors.CanErrorType.Nodeid,
                    firstNodeIdInfo.metaDevice.ObjectGuid,
                    nodeId.ToString(),
                    names.ToString());
                lNodeErrors.Add(error);
            }
            return lNodeErrors;
        }
    }
}
