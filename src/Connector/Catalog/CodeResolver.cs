using System;

namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Record ids are used as codes as they are; a site registers its own resolver to change that.
    /// </summary>
    public class CodeResolver : ICatalogCodeResolver, ICategoryCodeResolver, IVariationCodeResolver
    {
        public string ResolveCode(string recordId)
        {
            if (string.IsNullOrEmpty(recordId))
            {
                throw new ArgumentNullException(nameof(recordId));
            }

            return recordId;
        }
    }
}
