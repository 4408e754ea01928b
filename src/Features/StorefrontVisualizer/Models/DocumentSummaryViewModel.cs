/*
 * Row shape for staging document listings. Dapper fills it from SQL column aliases with these
 * names, and Size is the byte length of the document's Data.
 */
using System;
using Prinerio.Storefront.Connector.Common.Staging;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class DocumentSummaryViewModel
    {
        public int Id { get; set; }

        public string Key { get; set; }

        public int StagingType { get; set; }

        public string Group { get; set; }

        public int Set { get; set; }

        public DateTime DateCreatedUtc { get; set; }

        public long Size { get; set; }
    }
}
