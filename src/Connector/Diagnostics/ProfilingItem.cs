/*
 * Times and counts the steps of one pipeline stage. Monitor adds a call's run time to the
 * stopwatch. MonitorStep also counts the step, records its failure and reports through the
 * heartbeat. CreateChild builds a nested item that shares the heartbeat.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Prinerio.Storefront.Connector.Diagnostics
{
    public class ProfilingItem : IRuntimeProfilingItem
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly List<Exception> _failures = new List<Exception>();
        private readonly List<IProfilingItem> _children = new List<IProfilingItem>();
        private readonly Action<IProfilingItem> _heartbeat;

        public ProfilingItem(string name, Action<IProfilingItem> heartbeat = null)
        {
            Name = name;
            _heartbeat = heartbeat;
        }

        public string Name { get; }
        public TimeSpan Elapsed => _stopwatch.Elapsed;
        public int Steps { get; private set; }
        public IReadOnlyList<Exception> Failures => _failures;
        public IReadOnlyList<IProfilingItem> Children => _children;

        public T Monitor<T>(Func<T> function)
        {
            // Start resumes rather than resets, so Elapsed is the sum of all monitored calls, not
            // the time since creation.
            _stopwatch.Start();
            try
            {
                return function();
            }
            finally
            {
                _stopwatch.Stop();
            }
        }

        public T MonitorStep<T>(Func<T> function)
        {
            try
            {
                return Monitor(function);
            }
            catch (Exception e)
            {
                _failures.Add(e);
                // The failure is kept and still thrown, so the caller decides whether to go on.
                throw;
            }
            finally
            {
                // The step is counted and reported whether it succeeded or failed: three steps
                // with one throwing give Steps 3 and one failure.
                Steps++;
                _heartbeat?.Invoke(this);
            }
        }

        public void MonitorStep(Action action)
        {
            MonitorStep(() =>
            {
                action();
                return true;
            });
        }

        public IRuntimeProfilingItem CreateChild(string name)
        {
            // The child's time stays in the child and is not added to this item's Elapsed.
            var child = new ProfilingItem(name, _heartbeat);
            _children.Add(child);
            return child;
        }
    }
}
