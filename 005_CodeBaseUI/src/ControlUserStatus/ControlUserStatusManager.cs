/*
 * Stores and restores per-user state of WinForms controls under the user-projects option root.
 * AddHandler gives each handler SaveControlStatus as its save callback, and handlers push single
 * named values through it. Those values land under MainKey, then the object GUID, then a key name
 * built per control. RestoreAll walks the same path and gives each handler its own subkey.
 */
using PELTELOR.ElreVia.Core.Options;
using CodeBase;
using CodeBase.Extensions;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CodeBaseUI.ControlUserStatus
{
    public class ControlUserStatusManager
    {
        /// <summary>
        /// First path segment under the user-projects root, shared by every manager instance; the
        /// object GUID below it separates objects.
        /// </summary>
        private const string MainKey = "{7d11670f-9997-4e6d-a478-cfc906db6036}";

        private readonly Guid _objectGuid;
        private readonly string _managerIdentifier;
        private readonly List<IControlUserStatusHandler> _handlers;

        public ControlUserStatusManager(Guid objectGuid, string managerIdentifier)
        {
            _objectGuid = objectGuid;
            _managerIdentifier = managerIdentifier;
            _handlers = new List<IControlUserStatusHandler>();
        }

        /// <summary>
        /// Fetched from the option storage on every access rather than cached.
        /// </summary>
        private static IOptionKey UserProjectRootKey
        {
            get
            {
                return AP.Deps.OptionStorage.GetRootKey(OptionRoot.UserProjects);
            }
        }

        /// <summary>
        /// Add GUI element handler
        /// </summary>
        public void AddHandler(IControlUserStatusHandler handler)
        {
            _handlers.Add(handler);
            // Replaces any callback the handler already had, so a handler follows only the last
            // manager it was added to.
            handler.SaveControlStatus = SaveControlStatus;
        }

        public void RestoreAll()
        {
            // A null key means nothing has been saved for this object yet, so every control keeps
            // its current state.
            IOptionKey managerGuidKey = UserProjectRootKey.OpenSubKeyByPath(MainKey, _objectGuid.ToString());
            if (managerGuidKey == null)
            {
                return;
            }

            foreach (IControlUserStatusHandler handler in _handlers)
            {
                // Must match the name SaveControlStatus builds, or saved values are never found
                // again.
                IOptionKey controlSubKey = managerGuidKey.OpenSubKeyByPath(GetKeyName(handler.Control));
                if (controlSubKey != null)
                {
                    handler.Restore(controlSubKey);
                }
            }
        }

        public void SaveControlStatus(Control control, string name, object value)
        {
            // Creates any missing levels, so the first save for a control builds the whole path.
            IOptionKey key = CreateSubKeys(UserProjectRootKey, new[] { MainKey, _objectGuid.ToString(), GetKeyName(control) });
            key[name] = value;
        }

        private string GetKeyName(Control control)
        {
            // For example, identifier "Devices" and a DeviceDataGrid named "grid1" give
            // "Devices/CodeBaseUI.Grid.DeviceDataGrid/grid1"; two controls with the same type and
            // name share one key.
            return $"{_managerIdentifier}/{control.GetType().FullName}/{control.Name}";
        }

        /// <summary>
        /// Creates or opens each name in order, each below the previous key; an empty array returns
        /// parentKey unchanged.
        /// </summary>
        internal static IOptionKey CreateSubKeys(IOptionKey parentKey, string[] subKeyNames)
        {
            IOptionKey currentKey = parentKey;
            foreach (string subKeyName in subKeyNames)
            {
                currentKey = currentKey.CreateSubKey(subKeyName);
            }
            return currentKey;
        }
    }
}
