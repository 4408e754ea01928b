using System;
using System.Security.Cryptography;
using System.Text;

namespace Prinerio.Storefront.Connector.Common
{
    /// <summary>
    /// The MD5 hash of the values, one per line, as a Guid.
    /// </summary>
    public class ContentIdentifierHasher : IContentIdentifierHasher
    {
        public Guid Hash(params string[] values)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(string.Join("\n", values))));
        }
    }
}
