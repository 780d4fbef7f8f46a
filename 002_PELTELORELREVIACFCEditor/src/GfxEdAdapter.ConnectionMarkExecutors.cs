using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

using GfxEdCommon = PELTELOR.ElreVia.CFCEditor.Common;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
		/// <summary>
		/// Add or remove connection mark for a pin
		/// </summary>
		private partial class ConnectionMarkExecutorImpl : ICommandExecutor
		{
			/// <summary>
			/// Add connection marks to IOs with no connection
			/// </summary>
			void AddConnectionMarks(Action<IUndoableAction> action)
			{
				// Each selected id is handled on its own; ids that are not pins are skipped, so
				// the loop may add marks for several pins within one command.
				foreach (long id in _adapter.SelectedItems)
				{
					var pin = _adapter.Host.ImplementationObject.Find(id) as ICFCPin;
					if (pin != null)
					{
						//get source pin
						ICFCPin sourcePin;
						
						// Group id of the element that owns the source pin, or of the element
						// feeding a selected input, so that new marks join that element's group.
						Guid? sourcePinGroupId = null;
						
						if (pin.Direction == PinDirection.Output)
						{
							sourcePin = pin;
							var sourceExecutionOwner = sourcePin.OwningList.Owner as ICFCElement;
							if (sourceExecutionOwner is ICFCItem5 && ((ICFCItem5)sourceExecutionOwner).IsPartOfAGroup)
							{
								sourcePinGroupId = ((ICFCItem5)sourceExecutionOwner).ElementGroupId;
							}
						}
						else
						{
							sourcePin = null;
							// For a selected input, the source is found by following its
							// connections back to the feeding output. If the feeder is a sink
							// mark, sourcePin stays null and the pin is skipped.
							var connections = Common.GetAssociatedConnections(this._adapter.Host.ImplementationObject, pin, false);
							if (connections != null)
							{
								foreach (ICFCConnection conn in connections)
								{
									ICFCElement connMarkElement = conn.SourcePin.OwningList.Owner as ICFCElement;
									if (connMarkElement != null)
									{
										if (connMarkElement is ICFCItem5 && ((ICFCItem5)connMarkElement).IsPartOfAGroup)
										{
											sourcePinGroupId = ((ICFCItem5)connMarkElement).ElementGroupId;
										}
										
										if (TypeGuidAttribute.FromObject(connMarkElement).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
										{
											// A warning is shown here but the loop goes on, and
											// sourcePin is left null for this connection.
											if (connMarkElement is ICFCElement8 && ((ICFCElement8)connMarkElement).IsRoutedOver2Editors)
											{
												// Don't create a mixed connMark if input selected which IS CONNECTED to a (routed) sink-connMark
												APEnvironment.MessageService.Warning(Strings.RCMErrAddMixedConnMarkNotImplemented, "Add ConnMark");
											}
										}
										else
									    	sourcePin = conn.SourcePin;
									}
								}
							}
						}
							
						// From here on, the output's existing connections are split into one
						// connection to a local source mark, which is kept, and all other
						// destinations, which get sink marks.
						if (sourcePin != null)
						{
							//create source connection mark near source pin, if there is no
							ICFCElement connMarkSrc = null;
							ICFCConnection connectionBetweenConnMarkInAndOut=null;
							var destPins = new LList<ICFCPin>();
							var connections = Common.GetAssociatedConnections(this._adapter.Host.ImplementationObject, sourcePin, false);
							if (connections != null)
							{
								foreach (ICFCConnection conn in connections)
								{
									ICFCElement connMarkElement = conn.DestinationPin.OwningList.Owner as ICFCElement;
									if (connMarkElement != null)
									{
										if (TypeGuidAttribute.FromObject(connMarkElement).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
										{
											if (connMarkElement is ICFCElement8 && ((ICFCElement8)connMarkElement).IsRoutedOver2Editors)
											{
												// Don't create a mixed connMark if the output IS CONNECTED to a (routed) source-connMark
												APEnvironment.MessageService.Warning(Strings.RCMErrAddMixedConnMarkNotImplemented, "Add ConnMark");
												// Return, not continue, so the remaining selected
												// pins are also left unchanged by this command.
												return;
											}
											connMarkSrc = connMarkElement;
											connectionBetweenConnMarkInAndOut = conn;
										}
										else // Input is connected to an other element than connMark
											destPins.Add(conn.DestinationPin);
										
									}
								}
							}
							// If nothing but a source mark is attached to the output, no wire is
							// replaced and no new mark is created.
							if (destPins.Count != 0)
							{
								if (connections != null)
								{
									LList<long> connectionIds = new LList<long>();
									foreach (ICFCConnection conn in connections)
									{
										if (connectionBetweenConnMarkInAndOut != conn)
											connectionIds.Add(conn.Id);
									}
									// Every wire from the output is removed except the one to the
									// existing source mark, so that wire and its name can be
									// reused.
									action(new RemoveAction(_adapter.Host, connectionIds.ToArray(), false, false));
								}
								
								string nameConn;
								
								if (connMarkSrc != null)
								{
									Debug.Assert(connMarkSrc.Texts != null);
									Debug.Assert(connMarkSrc.Texts.Count > 0);
									// An existing source mark gives its name through its first
									// text, and the sink marks made below take that same name.
									nameConn = ((ICFCText)connMarkSrc.Texts[0]).Text;
								}
								else
								{
									nameConn = null;
									// A null name lets the new mark keep its generated name, which
									// is returned through the ref parameter.
									connMarkSrc = CreateSourceConnectionMarkAtPin(sourcePin, action, ref nameConn, sourcePinGroupId);
								}
	
								// If the source mark could not be inserted, the removed wires are
								// not replaced by sink marks.
								if (nameConn != null && connMarkSrc != null)
								{
									foreach (ICFCPin destPin in destPins)
									{
										var destinationExecutionOwner = destPin.OwningList.Owner as ICFCItem5;
										//target sink connection mark for every destination pin
										CreateSinkConnectionMarkAtPin(destPin, action, nameConn, destinationExecutionOwner==null?(Guid?)null:destinationExecutionOwner.ElementGroupId);
									}
								}
							}
						}
					}
				}
			}
			
			/// <summary>
			/// Remove existing connection marks of selected elements.			
			/// </summary>
			void RemoveConnectionMarks(Action<IUndoableAction> action)
			{
				Common.RemoveConnectionMarks(action, this._adapter.Host, this._adapter.SelectedItems);
			}

			/// <summary>
			/// Creates a source connection mark at a source pin.
			/// </summary>
			/// <param name="pin">pin connected to the connection mark</param>
			/// <param name="action">callback to execute action</param>
			/// <param name="name">name of the new source connection mark (can be null)</param>
			/// <returns>new connection mark object</returns>
			ICFCElement CreateSourceConnectionMarkAtPin(ICFCPin pin, Action<IUndoableAction> action, ref string name, Guid? groupId)
			{
				Debug.Assert(pin != null);
				Debug.Assert(pin.Direction == PinDirection.Output);
				GfxCell c = this._adapter.GetCellForItem(pin.Id);
				Debug.Assert(c != null);
				// The new mark is placed two grid steps right of the output pin, on the same top
				// line.
				Point pt = new Point(c.AbsoluteBounds.Right + 2 * this._adapter.GridSize, c.AbsoluteBounds.Top);
				Point locModel = this._adapter.Control.PointToControl(pt);
				ICFCText connMarkText;
				long? id = this._adapter.InsertNewObject(ItemType.ConnMarkSrc, locModel, out connMarkText);
				ICFCElement connMark = null;
				if (id != null)
				{
					connMark = this._adapter.Host.ImplementationObject.Find(id.Value) as ICFCElement;
					Debug.Assert(connMark != null);
					Debug.Assert(connMark.Inputs.Count == 1);
					ICFCPin pinIn = connMark.Inputs[0] as ICFCPin;
					Debug.Assert(pinIn != null);

					ICFCConnection conn = APEnvironment.CreateCFCConnection();
					Debug.Assert(conn != null);
					conn.SourcePin = pin;
					conn.DestinationPin = pinIn;
					if (connMark is ICFCItem5 && groupId.HasValue)
					{
						((ICFCItem5)connMark).ElementGroupId = groupId.Value;
					}

					// The group id is set on the mark before the connection action runs.
					action(new AddAction(this._adapter.Host, conn, -1, false, true));
				}
				//set name
				if (name != null && connMarkText != null)
				{
					// A name is only written when the caller passed one in; otherwise the
					// generated name is kept.
					action(new ChangeTextAction(_adapter.Host, connMarkText.Id, name, true));
				}
				//retrieve name, if it was generated by the system
				if (name == null && connMarkText!= null)
				{
					name = connMarkText.Text;
				}
				
				return connMark;
			}
			
			/// <summary>
			/// Creates a sink connection mark at a destination pin.
			/// </summary>
			/// <param name="pin">pin connected to the connection mark</param>
			/// <param name="action">callback to execute action</param>
			/// <param name="name">name of the new sink connection mark</param>
			/// <returns>new connection mark object</returns>
			ICFCElement CreateSinkConnectionMarkAtPin(ICFCPin pin, Action<IUndoableAction> action, string name, Guid? groupId)
			{
				Debug.Assert(pin != null);
				Debug.Assert(!(pin.Direction == PinDirection.Output));
				GfxCell c = this._adapter.GetCellForItem(pin.Id);
				Debug.Assert(c != null);
				// The mark starts three grid steps left of the input pin and is then shifted
				// further left by the width of its name.
				Point pt = new Point(c.AbsoluteBounds.Left - 3 * this._adapter.GridSize, c.AbsoluteBounds.Top);
				Point locModel = this._adapter.Control.PointToControl(pt);
				ICFCText connMarkText;
				long? id = this._adapter.InsertNewObject(ItemType.ConnMarkDest, locModel, out connMarkText);
				ICFCElement connMark = null;
				if (id != null)
				{
					connMark = this._adapter.Host.ImplementationObject.Find(id.Value) as ICFCElement;
					Debug.Assert(connMark != null);
					Debug.Assert(connMark.Outputs.Count == 1);
					ICFCPin pinOut = connMark.Outputs[0] as ICFCPin;
					Debug.Assert(pinOut != null);

					ICFCConnection conn = APEnvironment.CreateCFCConnection();
					Debug.Assert(conn != null);
					conn.SourcePin = pinOut;
					conn.DestinationPin = pin;
					if (connMark is ICFCItem5 && groupId.HasValue)
					{
						((ICFCItem5)connMark).ElementGroupId = groupId.Value;
					}

					action(new AddAction(this._adapter.Host, conn, -1, false, true));
				}
				//set name
				if (connMarkText != null)
				{
					// The text is always set, so every sink carries the name of its source mark.
					action(new ChangeTextAction(_adapter.Host, connMarkText.Id, name, true));
				}
				//move new element for big names
				if (connMark != null)
				{
					using (Graphics g = this._adapter.Control.CreateGraphics())
					{
						// Name width plus one grid step, turned into whole grid steps by integer
						// division. For example, a 45 px name with a 10 px grid gives (45+10)/10 =
						// 5 steps to the left.
						int space = (int)g.MeasureString(name, this._adapter.Control.Font).Width + this._adapter.GridSize;
						space /= this._adapter.GridSize;
						action( new MoveAction(this._adapter.Host, new long[] { ((ICFCItem)connMark).Id }, new Point(-space, 0)));
					}
				}
				return connMark;
			}
		}
		
		
		/// <summary>
		/// Add or remove connection marks between two instances
		/// </summary>
		private partial class RoutedConnectionMarkExecutorImpl : ICommandExecutor
		{
			GfxEdAdapter _adapter;

			internal RoutedConnectionMarkExecutorImpl(GfxEdAdapter adapter)
			{
				if (adapter == null)
					throw new ArgumentNullException("adapter");
				this._adapter = adapter;
			}

			#region ICommandExecutor Members

			/// <summary>
			/// Determines whether command can be executed
			/// </summary>			
			public bool Can()
			{
				// A non-null page selection turns the command off.
				if (this._adapter.Host.SelectedPageIds != null)
					return false;
				
				// The output side is chosen in the view model of the source host, which is a
				// different editor from this adapter's host.
				ICFCRoutedViewModel avm = Common.GetImplementationViewModelFromObject(_adapter.SourceHost.ProjectHandle, this._adapter.SourceHostObjectID);
				if (avm == null)
					return false;

				// The first pin that has a connection enables the command. The first source or
				// sink mark found decides the result, and later items are not looked at.
				foreach (long id in avm.SelectedItems)
				{
					ICFCItem item = _adapter.SourceHost.ImplementationObject.Find(id);
					Debug.Assert(item != null);
					if (item is ICFCPin)
					{
						// Connections are looked up in the source host, which the item itself
						// came from.
						IList<ICFCConnection> connections = Common.GetAssociatedConnections(_adapter.SourceHost.ImplementationObject, (ICFCPin)item, false);
						if ((connections != null) && (connections.Count > 0))
							return true;
					}
					else if (item is ICFCElement8)
					{
						if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
						{
							return ((ICFCElement8)item).CanRouteOver2Editors;
						}
						
						if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
						{
							return ((ICFCElement8)item).CanRouteOver2Editors;
						}
					}
				}
				return false;
			}
			
			/// <summary>
			/// Determines whether handler marks pin or removes mark; if removes then true.
			/// </summary>
			public bool Is()
			{
				ICFCRoutedViewModel avm = Common.GetImplementationViewModelFromObject(_adapter.SourceHost.ProjectHandle, this._adapter.SourceHostObjectID);
				Debug.Assert(avm != null);
				
				foreach (long id in avm.SelectedItems)
				{
					ICFCItem item = _adapter.SourceHost.ImplementationObject.Find(id);
					Debug.Assert(item != null);
					if (item is ICFCPin)
					{
						IList<ICFCConnection> connections = Common.GetAssociatedConnections(_adapter.SourceHost.ImplementationObject, (ICFCPin)item, false);
						if (connections != null)
						{
							foreach (ICFCConnection connection in connections)
							{
								// Here sink means the element that feeds the pin's connection, and
								// source means the element that connection leads into.
								ICFCElement8 sink = connection.SourcePin.OwningList.Owner as ICFCElement8;
								ICFCElement8 source = connection.DestinationPin.OwningList.Owner as ICFCElement8;
								
								if (((sink != null) && (TypeGuidAttribute.FromObject(sink).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)) ||
								    ((source != null) && (TypeGuidAttribute.FromObject(source).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)))
								{
									// A connection is only taken as routed when both of its ends
									// are ICFCElement8.
									return (sink != null) && (source != null) && sink.IsRoutedOver2Editors && source.IsRoutedOver2Editors;
								}
							}
						}
					}
					else if (item is ICFCElement8)
					{
						if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
						{
							return ((ICFCElement8)item).IsRoutedOver2Editors;
						}
						if (TypeGuidAttribute.FromObject(item).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
						{
							return ((ICFCElement8)item).IsRoutedOver2Editors;
						}
					}
				}
				return false;
			}
			
			public bool OfflineOnly
			{
				get
				{
					// Routed marks are changed only in offline mode.
					return true;
				}
			}
			
			/// <summary>
			/// Execute the command
			/// </summary>
			public void Do(Action<IUndoableAction> action)
			{
				// Is() decides between the two branches, so a selection that is already routed is
				// removed rather than added.
				if (Is())
				{
					RemoveConnectionMarks(action);
				}
				else
				{
					AddConnectionMarks(action);
				}
			}

			#endregion

			/// <summary>
			/// Gets the pin of the given direction in all selected elements. This method also determines the group id of the execution owner
			/// </summary>
			/// <param name="adapter">the view model from which to get the selected elements</param>
			/// <param name="groupId">out ExecutionOwner.ElementGroupId</param>
			/// <returns>The pin</returns>
			ICFCPin GetPinAndGroupId(ICFCRoutedViewModel adapter, IHost host, PinDirection direction, out Guid? groupId)
			{
				ICFCPin result = null;
				groupId = null;
				try
				{
					// The first selected item that gives a pin in the requested direction wins.
					// Selected elements stand for their first free pin in that direction.
					foreach(long id in adapter.SelectedItems)
					{
						ICFCPin pin = host.ImplementationObject.Find(id) as ICFCPin;
						if (pin == null) // check if the selected object is an other element
						{
							ICFCElement element = host.ImplementationObject.Find(id) as ICFCElement;
							if (element == null)
								continue;
							
							if (direction == PinDirection.Output)
								pin = Common.GetFreeOutput(host.ImplementationObject, element);
							else
								pin = Common.GetFreeInput(host.ImplementationObject, element);
							
							if (pin == null)
								continue;
						}
						
						if (pin.Direction == direction)
						{
							result = pin;
							var owningElement = result.OwningList.Owner as ICFCElement8;
							if ((owningElement != null)
							    && (owningElement is ICFCItem5)
							    && ((ICFCItem5)owningElement).IsPartOfAGroup)
							{
								groupId = ((ICFCItem5)owningElement).ElementGroupId;
							}
						}
						// Pins in the wrong direction leave result null, so the search goes on.
						if (result != null)
							return result;
					}
				}
				catch {}
				return result;
			}
			
			/// <summary>
			/// Add connection marks to IOs with no connection
			/// </summary>
			void AddConnectionMarks(Action<IUndoableAction> action)
			{
				try
				{
					// Get selected output with all other associated elements
					ICFCRoutedViewModel adapterWithOutputSelection = Common.GetImplementationViewModelFromObject(this._adapter.SourceHost.ProjectHandle, this._adapter.SourceHostObjectID);
					Guid? sourceGroupId = null;
					// The output must be selected in the source editor, and the input is taken
					// from this adapter's own selection.
					ICFCPin selectedOutput = GetPinAndGroupId(adapterWithOutputSelection, this._adapter.SourceHost, PinDirection.Output, out sourceGroupId);
					
					if (selectedOutput == null)
					{
						APEnvironment.MessageService.Warning(Strings.RCMErrNoOutputPinSelectedForSrcConnMark, "No output pin");
						return;
					}
					
					// Get all selected inputs of all elements
					Guid? destGroupId = null;
					ICFCPin selectedInput = GetPinAndGroupId(this._adapter, this._adapter.Host, PinDirection.Input, out destGroupId);
					
					if (selectedInput == null)
					{
						APEnvironment.MessageService.Warning(Strings.RCMErrNoInputPinSelectedForSinkConnMark, "No input pin");
						return;
					}

					// An input that is already wired is refused, because replacing a wire with a
					// routed mark is not supported.
					if (Common.IsConnectedWithTwoElements(this._adapter.Host.ImplementationObject, selectedInput))
					{
						APEnvironment.MessageService.Warning(Strings.RCMErrReplaceExistingConnectionWithConnMarkNotImplemented, "Replace Connection");
						return;
					}
					
					// If the output already has a routed source mark, it is reused and only a new
					// sink is created.
					ICFCElement8 sourceConnMark = RoutedConnectionMarkHandler.PinIsAlreadyConnectedToSourceConnectionMark(this._adapter.SourceHost.ObjectGuid, selectedOutput.Id);
					if (sourceConnMark == null)
					{
						// Create a mixed connMark if IO is NOT connected to another connMark
						// If we have already a created and connected source-connMark to the output we don't want to have a mixed connMark
						// Mixed connMarks are createt otherwise too

						if (Common.IsConnectedWithNormalConnectionMark(this._adapter.SourceHost.ImplementationObject, selectedOutput))
						{
							APEnvironment.MessageService.Warning(Strings.RCMErrAddMixedConnMarkNotImplemented, "Add ConnMark");
							return;
						}
						if (Common.IsConnectedWithTwoElements(this._adapter.SourceHost.ImplementationObject, selectedOutput))
						{
							APEnvironment.MessageService.Warning(Strings.RCMErrReplaceExistingConnectionWithConnMarkNotImplemented, "Replace Connection");
							return;
						}
						
						// The source mark is added in the source host straight away, while the
						// sink goes through the action callback.
						sourceConnMark = CreateSourceConnectionMarkAtPin(adapterWithOutputSelection, this._adapter.SourceHost, selectedOutput, action, null, sourceGroupId);
					}

					Debug.Assert(sourceConnMark != null);
					CreateSinkConnectionMarkAtPin(this._adapter, this._adapter.Host, this._adapter.SourceHost.ObjectGuid, sourceConnMark.Id, selectedOutput, selectedInput, action, destGroupId);
				}
				catch
				{
					// Any failure while adding ends with one error message, and actions already
					// performed are not rolled back here.
					APEnvironment.MessageService.Error(Strings.AddingNewRemoteConnectionMarksFailed, "Add ConnMark");
				}
			}
			
			/// <summary>
			/// Remove existing connection marks of selected elements.			
			/// </summary>
			void RemoveConnectionMarks(Action<IUndoableAction> action)
			{
				ICFCRoutedViewModel avm = Common.GetImplementationViewModelFromObject(this._adapter.SourceHost.ProjectHandle, this._adapter.SourceHostObjectID);
				// Marks are removed from both editors, first in the source selection and then in
				// the local one.
				Common.RemoveConnectionMarks(action, this._adapter.SourceHost, avm.SelectedItems);
				Common.RemoveConnectionMarks(action, this._adapter.Host, this._adapter.SelectedItems);
			}
			
			/// <summary>
			/// Creates a source connection mark at a source pin.
			/// </summary>
			/// <param name="pin">pin connected to the connection mark</param>
			/// <param name="action">callback to execute action</param>
			/// <param name="name">name of the new source connection mark (can be null)</param>
			/// <returns>new connection mark object</returns>
			ICFCElement8 CreateSourceConnectionMarkAtPin(ICFCRoutedViewModel adapter, IHost host, ICFCPin pin, Action<IUndoableAction> action, string name, Guid? groupId)
			{
				Debug.Assert(adapter != null);
				Debug.Assert(host != null);
				Debug.Assert(pin != null);
				Debug.Assert(pin.Direction == PinDirection.Output);
				
				GfxCell pinCell = adapter.GetCellForItem(pin.Id) as GfxCell;
				Debug.Assert(pinCell != null);
				
				Point pt = new Point(pinCell.AbsoluteBounds.Right + 2 * adapter.GridSize, pinCell.AbsoluteBounds.Top);
				Point locModel = adapter.Control.PointToControl(pt);
				
				// The data type of the mark is taken from the output it is attached to.
				string connMarkType = GetTypeOfConnectionMark(host, pin);
				ICFCText connMarkText;
				long? id = adapter.InsertNewRoutedSourceConnMarkObject(locModel, connMarkType, out connMarkText, null);
				ICFCElement8 sourceConnMark = null;
				if (id != null)
				{
					sourceConnMark = host.ImplementationObject.Find(id.Value) as ICFCElement8;
					Debug.Assert(sourceConnMark != null);
					Debug.Assert(sourceConnMark.Inputs.Count == 1);
					ICFCPin pinIn = sourceConnMark.Inputs[0] as ICFCPin;
					Debug.Assert(pinIn != null);

					ICFCConnection conn = APEnvironment.CreateCFCConnection();
					Debug.Assert(conn != null);
					conn.SourcePin = pin;
					conn.DestinationPin = pinIn;
					if (sourceConnMark is ICFCItem5 && groupId.HasValue)
					{
						((ICFCItem5)sourceConnMark).ElementGroupId = groupId.Value;
					}
						
					// Actions are performed straight on the given host, not through the command's
					// callback, because that host may not be the one the command runs in.
					host.PerformAction(new AddAction(host, conn, -1, false, true), false, false, true);
				}
				//set name
				if (name != null && connMarkText != null)
				{
					host.PerformAction(new ChangeTextAction(host, connMarkText.Id, name, false), false, false, true);
				}
				return sourceConnMark;
			}
			
			/// <summary>
			/// Determines connection-mark-type by type of opposite element
			/// </summary>
			string GetTypeOfConnectionMark(IHost host, ICFCPin pin)
			{
				Debug.Assert(host != null);
				Debug.Assert(pin != null);
				
				PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext precompileContext = Common.GetPrecompileContext(host.ProjectHandle, host.ObjectGuid);
				Debug.Assert(precompileContext != null);
				ItemInfo itemInfo = Common.GetItemInfoForPin(precompileContext, pin, host.ObjectGuid, host.ProjectHandle);

				// An empty string is returned when the type can be found from neither the item
				// info nor the parsed statement.
				String typeOfConnectionMark = String.Empty;
				if (itemInfo == null)
				{
					if (pin.Direction == PinDirection.Output) // create SourceConnectionMark => set type of connecting input to conn.mark-type
					{
						ICFCItem5 executionOwner = pin.OwningList.Owner as ICFCItem5;
						Debug.Assert(executionOwner != null);
						// precompile a fake-statement with missing operand e.g. __test := operand + ; or __ret := operand & ;
						IDeclarationInfo _testDeclaration = precompileContext.ParseForUnknownIdentifiers("__test := " + executionOwner.FullStatementsNotImplicit,
						                                                                                 ((IEmbeddedObject)host.ImplementationObject).OwnerObject.MetaObject.Name, string.Empty).FirstOrDefault();
						if (_testDeclaration != null)
						{
							typeOfConnectionMark = _testDeclaration.DerivedType.Class.ToString(); // outputTypeOfExecutionOwner 'DataTypeClass.Integer', 'DataTypeClass.Boolean', 'DataTypeClass.Real'...
						}
					}
				}
				else
				{
					// Only the type class name is used, not the full type.
					typeOfConnectionMark = itemInfo.Type.Class.ToString();
				}
				return typeOfConnectionMark;
			}
		}
	}
}
