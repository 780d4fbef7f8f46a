/*
 * Device editor for the Modbus serial slave connector. It replaces the generic parameter editor
 * with a single configuration page and forwards reload and save calls to it. Any exception is
 * shown through the message service rather than propagated.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
    public class ModbusSerialSlaveEditor : AbstractDeviceEditor
    {
        #region Constructors and member pages
        public ModbusSerialSlaveEditor()
        {
        }

        readonly ConfigPage _configPage = new ConfigPage();

        /// <summary>
        /// True hides the generic parameter editor, leaving the configuration page as the only
        /// view.
        /// </summary>
        public override bool HideGenericEditor
        {
            get
            {
                return true;
            }
        }

        public override IEditorPage[] Pages
        {
            get
            {
                return new IEditorPage[] { _configPage };
            }
        }	

        /// <summary>
        /// Set after the first Reload so the page is registered with this editor only once; the
        /// page's Disposed event undoes the registration.
        /// </summary>
        bool _bInit;

        #endregion

        #region IEditorPage members

        public override void Reload()
        {
            try
            {
                if (!_bInit)
                {
                    // register frame and page before element loading gets started
                    _configPage.register(this);
                    _configPage.Disposed += delegate(Object obj, EventArgs e)
                        { _configPage.unregister(this); };
                    _bInit = true;
                }

                _configPage.Reload();
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Information(e.ToString(), "Exception");
            }
        }

        /// <summary>
        /// Saving happens only on commit; a call with bCommit false does nothing.
        /// </summary>
        public override void Save(bool bCommit)
        {
            if (bCommit)
            {
                try
                {
                    _configPage.Save(bCommit);
                }
                catch (Exception e)
                {
                    APEnvironment.MessageService.Information(e.ToString(), "Exception");
                }
            }
        }

        protected override void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
        }
        #endregion
    }
}
