using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Redundancy;

namespace Product.Tests.Redundancy
{
	/// <summary>
	/// An interface whose members return the values given by name (a property by its name, a
	/// method by its name, a Func for calls with arguments, a Func of object[] for all overloads
	/// of a name), or the default of their type.
	/// </summary>
	public class Fake<T> : RealProxy where T : class
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		private Fake(object[] nameValuePairs) : base(typeof(T))
		{
			for (int i = 0; i < nameValuePairs.Length; i += 2)
				_values[(string)nameValuePairs[i]] = nameValuePairs[i + 1];
		}

		public static T Of(params object[] nameValuePairs)
		{
			return (T)new Fake<T>(nameValuePairs).GetTransparentProxy();
		}

		public override IMessage Invoke(IMessage msg)
		{
			IMethodCallMessage call = (IMethodCallMessage)msg;
			string stName = call.MethodName.StartsWith("get_") ? call.MethodName.Substring(4) : call.MethodName;
			Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
			object value;
			if (_values.TryGetValue(stName, out value))
			{
				if (value is Func<object[], object>)
					value = ((Func<object[], object>)value)(call.Args);
				else if (value is Delegate && !typeof(Delegate).IsAssignableFrom(returnType))
					value = ((Delegate)value).DynamicInvoke(call.Args);
			}
			else if (stName == "ToString")
				value = typeof(T).Name;
			else
				value = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
			return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
		}
	}

	public class TestObject : IObject
	{
		public IMetaObject MetaObject { get; set; }

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public IEmbeddedObject[] EmbeddedObjects => null;
		public string GetPositionText(long nPosition) => null;
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
		public bool CanRename => true;
		public bool AcceptsParentObject(IObject parentObject) => true;
		public bool CheckName(string stName) => true;
	}

	public class TestPlcLogic : TestObject, IPlcLogicObject
	{
	}

	public class TestApplication : TestObject, IApplicationObject
	{
	}

	public class TestGvl : TestObject, IGVLObject4
	{
		public bool AddAttributeSubsequent { get; set; } = true;

		public PELTELOR.ElreVia.VarDeclObject.IInterface Interface => null;
	}

	/// <summary>
	/// A project in the host's object manager: PLC / PLC logic / application, with a GVL and a
	/// redundancy object made by the redundancy object factory under the application.
	/// </summary>
	public class RedundancyTestProject
	{
		public static readonly Guid FactoryGuid = new Guid("{87884BCF-33D7-491d-A170-F9DEAC35A282}");

		private static int s_nNextHandle = 6000;

		public readonly int Handle = System.Threading.Interlocked.Increment(ref s_nNextHandle);

		public readonly IObjectManager ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		public readonly Guid Device = Guid.NewGuid(), PlcLogic = Guid.NewGuid(), Application = Guid.NewGuid(), Gvl = Guid.NewGuid(), Redundancy = Guid.NewGuid();

		public RedundancyTestProject()
		{
			ObjectMgr.AddObject(Handle, Guid.Empty, Device, new TestObject(), "PLC", -1);
			ObjectMgr.AddObject(Handle, Device, PlcLogic, new TestPlcLogic(), "Plc Logic", -1);
			ObjectMgr.AddObject(Handle, PlcLogic, Application, new TestApplication(), "Application", -1);
			ObjectMgr.AddObject(Handle, Application, Gvl, new TestGvl(), "GVL", -1);
			IObjectFactory factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);
			ObjectMgr.AddObject(Handle, Application, Redundancy, factory.Create(), factory.Name, -1);
		}

		public IRedundancyObject5 Read()
		{
			return (IRedundancyObject5)ObjectMgr.GetObjectToRead(Handle, Redundancy).Object;
		}

		public T ObjectOf<T>(Guid guid)
		{
			return (T)ObjectMgr.GetObjectToRead(Handle, guid).Object;
		}
	}

	/// <summary>
	/// Starts the program with its window (the redundancy editor works in the frame) and a script that imports a controller
	/// whose description has the given custom items, adds it to a new project with a redundancy object (ro) under its
	/// application, and runs the given lines. In them editor() opens the redundancy editor, field(o, name) reads a field of a
	/// page and pump(s) runs the message loop for s seconds; the lines written to out are returned.
	/// </summary>
	public static class RedundancyProgram
	{
		public static string[] Run(string stCustomItems, params string[] lines)
		{
			string stFolder = Path.Combine(Path.GetTempPath(), "t-redundancy-" + Guid.NewGuid().ToString("N")), stId = "RDCY " + stFolder.GetHashCode().ToString("X8");
			Directory.CreateDirectory(stFolder);
			string stDescription = Path.Combine(stFolder, "plc.devdesc.xml"), stScript = Path.Combine(stFolder, "run.py"), stResult = Path.Combine(stFolder, "out.txt");
			File.WriteAllText(stDescription, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>" + stId + "</Id><Version>1.0</Version></DeviceIdentification>"
				+ "<DeviceInfo><Name>PLC</Name><Vendor>Maker</Vendor></DeviceInfo><Custom>" + stCustomItems + "</Custom></Device></DeviceDescription>");
			File.WriteAllText(stScript, @"import clr, time
clr.AddReference('Product')
clr.AddReference('System.Windows.Forms')
from System import Guid
from System.Reflection import BindingFlags
from System.Windows.Forms import Application
from PELTELOR.ElreVia.Core.Components import ComponentManager
from PELTELOR.ElreVia.Core import IEngine
from PELTELOR.ElreVia.Core.Objects import IObjectManager
out = open(r'" + stResult + @"', 'w')
def field(o, name):
    return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o)
def pump(seconds):
    for i in range(int(seconds * 20)):
        Application.DoEvents()
        time.sleep(0.05)
def editor():
    view = ComponentManager.Singleton.GetSystemInstance[IEngine]().Frame.OpenEditorView(om.GetMetaObjectStub(p.handle, ro), Guid.Empty, None)
    view.Editor.Reload()
    return view
try:
    device_repository.import_device(r'" + stDescription + @"', device_repository.sources[0])
    p = projects.create(r'" + Path.Combine(stFolder, "Redundancy.project") + @"', True)
    p.add('PLC', DeviceID(4096, '" + stId + @"', '1.0'))
    om = ComponentManager.Singleton.GetSystemInstance[IObjectManager]()
    factory = ComponentManager.Singleton.CreateInstance(Guid('" + RedundancyTestProject.FactoryGuid + @"'))
    ro = om.AddObject(p.handle, p.active_application.guid, Guid.NewGuid(), factory.Create(), factory.Name, -1)
" + string.Concat(lines.Select(stLine => "    " + stLine + "\n")) + @"except Exception as e:
    out.write('error %s' % e)
out.close()
system.exit(0)
");
			using (System.Diagnostics.Process process = MT9000Process.Start("--runscript \"" + stScript + "\""))
			{
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				if (!process.WaitForExit(120000))
					process.Kill();
			}
			string[] result = File.Exists(stResult) ? File.ReadAllLines(stResult) : new string[0];
			Directory.Delete(stFolder, true);
			return result;
		}
	}
}
