/*
 * Disposable view of an object's parameters. It is initialized with a presenter, filled with
 * parameters and their watch boxes, and executed; afterwards it yields changed values by id and a
 * dialog result, and raises ViewClosing.
 */
using System;
using PELTELOR.ElreVia.CFCObject;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCParameterView : IDisposable
    {
        IDictionary<long, string> ChangedParameters { get; }
        void Execute();
        void Initialize(ICFCParameterPresenter presenter);
        void SetParameters(IDictionary<ICFCParameter2, ICFCWatchBox> parameters);
        event EventHandler<EventArgs> ViewClosing;
        void Refresh();
        DialogResult DialogResult { get; }
        void Close();
    }
}
