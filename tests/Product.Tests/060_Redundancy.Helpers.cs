using System;
using System.Collections.Generic;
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
}
