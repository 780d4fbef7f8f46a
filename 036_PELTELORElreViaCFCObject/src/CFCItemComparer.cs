/*
 * Decides whether two CFC items, one from each of two bodies, are equal for a comparison of those
 * bodies. Equals first checks type, id and bounds, then compares by kind: connections by the ids
 * of their end pins, texts and page names as text, parameters by identifier and value, pins by
 * negation and set/reset. Elements are compared recursively through their lists, position by
 * position. OnlyExecutionOrderChanged needs Initialize first, because it asks both bodies for an
 * execution order.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Compares an item of one CFC body with the item of the same id in another: its kind, place,
	/// texts, pins, parameters and, for a connection, the pins it joins. Whitespace in texts and the
	/// texts of comments may be ignored; the element properties (EN/ENO, kind of call, negation,
	/// set/reset) count unless properties are ignored.
	/// </summary>
	[TypeGuid("{7C2E9A4B-D15F-4B83-96E0-1A3F8D5C2B67}")]
	public class CFCItemComparer : ICFCItemComparer
	{
		private ICFCImplementationObject _left;
		private ICFCImplementationObject _right;

		public void Initialize(ICFCImplementationObject implObjLeft, ICFCImplementationObject implObjRight)
		{
			_left = implObjLeft;
			_right = implObjRight;
		}

		public bool OnlyExecutionOrderChanged(ICFCElement leftElement, ICFCElement rightElement, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// True only when the elements match in every compared respect and yet their execution
			// orders in the two bodies differ.
			return leftElement != null && rightElement != null
				&& Equals(leftElement, rightElement, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties)
				&& _left.GetExecutionOrder(leftElement) != _right.GetExecutionOrder(rightElement);
		}

		public bool Equals(object leftElement, object rightElement, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			ICFCItem left = leftElement as ICFCItem;
			ICFCItem right = rightElement as ICFCItem;
			if (left == null || right == null)
				return left == right;
			if (left.GetType() != right.GetType() || left.Id != right.Id || left.Bounds != right.Bounds)
				return false;
			// Connections match by the ids of their end pins, with -1 for a missing pin; the pins'
			// own properties are not compared here.
			if (left is ICFCConnection)
				return PinId(((ICFCConnection)left).SourcePin) == PinId(((ICFCConnection)right).SourcePin)
					&& PinId(((ICFCConnection)left).DestinationPin) == PinId(((ICFCConnection)right).DestinationPin);
			if (left is ICFCText)
				return TextEquals(((ICFCText)left).Text, ((ICFCText)right).Text, bIgnoreWhitespace);
			if (left is ICFCParameter)
				return ((ICFCParameter)left).Identifier == ((ICFCParameter)right).Identifier
					&& TextEquals(((ICFCParameter)left).Value, ((ICFCParameter)right).Value, bIgnoreWhitespace);
			if (left is ICFCPin)
				return bIgnoreProperties || (((ICFCPin)left).Negated == ((ICFCPin)right).Negated && ((ICFCPin)left).SetReset == ((ICFCPin)right).SetReset);
			if (left is ICFCPage)
				return TextEquals(((ICFCPage)left).Name.Text, ((ICFCPage)right).Name.Text, bIgnoreWhitespace);
			ICFCElement leftElem = left as ICFCElement;
			ICFCElement rightElem = right as ICFCElement;
			// Any other kind of item is equal once type, id and bounds match; right is of the same
			// type, so it is no element either.
			if (leftElem == null)
				return true;
			if (!bIgnoreProperties && (leftElem.EnEno != rightElem.EnEno || leftElem.KindOfCall != rightElem.KindOfCall))
				return false;
			// With bIgnoreComments a comment's texts are skipped, but its pins, parameters and
			// items still count.
			bool bComment = left is CFCCommentElement;
			return ListEquals(leftElem.Inputs, rightElem.Inputs, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties)
				&& ListEquals(leftElem.Outputs, rightElem.Outputs, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties)
				&& ((bComment && bIgnoreComments) || ListEquals(leftElem.Texts, rightElem.Texts, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
				&& ListEquals(leftElem.Parameters, rightElem.Parameters, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties)
				&& ListEquals(leftElem.Items, rightElem.Items, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
		}

		private bool ListEquals(ICFCItemList left, ICFCItemList right, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// A null list counts as empty; the same items in a different order are unequal.
			ICFCItem[] leftItems = left != null ? left.Cast<ICFCItem>().ToArray() : new ICFCItem[0];
			ICFCItem[] rightItems = right != null ? right.Cast<ICFCItem>().ToArray() : new ICFCItem[0];
			if (leftItems.Length != rightItems.Length)
				return false;
			for (int i = 0; i < leftItems.Length; i++)
				if (!Equals(leftItems[i], rightItems[i], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
					return false;
			return true;
		}

		private static long PinId(ICFCPin pin)
		{
			return pin != null ? pin.Id : -1;
		}

		private static bool TextEquals(string stLeft, string stRight, bool bIgnoreWhitespace)
		{
			stLeft = stLeft ?? string.Empty;
			stRight = stRight ?? string.Empty;
			if (bIgnoreWhitespace)
			{
				// Every run of whitespace is removed, not collapsed, so "a b" equals "ab"; null
				// was turned into an empty string above.
				stLeft = Regex.Replace(stLeft, @"\s+", string.Empty);
				stRight = Regex.Replace(stRight, @"\s+", string.Empty);
			}
			return stLeft == stRight;
		}
	}
}
