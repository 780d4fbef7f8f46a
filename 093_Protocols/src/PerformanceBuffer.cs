using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using CodeBase.CommonInterfaces;
using System;
using System.Collections.Generic;

namespace Protocols
{
	/// <summary>
	/// Stores information across one compile or locate proccess.
	/// </summary>
	[TypeGuid("{30db9d9c-b1cb-4204-9157-0f17a8de1e96}")]
	[SystemInterface("CodeBase.CommonInterfaces.IPerformanceBuffer")]
	public class
	PerformanceBuffer
	: IPerformanceBuffer
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public
		PerformanceBuffer()
		{
			_identifierInfoDict = new Dictionary<string, IIdentifierInfo>();
			// The event manager is not available yet inside the constructor. It is fetched once
			// all system instances have been created.
			ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
		}


		/// <summary>
		/// Returns false until the event manager has been fetched, so nothing is stored before
		/// then.
		/// </summary>
		private bool IsCompilingOrLocating => _eventManager != null && _eventManager.IsCompilingOrLocating;


		/// <summary>
		/// Gets the stored information <see cref="PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo"/>
		/// for the given <paramref name="accessPath"/>.
		/// </summary>
		/// <param name="accessPath"></param>
		/// <returns></returns>
		public IIdentifierInfo GetStoredIdentifierInfo(string accessPath)
		{
			IIdentifierInfo identifierInfo = null;
			// Returns null for an unknown path. A null path throws ArgumentNullException.
			_identifierInfoDict.TryGetValue(accessPath, out identifierInfo);
			return identifierInfo;
		}

		/// <summary>
		/// Stores new knowledge about a given <paramref name="accessPath"/>.
		/// </summary>
		/// <param name="accessPath"></param>
		/// <param name="identifierInfo"></param>
		public void StoreIdentifierInfo(string accessPath, IIdentifierInfo identifierInfo)
		{
			// Entries are stored only while compiling or locating. The first value stored for a
			// path wins, and later values for the same path are ignored.
			if (IsCompilingOrLocating && !_identifierInfoDict.ContainsKey(accessPath))
			{
				_identifierInfoDict.Add(accessPath, identifierInfo);
			}
		}


		private void OnAllSystemInstancesCreated(object sender, EventArgs e)
		{
			_eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
			_eventManager.IsCompilingOrLocatingChanged += OnCompilingOrLocatingChanged;
		}

		private void OnCompilingOrLocatingChanged(object sender, EventArgs e)
		{
			// The cache is cleared on every change, both at start and at end, so no entry outlives
			// a single compile or locate run.
			_identifierInfoDict.Clear();
		}


		private Dictionary<string, PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo> _identifierInfoDict;
		private IEventManager _eventManager;
	}
}
