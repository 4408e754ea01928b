/*
 * Exposes the default language and the full set of languages, which StorefrontSettings supplies.
 */
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Common.Catalog
{
    public interface ILanguageInformation
    {
        string DefaultLanguage { get; }
        IReadOnlyCollection<string> Languages { get; }
    }
}
