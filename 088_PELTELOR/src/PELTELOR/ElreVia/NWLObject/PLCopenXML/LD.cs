using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Linq;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;

using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	/// <summary>
	/// Holds the graphical objects of one LD body, filled either from imported PLCopen XML or from
	/// a network implementation object that is exported.
	/// </summary>
	internal class LD : IGraphicalLanguage
	{
		public INWLImplementationObject _implObj;
		private IObject _ownerObject;										// allocated by importer and maintained by builder
		private UniqueIdGenerator uniqueIdGenerator;
		private NetworkSorter _networkSorter;
		private TypeProvider _typeProvider;
		/// <summary>
		/// Caches boolean and wired results keyed by operand or box id, so each id asks the type
		/// provider only once.
		/// </summary>
		private LDictionary<long, bool> _booleanOrWired;
		/// <summary>
		/// Gets or sets the container for all objects like variables, 
		/// buttons, lines and others as a list.
		/// </summary>
		private List<GraphicalObjectBase> _objects = new List<GraphicalObjectBase>();
		internal List<ulong> reservedLocalIdList = new List<ulong>();
		/// <summary>
		/// Maps a graphical object to a substitute input connection point used in place of its own.
		/// </summary>
		private LDictionary<GraphicalObjectBase, ConnectionPointIn> _altCpi = new LDictionary<GraphicalObjectBase, ConnectionPointIn>();
		public UniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				if (this.uniqueIdGenerator == null)
				{
					// The generator gets the object list by reference, so objects it adds land in
					// the same list that Dump writes out.
					this.uniqueIdGenerator = new UniqueIdGenerator(ref this._objects);
				}

				return this.uniqueIdGenerator;
			}
		}

		/// <summary>
		/// A block counts as not terminal when it is a parallel branch and one of the branch's
		/// trees takes its input from that block id.
		/// </summary>
		private bool BlockIsNotTerminalHandler(GraphicalObjectBase gob, ulong nBlockId)
		{
			if (Common.IsParallelBranch(gob))
			{
				ParallelBranchStub stub = null;
				Debug.Assert(ParallelBranchStubs != null);
				ParallelBranchStubs.TryGetValue(gob, out stub);
				Debug.Assert(stub != null, "ParallelBranch not found in stub");
				// A missing stub only asserts in debug builds; in release builds stub stays null
				// here and this line throws.
				if (stub.Trees.Any(tree => tree.GetInputConnections().Any(connection => connection.RefLocalId == nBlockId)))
				{
					return true;
				}
			}
			return false;
		}

		public LDictionary<GraphicalObjectBase, ConnectionPointIn> AlternativeInputConnection
		{
			get
			{
				return _altCpi;
			}
		}

		public NetworkSorter NetworkSorter
		{
			get
			{
				if (_networkSorter == null)
				{
					_networkSorter = new NetworkSorter();
				}
				return _networkSorter;
			}
		}

		public LDictionary<GraphicalObjectBase, ParallelBranchStub> ParallelBranchStubs { get; private set; }

		/// <summary>
		/// Creates an instance of LD from the xml element to be imported
		/// </summary>
		/// <param name="element">The xml element from which the  graph is to be constructed.</param>
		/// <param name="owningObject">The containging graphical language object owningObject</param>
		/// <param name="reporter">a logger where messages can be appended by the function</param>
		internal LD(System.Xml.XmlElement element, PELTELOR.ElreVia.Core.Objects.IObject owningObject, IPLCopenXMLImportReporter reporter)
		{
			// All three arguments are checked before any state is set, so a null argument leaves
			// nothing half built.
			if (element == null) { throw new ArgumentNullException("element"); }
			if (reporter == null) { throw new ArgumentNullException("reporter"); }
			if (owningObject == null) { throw new ArgumentNullException("owningObject"); }
			_ownerObject = owningObject;
			_booleanOrWired = new LDictionary<long, bool>();
			_typeProvider = new TypeProvider();
			// Deserialize the objects in the LD
			foreach (XmlNode child in element.ChildNodes)
			{
				// Text, whitespace and XML comment nodes are skipped; only elements become
				// graphical objects.
				if (child.NodeType == XmlNodeType.Element)
				{
					GraphicalObjectBase go = null;
					switch (child.Name)
					{
						case "comment":
							go = new Comment((XmlElement)child, reporter, false);
							break;
						case "error":
							go = new Error((XmlElement)child, reporter, false);
							break;
						case "connector":
							go = new Connector((XmlElement)child, reporter, false);
							break;
						case "continuation":
							go = new Continuation((XmlElement)child, reporter, false);
							break;
						case "actionBlock":
							go = new ActionBlock((XmlElement)child, reporter, false);
							break;
						case "vendorElement":
							go = new VendorElement((XmlElement)child, reporter, false);
							break;
						case "block":
							go = new Block((XmlElement)child, reporter, false, new IsNotTerminalHandler(BlockIsNotTerminalHandler));
							break;
						case "inVariable":
							go = new InVariable((XmlElement)child, reporter, false);
							break;
						case "outVariable":
							go = new OutVariable((XmlElement)child, reporter, false);
							break;
						case "inOutVariable":
							go = new InOutVariable((XmlElement)child, reporter, false);
							break;
						case "label":
							go = new Label((XmlElement)child, reporter, false);
							break;
						case "jump":
							go = new Jump((XmlElement)child, reporter, false);
							break;
						case "return":
							go = new Return((XmlElement)child, reporter, false);
							break;
						case "coil":
							go = new Coil((XmlElement)child, reporter, false);
							break;
						case "contact":
							go = new Contact((XmlElement)child, reporter, false);
							break;
						case "leftPowerRail":
							go = new LeftPowerRail((XmlElement)child, reporter, false);
							break;
						case "rightPowerRail":
							go = new RightPowerRail((XmlElement)child, reporter, false);
							break;
						// An unknown element is reported and dropped, and the import goes on with
						// the remaining elements.
						default:
							reporter.ReportError(String.Format(Strings.LD_LD_Unknown__LD__element____0, child.Name));
							break;
					}
					if (go != null) 
					{
						// A duplicate local id is reported and the later object is dropped, so the
						// first object with that id wins.
						if (!UniqueIdGenerator.ContainsKey(go.LocalId)) 						{
							UniqueIdGenerator.Add(go);
						} else {
							reporter.ReportError(string.Format(Strings.ImportError_LocalIdNotUnique, go.LocalId));
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates a go object graph provided a network object graph to be exported.
		/// </summary>
		/// <param name="implObj">The network object graph from which the 
		/// graph object needs to be constructed.</param>
		/// <param name="reporter">a logger where messages can be appended by the function</param>
		internal LD(INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
		{
			if (implObj == null) { throw new ArgumentNullException("implObj"); }
			if (reporter == null) { throw new ArgumentNullException("reporter"); }

			_implObj = implObj;

			int nProjHandle = _implObj.OwnerObject.MetaObject.ProjectHandle;
			Guid guidObj = _implObj.OwnerObject.MetaObject.ObjectGuid;

			_booleanOrWired = new LDictionary<long, bool>();
			_typeProvider = new TypeProvider();
			// This check always passes, since the provider was created on the line before.
			if (_typeProvider != null)
			{
				_typeProvider.Initialize(nProjHandle, guidObj);
			}

			// The visitor vists a whole tree and generate its corresponding LD part
			// (subnetwork) through its contained boxes. The generation starts at the 
			// root box.
			// The visitor is reused to create the LD part for the additional trees.
			ExportVisitor visitor = new ExportVisitor(this, reporter);
			// The symbol provider is used for filling the SymbolDef and Symbol elements
			BoxTreeSymbolInfoSetter stwp = new BoxTreeSymbolInfoSetter(nProjHandle, guidObj, _typeProvider);

			// Check add data for a leftmost power rail
			AddData leftPowerRailAddData = GetAddData("leftPowerRail", null, 
				"leftPowerRail", nProjHandle, guidObj, reporter);

			// The left power rail takes a fixed reserved id and goes in before any network, so
			// every exported object comes after it.
			LeftPowerRail leftPowerRail = new LeftPowerRail(null, leftPowerRailAddData,
				null, Common.ReservedIdLeftPowerRail, 0, 0, null, 0,
				null, new ConnectionPointOut(null, null, null, null, "none", false));
			this.UniqueIdGenerator.Add(leftPowerRail);

			if (implObj.NetworkList != null)
			{
				GraphicalObjectBase go = null;
				foreach (INetwork network in implObj.NetworkList)
				{
					// Commented-out networks are left out entirely, with no comment, label or
					// title.
					if (network.OutCommented == false)
					{
						#region comment
						// Both branches create a comment; an empty or null network comment is
						// written as an empty comment, so each network keeps its comment element.
						if (!string.IsNullOrEmpty(network.Comment))
						{
							var localId = this.UniqueIdGenerator.GetNextLocalId();

							AddData addData = this.GetAddData(network.Comment, null, 
								"comment", nProjHandle, guidObj, reporter);

							go = new Comment(
								null,
								addData,
								null, 
								localId, 
								0, 
								0, 
								null, 
								network.Comment);
						}
						else
						{
							var localId = this.UniqueIdGenerator.GetNextLocalId();

							AddData addData = this.GetAddData(network.Comment, null, 
								"comment", nProjHandle, guidObj, reporter);

							go = new Comment(
								null, 
								addData,
								null, 
								localId, 
								0, 
								0, 
								null, 
								System.String.Empty);
						}

						this.UniqueIdGenerator.Add(go);
						#endregion

						#region label
						if (!string.IsNullOrEmpty(network.Label))
						{
							var localId = this.UniqueIdGenerator.GetNextLocalId();

							AddData addData = this.GetAddData(network.Label, null, 
								"label", nProjHandle, guidObj, reporter);

							go = new Label(
								null,
								addData,
								null, 
								localId, 
								0, 
								0, 
								null, 
								0, 
								network.Label);
							this.UniqueIdGenerator.Add(go);
						}
						#endregion

						#region title, using a VendorElement
						// insert network title as comment, add a hint to
						// the FBDElementType hash table with the vendor extension
						string stTitle = network.Title;
						if (String.IsNullOrEmpty(network.Title))
						{
							stTitle = System.String.Empty;
						}

						LDictionary<string, XmlDocument> dict = 
							new LDictionary<string, XmlDocument>();
						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.AppendChild(xmlDoc.CreateElement("ElementType"));
						xmlDoc.DocumentElement.InnerXml = "networktitle";
						dict["http://www.vendor.example/plcopenxml/fbdelementtype"] = xmlDoc;

						AddData addData1 = this.GetAddData(stTitle, dict, 
							"vendorElement", nProjHandle, guidObj, 
							reporter);

						VendorElement ve = new VendorElement(null,
							addData1,
							stTitle,
							this.uniqueIdGenerator.GetNextLocalId(),
							0, 0, null, 0, null, null, null);
						this.UniqueIdGenerator.Add(ve);
						#endregion

						// If any tree slot is null, the whole network is reported as corrupted and
						// none of its trees is exported.
						bool bIsNoTree = false;
						for (int i = 0; i < network.NetworkItemCount; i++)
						{
							if (network.GetTree(i) == null)
							{
								bIsNoTree = true;
								break;
							}
						}

						if (!bIsNoTree)
						{
							// write all trees
							for (int i = 0; i < network.NetworkItemCount; i++)
							{
								IBoxTree tree = network.GetTree(i);

								// 1st visiting the tree provides the information needed for the symbol and enum provides
								tree.Visit(stwp);

								// reset all state information
								visitor.ResetSubnetwork();

								// 2nd visiting the tree creates the LD part
								tree.Visit(visitor);
							}
						}
						else
						{
							string stTransferMessage = string.Format(
								Strings.ExportError_NWL_CorruptedNetwork,
								Array.IndexOf(implObj.NetworkList, network) + 1);

							reporter.ReportError(nProjHandle, guidObj, stTransferMessage);
						}
					}
				}

				List<Connection> connections = new List<Connection>();
				// coil objects will be skipped....check SLU/ST library for LD samples
				foreach (GraphicalObjectBase gob in _objects)
				{
					// Terminal objects other than output-side kinds and annotations get wired to
					// the right power rail.
					if (gob.IsTerminal(this) &&
						!(gob is Coil) &&
						!(gob is Jump) &&
						!(gob is Return) &&
						!(gob is OutVariable) &&
						!(gob is Comment) &&
						!(gob is Label) &&
						!(gob is VendorElement))
					{
						var branchId = this.UniqueIdGenerator.GetBranchId(gob);
						// Only objects with a branch id greater than zero are linked; the branch
						// id goes into the connection's add data.
						if (branchId > 0)
						{
							var addData = new Dictionary<string, XmlDocument>();
							var xmlDoc = new XmlDocument();
							xmlDoc.AppendChild(xmlDoc.CreateElement("BranchId"));
							xmlDoc.DocumentElement.InnerXml = branchId.ToString(CultureInfo.InvariantCulture);
							addData[Connection.DataNameBranchId] = xmlDoc;
							Connection connection = new Connection(null,
								new AddData(addData),
								null, gob.LocalId, string.Empty);
							connections.Add(connection);
						}
					}
				}
				Connections cs = new Connections(connections);
				ConnectionPointIn cpiin = new ConnectionPointIn(null,cs, null, null);

				AddData addData2 = GetAddData("rightPowerRail", null,
					"rightPowerRail", nProjHandle, guidObj, 
					reporter);

				RightPowerRail rightPowerRail = new RightPowerRail(null, 
					addData2, 
					null, 
					Common.ReservedIdRightPowerRail, 0, 0, null, 
					cpiin);
				// The right power rail is added last, after the scan, so the scan never sees it;
				// its reserved id does not depend on the object count.
				this.uniqueIdGenerator.Add(rightPowerRail);
			}
		}

		/// <summary>
		/// Get the owner object
		/// </summary>
		public IObject OwnerObject
		{
			get
			{
				return _ownerObject;
			}
		}

		/// <summary>
		/// Retrieve add data, vendor extensions 
		/// </summary>
		private AddData GetAddData(string stItem, 
			LDictionary<string, XmlDocument> addData, 
			string stElement, 
			int nProjectHandle, 
			Guid objGuid, 
			IPLCopenXMLExportReporter reporter)
		{
			AddData ad;
			if (addData == null)
			{
				ad = new AddData(new LDictionary<string, XmlDocument>());
			}
			else
			{
				ad = new AddData(addData);
			}

			foreach (IPLCopenXMLAddDataProviderNWL pxacp in APEnvironment.AddDataProviders)
			{
				IData[] lad = pxacp.GetAddDataObjectLDBody(
					stElement, nProjectHandle, objGuid, stItem, reporter);
				if (lad != null)
				{
					foreach (IData pad in lad)
					{
						if (pad.Content != null)
						{
							ad.AddNewData(pad.Name, Enum.GetName(typeof(HandleUnknown), pad.HandleUnknown), pad.Content);
						}
					}
				}
			}

			return ad;
		}

		/// <summary>
		/// Fill the network list if valid and otherwise set an error message
		/// </summary>
		/// <param name="implObj">object to set networks to</param>
		/// <param name="reporter">for messages</param>
		internal void Build(INWLImplementationObject implObj, IPLCopenXMLImportReporter reporter)
		{
			if (implObj == null) { throw new ArgumentNullException("implObj"); }
			if (reporter == null) { throw new ArgumentNullException("reporter"); }
			
			// Forces the LD view for the rebuilt networks.
			implObj.DefaultViewMode = "Ld";

			// Find left power rail element
			var leftPowerRail = Objects.Where(x => x is LeftPowerRail).FirstOrDefault() as LeftPowerRail;

			Builder builder = new Builder(implObj, this, this.Objects, reporter, leftPowerRail);
			// Parallel branches must be collected and prepared before the stubs are published,
			// because block terminal checks read them.
			builder.CollectParallelBranches();

			// Prepare the gobs of the parallel branch trees
			builder.PrepareSubTreeGobs();
			ParallelBranchStubs = builder.ParallelBranchStubs;

			List<GraphicalObjectBase> unprocessedBefore;
			List<GraphicalObjectBase> unprocessedAfter;
			UInt64 id;
			
			// Build networks for tranisent networks (via return of unprocessed state).
			// After this loop there should be no more transient LD trees, each tree is 
			// connected to the left power rail and has at least one
			// 'processed' box.
			do
			{
				// Each pass takes a fresh local id to use as the network id.
				id = UniqueIdGenerator.GetNextLocalId();
				unprocessedBefore = builder.GetUnProcessedElements(this.Objects);
				builder.CreateNetwork(id, leftPowerRail, false);
				unprocessedAfter = builder.GetUnProcessedElements(this.Objects);
			
			} while (unprocessedAfter.Count < unprocessedBefore.Count);

			// Create single boxes for trees (which are e.g. bound to an AND box) which are not processed so far
			builder.ConnectLostTrees();

			// The rest is start blocks (blocks which has no input connections) and 
			// orphan out variables
			// Build networks for each
			List<GraphicalObjectBase> unprocessed = builder.GetUnProcessedElements(this.Objects);

			var blocks = unprocessed.Where(x => x is Block).ToList();
			foreach (var gob in blocks)
			{
				// Only blocks that have no input or are fed by an input variable start a network
				// of their own.
				if (IsStart(gob))
				{
					id = UniqueIdGenerator.GetNextLocalId();
					builder.CreateNetwork(id, gob, true);
					// A network built alone is moved to its computed position and is not left at
					// the end.
					int index = builder.CalculateNetworkInsertionIndex(id);
					builder.MoveNetworkToIndex(index, id);
				}
			}

			var outvariables = unprocessed.Where(x => x is OutVariable).ToList();
			foreach (var gob in outvariables)
			{
				id = UniqueIdGenerator.GetNextLocalId();
				builder.CreateNetwork(id, gob, true);
				int index = builder.CalculateNetworkInsertionIndex(id);
				builder.MoveNetworkToIndex(index, id);
			}

			builder.SetCommentTitleAndLabel();
			builder.SetLabel();

			// Remove parameter names that can be removed 
			for (int i = 0; i < implObj.NetworkList.Length; ++i)
			{
				NWLUnnecessaryParameterNamesRemover remover = 
					new NWLUnnecessaryParameterNamesRemover();
				INetwork network = implObj.GetNetwork(i);
				for (int m = 0; m < network.NetworkItemCount; ++m)
				{
					IBoxTree boxTree = network.GetTree(m);
					if (boxTree != null)
					{
						boxTree.Visit(remover);
					}
				}
				implObj.RemoveNetwork(i);
				implObj.InsertNetwork(i, network);
			}
		}

		/// <summary>
		/// Helper method to access the 'En' property of the IBoxTreeBox5 interface.
		/// </summary>
		/// <param name="ibtb">The IBoxTreeBox object providing the IBoxTreeBox5 interface</param>
		/// <returns>Returns the value of the 'En' property (see CDSCOMP Help),
		/// If the IBoxTreeBox instance does not support the IBoxTreeBox5 interface, the parameter name 
		/// will be cheked to determin if the 'En' parameter is used.</returns>
		internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
		{
			if (ibtb is IBoxTreeBox5)
			{
				// A null En property falls through to the check on the first parameter name.
				if ((ibtb as IBoxTreeBox5).En != null) { return (ibtb as IBoxTreeBox5).En.Value; }
			}
			string[] stParameterNames = ibtb.InputParams.Names;
			// Without En data, only a first input named exactly "EN" counts; an empty parameter
			// list yields false.
			return ((stParameterNames.Length >= 1) && (stParameterNames[0] == "EN"));
		}

		/// <summary>
		/// Helper method to check the 'Eno' property of the IBoxTreeBox5 interface.
		/// </summary>
		/// <param name="ibtb">The IBoxTreeBox object providing the IBoxTreeBox5 interface</param>
		/// <returns>Returns the value of the 'Eno' property (see CDSCOMP Help),
		/// If the IBoxTreeBox instance does not support the IBoxTreeBox5 interface, the parameter name 
		/// will be cheked to determin if the 'Eno' parameter is used.</returns>
		internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
		{
			if (ibtb is IBoxTreeBox5)
			{
				if ((ibtb as IBoxTreeBox5).Eno != null) { return (ibtb as IBoxTreeBox5).Eno.Value; }
			}
			string[] stParameterNames = ibtb.OutputParams.Names;
			// The same rule holds for outputs: only a first output named exactly "ENO" counts.
			return (stParameterNames.Length >= 1) && (stParameterNames[0] == "ENO");
		}

		/// <summary>
		/// Serialize the graph object to the xml writer
		/// </summary>
		/// <param name="writer">The xml writer </param>
		internal void Dump(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Objects are written in list order, which puts the left power rail first and the
			// right one last on export.
			writer.WriteStartElement("LD");
			writer.WriteComment("ObjectVersion: LD1");
			foreach (GraphicalObjectBase go in _objects)
			{
				go.Dump(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Access to graphical objects by id
		/// </summary>
		/// <param name="nLocalId">the id of the object to lookup</param>
		/// <returns>the object</returns>		
		public GraphicalObjectBase this[ulong nLocalId]
		{
			get
			{
				return this.UniqueIdGenerator.Get(nLocalId);
			}
		}

		/// <summary>
		/// This functions enables access to all go objects currently in the object graph
		/// </summary>
		/// <returns>an enumerable list of cohesive objects</returns>
		public IEnumerable<GraphicalObjectBase> GetAllObjects()
		{
			return this.UniqueIdGenerator.GetAllObjects();
		}

		public bool IsBoolean(IOperand operand, TypeHandlingMode mode)
		{
			Debug.Assert(operand != null);
			bool bResult = false;
			if (!_booleanOrWired.TryGetValue(operand.Id, out bResult))
			{
				if (_typeProvider != null)
				{
					bResult = _typeProvider.IsBoolean(operand, mode);
				}
				// An id of -1 is never cached, so such operands query the provider every time.
				if (operand.Id != -1)
				{
					_booleanOrWired[operand.Id] = bResult;
				}
			}
			return bResult;
		}

		public bool IsWired(IBoxTreeBox ibtb, TypeHandlingMode mode)
		{
			Debug.Assert(ibtb != null);
			bool bResult;
			if (!_booleanOrWired.TryGetValue(ibtb.Id, out bResult))
			{
				if (_typeProvider != null)
				{
					// If the type provider is null, bResult stays false from TryGetValue.
					bResult = _typeProvider.Wired(ibtb, default(NWLDisplayMode), mode, true, null);
				}
				if (ibtb.Id != -1)
				{
					_booleanOrWired[ibtb.Id] = bResult;
				}
			}
			return bResult;
		}

		public bool IsWiredOr(IBoxTreeBox ibtb, TypeHandlingMode mode)
		{
			Debug.Assert(ibtb != null);
			// The box type is trimmed and compared without regard to case, so " or " matches.
			if (IsWired(ibtb, mode) && ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
			{
				return true;
			}
			return false;
		}

		public bool IsWiredAnd(IBoxTreeBox ibtb, TypeHandlingMode mode)
		{
			Debug.Assert(ibtb != null);
			if (IsWired(ibtb, mode) && ibtb.BoxType.ToUpperInvariant().Trim() == "AND")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Getter for the list of graphical objects of the graph. Serialization will be done 
		/// in the order of the objects appearing in the list.
		/// </summary>
		public List<GraphicalObjectBase> Objects
		{
			get { return _objects; }
		}

		public bool IsStart(GraphicalObjectBase gob)
		{
			// Only the first input connection is checked; an object with no inputs counts as a
			// start.
			Connection connection = gob.GetInputConnections().FirstOrDefault();
			if (connection == null)
			{
				return true;
			}
			return _objects.Where(x => x.LocalId == connection.RefLocalId).FirstOrDefault() is InVariable;
		}
	}

	/// <summary>
	/// One part of the 'real' implementation object, it can be an entire implementation
	/// network or just parts of it.
	/// </summary>
	internal class LDImplementationPart
	{
		/// <summary>
		/// The box tree for this part
		/// </summary>
		internal readonly IBoxTree BoxTree;

		/// <summary>
		/// If this part is part of a network, this is the network it belongs to.
		/// Otherwise this is null.
		/// </summary>
		internal readonly INetwork ConnectedToExistingNetwork;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="boxTree"></param>
		/// <param name="connectedToExistingNetwork"></param>
		internal LDImplementationPart(IBoxTree boxTree, INetwork connectedToExistingNetwork)
		{
			BoxTree = boxTree;
			ConnectedToExistingNetwork = connectedToExistingNetwork;
		}
	}
}
