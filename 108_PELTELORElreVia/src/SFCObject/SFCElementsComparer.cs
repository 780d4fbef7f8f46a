/*
 * Decides whether two SFC element trees are equal for a project comparison, under options to
 * ignore whitespace and comments. Equals checks the runtime kind of the left element, compares the
 * element's attributes through AttributesEqual, and recurses into action associations, branch
 * segments, macro segments and segment elements, so one call compares a whole subtree. Children
 * are matched by index, so the same children in a different order count as different. Comment
 * attributes go through TextsEqual, and a mismatch there can be excused by bIgnoreComments; all
 * other attribute values must match exactly.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Comparer for SFCElements
    /// </summary>
    [TypeGuid("{33BFB6D1-5B33-4642-B31E-25B893A116B5}")]
    public class SFCElementsComparer : IDiffComparer
    {
        /// <summary>
        /// Empty and non-empty never match, even when whitespace is ignored: "" against "  " gives
        /// false. Otherwise trimmed texts must be equal, and the untrimmed texts must also be equal
        /// unless bIgnoreWhitespace is set.
        /// </summary>
        private bool TextsEqual(string stLeft, string stRight, bool bIgnoreWhitespace)
        {
            // A null or empty text on exactly one side means a comment was added or removed, which
            // counts as a change.
            if ((string.IsNullOrEmpty(stLeft) && !string.IsNullOrEmpty(stRight)) || (!string.IsNullOrEmpty(stLeft) && string.IsNullOrEmpty(stRight)))
            {
                // identity is wanted although inserting/removing of comments (may consist only of whitespaces), e.g. action associations.
                return false;
            }
            else if (null == stLeft && null == stRight)
            {
                return true;
            }
            else if (null == stLeft && null != stRight || null != stLeft && null == stRight)
            {
                // Reached for "" against null, since both count as empty above, so that pair is
                // unequal.
                return false;
            }
            else if (stLeft.Trim() != stRight.Trim())
            {
                return false;
            }
            // Trimmed texts already match here, so only surrounding whitespace can differ: " a"
            // against "a" is equal only when bIgnoreWhitespace is true.
            if (stLeft != stRight && !bIgnoreWhitespace)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares two SFC element attributes.
        /// </summary>
        /// <param name="sfcElementLeft"></param>
        /// <param name="sfcElementRight"></param>
        /// <returns></returns>
        private bool AttributesEqual(ISFCElement sfcElementLeft, ISFCElement sfcElementRight, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // The loop below only walks the left attributes, so this count check is what catches
            // extra attributes on the right.
            if (sfcElementLeft.Attributes.Length != sfcElementRight.Attributes.Length)
            {
                return false;
            }
            foreach (ISFCAttribute attributeLeft in sfcElementLeft.Attributes)
            {
                // Attributes are matched by id, not by position, so their order does not matter.
                ISFCAttribute sfcAttributeRight = sfcElementRight.GetAttribute(attributeLeft.AttributeId);
                if (null == sfcAttributeRight)
                {
                    return false;
                }
                // Comment attributes use the whitespace-aware TextsEqual; with bIgnoreComments
                // set, a differing comment is tolerated, but a comment attribute missing on one
                // side still fails at the lookup above.
                if (attributeLeft.AttributeId == Common.GUID_ATTRIBUTE_COMMENT)
                {
                    if (!TextsEqual(attributeLeft.Value.Value, sfcAttributeRight.Value.Value, bIgnoreWhitespace))
                    {
                        if (!bIgnoreComments)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Every attribute other than the comment is compared as a plain ordinal
                    // string, with whitespace always significant.
                    if (attributeLeft.Value.Value != sfcAttributeRight.Value.Value)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compares two elements.
        /// </summary>
        /// <param name="leftElement"></param>
        /// <param name="rightElement"></param>
        /// <param name="bIgnoreWhitespace"></param>
        /// <param name="bIgnoreComments"></param>
        /// <param name="bIgnoreProperties"></param>
        /// <returns></returns>
        public bool Equals(object leftElement, object rightElement, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // A non-null argument that is not an ISFCElement fails this cast with an
            // InvalidCastException before the null check is reached.
            ISFCElement leftSFCElement = (ISFCElement)leftElement;
            ISFCElement rightSFCElement = (ISFCElement)rightElement;

            if (null == leftSFCElement || null == rightElement)
            {
                throw new Exception("not SFCElements");
            }

            // check element type
            if (leftSFCElement.GetType() != rightElement.GetType())
            {
                // The concrete classes must be identical, so the branches below can safely cast
                // the right element to the same interface as the left.
                return false;
            }

            // The interface checks run in this order, and an element takes the first branch that
            // matches.
            if (leftElement is ISFCStep)
            {
                ISFCStep stepLeft = (ISFCStep)leftElement;
                ISFCStep stepRight = (ISFCStep)rightElement;

                // check step name
                if (!TextsEqual(stepLeft.VariableName, stepRight.VariableName, false))
                {
                    // Step names are compared with whitespace significant, whatever
                    // bIgnoreWhitespace says.
                    return false;
                }

                // check count of action associations
                if (stepLeft.ActionCount != stepRight.ActionCount)
                {
                    // The counts must match before the loop, because the loop indexes the right
                    // step with the left step's count.
                    return false;
                }

                // check step specific data
                if (!this.AttributesEqual(stepLeft.Element, stepRight.Element, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }

                // check action associations
                for (int i = 0; i < stepLeft.ActionCount; i++)
                {
                    // Action associations are compared pair by pair by index, through this same
                    // method, so swapping two associations makes the steps unequal.
                    if (!Equals(stepLeft.GetActionAssociation(i), stepRight.GetActionAssociation(i), bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    {
                        return false;
                    }
                }
            }
            else if (leftElement is ISFCTransition)
            {
                ISFCTransition transitionLeft = leftElement as ISFCTransition;
                ISFCTransition transitionRight = rightElement as ISFCTransition;

                // check transition specific data
                if (!this.AttributesEqual(transitionLeft.Element, transitionRight.Element, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }
            }
            else if (leftElement is ISFCJump)
            {
                ISFCJump jumpLeft = leftElement as ISFCJump;
                ISFCJump jumpRight = rightElement as ISFCJump;

                // check jump specific data
                if (!this.AttributesEqual(jumpLeft.Element, jumpRight.Element, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }
            }
            else if (leftElement is ISFCMacro)
            {
                ISFCMacro macroLeft = leftElement as ISFCMacro;
                ISFCMacro macroRight = rightElement as ISFCMacro;

                // check macro data
                if (!this.AttributesEqual(macroLeft.Element, macroRight.Element, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }

                // For a macro, once its attributes match, the result is the comparison of its
                // single segment.
                return Equals(macroLeft.GetSegment(), macroRight.GetSegment(), bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            }
            else if (leftElement is ISFCBranch)
            {
                ISFCBranch branchLeft = leftElement as ISFCBranch;
                ISFCBranch branchRight = rightElement as ISFCBranch;

                // check segment count
                if (branchLeft.SegmentCount != branchRight.SegmentCount)
                {
                    // Checked before the loop for the same reason as for steps: both sides are
                    // indexed with the left branch's count.
                    return false;
                }

                // check parallel value
                if (branchLeft.Parallel != branchRight.Parallel)
                {
                    // A parallel branch and an alternative branch are never equal, even when their
                    // contents match.
                    return false;
                }

                // check branch specific data
                if (!this.AttributesEqual(branchLeft.Element, branchRight.Element, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }

                // check segment
                for (int i = 0; i < branchLeft.SegmentCount; i++)
                {
                    // Segments are paired by index, so the order of branch paths matters.
                    if (!Equals(branchLeft.GetSegment(i), branchRight.GetSegment(i), bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    {
                        return false;
                    }
                }
            }
            else if (leftElement is ISFCActionAssociation)
            {
                ISFCActionAssociation aaLeft = leftElement as ISFCActionAssociation;
                ISFCActionAssociation aaRight = rightElement as ISFCActionAssociation;

                // check action association specific data
                if (!this.AttributesEqual(aaLeft.Element, aaRight.Element, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                {
                    return false;
                }
            }
            else if (leftElement is ISFCSegment)
            {
                ISFCSegment segLeft = leftElement as ISFCSegment;
                ISFCSegment segRight = rightElement as ISFCSegment;

                // check element count of segment
                if (segLeft.ElementCount != segRight.ElementCount)
                {
                    // Element counts must match before the loop indexes the right segment with the
                    // left count.
                    return false;
                }

                // check element
                for (int i = 0; i < segLeft.ElementCount; i++)
                {
                    // Each element recurses through Equals, so nested branches and macros are
                    // compared to any depth.
                    if (!Equals(segLeft.GetElement(i), segRight.GetElement(i), bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    {
                        return false;
                    }
                }
            }
            else
            {
                // An element kind not listed above raises an exception rather than returning
                // false.
                throw new Exception("Unknown SFCElement");
            }

            return true;
        }

        /// <summary>
        /// Always returns 0.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="bIgnoreWhitespace"></param>
        /// <param name="bIgnoreComments"></param>
        /// <param name="bIgnoreProperties"></param>
        /// <returns></returns>
        public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // A constant value agrees with Equals, since equal items always share a hash code; all
            // items fall in one bucket, and Equals alone tells them apart.
            int nResult = 0;

            return nResult;
        }
    }
}
