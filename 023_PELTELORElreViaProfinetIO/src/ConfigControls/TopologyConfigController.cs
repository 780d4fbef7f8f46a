/*
 * Keeps a topology editor in step with the PROFINET configuration and writes peer-port changes
 * back into it. The constructor subscribes to the config-reloaded event and Dispose unsubscribes,
 * and a redisplay happens only when the config's refresh counter has moved. Every editing path
 * sets inUpdate, locks the control and wraps its work in one undoable compound action named "PN
 * Topo-Update"; a finally block closes that action before unlocking. Import reconciles scanned
 * neighbour data first with the stations' configured ports and then with the controller's, using
 * FindPDPortData to decode subslot numbers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Topology;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
  /// <summary>
  /// Identifies a tree node by device guid plus port number, where station nodes use port 0.
  /// Compare keys through Comparer, because the class itself defines no equality of its own.
  /// </summary>
  class TopologyNodeKey
  {
    internal Guid objectGuid;
    internal ushort portNr;

    internal TopologyNodeKey()
    {
    }

    internal TopologyNodeKey(Guid objectGuid, ushort portNr)
    {
      this.objectGuid = objectGuid;
      this.portNr = portNr;
    }

    internal static EqualityComparer Comparer
    {
      get { return _comparer; }
    }

    private static EqualityComparer _comparer = new EqualityComparer();
  }

  class EqualityComparer : IEqualityComparer<TopologyNodeKey>
  {
    public bool Equals(TopologyNodeKey x, TopologyNodeKey y)
    {
      // The same reference, including two nulls, counts as equal before any field is compared.
      if (x == y)
      {
        return true;
      }
      
      return x.portNr == y.portNr
        && x.objectGuid == y.objectGuid;
    }

    public int GetHashCode(TopologyNodeKey obj)
    {
      // The port number is scaled by 5713 before it is added to the guid hash. For example, port 2
      // adds 11426.
      return obj.objectGuid.GetHashCode()
        + obj.portNr * 5713;
    }
  }
  
  class TopologyConfigController : IDisposable
  {
    private readonly TopologyConfigControl control;
    private readonly TopologyConfigUtil configUtil = new TopologyConfigUtil();
    /// <summary>
    /// True while an edit or an import runs. PeerStationPortEditor.BeginEdit checks this flag and
    /// opens no popup while it is set.
    /// </summary>
    internal bool inUpdate;

    internal TopologyConfigController(TopologyConfigControl control)
    {
      this.control = control;
      APEnvironment.ConfigController.PNConfigReloaded += ProjectChanged;
    }

    internal PNIOConfig PNConfig
    {
      get
      {
        // Fetched anew from the editor on every access, so each use sees the editor's current
        // config, or null when there is none.
        return control.ConnectorEditor.GetPNConfig();
      }
    }

    /// <summary>
    /// Refresh counter of the config that was last displayed. ProjectChanged compares against it to
    /// ignore reloads that carry the same counter.
    /// </summary>
    uint refreshCount;

    void ProjectChanged(object sender, EventArgs e)
    {
      var pn = this.PNConfig;
      if (pn != null && pn.refreshCount != refreshCount)
      {
        this.DisplayData();
      }
    }

    internal void DisplayData()
    {
      try
      {
        var pn = this.PNConfig;
        if (pn != null)
        {
          // Recorded before the display, so later reload events that carry this same counter are
          // ignored.
          refreshCount = pn.refreshCount;
          control.DisplayData(pn);
          control.ValidateInput();
        }
      }
      catch (Exception ex)
      {
        // Display failures are reported through the message service instead of escaping the reload
        // event handler.
        APEnvironment.MessageService.Error
        (
          "Error Displaying Topo-Data: " + ex.Message,
          "ErrorDisplayTopoData"
        );
      }
    }

    public void Dispose()
    {
      APEnvironment.ConfigController.PNConfigReloaded -= ProjectChanged;
    }

    internal int PrimaryProjectHandle
    {
      get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
    }

    internal void DeletePeerStation(TopologyConfigPortNode portNode)
    {
      inUpdate = true;
      control.Lock();
      var undoManager = APEnvironment.ObjectMgr.GetUndoManager(this.PrimaryProjectHandle);
      // Every change that DeletePeerPortConfig makes below lands in one compound undo step.
      undoManager.BeginCompoundAction("PN Topo-Update");
      try
      {
        PNIOConfig pnConfig = portNode.TopoController.PNConfig;
        PNDevice slaveConfig = portNode.SlaveConfig;
        this.configUtil.DeletePeerPortConfig(pnConfig, slaveConfig, portNode.PortData);
      }
      catch
      {
      }
      finally
      {
        // Runs even when the delete throws, so the compound action is closed, inUpdate is cleared
        // and the control is unlocked.
        undoManager.EndCompoundAction();
        inUpdate = false;
        control.Unlock();
      }
    }

    internal void DeletePeerStations(List<TopologyConfigPortNode> portNodes)
    {
      inUpdate = true;
      control.Lock();
      var undoManager = APEnvironment.ObjectMgr.GetUndoManager(this.PrimaryProjectHandle);
      undoManager.BeginCompoundAction("PN Topo-Update");
      try
      {
        // Each port node's peer is cleared inside the same compound action, so a single undo
        // restores them all.
        foreach (var portNode in portNodes)
        {
          PNIOConfig pnConfig = portNode.TopoController.PNConfig;
          PNDevice slaveConfig = portNode.SlaveConfig;
          this.configUtil.DeletePeerPortConfig(pnConfig, slaveConfig, portNode.PortData);
        }
      }
      catch
      {
      }
      finally
      {
        undoManager.EndCompoundAction();
        inUpdate = false;
        control.Unlock();
      }
    }

    internal void UpdatePeerPort(TopologyConfigPortNode portNode, string peerStationName, ushort peerPortNr)
    {
      inUpdate = true;
      control.Lock();
      var undoManager = APEnvironment.ObjectMgr.GetUndoManager(this.PrimaryProjectHandle);
      undoManager.BeginCompoundAction("PN Topo-Update");
      try
      {
        PNIOConfig pn = portNode.TopoController.PNConfig;
        PNDevice slaveConfig = portNode.SlaveConfig;
        uint? cableDelay = null; 
        // A cable delay is set only when both this device and the named peer device are IRT; in
        // every other case null is passed.
        if (slaveConfig.IsIRT)
        {
          PNDevice peerSlaveConfig = pn.FindDevice(peerStationName);
          if (peerSlaveConfig != null && peerSlaveConfig.IsIRT)
          {
            // cable-delay between two IRT partners is preset to 600
            cableDelay = 600;
          }
        }
        this.configUtil.UpdatePeerPortConfig(pn, slaveConfig, portNode.PortData, peerStationName, peerPortNr, cableDelay);
      }
      catch
      {
      }
      finally
      {
        undoManager.EndCompoundAction();
        inUpdate = false;
        control.Unlock();
      }
    }

    internal SlaveConfig FindStation(string stationName)
    {
      // Matches station names case-insensitively and returns the first matching device, or null
      // when none matches.
      return PNConfig.slaveDevices.Find(x => string.Equals(x.slaveCom.StationName, stationName, StringComparison.InvariantCultureIgnoreCase));
    }

    internal void Import(List<TopoScanItem> items, List<PortData> controllerPorts)
    {
      var configManager = APEnvironment.ConfigController.ConfigManager;
      var projectHandle = this.PrimaryProjectHandle;

      inUpdate = true;
      control.Lock();
      var undoManager = APEnvironment.ObjectMgr.GetUndoManager(this.PrimaryProjectHandle);
      undoManager.BeginCompoundAction("PN Topo-Update");
      try
      {
        // Each scan item is matched to a configured station through the station name it reported.
        foreach (var element in items)
        {
          if (element.pdData != null)
          {
            var stationName = string.Empty;
            // If several entries carry an interface, the last one's station name wins. If none
            // does, the empty name is looked up.
            foreach (PDRealData pdData in element.pdData)
            {
              if (pdData.pdInterface != null)
              {
                stationName = pdData.pdInterface.OwnStationName;
              }
            }

            SlaveConfig slaveConfig = FindStation(stationName);
            if (slaveConfig != null)
            {
              // First pass: clear the configured peers of ports whose scan shows no neighbour. A
              // configured peer with port 0 and an empty station name already counts as unset and
              // is left alone.
              foreach (PDevConfig pdev in slaveConfig.pdevs)
              {
                foreach (PortData portData in pdev.ports)
                {
                  PDPortDataReal pdPortDataReal = FindPDPortData(element.pdData, pdev.interfaceNr, portData.PortNr);
                  if (pdPortDataReal != null)
                  {
                    if (pdPortDataReal.peers == null || pdPortDataReal.peers.Length == 0)
                    {
                      bool delete = portData.peerPort != null && (portData.peerPort.portNr != 0 || !string.IsNullOrEmpty(portData.peerPort.StationName));
                      if (delete)
                      {
                        configUtil.DeletePeerPortConfig(PNConfig, slaveConfig, portData);
                      }
                    }
                  }
                }
              }

              // Second pass runs after every delete above. Only the first scanned peer is used,
              // and the config is written only when the port number or the station name (ignoring
              // case) differs.
              foreach (PDevConfig pdev in slaveConfig.pdevs)
              {
                foreach (PortData portData in pdev.ports)
                {
                  PDPortDataReal pdPortDataReal = FindPDPortData(element.pdData, pdev.interfaceNr, portData.PortNr);
                  if (pdPortDataReal != null)
                  {
                    if (pdPortDataReal.peers != null && pdPortDataReal.peers.Length != 0)
                    {
                      var peer = pdPortDataReal.peers[0];
                      var peerPortConfig = configUtil.ConvertPeerData(peer);
                      if (peerPortConfig != null)
                      {
                        bool update = portData.peerPort == null || portData.peerPort.portNr != peerPortConfig.portNr || !string.Equals(portData.peerPort.StationName, peerPortConfig.StationName, StringComparison.InvariantCultureIgnoreCase);
                        if (update)
                        {
                          uint? cableDelay = null;
                          // A scanned cable delay is carried over only for IRT stations or ports
                          // that already have a delay. It must also be positive, and either larger
                          // than the configured delay or no peer may be configured yet. For
                          // example, configured 400 and scanned 650 gives 650; configured 700
                          // gives null.
                          if (slaveConfig.IsIRT || portData.peerPort?.CableDelay > 0)
                          {
                            if (peerPortConfig.CableDelay > 0)
                            {
                              if (portData.peerPort != null)
                              {
                                if (portData.peerPort.CableDelay < peerPortConfig.CableDelay)
                                {
                                  cableDelay = peerPortConfig.CableDelay;
                                }
                              }
                              else
                              {
                                cableDelay = peerPortConfig.CableDelay;
                              }
                            }
                          }
                          configUtil.UpdatePeerPortConfig(PNConfig, slaveConfig, portData, peerPortConfig.StationName, peerPortConfig.portNr, cableDelay);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }

        // synchronize the peer-port-configuration of the controller
        // with the scanned controller ports
        foreach (var pdev in this.PNConfig.pdevs)
        {
          foreach (PortData portData in pdev.ports)
          {
            // Scanned controller ports are matched by port number. Configured ports with no
            // scanned counterpart stay untouched.
            PortData controllerPort = controllerPorts.Find(p => p.PortNr == portData.PortNr);
            if (controllerPort != null)
            {
              // A scanned controller port counts as connected unless its peer has port number 0
              // and an empty station name; a null peer takes the other branch.
              if (controllerPort.peerPort != null
                && (controllerPort.peerPort.portNr != 0
                || !string.IsNullOrEmpty(controllerPort.peerPort.StationName)))
              {
                bool update = portData.peerPort == null || controllerPort.peerPort.portNr != portData.peerPort.portNr || !string.Equals(controllerPort.peerPort.StationName, portData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase);
                if (update)
                {
                  // The cable delay worked out in this block is passed on to the configured
                  // controller port.
                  uint? cableDelay = null;
                  // Same cable-delay rule as for stations, here taking the delay from the scan
                  // item of the peer station.
                  SlaveConfig slaveConfig = FindStation(controllerPort.peerPort.StationName);
                  if (slaveConfig != null && (slaveConfig.IsIRT || portData.peerPort?.CableDelay > 0))
                  {
                    TopoScanItem controllerItem = items.Find(d => string.Equals(d.slave.scanInfo.StationName, slaveConfig.StationName, StringComparison.InvariantCultureIgnoreCase));
                    if (controllerItem != null)
                    {
                      PDPortDataReal pdData = FindPDPortData(controllerItem.pdData, pdev.interfaceNr, portData.PortNr);
                      if (pdData != null && pdData.peers != null && pdData.peers.Length > 0)
                      {
                        var peer = pdData.peers[0];
                        var peerPortConfig = configUtil.ConvertPeerData(peer);
                        if (peerPortConfig != null && peerPortConfig.CableDelay > 0)
                        {
                          if (portData.peerPort != null)
                          {
                            if (portData.peerPort.CableDelay < peerPortConfig.CableDelay)
                            {
                              cableDelay = peerPortConfig.CableDelay;
                            }
                          }
                          else
                          {
                            cableDelay = peerPortConfig.CableDelay;
                          }
                        }
                      }
                    }
                  }
                  // The controller config is passed both as the configuration and as the device
                  // whose port is changed.
                  configUtil.UpdatePeerPortConfig(PNConfig, PNConfig, portData, controllerPort.peerPort.StationName, controllerPort.peerPort.portNr, cableDelay);
                }
              }
              else
              {
                // no peer on the scanned controller port
                bool delete = portData.peerPort != null && !string.IsNullOrEmpty(portData.peerPort.StationName);
                // Only a configured peer that has a station name is removed; a peer holding just a
                // port number is kept.
                if (delete)
                {
                  configUtil.DeletePeerPortConfig(PNConfig, PNConfig, portData);
                }
              }
            }
          }
        }
      }
      finally
      {
        // Import has no catch block, so an exception propagates to the caller only after the
        // compound action is closed and the control unlocked.
        undoManager.EndCompoundAction();
        this.inUpdate = false;
        control.Unlock();
      }
    }

    /// <summary>
    /// Decodes each entry's subslot: the top nibble is the slot type, the next nibble the interface
    /// number and the low byte the port. For example, 0x8102 gives type 0x8000, interface 1 and
    /// port 2. Only types 0x8000 and 0x9000 qualify; the first hit is returned, or null if there is
    /// none.
    /// </summary>
    private PDPortDataReal FindPDPortData(List<PDRealData> pdDatas, ushort interfaceNr, ushort portNr)
    {
      foreach (PDRealData pdData in pdDatas)
      {
        PDPortDataReal portData = pdData.portData;
        if (portData != null)
        {
          ushort slotType = (ushort)(portData.subslot & 0xF000);
          ushort curIfNr = (ushort)((portData.subslot & 0x0F00) >> 8);
          ushort curPortNr = (ushort)((portData.subslot) & 0xFF);

          if (slotType == 0x8000 || slotType == 0x9000)
          {
            if (curIfNr == interfaceNr && curPortNr == portNr)
            {
              return portData;
            }
          }
        }
      }
      return null;
    }

  }
}
