using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Buffer for GSD Files on Master-level
	/// </summary>
	internal class GsdFileBuffer
	{
		/// <summary>
		/// Keyed by file reference, so devices sharing one description file share a single parsed
		/// GsdFile for this master.
		/// </summary>
		readonly Dictionary<IRepositoryFileReference, GsdFile> gsdFiles = new Dictionary<IRepositoryFileReference, GsdFile>();

		/// <summary>
		/// Clears buffer
		/// </summary>
		internal void Clear()
		{
			gsdFiles.Clear();
		}

		/// <summary>
		/// loads all GSD files of devices of the list not previously loaded and adds a reference for them
		/// </summary>
		internal void UpdateGsdReferences(List<IDeviceObject> devices)
		{
			foreach (IDeviceObject device in devices)
			{
				IRepositoryFileReference fileRef = GetFileRef(device);
				if (fileRef != null)
				{
					// A reference whose load failed is stored with a null value, so it is not
					// retried here and GetGsdReference then returns null for it.
					if (!gsdFiles.ContainsKey(fileRef))
					{
						GsdFile gsdFile = LoadGsdFile(device);
							gsdFiles[fileRef] = gsdFile;
					}
				}
			}
		}

		/// <summary>
		/// Getter for known GSD files. Would return reference to gsd file of specified device if it already was loaded
		/// </summary>
		internal GsdFile GetGsdReference(IDeviceObject device)
		{
			IRepositoryFileReference fileRef = GetFileRef(device);
			if (fileRef != null && gsdFiles.ContainsKey(fileRef))
			{
				return gsdFiles[fileRef];
			}
			return null;
		}
		/// <summary>
		/// Getter for GSD files.
		/// Returns specific GSD file according to given device.
		/// Loads it if not already done before
		/// </summary>
		internal GsdFile GetGsd(IDeviceObject device)
		{
			IRepositoryFileReference fileRef = GetFileRef(device);
			if (fileRef != null)
			{
				return GetGsd(fileRef);
			}
			return null;
		}
		/// <summary>
		/// Getter for GSD Files.
		/// Returns specific GSD file according to given file reference
		/// </summary>
		internal GsdFile GetGsd(IRepositoryFileReference fileRef)
		{
			// A null fileRef throws from ContainsKey; callers must pass a non-null reference.
			if (!gsdFiles.ContainsKey(fileRef))
			{
				GsdFile gsd = LoadGsdFile(fileRef);
				gsdFiles[fileRef] = gsd;
			}
			// After the load above the key is always present, so this returns the stored entry,
			// which may be null when loading failed.
			if (gsdFiles.ContainsKey(fileRef))
			{
				return gsdFiles[fileRef];
			}
			return null;
		}

		/// <summary>
		/// Returns null when the device has no additional files; a device with a null DeviceInfo
		/// throws.
		/// </summary>
		internal IRepositoryFileReference GetFileRef(IDeviceObject device)
		{
			IRepositoryFileReference fileRef = null;

			if (device.DeviceInfo.AdditionalFiles != null)
			{
				fileRef =
					device.DeviceInfo.AdditionalFiles[GsdDeviceDescriptionConverter.FILEKEY_COMMON_DP];
			}

			return fileRef;
		}

		internal GsdFile LoadGsdFile(IDeviceObject device)
		{
			IRepositoryFileReference fileRef = GetFileRef(device);
			if (fileRef != null)
			{
				return LoadGsdFile(fileRef);
			}
			return null;
		}

		internal GsdFile LoadGsdFile(IRepositoryFileReference fileref)
		{
			if (fileref != null)
			{
				ErrorLog errorList = new ErrorLog();
				Stream stream = null;
				try
				{
					stream = fileref.OpenFileStream();
					string filename = fileref.Name;
					// The file name is passed on to GsdFile; a full path is preferred over the
					// bare reference name when one is available.
					if (fileref is IRepositoryFileReference2)
					{
						filename = (fileref as IRepositoryFileReference2).GetFilePath;
					}
					else if(stream is FileStream)
					{ // otherwise, the underlying file stream still contains the filename
						filename = (stream as FileStream).Name;
					}
					GsdFile gsdFile = new GsdFile(stream, filename, errorList);
					gsdFile.Import();
					return gsdFile;
				}
				catch (System.Exception ex)
				{
					APEnvironment.MessageService.Information(ex.Message, "ErrorLoadGSD");
				}
				finally
				{
					// The stream is closed on every path, including after a successful import, so
					// GsdFile must finish reading inside Import.
					if (stream != null)
					{
						stream.Close();
					}
				}

			}

			return null;
		}

	}
}
