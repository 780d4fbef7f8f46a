using System;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	abstract class DPConnectorEditor : IConnectorEditor
	{
		protected int _connectorId;
		protected IConnectorEditorFrame _connectorFrame;
		protected IDPEditorPage[] _pages;

		public virtual HideParameterDelegate GetParameterFilter()
		{
			return null;
		}

		/// <summary>
		/// Specifies whether editor hides the default editor.
		/// For this editor, we want to keep the old fantastic parameter editor
		/// the default editor
		/// </summary>
		public virtual bool HideGenericEditor
		{
			get
			{
				return true;
			}
		}

		public virtual bool HideParameter(int nParameterId, string[] componentPath)
		{
			return false;
		}

		/// <summary>
		/// Connector whose parameters are edited
		/// </summary>
		public virtual int ConnectorId
		{
			set
			{
				_connectorId = value;
			}
			get
			{
				return _connectorId;
			}
		}

		/// <summary>
		/// Interface to editor frame
		/// </summary>
		public virtual IConnectorEditorFrame ConnectorEditorFrame
		{
			// Detaches the old frame first so events are not delivered twice; a null value leaves
			// the old reference in place, only unsubscribed.
			set
			{
				if(_connectorFrame != null) {
					_connectorFrame.ParameterAdded -= new ParameterEventHandler(this.OnParameterAdded);
					_connectorFrame.ParameterRemoved -= new ParameterEventHandler(this.OnParameterRemoved);
					_connectorFrame.ParameterChanged -= new ParameterChangedEventHandler(this.OnParameterChanged);
				}
				if(value == null) {
					return;
				}
				_connectorFrame = value;
				// Register to changes (refresh editor values when parameters are changed outside of editor)
				_connectorFrame.ParameterAdded += new ParameterEventHandler(this.OnParameterAdded);
				_connectorFrame.ParameterRemoved += new ParameterEventHandler(this.OnParameterRemoved);
				_connectorFrame.ParameterChanged += new ParameterChangedEventHandler(this.OnParameterChanged);
			}
			get
			{
				return _connectorFrame;
			}
		}

		public virtual IEditorPage[] Pages
		{
			get
			{
				// Array covariance lets the page array be returned as IEditorPage[] without
				// copying.
				return _pages;
			}
		}

		public virtual void Reload()
		{
			// Pages reload in array order; an empty page array does nothing.
			for(int i = 0; i < _pages.GetLength(0); i++) {
				_pages[i].Reload();
			}
		}

		public virtual void Save(bool bCommit)
		{
			for(int i = 0; i < _pages.GetLength(0); i++) {
				_pages[i].Save(bCommit);
			}
		}

		protected void OnParameterAdded(object sender, ParameterEventArgs e)
		{
			if(e == null) {
				throw new ArgumentNullException("e");
			}
			// Events for other connectors, or with a negative id, are ignored.
			if(e.ConnectorId >= 0 &&  e.ConnectorId == ConnectorId) {
				// A parameter is added to the connector => reload the parameters to show it
				for(int i = 0; i < _pages.GetLength(0); i++) {
					_pages[i].Reload();
				}
			}
		}

		protected void OnParameterRemoved(object sender, ParameterEventArgs e)
		{
			if(e == null) {
				throw new ArgumentNullException("e");
			}
			if(e.ConnectorId >= 0 && e.ConnectorId == ConnectorId) {
				// A parameter is removed from the connector => reload the parameters to show it
				for(int i = 0; i < _pages.GetLength(0); i++) {
					_pages[i].Reload();
				}
			}
		}

		protected void OnParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			if(e == null) {
				throw new ArgumentNullException("e");
			}
			// Pages apply single parameter changes themselves rather than reloading everything.
			if(e.ConnectorId >= 0 && e.ConnectorId == ConnectorId) {
				// A parameter is edited from another editor/source => change controls where it is used
				for(int i = 0; i < _pages.GetLength(0); i++) {
					_pages[i].UpdateParameter(e.Parameter, e.DataElement, e.Path);
				}
			}
		}
	}
}
