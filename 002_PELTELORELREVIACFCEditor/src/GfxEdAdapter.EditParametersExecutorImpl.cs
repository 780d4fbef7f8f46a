/*
 * Opens a parameter editing view for one element, given its id. Do refreshes the element, disposes
 * any presenter left from an earlier call and picks a view from the registered factories, falling
 * back to a dialog. It then wires a new presenter to that view. Only one presenter is held in
 * _currentPresenter; OnViewClosed disposes a presenter when its view closes, and Do skips
 * disposing a presenter that is already disposed.
 */
using System;
using System.Collections.Generic;

using Txt = PELTELOR.ElreVia.CFCEditor.Strings;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	partial class GfxEdAdapter
	{
		private class EditParametersExecutorImpl : ICommandExecutor<long>
		{
			private GfxEdAdapter _adapter;
			private CFCParameterPresenter _currentPresenter;

			/// <summary>
			/// The factory list is copied from APEnvironment on first use, so factories registered
			/// after that are not seen by this instance.
			/// </summary>
			private Lazy<IList<ICFCParamaterViewFactory>> _factories = new Lazy<IList<ICFCParamaterViewFactory>>(() => new List<ICFCParamaterViewFactory>(APEnvironment.CFCParamaterViewFactories));

			internal EditParametersExecutorImpl(GfxEdAdapter adapter)
			{
				if (adapter == null)
					throw new ArgumentNullException("adapter");

				this._adapter = adapter;
			}

			#region ICommandExecutor<long> Members

			public bool OfflineOnly { get { return false; } }

			/// <summary>
			/// Can always reports false, and Do does not consult it.
			/// </summary>
			public bool Can(long data) { return false; }

			public bool Is(long data) { return false; }

			public void Do(long data, Action<IUndoableAction> action)
			{
				ICFCElement element = _adapter.Host.ImplementationObject.Find(data) as ICFCElement;
				if (null != element)
				{
					_adapter.HandleInstanceTextChanged(element.Id);
					// The element is fetched again after HandleInstanceTextChanged, and this fresh
					// reference is the one handed to the presenter.
					element = Common.GetElementFromObject(_adapter.Host, element.Id);
				}
				// Thrown when the id resolves to no element, or when the second lookup returns
				// null.
				if (null == element)
					throw new NullReferenceException("element");

				if (_currentPresenter != null)
				{
					if (!_currentPresenter.IsDisposed)
					{
						_currentPresenter.ViewClosed -= OnViewClosed;
						_currentPresenter.Dispose();
					}
					_currentPresenter = null;
				}

				// Always true at this point; the first factory that accepts the host type wins, so
				// factory order decides the view.
				if (_currentPresenter == null)
				{
					ICFCParameterView parameterView = null;

					foreach (var factory in _factories.Value)
					{
						if (factory.AccecptsObject(_adapter.Host.GetType()))
						{
							parameterView = factory.Create();
							break;
						}
					}

					if (parameterView == null)
						parameterView = new EditParametersDialog();

					_currentPresenter = new CFCParameterPresenter(parameterView, element, this._adapter);
					_currentPresenter.ViewClosed += OnViewClosed;
					// The view receives the presenter before the presenter initialises the view,
					// and the view is executed last.
					parameterView.Initialize(_currentPresenter);
					_currentPresenter.InitializeView();
					parameterView.Execute();
				}
			}

			private void OnViewClosed(object sender, EventArgs e)
			{
				CFCParameterPresenter presenter = sender as CFCParameterPresenter;
				// _currentPresenter is left pointing at the disposed presenter; the IsDisposed
				// check in Do handles that case.
				if (presenter != null && !presenter.IsDisposed)
				{
					presenter.ViewClosed -= OnViewClosed;
					presenter.Dispose();
				}
			}

			public ICFCParameterPresenter Presenter
			{
				get { return this._currentPresenter; }
			}
			#endregion
		}
	}
}
