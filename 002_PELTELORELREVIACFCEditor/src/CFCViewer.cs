using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// One side of the CFC compare view: a CFC editor in project compare mode.
    /// </summary>
    public class CFCViewer : CFCEditor
    {
        private readonly bool _bLeft;

        public CFCViewer(bool bLeft)
            : base(true)
        {
            _bLeft = bLeft;
        }
    }
}
