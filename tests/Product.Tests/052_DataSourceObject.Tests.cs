using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourceObject;
using Xunit;

namespace Product.Tests
{
	public class DataSourceObjectTests
	{
		[Fact]
		public void AccessRights_AreFoundByTheirTypeGuid()
		{
			// The host stores a data source item's access rights under this type guid and finds the enum by it when reading them back.
			Type type = ComponentManager.Singleton.GetTypeFromGuid(new Guid("{27C60CCF-876B-4925-B9DF-9FDEDC423830}"));
			Assert.Equal(typeof(DataSourceAccessRights), type);
			Assert.Equal(DataSourceAccessRights.Read, Enum.Parse(type, "Read"));
		}
	}
}
