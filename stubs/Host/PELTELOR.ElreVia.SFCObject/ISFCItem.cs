// Stands in for the host framework's ISFCItem.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCItem
	{
		long Id { get; set; }
		long IdParent { get; set; }
		long IDVOID { get; }
		ISFCElement Element { get; }
		string GetContentString(ref short nOffset, ref int nLength, bool bWord);
		IInputAssistantCategory[] InputAssistantCategories { get; }
		event SFCItemIdChangedEventHandler IdChanged;
	}
}
