// Stands in for the host framework's ISourceDownload2.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ISourceDownload2
	{
		void DownloadWithParameters(IOnlineDevice10 onlineDevice, bool bCompact, bool bUpdateChangedInfo, Guid deviceObjectGuid, int nProjectHandle, Guid[] categories);
	}
}
