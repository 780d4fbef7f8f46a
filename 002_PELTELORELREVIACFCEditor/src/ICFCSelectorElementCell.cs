/*
 * A marker interface that extends the basic element cell interface and adds nothing.
 */
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCSelectorElementCell : ICFCBasicElementCell
    {
    }
}
