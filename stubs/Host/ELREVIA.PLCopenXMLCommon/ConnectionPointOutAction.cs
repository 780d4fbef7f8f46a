// Stands in for the host framework's ConnectionPointOutAction.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class ConnectionPointOutAction : ConnectionPointOut
	{
		public ConnectionPointOutAction(Position relPosition, string stExpression, AddData addData, string stGlobalId, string stFormalParameter)
			: base(relPosition, stExpression, addData, stGlobalId, stFormalParameter, false)
		{
		}

		protected override string ElementName
		{
			get { return "connectionPointOutAction"; }
		}
	}

	/// <summary>
	/// A graphical object of a PLCopenXML body, identified by its local id.
	/// </summary>
}
