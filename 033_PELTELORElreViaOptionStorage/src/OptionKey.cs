using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OptionStorage
{
    /// <summary>
    /// Represents a key in the OptionStorage. OptionKeys store OptionValues and other OptionKeys as SubKeys.
    /// </summary>
    [TypeGuid("{54DD0EAC-A6D8-46f2-8C27-2F43C7E49861}")]
    [StorageVersion("3.3.0.0")]
    public class OptionKey : GenericObject2, IOptionKey2
    {
        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        string _stName;

        [DefaultSerialization("SubKeys")]
        [StorageVersion("3.3.0.0")]
        Hashtable _subKeys = new Hashtable();

        [DefaultSerialization("Values")]
        [StorageVersion("3.3.0.0")]
        Hashtable _values = new Hashtable();

        bool _isLiveOptionKey = false;

        internal bool _useLiveAccess = true;

        OptionStorage _storage = null;
        OptionKey _parentKey = null;
        bool _bInQueryCustomizedValue = false;
        string _stPath = null;

        /// <summary>
        /// Creates an OptionKey.
        /// </summary>
        public OptionKey() { }
        internal OptionKey(OptionKey parentKey, string stName, bool bShared = false)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");

            _stName = stName;
            _isLiveOptionKey = bShared;
            SetParent(parentKey);
        }

        internal OptionKey ( OptionStorage storage, OptionKey parentKey, string stName, bool bShared = false )
        {
            if ( storage == null )
                throw new ArgumentNullException ( "storage" );
            if ( stName == null )
                throw new ArgumentNullException ( "stName" );
            
            _stName = stName;
            _isLiveOptionKey = bShared;
            SetStorageAndParent( storage, parentKey );
        }

        /// <summary>
        /// Sets the storage and parent for the OptionKey.
        /// </summary>
        public void SetStorageAndParent ( OptionStorage storage, OptionKey parentKey )
        {
            if ( storage == null )
                throw new ArgumentNullException( "storage" );

            _storage = storage;
            _parentKey = parentKey;
            
            // Always true after the null check above; every value is announced as created and
            // changed because the key now joins a storage that has not seen it.
            if( _storage != null )
			{
				foreach ( DictionaryEntry dictionaryEntry in _values )
				{
					_storage.RaiseCreated( this, (string)dictionaryEntry.Key );
					_storage.RaiseChanged( this, (string)dictionaryEntry.Key );
				}
			}
			// Recurses so the whole subtree shares the same storage and each child points at this
			// key as parent.
			foreach ( DictionaryEntry dictionaryEntry in _subKeys )
			{
				((OptionKey)dictionaryEntry.Value).SetStorageAndParent ( storage, this );
			}
        }

        /// <summary>
        /// Sets the parent for the OptionKey.
        /// </summary>
        public void SetParent(OptionKey parentKey)
        {
            _parentKey = parentKey;

            // Only the parent changes here, so values are reported as changed, not created; with
            // no storage yet there is no one to notify.
            if (_storage != null)
            {
                foreach (DictionaryEntry dictionaryEntry in _values)
                {
                    _storage.RaiseChanged(this, (string)dictionaryEntry.Key);
                }
            }
            foreach (DictionaryEntry dictionaryEntry in _subKeys)
            {
                ((OptionKey)dictionaryEntry.Value).SetParent(this);
            }
        }

        #region IOptionKey Members

        /// <summary>
        /// Returns the name of the OptionKey.
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
        }

        /// <summary>
        /// Returns the parent of the OptionKey.
        /// </summary>
        public IOptionKey ParentKey
        {
            get
            {
                return _parentKey;
            }
        }

        /// <summary>
        /// Returns an array with the names of all subkeys of this OptionKey.
        /// </summary>
        public string[] SubKeyNames
        {
            get
            {
                if (_isLiveOptionKey)
                {
                    // Live subkeys are looked up by this key's name alone, not its path, so two
                    // live keys with the same name get the same list.
                    return _storage.GetLiveSubkeyNamesForParent(Name);
                }
                else
                {
                    ICollection keys = _subKeys.Keys;
                    string[] names = new string[keys.Count];
                    keys.CopyTo(names, 0);
                    return names;
                }
            }
        }

        /// <summary>
        /// Returns an array with the names of all values of this OptionKey.
        /// </summary>
        public string[] ValueNames
        {
            get
            {
                ICollection keys = _values.Keys;
                string[] names = new string[keys.Count];
                keys.CopyTo(names, 0);
                return names;
            }
        }

        internal bool IsLiveOptionKey
        {
            // A key is treated as live only while both its shared flag and UseLiveAccess are set;
            // clearing UseLiveAccess makes it use local tables.
            get { return this._isLiveOptionKey && UseLiveAccess; }
            set { this._isLiveOptionKey = value; }
        }

        internal bool UseLiveAccess
        {
            get { return this._useLiveAccess; }
            set { this._useLiveAccess = value; }
        }

        /// <summary>
        /// Creates or opens a sub key with the given name.
        /// </summary>
        public IOptionKey CreateSubKey(string stSubKey)
        {
            return CreateSubKey(stSubKey, false);
        }

        /// <summary>
        /// Creates or opens a sub key with the given name.
        /// </summary>
        /// <remarks>
        /// if bShared is true, a LiveOption is creates.
        /// </remarks>
        public IOptionKey CreateSubKey(string stSubKey, bool bShared)
        {
            // Checked before the flag is set, so the project root never turns live.
            if (bShared && Name == "<ProjectRoot>")
            {
                throw new NotSupportedException("LiveOptions are not allowed for the project root!");
            }

            // Without a storage there is no live folder: the subkey is created non-shared and kept
            // in this key's own table, which the storage takes over when the key joins one.
            bShared &= _storage != null;

            // A shared subkey turns this key live as well, so it finds the subkey in the live
            // folder; a non-shared subkey leaves this key's flag as it is.
            this._isLiveOptionKey |= bShared;

            // An existing subkey is returned as it is, even if bShared asks for a different mode.
            if (HasSubKey(stSubKey))
            {
                return OpenSubKey(stSubKey);
            }

            IOptionKey optionKey;
            if (_storage != null)
            {
                optionKey = new OptionKey(_storage, this, stSubKey, bShared);
            }
            else
            {
                // Without a storage the subkey is always created non-shared, whatever bShared
                // says.
                optionKey = new OptionKey(this, stSubKey, false);
            }
            // Shared subkeys live in the storage registry and are not put in _subKeys, so
            // SubKeyNames and DeleteSubKey of a non-live key never see them.
            if (bShared)
            {
                if (_storage != null)
                {
                    _storage.RegisterLiveSubKey(this, optionKey, stSubKey);
                }
            }
            else
            {
                _subKeys[stSubKey] = optionKey;
            }
            return optionKey;
        }

        /// <summary>
        /// Opens a specific subkey by name.
        /// </summary>
        public IOptionKey OpenSubKey(string stSubKey)
        {
            if (this.IsLiveOptionKey)
            {
                if (this.HasSubKey(stSubKey))
                {
                    return _storage.OpenLiveSubKey(this, stSubKey);
                }
                else
                {
                    return null;
                }
            }

            if (HasSubKey(stSubKey))
            {
                return (IOptionKey)_subKeys[stSubKey];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes a subkey with the specified name.
        /// </summary>
        public void DeleteSubKey(string stSubKey)
        {
            if (this.IsLiveOptionKey)
            {
                this._storage.DeleteLiveOptionSubKey(this, stSubKey);
            }
            else
            {
                IOptionKey openSubKey = OpenSubKey(stSubKey);
                try
                {
                    if (_storage != null)
                    {
                        // Begin and end bracket the recursive deletes so notifications are
                        // batched; finally keeps them paired if a delete throws.
                        _storage.BeginUpdate();
                    }
                    if (openSubKey != null)
                    {
                        // Names are copied to arrays before deleting so the tables are not changed
                        // while being enumerated.
                        string[] idKeyNames = openSubKey.SubKeyNames;
                        string[] idValueNames = openSubKey.ValueNames;
                        foreach (string idKeyName in idKeyNames)
                        {
                            openSubKey.DeleteSubKey(idKeyName);
                        }
                        foreach (string idValueName in idValueNames)
                        {
                            openSubKey.DeleteValue(idValueName);
                        }
                        // Only removed when found; deleting a missing name does nothing.
                        _subKeys.Remove(stSubKey);
                    }
                }
                finally
                {
                    if (_storage != null)
                    {
                        _storage.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the OptionKey has a subkey with the given name, otherwise false.
        /// </summary>
        public bool HasSubKey(string stSubKey)
        {
            if (this.IsLiveOptionKey)
            {
                return _storage.HasLiveSubKey(this, stSubKey);
            }
            else
            {
                return stSubKey != null && _subKeys.ContainsKey(stSubKey);
            }
        }

        /// <summary>
        /// Set or gets a the value with the name stValue.
        /// </summary>
        /// <exception cref="System.ArgumentException">If there is no value with the specified name associated with this subkey.</exception>
        public object this[string stValue]
        {
            get
            {
                if (this.IsLiveOptionKey)
                {
                    return this._storage.ReadLiveOptionValue(this, stValue);
                }
                else
                {
                    object result;
                    // A vendor customization takes priority over the stored value, and is returned
                    // even when no stored value exists.
                    if (QueryCustomizedValue(stValue, out result))
                        return result;

                    if (stValue != null && _values.ContainsKey(stValue))
                    {
                        return _values[stValue];
                    }
                    else
                    {
                        throw new ArgumentException("There is no value with the specified name associated with this subkey.");
                    }
                }
            }
            set
            {
                if (this.IsLiveOptionKey)
                {
                    this._storage.SaveLiveOption(this, stValue, value);
                }
                else
                {
                    // A null name is ignored silently on set, while get throws for it.
                    if (stValue != null)
                    {
                        // Created is raised before the value is stored and Changed after it, so
                        // listeners of Created cannot read the new value yet.
                        if (!_values.ContainsKey(stValue) && _storage != null)
                            _storage.RaiseCreated(this, stValue);

                        _values[stValue] = value;

                        if (_storage != null)
                            _storage.RaiseChanged(this, stValue);
                    }
                }
            }
        }

        /// <summary>
        /// Delete a value by name.
        /// </summary>
        public void DeleteValue(string stValue)
        {
            if (this.IsLiveOptionKey)
            {
                this._storage.DeleteLiveOptionValue(this, stValue);
            }
            else if ((stValue != null) && this._values.ContainsKey(stValue))
            {
                this._values.Remove(stValue);

                if (this._storage != null)
                    this._storage.RaiseDeleted(this, stValue);
            }
        }

        /// <summary>
        /// Returns true if a value with the given name and type is present, otherwise false.
        /// </summary>
        public bool HasValue(string stValue, Type type)
        {
            if (this.IsLiveOptionKey)
            {
                if (this._storage == null)
                    return false;

                return this._storage.HasLiveValue(this, stValue, type);
            }
            else
            {
                object result;
                // A null value counts as matching any type; a null type matches any value.
                if (QueryCustomizedValue(stValue, out result))
                    return result == null || type == null || type.IsAssignableFrom(result.GetType());

                if (stValue != null && _values.ContainsKey(stValue))
                {
                    result = _values[stValue];
                    return result == null || type == null || type.IsAssignableFrom(result.GetType());
                }
                return false;
            }
        }

        bool QueryCustomizedValue(string stValue, out object value)
        {
            // Re-entry guard: looking up the customization could read options again, and a nested
            // call then sees no customization instead of recursing without end.
            if (_bInQueryCustomizedValue)
            {
                value = null;
                return false;
            }

            try
            {
                _bInQueryCustomizedValue = true;
                if (APEnvironment.Engine.OEMCustomization.HasValue("OptionStorage", GetCustomizationKey(stValue)))
                {
                    value = APEnvironment.Engine.OEMCustomization.GetValue("OptionStorage", GetCustomizationKey(stValue));
                    return true;
                }

                value = null;
                return false;
            }
            finally
            {
                _bInQueryCustomizedValue = false;
            }
        }

        string GetCustomizationKey(string stValue)
        {
            // The path is built once and cached; it is not rebuilt if the parent later changes.
            // For key "C" under "B" under "A" the key is "A/B/C/name".
            if (_stPath == null)
            {
                LStringBuilder stPath = new LStringBuilder(_stName);
                IOptionKey parentKey = this;
                while ((parentKey = parentKey.ParentKey) != null)
                {
                    stPath.Insert(0, parentKey.Name + "/");
                }
                _stPath = stPath.ToString();
            }

            Debug.Assert(_stPath != null);
            return String.Format("{0}/{1}", _stPath, stValue);
        }

        #endregion

        /// <summary>
        /// Merges the values and subkeys of the given key into this OptionKey.
        /// </summary>
        public void Merge(IOptionKey rightKey, Action<OptionMergingEventArgs> onMerging, Action<OptionEventArgs> onMerged)
        {
            // Keys with different names are not merged, and nothing is reported.
            if (Name != rightKey.Name)
                return;

            foreach (string stValueName in rightKey.ValueNames)
            {
                object value = rightKey[stValueName];
                OptionMergingEventArgs mergingArgs = new OptionMergingEventArgs(this, stValueName, value);
                // The callback may cancel a single value; onMerged is raised only for values that
                // were written.
                onMerging(mergingArgs);
                if (!mergingArgs.Cancel)
                {
                    this[stValueName] = value;
                    onMerged(new OptionEventArgs(this, stValueName));
                }
            }
            foreach (string stSubKeyName in rightKey.SubKeyNames)
            {
                IOptionKey rightSubKey = rightKey.OpenSubKey(stSubKeyName);
                if (rightSubKey != null)
                {
                    (CreateSubKey(stSubKeyName) as OptionKey).Merge(rightSubKey, onMerging, onMerged);
                }
            }
        }
    }
}
