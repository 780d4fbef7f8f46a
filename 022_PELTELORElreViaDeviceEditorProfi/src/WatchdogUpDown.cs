/*
 * A NumericUpDown edits a slave's watchdog time and keeps it in step with a SlaveConfigModel.
 * Entered and stepped values are clamped to the minimum and maximum, then turned into a pair of
 * factors and back through the model's GetWDFact and GetWDTime, so only times the model can
 * represent are kept. The up and down buttons step a factor rather than the displayed number. The
 * updateModel flag stops the control's own writes to the model from coming back through
 * PropertyChanged, and updateGui stops ValueChanged from writing back while model values are being
 * shown.
 */
using System.Windows.Forms.Design;
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	using System.Windows.Forms;
	using PELTELOR.ElreVia.DeviceEditor;
	using System.ComponentModel;
	using System;

	using PELTELOR.ElreVia.Controls.Controls;

	using PELTELOR.ElreVia.DeviceObject;

	public class WatchdogUpDown : NumericUpDown
	{
		private SlaveConfigModel slaveModel;
		private bool updateModel;
		private bool updateGui;

		internal SlaveConfigModel SlaveModel
		{
			get
			{
				return this.slaveModel;
			}
			set
			{
				this.slaveModel = value;
				if (slaveModel != null)
					this.slaveModel.PropertyChanged += new PropertyChangedEventHandler(slaveModel_PropertyChanged);
			}
		}

		private uint MinTime { get; set; }
		private uint MaxTime { get; set; }
		private bool WDBase1ms_supp { get; set; }

		uint _watchdogTime = 1000;
		public uint WatchdogTime
		{
			get
			{
				return _watchdogTime;
			}
			set
			{
				_watchdogTime = value;
				// GetValue returns the stored time; comparing first avoids setting Value, and so
				// raising ValueChanged, when nothing changed.
				decimal newValue = this.GetValue(_watchdogTime);
				if (newValue != this.Value)
					this.Value = newValue;
			}
		}
		private bool WDBase1ms { get; set; }

		public WatchdogUpDown()
		{
			// WDBase1ms_supp is still false here, so the minimum is 20 until UpdateValues reads
			// the model.
			this.MinTime = (uint)(this.WDBase1ms_supp ? 2 : 20);
			this.MaxTime = 650250;
			this.ValueChanged += new EventHandler(WatchdogUpDown_ValueChanged);
		}

		private void WatchdogUpDown_ValueChanged(object sender, EventArgs e)
		{
			// Ignored while DisplayModelValues is pushing model values into the control.
			if (!updateGui)
			{
				uint nextValue = (uint)this.Value;
				if (nextValue != this.WatchdogTime)
				{
					// A typed value is clamped and snapped first, and only then stored and sent to
					// the model.
					this.WatchdogTime = this.AdjustWatchdog(nextValue);
					this.UpdateModel();
				}
			}
		}

		private void slaveModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.SlaveModel.WatchdogTime != this.WatchdogTime || this.SlaveModel.WDBase1ms != this.WDBase1ms)
				this.UpdateValues();
		}

		private void UpdateValues()
		{
			// Skipped while UpdateModel is writing, so the control's own changes are not read back
			// in.
			if (!this.updateModel)
			{
				this.WDBase1ms = this.slaveModel.WDBase1ms;
				this.WDBase1ms_supp = this.slaveModel.WDBase1ms_supp;

				this.MinTime = (uint)(this.WDBase1ms_supp ? 2 : 20);
				this.MaxTime = 650250;

				if (this.Minimum != this.MinTime)
					this.Minimum = this.MinTime;
				if (this.Maximum != this.MaxTime)
					this.Maximum = this.MaxTime;

				this.WatchdogTime = this.AdjustWatchdog(this.SlaveModel.WatchdogTime);
			}
		}

		private uint AdjustWatchdog(uint currentTime)
		{
			uint result;
			if (currentTime < this.MinTime)
				result = this.MinTime;
			else if (currentTime > this.MaxTime)
				result = this.MaxTime;
			else
				result = currentTime; //Watchdog value is legal

			if (this.SlaveModel != null)
			{
				// The 1 ms base is used only when it is supported and the time is at most 65025;
				// for example, 70000 uses the other base.
				this.WDBase1ms = (result <= 65025 && this.WDBase1ms_supp);
				int nFact1 = 1, nFact2 = 1;
				this.SlaveModel.GetWDFact(result, this.WDBase1ms, out nFact1, out nFact2);
				return this.SlaveModel.GetWDTime((byte)nFact1, (byte)nFact2, this.WDBase1ms);
			}
			else
			{
				return currentTime;
			}
		}
		private decimal GetValue(uint watchdogFactor)
		{
			return this.WatchdogTime;
		}

		public override void UpButton()
		{
			if (this.WatchdogTime < this.MaxTime)
			{
				this.WDBase1ms = (this.WatchdogTime <= 64770 && this.WDBase1ms_supp);
				int nFact1 = 1, nFact2 = 1;
				this.SlaveModel.GetWDFact(this.WatchdogTime, this.WDBase1ms, out nFact1, out nFact2);
				// The second factor is stepped first; only when it has reached 255 does the first
				// factor grow.
				if (nFact2 < 255)
					nFact2++;
				else if (nFact1 < 255)
					nFact1++;

				uint nextWatchdogTime = this.SlaveModel.GetWDTime((byte)nFact1, (byte)nFact2, this.WDBase1ms);
				this.WatchdogTime = nextWatchdogTime;

			}
			this.UpdateModel();
		}

		public override void DownButton()
		{
			if (this.WatchdogTime > this.MinTime)
			{
				int nFact1 = 1, nFact2 = 1;
				this.SlaveModel.GetWDFact(this.WatchdogTime, this.WDBase1ms, out nFact1, out nFact2);
				// Mirrors UpButton but keeps the current base and stops at factors of 1.
				if (nFact2 > 1)
					nFact2--;
				else if (nFact1 > 1)
					nFact1--;

				uint prevWatchdogTime = this.SlaveModel.GetWDTime((byte)nFact1, (byte)nFact2, this.WDBase1ms);
				this.WatchdogTime = prevWatchdogTime;
			}
			this.UpdateModel();
		}

		private void UpdateModel()
		{
			if (this.SlaveModel != null)
			{
				// While set, PropertyChanged from the writes below does not re-run UpdateValues;
				// only values that differ are written.
				this.updateModel = true;
				if (this.SlaveModel.WatchdogTime != this.WatchdogTime)
					this.SlaveModel.WatchdogTime = this.WatchdogTime;
				if (this.SlaveModel.WDBase1ms != this.WDBase1ms)
					this.SlaveModel.WDBase1ms = this.WDBase1ms;
				this.updateModel = false;
			}
		}

		internal void DisplayModelValues()
		{
			this.updateGui = true;
			if (this.slaveModel != null)
			{
				this.UpdateValues();
			}
			this.updateGui = false;
		}
	}
}
