using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	/// <summary>
	/// Base for script wrappers around project objects; equality is defined by the wrapped script
	/// object and the concrete wrapper type.
	/// </summary>
	internal abstract class ScriptCommonBaseObject : IEquatable<ScriptCommonBaseObject>
	{
		/// <summary>
		/// Command guids for the plug and insert commands that the methods below execute.
		/// </summary>
		private static readonly Guid DEVICE_PLUG_COMMAND = new Guid("{3c9bacd6-cc7d-4ae7-90a6-d35fe7685028}");
		private static readonly Guid DEVICE_INSERT_COMMAND = new Guid("{99c26731-71f6-42cd-8184-434991a5bbc2}");
		
		internal readonly IScriptObject BaseObject;
		
		/// <summary>gets the internal device identification of the script object</summary>
		protected abstract IDeviceIdentification GetInternalDeviceId();
		
		/// <summary>Returns the hash code of the current object</summary>
		public override int GetHashCode()
		{
			return BaseObject.GetHashCode();
		}
		
		/// <summary>Returns true if the given object is an object of the same type of the current object</summary>
		public override bool Equals(object obj)
		{
			return Equals(obj as ScriptCommonBaseObject);
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
		public bool Equals(ScriptCommonBaseObject other)
		{
			if (ReferenceEquals(other, null))
				return false;
			// Two wrappers of different types around the same object are not equal, though their
			// hash codes match.
			return GetType().Equals(other.GetType()) && BaseObject.Equals(other.BaseObject);
		}

		protected ScriptCommonBaseObject(IScriptObject baseObject)
		{
			BaseObject = baseObject;
		}

		/// <summary>Plugs a device to this one</summary>
		/// <param name="stName">the name of the object to be plugged</param>
		/// <param name="id">device identification of the plugged device</param>
		/// <param name="stModuleId">module identification of the plugged device</param>
		public void plug(string stName, IDeviceId id, string stModuleId)
		{
			plug(stName, id.type, id.id, id.version, stModuleId);
		}

		/// <summary>Plugs a device to this one</summary>
		/// <param name="stName">the name of the object to be plugged</param>
		/// <param name="iType">device type of the plugged device</param>
		/// <param name="stId">id of the plugged device</param>
		/// <param name="stVersion">version of the plugged device</param>
		/// <param name="stModuleId">module identification of the plugged device</param>
		public void plug(string stName, int iType, string stId, string stVersion, string stModuleId)
		{
			string[] batchArguments;
			// With a module id the command gets it as an extra argument just before the name;
			// without one it is left out entirely.
			if (string.IsNullOrEmpty(stModuleId))
				batchArguments = new string[] { BaseObject.handle.ToString(NumberFormatInfo.CurrentInfo), BaseObject.guid.ToString(), iType.ToString(NumberFormatInfo.CurrentInfo), stId, stVersion, stName };
			else
				batchArguments = new string[] { BaseObject.handle.ToString(NumberFormatInfo.CurrentInfo), BaseObject.guid.ToString(), iType.ToString(NumberFormatInfo.CurrentInfo), stId, stVersion, stModuleId, stName };
			Common.ExecuteCommand(DEVICE_PLUG_COMMAND, batchArguments);
		}

		/// <summary>Adds a device, that is not contained in a collection, as child with auto-generated instance name</summary>
		/// <param name="stName">the name of the object to be added</param>
		/// <param name="id">device identification of the plugged device</param>
		/// <param name="stModuleId">module identification of the plugged device</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "add")]
		public void @add(string stName, IDeviceId id, string stModuleId)
		{
			// An index of -1 is passed through to the insert command as the position for adding.
			insert(stName, -1, id, stModuleId);
		}

		/// <summary>Adds a device, that is not contained in a collection, as child with auto-generated instance name</summary>
		/// <param name="stName">the name of the object to be added</param>
		/// <param name="iType">device type of the plugged device</param>
		/// <param name="stId">id of the plugged device</param>
		/// <param name="stVersion">version of the plugged device</param>
		/// <param name="stModuleId">module identification of the plugged device</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "add")]
		public void @add(string stName, int iType, string stId, string stVersion, string stModuleId)
		{
			// An index of -1 is passed through to the insert command as the position for adding.
			insert(stName, -1, iType, stId, stVersion, stModuleId);
		}

		/// <summary>Inserts a device, that is not contained in a collection, as child with auto-generated instance name</summary>
		/// <param name="stName">the name of the object to be added</param>
        /// <param name="iIndex">index of the new device in its parent device</param>
		/// <param name="id">device identification of the plugged device</param>
		/// <param name="stModuleId">module identification of the plugged device</param>
		public void insert(string stName, int iIndex, IDeviceId id, string stModuleId)
		{
			insert(stName, iIndex, id.type, id.id, id.version, stModuleId);
		}

		/// <summary>Inserts a device, that is not contained in a collection, as child with auto-generated instance name</summary>
		/// <param name="stName">the name of the object to be added</param>
        /// <param name="iIndex">index of the new device in its parent device</param>
		/// <param name="iType">device type of the plugged device</param>
		/// <param name="stId">id of the plugged device</param>
		/// <param name="stVersion">version of the plugged device</param>
		/// <param name="stModuleId">module identification of the plugged device</param>
		public void insert(string stName, int iIndex, int iType, string stId, string stVersion, string stModuleId)
		{
            string stFoundVersion;
            IDeviceIdentification baseId = GetInternalDeviceId();
            // Checked before the command runs, so a bad identification throws a descriptive error;
            // the found version replaces an empty requested version.
            Common.CheckDeviceIdentification(iType, stId, stModuleId, stVersion, out stFoundVersion, baseId);

			string[] batchArguments;
			if (string.IsNullOrEmpty(stModuleId))
				batchArguments = new string[] { BaseObject.handle.ToString(NumberFormatInfo.CurrentInfo), BaseObject.guid.ToString(), iIndex.ToString(NumberFormatInfo.CurrentInfo), iType.ToString(NumberFormatInfo.CurrentInfo), stId, stFoundVersion, stName };
			else
				batchArguments = new string[] { BaseObject.handle.ToString(NumberFormatInfo.CurrentInfo), BaseObject.guid.ToString(), iIndex.ToString(NumberFormatInfo.CurrentInfo), iType.ToString(NumberFormatInfo.CurrentInfo), stId, stFoundVersion, stModuleId, stName };
			Common.ExecuteCommand(DEVICE_INSERT_COMMAND, batchArguments);
		}

		/// <summary>Unplugs a device</summary>
		public void unplug()
		{
			// Starts at this object and walks up until a device that can unplug it is found.
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(BaseObject.handle, BaseObject.guid);
			while (true)
			{
				// A slot object is not a device itself, so the device in the slot is used instead.
				IDeviceObject8 devobj = metaObject.Object as IDeviceObject8;
				if (devobj == null)
				{
					ISlotDeviceObject slotDevice = metaObject.Object as ISlotDeviceObject;
					if (slotDevice != null)
					{
						devobj = slotDevice.GetDeviceObject() as IDeviceObject8;
					}
				}
				if (devobj != null)
				{
					// The device found unplugs the original object's guid, even if it was found on
					// a parent.
					devobj.UnplugDeviceFromSlot(BaseObject.guid);
					break;
				}
				else if (metaObject.ParentObjectGuid == Guid.Empty)
					throw new InvalidOperationException(Strings.NoSuitableParentFoundToCallUnplug);

				// try the parent object
				metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
			}
		}
	}
	
	
	/// <summary>
	/// Typed wrapper that reads the object directly or changes it through a writeable copy.
	/// </summary>
	internal abstract class ScriptCommonBaseGeneric<T> : ScriptCommonBaseObject where T : class, IObject
	{
		protected ScriptCommonBaseGeneric(IScriptObject baseObject) : base(baseObject)
		{
		}

		/// <summary>Get directly the object we query ( no scripting wrapper )</summary>
		protected internal T GetReadable()
		{
			// The cast throws if the stored object is not of type T.
			return (T)APEnvironment.ObjectMgr.GetObjectToRead(BaseObject.handle, BaseObject.guid).Object;
		}

		protected Modifyable GetModifyable()
		{
			return new Modifyable(APEnvironment.ObjectMgr.GetObjectToModify(BaseObject.handle, BaseObject.guid));
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "No Finalizer")]
        internal void PerformWithWriteableCopy(Action<T> action)
		{
			// Dispose after Commit does nothing; if the action throws, Dispose releases the copy
			// without saving changes.
			using (ScriptCommonBaseGeneric<T>.Modifyable modify = GetModifyable())
			{
				action(modify.DeviceObject);
				modify.Commit();
			}
		}


		/// <summary>
		/// A struct, so a copy keeps its own _metaObject; Commit and Dispose only affect the
		/// instance they are called on.
		/// </summary>
		protected struct Modifyable : IDisposable
		{
			private IMetaObject _metaObject;
			internal readonly T DeviceObject;

			internal Modifyable(IMetaObject meta)
			{
				_metaObject = meta;
				DeviceObject = (T)meta.Object;
			}

			/// <summary>dispose the writeable copy without applying modifications</summary>
			public void Dispose()
			{
				// Null once committed or disposed, so the object is released only once.
				if (_metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, false, null);
					_metaObject = null;
				}
			}

			/// <summary>commit the writeable copy</summary>
			internal void Commit()
			{
				if (_metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, true, null);
					_metaObject = null;
				}
			}
		}
	}
}
