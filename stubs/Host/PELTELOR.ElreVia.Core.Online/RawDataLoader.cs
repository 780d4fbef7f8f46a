// Stands in for the host framework's RawDataLoader: reads the raw bytes of a value from an online application; the stand-in's application gives the raw values that are set on it (HostOnlineApplication.RawValues).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	public static class RawDataLoader
	{
		public static byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, IVarRef varRef, bool bWaitForValue)
		{
			HostOnlineApplication app = onlApp as HostOnlineApplication;
			byte[] data;
			if (app != null && varRef?.AddressInfo != null && app.RawValues.TryGetValue(varRef.AddressInfo, out data))
				return data;
			throw new LoadingRawDataException("The value could not be loaded.", VarRefState.Unknown);
		}
	}
}
