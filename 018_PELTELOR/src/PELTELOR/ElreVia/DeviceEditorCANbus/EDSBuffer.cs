/*
 * Keeps a single-entry static cache of the last EDS file, its repository reference, the object
 * dictionary built from it and the submodule list used for that build. The two-argument
 * SaveToBuffer must register the file first, since the dictionary overload stores only for the
 * registered EDS. GetObjectDictionary returns the dictionary only for that same EDS and a matching
 * submodule list.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class EDSBuffer
    {
        static ICanEdsFile LastEDSLoaded;
        static IRepositoryFileReference LastFileRef;
		static ObjectDictionary LastOD;
		static ArrayList LastModules;

        public static void SaveToBuffer(ICanEdsFile eds, IRepositoryFileReference fileref)
        {
            // A different file or reference drops the cached dictionary, so a stale one is never
            // returned for a new file. LastModules is kept, but it cannot bring the dictionary
            // back.
            if (fileref != EDSBuffer.LastFileRef || eds != EDSBuffer.LastEDSLoaded)
            {
				LastOD = null;
            }
			LastEDSLoaded = eds;
			LastFileRef = fileref;
        }

		public static void SaveToBuffer(ICanEdsFile eds, ArrayList submodules, ObjectDictionary OD)
		{
			// If the EDS is not the registered one, the dictionary and modules are silently not
			// stored.
			if (eds == EDSBuffer.LastEDSLoaded)
			{
				LastOD = OD;
				LastModules = submodules;
			}
		}

        public static ICanEdsFile GetEDSFile(IRepositoryFileReference fileref)
        {
            if (fileref == EDSBuffer.LastFileRef)
                return EDSBuffer.LastEDSLoaded;
			return null;
        }

		public static ObjectDictionary GetObjectDictionary(ICanEdsFile eds, ArrayList submodules)
		{
			bool bIsSameRemoteModules = false;
			if (eds != EDSBuffer.LastEDSLoaded)
				return null;
			if ( submodules != null && LastModules != null)
			{
				if ( submodules.Count == LastModules.Count)
				{
					bIsSameRemoteModules = true;
					// Compares module IDs position by position. Entries that are not RemoteModules
					// in either list are skipped and count as equal.
					for (int i=0; i<submodules.Count; i++)
					{
						RemoteModules elem = submodules[i] as RemoteModules;
						RemoteModules elem2 = LastModules[i] as RemoteModules;
						if ( elem != null && elem2 != null)
						{
							if ( elem.uiModuleID != elem2.uiModuleID)
							{
								bIsSameRemoteModules = false;
								break;
							}
						}
					}
				}
			}
			else if ( submodules == null && LastModules == null)
			{
				// Two null lists count as a match. One null and one non-null list fall through to
				// return null.
				bIsSameRemoteModules = true;
			}

			if ( bIsSameRemoteModules == true)
				return LastOD;
			return null;
		}

		public static void ClearObjectDictionary()
		{
			LastOD = null;
		}
        public static void Clear()
        {
            LastEDSLoaded = null;
			LastFileRef = null;
			LastOD = null;
			LastModules = null;
        }
    }
}
