// Stands in for the host framework's ISFCImplementationObject.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCImplementationObject : PELTELOR.ElreVia.ImplementationObject.IImplementationObject, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider
	{
		ISFCSegment Root { get; }
		long IDVOID { get; }
		ISFCItem FindItem(long nId);
		string GetElementPath(ISFCElement element, string stPath, string stDevider);
		void RemoveItem(long nId);
		void AddItem(ISFCItem item);
		ISFCElement GetElement(ISFCItem item);
		ISFCElement GetElement(long id);
		string GetPositionText(long nPosition);
		IObject OwnerObject { get; set; }
		ISFCAttributeCategory GetCategory(Guid guidCategory);
		ISFCAttributeDescription GetAttributeDescription(Guid attribute);
		ISFCAttributeCategory AddCategory(ISFCAttributeCategory category);
		ISFCAttributeDescription AddAttribute(ISFCAttributeDescription attribute);
		string GetContentString(ref long nPosition, ref int nLength, bool bWord);
		void AddCategoriesAndAttributes();
		event SFCElementEventHandler ElementAdded;
		event SFCElementEventHandler ElementRemoved;
		event SFCItemIdChangedEventHandler ItemIdChanged;
		event SFCAttributeValueChangedEventHandler AttributeValueChanged;
	}
}
