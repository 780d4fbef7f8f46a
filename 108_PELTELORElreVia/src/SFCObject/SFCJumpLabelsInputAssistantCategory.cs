namespace PELTELOR.ElreVia.SFCObject
{
    using System;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// this class implements the input assistant category for sfc jumps with all jump labels
    /// </summary>
    [TypeGuidAttribute("{7D940416-942F-460e-AABC-086AC7347B38}")]
    public class SFCJumpLabelsInputAssistantCategory : IInputAssistantCategory
    {        
        private string _stName;

        /// <summary>
        /// standard constructor. sets the name to the Strings.InputAssistantCategory_Labels_Name resource
        /// </summary>
        public SFCJumpLabelsInputAssistantCategory()
        {
            // The name starts from a localised resource and can later be overwritten through the
            // setter.
            _stName = Strings.InputAssistantCategory_Labels_Name;
        }

        /// <summary>
        /// the name of the category
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }
        
        /// <summary>
        /// supports no structured view
        /// </summary>
        public bool EnableStructuredView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// returns the input assistant items for all labels in a sfc object
        /// </summary>
        /// <param name="bStructuredView">structured view flag - we do not support this</param>
        /// <param name="nProjectHandle">target project handle</param>
        /// <param name="objectGuid">object guid of the editor instance requesting the items</param>
        /// <returns></returns>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            //check whether issuing object has the needed SFC implementation
            IMetaObjectStub moObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            // The embedded type array and the object's EmbeddedObjects are taken to have the same
            // order. The index found here is used to pick the object.
            Type[] arEmbeddedTypes = moObject.EmbeddedObjectTypes;

            for (int iIndex = 0; iIndex < arEmbeddedTypes.Length; iIndex++)
            {
                Type typeEmbedded = arEmbeddedTypes[iIndex];
                if (typeof(ISFCImplementationObject).IsAssignableFrom(typeEmbedded))
                {
                    // Only the first embedded SFC implementation is walked. The object is opened
                    // for reading only when a matching type is found.
                    ISFCImplementationObject sfcObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object.EmbeddedObjects[iIndex] as ISFCImplementationObject;
                    SFCLabelItemCollector collector = new SFCLabelItemCollector();
                    sfcObject.Root.Accept(collector);
                    return collector.Items;
                }
            }

            // Null, not an empty array, means the object has no SFC implementation.
            return null;
        }
    }

}
