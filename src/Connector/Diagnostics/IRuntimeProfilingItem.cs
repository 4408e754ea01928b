using System;

namespace Prinerio.Storefront.Connector.Diagnostics
{
    /// <summary>
    /// The profiling item a stage is handed while it runs.
    /// </summary>
    public interface IRuntimeProfilingItem : IProfilingItem
    {
        /// <summary>
        /// Runs and times the function.
        /// </summary>
        T Monitor<T>(Func<T> function);

        /// <summary>
        /// Runs one step and counts it; a failure is recorded, then rethrown.
        /// </summary>
        T MonitorStep<T>(Func<T> function);

        void MonitorStep(Action action);

        IRuntimeProfilingItem CreateChild(string name);
    }
}
