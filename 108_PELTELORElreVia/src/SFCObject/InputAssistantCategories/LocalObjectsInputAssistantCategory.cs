namespace PELTELOR.ElreVia.SFCObject.InputAssistantCategories
{
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.InputAssistant;

    /// <summary>
    /// Offers the objects of the project that the given filter accepts, e.g. the actions or
    /// transitions an SFC element can refer to.
    /// </summary>
    public class LocalObjectsInputAssistantCategory : IInputAssistantCategory
    {
        private readonly Func<int, Guid, bool> _filter;
        private string _stName;

        public LocalObjectsInputAssistantCategory(Func<int, Guid, bool> filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }
            _filter = filter;
            _stName = Strings.InputAssistantCategory_LocalObjects_Name;
        }

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        /// <summary>
        /// One item per accepted object, named by the object; null when none is accepted.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            List<IInputAssistantItem> items = new List<IInputAssistantItem>();
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                if (_filter(nProjectHandle, guid))
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                    items.Add(new SimpleInputAssistantItem(stub.Name, null));
                }
            }
            return items.Count > 0 ? items.ToArray() : null;
        }
    }
}
