using System;

namespace Prinerio.Storefront.Connector.Common
{
    /// <summary>
    /// Gives a stable identity for a piece of content from the values that name it.
    /// </summary>
    public interface IContentIdentifierHasher
    {
        Guid Hash(params string[] values);
    }
}
