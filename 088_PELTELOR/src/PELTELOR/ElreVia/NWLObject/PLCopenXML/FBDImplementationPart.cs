/*
 * Holds a box tree together with an existing network it connects to; both are set once, in the
 * constructor, and never change.
 */
using System;
using Action = System.Action;
using Environment = System.Environment;
using Math = System.Math;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML {
	internal class FBDImplementationPart {
		internal readonly IBoxTree BoxTree;
		internal readonly INetwork ConnectedToExistingNetwork;

		/// <summary>
		/// Stores both arguments as given without checks, so either field may hold null.
		/// </summary>
		internal FBDImplementationPart(IBoxTree boxTree, INetwork connectedToExistingNetwork) {
			BoxTree = boxTree;
			ConnectedToExistingNetwork = connectedToExistingNetwork;
		}
	}
}
