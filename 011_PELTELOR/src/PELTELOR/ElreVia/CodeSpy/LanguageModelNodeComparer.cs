/*
 * Orders language model nodes by comparing their DisplayName strings with string.CompareTo; a null
 * node or display name on the left side throws.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy
{
    internal class LanguageModelNodeComparer : IComparer<ILanguageModelNode>
    {
        internal LanguageModelNodeComparer()
        {
        }

        public int Compare(ILanguageModelNode o1, ILanguageModelNode o2)
        {
            return o1.DisplayName.CompareTo(o2.DisplayName);
        }
    }
}
