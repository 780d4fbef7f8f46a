/*
 * Returns a temp-folder path for the client's SCD. If an embedded file exists, the path uses its
 * name. Otherwise the code writes a default Substation.scd from resources, registers it as the
 * embedded file, and returns that path.
 */
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using MMS.Client.SCD;

namespace MMS.Client.SCD
{
	[TypeGuid("{38935044-91C4-49B8-A432-348782F7F421}")]
	public class GetOrCreateSCDPath : IGetOrCreateSCDPath
	{
        public string Execute(IMetaObjectStub mmsClientStub)
		{
            IMetaObject scdMetaObject = AP.Deps.SCDProvider.SCDExternalFileObject?.MetaObject;

			if (scdMetaObject != null) {
				return Path.Combine(Path.GetTempPath(), scdMetaObject.Name);
			}

			string defaultSCDPath = Path.GetTempPath() + "Substation.scd";
			File.WriteAllText(defaultSCDPath, Strings.Substation);
			AP.Deps.SCDExternalFileFactory.Create(mmsClientStub, defaultSCDPath);
			return defaultSCDPath;
		}
	}
}
