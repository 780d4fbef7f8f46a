namespace MemoryConsumption.Page.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using CodeObject;
    using MemoryConsumption.Enums;
    using MemoryConsumption.MemoryValuesLoad;
    using MemoryConsumption.Page.Bindings;
    using MemoryConsumption.Resources;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Shows, for the controller of the active application, how much of each memory area the last
    /// build used against the limits of the device's target settings.
    /// </summary>
    internal class MemoryConsumptionControl : UserControl
    {
        /// <summary>
        /// Usage from this share of the area on is shown as Warning, from the next one as Danger.
        /// </summary>
        private const double WarningPercentage = 75;
        private const double DangerPercentage = 90;

        private readonly DataGridView grid;

        public MemoryConsumptionControl()
        {
            this.grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoGenerateColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            this.AddColumn(nameof(MemoryArea.Name), Strings.AreaColumn);
            this.AddColumn(nameof(MemoryArea.UsedMemory), Strings.UsedColumn);
            this.AddColumn(nameof(MemoryArea.FreeMemory), Strings.FreeColumn);
            this.AddColumn(nameof(MemoryArea.PercentageValue), Strings.PercentageColumn).DefaultCellStyle.Format = "0.0'%'";
            this.grid.CellFormatting += this.OnCellFormatting;
            this.Controls.Add(this.grid);

            // The figures change with each build, so they are read again whenever the page is shown.
            this.VisibleChanged += (sender, e) => { if (this.Visible) this.RefreshAreas(); };
            this.RefreshAreas();
        }

        public void RefreshAreas()
        {
            this.grid.DataSource = CreateAreas(GetPlcDeviceIdentification());
        }

        /// <summary>
        /// One row per area; retain and persistent share one limit, so they share one row.
        /// Without a device every limit is 0.
        /// </summary>
        internal static List<MemoryArea> CreateAreas(IDeviceIdentification device)
        {
            return new List<MemoryArea>
            {
                CreateArea(Strings.SymbolicArea, MemoryValuesCache.SymbolicMemoryAreaHighestAddress,
                    device == null ? 0 : LocalTargetSettings.LocalTargetSettings.GetSymbolicAreaMaximalSize(device)),
                CreateArea(Strings.RetainAndPersistentArea, MemoryValuesCache.RetainMemoryAreaHighestAddress + MemoryValuesCache.PersistentMemoryAreaHighestAddress,
                    device == null ? 0 : LocalTargetSettings.LocalTargetSettings.GetPersistentAndRetentiveAreasSum(device)),
                CreateArea(Strings.CodeArea, MemoryValuesCache.CodeMemoryAreaHighestAddress,
                    device == null ? 0 : LocalTargetSettings.LocalTargetSettings.GetCodeAreaMaximalSize(device)),
            };
        }

        private static MemoryArea CreateArea(string name, double used, int maximalSize)
        {
            // A device without a limit for the area shows no share of it.
            double percentage = maximalSize > 0 ? used * 100 / maximalSize : 0;
            return new MemoryArea
            {
                Name = name,
                UsedMemory = FormatBytes(used),
                FreeMemory = FormatBytes(Math.Max(0, maximalSize - used)),
                PercentageValue = percentage,
                State = percentage >= DangerPercentage ? ConsumptionState.Danger : percentage >= WarningPercentage ? ConsumptionState.Warning : ConsumptionState.Safe,
            };
        }

        private static string FormatBytes(double value)
        {
            return string.Format(CultureInfo.CurrentCulture, Strings.BytesFormat, value);
        }

        private static IDeviceIdentification GetPlcDeviceIdentification()
        {
            var project = AP.PrimaryProject;
            IMetaObjectStub application = project == null ? null : CodeObject.Stubber.ToStub(project.Handle, project.ActiveApplication);
            return application == null ? null : CodeObject.Finder.GetPlcDeviceIdentificationFrom(application);
        }

        private DataGridViewColumn AddColumn(string propertyName, string headerText)
        {
            var column = new DataGridViewTextBoxColumn { DataPropertyName = propertyName, HeaderText = headerText };
            this.grid.Columns.Add(column);
            return column;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (!(this.grid.Rows[e.RowIndex].DataBoundItem is MemoryArea area))
            {
                return;
            }

            e.CellStyle.BackColor = area.State == ConsumptionState.Danger ? Color.LightCoral
                : area.State == ConsumptionState.Warning ? Color.Khaki : Color.PaleGreen;
        }
    }
}
