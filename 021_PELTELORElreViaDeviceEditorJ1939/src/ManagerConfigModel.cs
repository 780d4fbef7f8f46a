/*
 * Lets the J1939 manager page pick a default database among the files in the J1939 database folder
 * and keeps its file name in the manager's parameter. DatabaseList rescans the folder on each
 * read, and DefaultDatabaseNode marks one node as default and signals a list change so the display
 * updates. LoadData resolves the stored file name to a node from that list, and SaveData writes
 * back only the chosen node's file name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    class ManagerConfigModel : AbstractViewModel
    {
        #region Private fields
        private BindingList<DatabaseNode> _databaseList = new BindingList<DatabaseNode>();
        private DatabaseNode _defaultDataBaseNode;
        #endregion Privates

        #region Parameter Properties

        public DatabaseNode DefaultDatabaseNode
        {
            get { return _defaultDataBaseNode; }
            // Clears the mark on the previous default before setting it on the new node, so at
            // most one node carries IsDefaultDatabase.
            set
            {
                if (_defaultDataBaseNode != null)
                {
                    _defaultDataBaseNode.IsDefaultDatabase = false;
                }
                if (value != null)
                {
                    _defaultDataBaseNode = value;
                    _defaultDataBaseNode.IsDefaultDatabase = true;
                }
                NotifyPropertyChanged("DefaultDatabaseNode");
                // DatabaseList has to be refreshed, because of the content displayed bold
                RefreshDatabaseList();
            }
        }

        /// <summary>
        /// Each read reconciles the cached list with the folder: nodes whose files are gone are
        /// dropped, new files are added, and the result is sorted into a fresh BindingList, so
        /// callers get a new instance every time. Matching relies on DatabaseNode equality.
        /// </summary>
        public BindingList<DatabaseNode> DatabaseList
        {
            get
            {
                //check if the database path exists
                if (!Directory.Exists(J1939Helper.GetDatabaseFolder()))
                {
                    // A missing folder also resets the cache to an empty list.
                    _databaseList = new BindingList<DatabaseNode>();
                    return _databaseList;
                }

                List<DatabaseNode> filesInDatabaseFolder = J1939Helper.GetDatabases();
                // Delete all obsolete databaseNodes
                List<DatabaseNode> obsoleteNodes = new List<DatabaseNode>();
                foreach (DatabaseNode node in _databaseList)
                {
                    if (!filesInDatabaseFolder.Contains(node))
                    {
                        obsoleteNodes.Add(node);
                    }
                }
                // Removal runs in a second loop because a BindingList cannot be changed while it
                // is being enumerated.
                foreach (DatabaseNode node in obsoleteNodes)
                {
                    _databaseList.Remove(node);
                }

                // Add new files to databaseNodes
                foreach (DatabaseNode file in filesInDatabaseFolder.Where((database) => { return !_databaseList.Contains(database); }))
                {
                    _databaseList.Add(file);
                }
                // Sorting by DisplayName builds a new list; for example, nodes shown as b and a
                // come back as a, b.
                _databaseList = new BindingList<DatabaseNode>(_databaseList.OrderBy((database) => { return database.DisplayName; }).ToList());
                return _databaseList;
            }
        }

        /// <summary>
        /// Only raises the notification; the rescan itself happens when a bound view reads
        /// DatabaseList again.
        /// </summary>
        public void RefreshDatabaseList()
        {
            this.NotifyPropertyChanged("DatabaseList");
        }

        public string PreInstalledDatabase { get; private set; }

        #endregion Parameter Properties

        #region public methods
        public override void LoadData(IConnector con)
        {
            try
            {
                if (con != null && con.HostParameterSet != null && con.HostParameterSet.Contains(J1939Constants.MANAGER_DATABASE_NAME))
                {
                    // The parameter's value names the chosen file and its default value names the
                    // preinstalled one, both relative to the database folder. Reading DatabaseList
                    // rescans the folder, and a stored name with no matching file yields null, so
                    // no node ends up marked as default.
                    IParameter dbparam = con.HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME);
                    // load name of default database file
                    string databaseName = dbparam.Value;
                    // Path to within database folder
                    PreInstalledDatabase = Path.Combine(J1939Helper.GetDatabaseFolder(), dbparam.DefaultValue);
                    // Id of parameter name has to match File name of J1939 Database
                    string dbPath = Path.Combine(J1939Helper.GetDatabaseFolder(), databaseName);
                    // Get Database Object to load
                    DatabaseNode obj = DatabaseList.FirstOrDefault(database => database.Equals(new DatabaseNode(dbPath)));

                    DefaultDatabaseNode = obj;
                }
            }
            catch
            {
            }
        }

        public override void SaveData(IConnector con)
        {
            try
            {
                // save name of default database into parameter
                if (con != null && con.HostParameterSet != null && con.HostParameterSet.Contains(J1939Constants.MANAGER_DATABASE_NAME))
                {
                    // Only the file name is stored, which LoadData later combines with the
                    // database folder; when there is no default, an empty string is written.
                    con.HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME).Value = DefaultDatabaseNode != null ? Path.GetFileName(DefaultDatabaseNode.FilePath) : string.Empty;
                }
            }
            catch
            {
            }
        }

        #endregion public methods
    }
}
