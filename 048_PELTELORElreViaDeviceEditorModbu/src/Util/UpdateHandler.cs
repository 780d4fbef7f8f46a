/*
 * Ties a parameter data model to a connector editor frame. Model property changes mark the handler
 * as changed, SaveData writes the model to a writable connector, and LoadData refreshes it from
 * the current one. Frame parameter changes trigger a reload when the model's CheckReload agrees.
 * The _bLoading and _bSaving flags stop the handler reacting to events raised by its own loads and
 * saves.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
	#region UpdateHandler

	public class UpdateHandler : IDisposable
	{
		#region private data

		private readonly IConnectorEditor _editor;

		private readonly IParameterDataModel _model;
        private bool _bModelChanged;
        private bool _bEditable;
        private bool _bLoading;
		private bool _bSaving;

		#endregion

		#region properties
        public IConnectorEditor Editor { get { return _editor; } }
		#endregion

		#region constructors

		public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
		{
			_editor = editor;
			_editor.ConnectorEditorFrame.ParameterChanged += new PELTELOR.ElreVia.DeviceObject.ParameterChangedEventHandler(OnParameterChanged);
			_model = model;
			_model.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnModelChanged);
		}
		#endregion

		#region IDisposable members
		public void Dispose()
		{
			if (_editor != null)
			{
				// A new delegate for the same method and target compares equal, so this removes
				// the handler added in the constructor.
				_editor.ConnectorEditorFrame.ParameterChanged -= new ParameterChangedEventHandler(OnParameterChanged);
			}
			if (_model !=null)
			{
				_model.PropertyChanged -= OnModelChanged;
			}
		}
		#endregion

		#region IParameterEventHandler / IModelChangedListener members

		public void OnParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			long id = e.Parameter.Id;
            // Skipped while saving, so parameters written by SaveData do not reload the model
            // partway through the save.
            if ((!_bSaving) && _model.CheckReload(sender, e))
                this.LoadData();
		}

		private void OnModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only the first change after a load or save is handled; if no writable connector can
			// be obtained, the model is reloaded, which discards the edit.
			if (!_bModelChanged)
			{
                // PropertyChanged raised while LoadData sets the model's properties is ignored, so
                // loading never counts as a user change.
                if (!_bLoading)
                {
                    _bModelChanged = true;
                    _bEditable = GetConnector(true) != null;
                    if (!_bEditable) 
                        this.LoadData();
                }
			}
		}

		#endregion

		#region data handling

		private void LoadData()
		{
            // The guard stops nested loads if the model's own events lead back here; the finally
            // block clears the changed flag even if loading throws.
            if (!_bLoading)
            {
                _bLoading = true;
                try
                {
                    _model.LoadData(GetConnector(false));
                }
                finally
                {
                    _bLoading = false;
                    _bModelChanged = false;
                }
            }
		}

		public void SaveData(bool force)
		{
            // Writes when a change was recorded or when forced; Save(true) always forces the
            // write.
            if (_bModelChanged | force)
            {
                _bSaving = true;
                try
                {
                    _model.SaveData(GetConnector(true));
                }
                finally
                {
                    _bSaving = false;
                    _bModelChanged = false;
                }
            }
		}

       public IConnector GetConnector(bool writable)
		{
			IConnector connector = null;
			if (_editor != null)
			{
				connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, writable);
			}
			return connector;
		}
		#endregion

		#region interface IEditorPage

		internal void Reload()
		{
			LoadData();
		}

		internal void Save(bool bCommit)
		{
			if (bCommit)
			{
                SaveData(true);
			}
		}
		#endregion
	}
	#endregion

	#region (old) AbstractDataModel / IDataModel
	
    /// <summary>
    /// Base for models used with UpdateHandler. NotifyPropertyChanged raises PropertyChanged only
    /// while EnableEvents is true, and CheckReload defaults to reloading on every parameter change.
    /// </summary>
    public abstract class AbstractViewModel : System.ComponentModel.INotifyPropertyChanged, IParameterDataModel
	{
        public abstract void LoadData(IConnector con);
        public abstract void SaveData(IConnector con);

        private bool _bEnableEvents = true;
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string info)
		{
			if (PropertyChanged != null && this.EnableEvents)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
			}
		}

        public virtual bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            return true;
        }

        public bool EnableEvents { get { return _bEnableEvents; } set { _bEnableEvents = value; } }
	}
	#endregion
}
