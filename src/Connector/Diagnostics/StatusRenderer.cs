/*
 * Builds a status renderer bound to a root item and a callback; RenderStatus formats one line
 * about whichever item changed and passes it to the callback.
 */
using System;

namespace Prinerio.Storefront.Connector.Diagnostics
{
    public class StatusRendererFactory : IStatusRendererFactory
    {
        public IStatusRenderer Create(IProfilingItem rootItem, Action<string> statusChanged)
        {
            return new StatusRenderer(rootItem, statusChanged);
        }

        /// <summary>
        /// Reports the root item's totals whenever one of its items changes.
        /// </summary>
        private class StatusRenderer : IStatusRenderer
        {
            private readonly IProfilingItem _rootItem;
            private readonly Action<string> _statusChanged;

            public StatusRenderer(IProfilingItem rootItem, Action<string> statusChanged)
            {
                _rootItem = rootItem;
                _statusChanged = statusChanged;
            }

            public void RenderStatus(IProfilingItem profilingItem)
            {
                // The root's name comes first, then the changed item's counts, as in Import:
                // Categories at step 12, 1 failed.
                _statusChanged($"{_rootItem.Name}: {profilingItem.Name} at step {profilingItem.Steps}, {profilingItem.Failures.Count} failed");
            }
        }
    }
}
