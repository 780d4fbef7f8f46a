using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{

  /// <summary>
  /// Type of possible Node Ids inside CANopen.
  /// </summary>
  public enum NodeIdType { 
    /// <summary>
    /// A normal node id.
    /// </summary>
    NodeId,
    /// <summary>
    /// A redundancy node id.
    /// </summary>
    RedundancyNodeId,
    /// <summary>
    /// A node id the heartbeat is produced to.
    /// </summary>
    HeartbeatProducerNodeId,
    /// <summary>
    /// A node id used fot SDOs.
    /// </summary>
    SdoChannelNodeId
  };

  /// <summary>
  /// Container managing all node ids used by a device.
  /// </summary>
  public class NodeIdInfo
  {
    /// <summary>
    /// The device's own node id; the other collections hold further ids the device uses.
    /// </summary>
    private readonly uint _uiNodeID;
    private HeartbeatProducingParameter? _heartbeatProducerSettings;
    /// <summary>
    /// Keyed by SDO channel object index, so each index holds one node id; a repeated index makes
    /// Add throw.
    /// </summary>
    private readonly SortedList<uint, uint> _additionalSDOChannelsByIndex = new SortedList<uint, uint>();
    private readonly HashSet<uint> _redundancyNodeIds = new HashSet<uint>();

    /// <summary>
    /// Initializes a new instance of the <see cref="NodeIdInfo"/> class.
    /// </summary>
    /// <param name="metadevice">The metadevice.</param>
    /// <param name="nodeId">The node identifier.</param>
    public NodeIdInfo(IMetaObject metadevice, uint nodeId) {
      metaDevice = metadevice;
      _uiNodeID = nodeId;
    }

    /// <summary>
    /// The metadevice object.
    /// </summary>
    public IMetaObject metaDevice {get;}
    /// <summary>
    /// Gets the name of the device.
    /// </summary>
    /// <value>The name of the device.</value>
    public string DeviceName {
      get {
        return metaDevice.Name;
      }
    }

    /// <summary>
    /// Adds an SDO channel.
    /// </summary>
    /// <param name="sdoChannelIndex">The SDO channel object index.</param>
    /// <param name="nodeId">The node id.</param>
    public void AddAdditionalSdoChannel(uint sdoChannelIndex, uint nodeId) {
      // SortedList.Add throws ArgumentException when the channel index is already present.
      _additionalSDOChannelsByIndex.Add(sdoChannelIndex, nodeId);
    }

    /// <summary>
    /// Adds the heartbeat producer settings.
    /// </summary>
    /// <param name="producerSettings">The producer heartbeat settings.</param>
    public void AddHeartbeatProducerSettings(HeartbeatProducingParameter producerSettings) {
      // Replaces any earlier settings; only one heartbeat producer is kept.
      _heartbeatProducerSettings = producerSettings;
    }

    /// <summary>
    /// Adds the redundancy node id.
    /// </summary>
    /// <param name="nodeId">The node id of the redundanced slave.</param>
    public void AddRedundancyNodeId(uint nodeId) {
      _redundancyNodeIds.Add(nodeId);
    }

    /// <summary>
    /// Get SDO channels by node identifier.
    /// </summary>
    /// <param name="nodeId">The node id.</param>
    /// <returns>A list of SDO channel object indices.</returns>
    public List<uint> GetSdoChannelsByNodeId(uint nodeId) {
      // Several channels may share a node id; the result is in ascending index order.
      return _additionalSDOChannelsByIndex.Where(item => item.Value == nodeId).Select(item => item.Key).ToList();
    }

    /// <summary>
    /// Gets all node id types.
    /// </summary>
    /// <param name="nodeId">The node identifier.</param>
    /// <returns>List of <see cref="NodeIdType"/> the node id is assigned to.</returns>
    public List<NodeIdType> GetNodeIdTypes(uint nodeId) {
      // One id can have several types, for example both the device id and an SDO channel id.
      List<NodeIdType> lTypes = new List<NodeIdType>();
      if (nodeId == _uiNodeID) {
        lTypes.Add(NodeIdType.NodeId);
      }
      if (_redundancyNodeIds.Contains(nodeId)) {
        lTypes.Add(NodeIdType.RedundancyNodeId);
      }
      if (_heartbeatProducerSettings.HasValue) {
        HeartbeatProducingParameter heartbeat = _heartbeatProducerSettings.Value;
        // A heartbeat producer id equal to the device's own id is reported only as NodeId, never
        // twice.
        if (heartbeat.uiNodeID != _uiNodeID && heartbeat.uiNodeID == nodeId) {
          lTypes.Add(NodeIdType.HeartbeatProducerNodeId);
        }
      }
      if (_additionalSDOChannelsByIndex.ContainsValue(nodeId)) {
        lTypes.Add(NodeIdType.SdoChannelNodeId);
      }
      return lTypes;
    }

    /// <summary>
    /// Gets string representations of all node id types.
    /// </summary>
    /// <param name="nodeId">The node identifier.</param>
    /// <returns>List of string representations for the node id.</returns>
    public List<string> GetNodeIdDisplayTexts(uint nodeId) {
      List<string> lstDisplay = new List<string>();
      List<NodeIdType> lNodeIdTypes = GetNodeIdTypes(nodeId);
      bool bSDOsFound = false;
      foreach (NodeIdType type in lNodeIdTypes) {
        switch(type) {
          case NodeIdType.NodeId:
            lstDisplay.Add(metaDevice.Name ?? "");
            break;
          case NodeIdType.RedundancyNodeId:
            lstDisplay.Add(metaDevice.Name + " (" + Strings.RedundancyNodeId + ")");
            break;
          case NodeIdType.HeartbeatProducerNodeId:
            lstDisplay.Add(metaDevice.Name + " (" + Strings.HeartbeatProducerNodeID + ")");
            break;
          case NodeIdType.SdoChannelNodeId:
            // SdoChannelNodeId appears at most once, but one entry is added for each channel using
            // this id.
            if (!bSDOsFound) {
              bSDOsFound = true;
              List<uint> lSDOChannelObjects = GetSdoChannelsByNodeId(nodeId);
              foreach (uint objIndex in lSDOChannelObjects) {
                lstDisplay.Add(string.Format("{0} ({1} {2})", metaDevice.Name, Strings.SDOChannel, objIndex));
              }
            }
            break;
          default:
            // Reached only if a NodeIdType value is added without a case here.
            throw new InvalidOperationException("Unexpected Case");
        }
      }
      return lstDisplay;
    }

    /// <summary>
    /// Check if NodeId Is available for this device.
    /// </summary>
    /// <param name="nodeId">The node identifier to check.</param>
    /// <returns>True if node id is inside this device, otherwise false.</returns>
    public bool HasNodeId(uint nodeId) {
      // Unlike GetNodeIdTypes, a heartbeat producer id equal to the device's own id counts here
      // too; the result is the same since that id matches anyway.
      return nodeId == _uiNodeID ||
             _additionalSDOChannelsByIndex.ContainsValue(nodeId) ||
             HasHeartbeatProducerNodeId(nodeId) ||
             _redundancyNodeIds.Contains(nodeId);
    }

    /// <summary>
    /// Check if the given nodeId is equal to the heartbeat producer node id.
    /// </summary>
    /// <param name="nodeId">The node identifier to be checked.</param>
    /// <returns><c>true</c> if heartbeat producer node id is found, <c>false</c> otherwise.</returns>
    public bool HasHeartbeatProducerNodeId(uint nodeId) {
      return _heartbeatProducerSettings.HasValue && _heartbeatProducerSettings.Value.uiNodeID == nodeId;
    }

    /// <summary>
    /// Gets a list of all node ids inside the device.
    /// </summary>
    /// <returns>List with node ids.</returns>
    public List<uint> GetNodeIds() {
      // The list may hold duplicates when SDO channels or redundancy ids repeat the device id.
      List<uint> lNodeIds = new List<uint>();
      lNodeIds.Add(_uiNodeID);
      lNodeIds.AddRange(_additionalSDOChannelsByIndex.Values);
      lNodeIds.AddRange(_redundancyNodeIds);
      if (_heartbeatProducerSettings.HasValue && _heartbeatProducerSettings.Value.uiNodeID != _uiNodeID) {
        lNodeIds.Add(_heartbeatProducerSettings.Value.uiNodeID);
      }
      return lNodeIds;
    }

    /// <summary>
    /// Gets the heartbeat producer settings.
    /// </summary>
    public HeartbeatProducingParameter? HeartbeatProducerSettings => _heartbeatProducerSettings;
  }
}
