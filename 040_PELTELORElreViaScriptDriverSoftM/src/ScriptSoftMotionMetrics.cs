/*
 * Takes a one-time snapshot of soft motion metrics for a single application and turns it into
 * script-friendly values. The constructor copies the name lists into tuples and copies the counts,
 * so later changes in the host are not reflected.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.DeviceEditorSoftMotion;
using System.Collections.Generic;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverSoftMotion
{
    public interface IScriptSoftMotionMetrics
    {
        IList<object> real_axes { get; }
        IList<object> virtual_axes { get; }
        IList<object> cnc_interpolators { get; }
        IList<object> axis_groups { get; }

        int num_real_axes { get; }
        int num_virtual_axes { get; }
        int num_cnc_interpolators { get; }
        int num_axis_groups { get; }
    }

    internal class ScriptSoftMotionMetrics : IScriptSoftMotionMetrics
    {
        public ScriptSoftMotionMetrics(IScriptExecutor executor, Guid gd_app)
        {
            var metrics = APEnvironment.SoftMotionMetricsProvider.GetMetricsForApplication(gd_app);
            // With no metrics for the application, the four lists stay null and the four counts
            // stay zero.
            if (metrics != null)
            {
                // A null name list becomes an empty tuple, so scripts can iterate over it without
                // a null check.
                real_axes = executor.Engine.CreatePythonTuple((metrics.RealAxes ?? Enumerable.Empty<string>()));
                virtual_axes = executor.Engine.CreatePythonTuple((metrics.VirtualAxes ?? Enumerable.Empty<string>()));
                cnc_interpolators = executor.Engine.CreatePythonTuple((metrics.CNCInterpolators ?? Enumerable.Empty<string>()));
                axis_groups = executor.Engine.CreatePythonTuple((metrics.AxisGroups ?? Enumerable.Empty<string>()));

                // Counts are copied from the metrics object, not taken from the list lengths, so
                // the two can differ.
                num_real_axes = metrics.NumRealAxes;
                num_virtual_axes = metrics.NumVirtualAxes;
                num_cnc_interpolators = metrics.NumCNCInterpolators;
                num_axis_groups = metrics.NumAxisGroups;
            }
        }

        public IList<object> real_axes { get; }
        public IList<object> virtual_axes { get; }
        public IList<object> cnc_interpolators { get; }
        public IList<object> axis_groups { get; }

        public int num_real_axes { get; }
        public int num_virtual_axes { get; }
        public int num_cnc_interpolators { get; }
        public int num_axis_groups { get; }
    }

}
