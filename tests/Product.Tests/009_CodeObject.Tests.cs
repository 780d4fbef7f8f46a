using System;
using CodeObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace Product.Tests
{
	public class CodeObjectPlainObject : IObject
	{
		public IMetaObject MetaObject { get; set; }

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public IEmbeddedObject[] EmbeddedObjects => null;
		public string GetPositionText(long nPosition) => null;
		public bool CanRename => true;
		public bool AcceptsParentObject(IObject parentObject) => true;
		public bool CheckName(string stName) => true;
	}

	public class CodeObjectApplication : CodeObjectPlainObject, IApplicationObject { }

	public class CodeObjectTaskConfig : CodeObjectPlainObject, ITaskConfigObject { }

	public class CodeObjectTask : CodeObjectPlainObject, ITaskObject
	{
		public KindOfTask KindOf => default(KindOfTask);

		public string Interval => null;

		public string IntervalUnit => null;

		public IPouObjectList POUs => null;
	}

	public class CodeObjectTests
	{
		[Fact]
		public void Finder_FindsTheApplicationAndATaskByNameFromAnObjectBesideThem()
		{
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			const int handle = 9009;
			Guid app = mgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new CodeObjectApplication(), "Application", -1);
			Guid config = mgr.AddObject(handle, app, Guid.NewGuid(), new CodeObjectTaskConfig(), "Task Configuration", -1);
			Guid task = mgr.AddObject(handle, config, Guid.NewGuid(), new CodeObjectTask(), "MainTask", -1);
			Guid pou = mgr.AddObject(handle, app, Guid.NewGuid(), new CodeObjectPlainObject(), "PLC_PRG", -1);

			IMetaObjectStub pouStub = handle.ToStub(pou);
			Assert.Equal(app, Finder.GetApplicationFrom(pouStub).ObjectGuid);
			Assert.Equal(task, Finder.GetTaskFrom(pouStub, "maintask").ObjectGuid);
			Assert.False(Finder.ExistsTaskFrom(pouStub, "OtherTask"));
			Assert.Null(handle.ToStub(Guid.NewGuid()));
		}
	}
}
