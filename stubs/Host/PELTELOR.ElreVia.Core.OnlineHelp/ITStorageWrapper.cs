// Stands in for the ITStorage wrapper (a reader of compiled help files over the Windows ITSS COM storage, which Mono does not have): it opens no file, so each help file counts as unreadable.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
	public class ITStorageWrapper
	{
		public ITStorageWrapper(string stFileName, bool bEnumerateFiles)
		{
			throw new PlatformNotSupportedException("Compiled help files are read through the Windows ITSS storage: " + stFileName);
		}

		public IList<FileObject> foCollection { get; } = new List<FileObject>();
	}
}
