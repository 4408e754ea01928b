/*
 * Full view of one staging document, with its raw Data and the process names recorded against it
 * in alphabetical order.
 */
using System;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models
{
    public class DocumentViewModel
    {
        public int Id { get; set; }

        public string Key { get; set; }

        public int StagingType { get; set; }

        public string Group { get; set; }

        public int Set { get; set; }

        public DateTime DateCreatedUtc { get; set; }

        public string[] ProcessedBy { get; set; }

        public string Data { get; set; }
    }
}
