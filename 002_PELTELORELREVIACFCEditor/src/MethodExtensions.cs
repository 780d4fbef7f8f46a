using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Contains all extention methods for the CFC-Editor.
    /// </summary>
    public static class MethodExtensions
    {
        /// <summary>
        /// This method extention divides a string in chunks of 255 (or smaller if no spaces or no more characters after the 255 characters are available).
        /// </summary>
        /// <param name="str">The string, which must be divided in chunks of maximum 255 characters.</param>
        /// <param name="chunkSize">The max size of a chunk in a result.</param>
        /// <returns>List of Chunks or empty list</returns>
        public static IEnumerable<string> Split(this string str, Int32 chunkSize)
        {
            List<string> returnList = new List<string>();
            // A null str throws here. An empty str still gives one empty part, so the result is a
            // single chunk holding one space.
            string[] arrayParts = str.Split(new char[] { ' ' });
            if (arrayParts != null && arrayParts.Length > 0)
            {
                StringBuilder tempSB = new StringBuilder();
                foreach (var s in arrayParts)
                {
                    // A chunk is flushed before a word that would make it longer than chunkSize.
                    // A single word longer than chunkSize still gives a chunk longer than chunkSize.
                    if (tempSB.Length > 0 && tempSB.Length + s.Length + 1 > chunkSize)
                    {
                        returnList.Add(tempSB.ToString());
                        tempSB.Clear();
                    }
                    // Every part gets a trailing space, so each chunk ends in one. Runs of spaces
                    // become empty parts, so the chunks joined give the input plus one space.
                    tempSB.Append(s + " ");
                }
                if (tempSB.Length > 0)
                    returnList.Add(tempSB.ToString());
            }
            return returnList;
        }

        /// <summary>
        /// This method extention centers the form onto the parent.
        /// </summary>
        /// <param name="child">The child form to center onto the parent.</param>
        /// <param name="parent">The parent of the child-form.</param>
        /// <returns>A centered Form</returns>
        public static Form CenterForm(this Form child, IWin32Window parent)
        {
            RECT parentRect = new RECT();
            // GetWindowRect gives screen coordinates, which is also what Location of a top-level
            // form uses. A null parent throws.
            User32.GetWindowRect(parent.Handle, ref parentRect);

            int parentWidth = parentRect.right - parentRect.left;
            int parentHeight = parentRect.bottom - parentRect.top;

            // Manual is needed, otherwise the start position applied when the form is shown
            // replaces the Location set below.
            child.StartPosition = FormStartPosition.Manual;
            // Example: a parent from 100 to 500 (width 400) and a child 200 wide give left = 100 +
            // (400 - 200) / 2 = 200. A child larger than the parent gets a negative offset and
            // overhangs it on both sides.
            child.Location = new System.Drawing.Point(parentRect.left + (parentWidth - child.Width) / 2, parentRect.top + (parentHeight - child.Height) / 2);

            return child;
        }

        /// <summary>
        /// Copies the values of an modification object to another modification object.
        /// </summary>
        /// <param name="to">Modification object where the values go to</param>
        /// <param name="from">Modification object from where the values are taken</param>
        public static void CopyFrom(this ICFCModification to, ICFCModification from)
        {
            // A null source leaves every flag of to unchanged. A null to with a non-null source
            // throws.
            if (from == null)
                return;
            to.Accepted = from.Accepted;
            to.Added = from.Added;
            to.Changed = from.Changed;
            to.Deleted = from.Deleted;
            to.DeletedAfter = from.DeletedAfter;
            to.DeletedBefore = from.DeletedBefore;
        }

        /// <summary>
        /// Checks if the target-sequence contains the given sequence (that). The target sequence can be longer than the given sequence.
        /// </summary>
        /// <typeparam name="T">The type of the list-elements</typeparam>
        /// <param name="target">The target-sequence</param>
        /// <param name="that">The given sequence</param>
        /// <returns>True if the target contains the given sequence otherwise false</returns>
        public static Boolean SequenceContain<T>(this IEnumerable<T> target, IEnumerable<T> that)
        {
            using (var p = target.GetEnumerator())
            using (var k = that.GetEnumerator())
            {
                bool k_moveNext = k.MoveNext();
                bool p_moveNext = p.MoveNext();

                Int32 found = 0;
                while (k_moveNext && p_moveNext)
                {
                    if (!EqualityComparer<T>.Default.Equals(p.Current, k.Current))
                    {
                        if (found > 0)
                        {
                            // Reset must be supported by the enumerator of that. Arrays and
                            // List<T> support it; sequences from iterator methods throw
                            // NotSupportedException.
                            k.Reset();
                            k.MoveNext();
                            found = 0;
                            continue;
                        }

                        p_moveNext = p.MoveNext();
                        continue;
                    }

                    p_moveNext = p.MoveNext();
                    k_moveNext = k.MoveNext();
                    found++;
                }

                // This enumerates that a second time. An empty that always gives true, and a
                // target that ends partway through a match gives false.
                return found == that.Count();
            }
        }
    }
}
