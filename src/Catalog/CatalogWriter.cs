/*
 * Publishes each transformed catalog through the content repository and writes progress lines to
 * the storefront progress log. The method is an iterator: each catalog is saved and logged before
 * it is yielded, and nothing is written until the caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using EPiServer;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using log4net;
using Mediachase.Commerce.Catalog;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Diagnostics;
using Prinerio.Storefront.Connector.Logging;

namespace Prinerio.Storefront.Connector.Opti.Catalog
{
    public class CatalogWriter<TStoreDto, TCatalogContent> : IWriter<TStoreDto, TCatalogContent>
        where TStoreDto : IStoreDto
        where TCatalogContent : CatalogContent
    {
        private readonly IContentRepository _contentRepository;
        private readonly ILogMessageBuilder _logMessageBuilder;
        private readonly ILog _log;

        public CatalogWriter(
            ILogMessageBuilder logMessageBuilder,
            IStorefrontLoggerFactory storefrontLoggerFactory)
        {
            _contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();

            _logMessageBuilder = logMessageBuilder;
            _log = storefrontLoggerFactory.ProgressLog;
        }

        /// <summary>
        /// Because this is an iterator, the null check below runs on the first enumeration, not
        /// when Write is called.
        /// </summary>
        public IEnumerable<TransformedItem<TStoreDto, TCatalogContent>> Write(ImportContext context, IEnumerable<TransformedItem<TStoreDto, TCatalogContent>> transformedItems, IRuntimeProfilingItem profilingItem)
        {
            if (transformedItems == null)
            {
                throw new ArgumentNullException("transformedItems");
            }

            foreach (var transformedItem in transformedItems)
            {
                // Only the save and its "save" log line are timed in the monitored step. The
                // "done" line is logged afterwards, just before the item is yielded.
                profilingItem.MonitorStep(() =>
                {
                    var catalogNode = transformedItem.Target;
                    SaveCatalog(catalogNode);

                    _log.Info(_logMessageBuilder.Save(catalogNode));
                });

                _log.Info(_logMessageBuilder.Done(transformedItem.Target));
                yield return transformedItem;
            }
        }

        /// <summary>
        /// This method is virtual so that subclasses can change how a catalog is persisted. It
        /// publishes immediately and passes AccessLevel.NoAccess as the required access level, so
        /// the save does not depend on the current user's rights.
        /// </summary>
        protected virtual ContentReference SaveCatalog(TCatalogContent catalogContent)
        {
            return _contentRepository.Save(catalogContent, SaveAction.Publish, AccessLevel.NoAccess);
        }
    }
}
