/*
 * Razor helpers for the visualizer pages. One turns a stored staging type number into its
 * StagingType enum name, and the other formats byte counts in 1000-based units.
 */
using Prinerio.Storefront.Connector.Common.Staging;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer
{
    public static class StorefrontHtmlHelpers
    {
        public static string GetDocumentTypeNameForStagingType(this IHtmlHelper source, int stagingType)
        {
            // Numbers not defined in StagingType fall back to their digits; for example, an
            // undefined 99 shows as "99".
            if (System.Enum.IsDefined(typeof(StagingType), stagingType))
            {
                return ((StagingType)stagingType).ToString();
            }

            return stagingType.ToString();
        }

        public static string ToBinarySizeString(this IHtmlHelper source, long value)
        {
            double size = value;

            int i;
            // The loop divides by 1000 until the value drops below 1000 or the last unit is
            // reached. For 1536000 that gives 1536, then 1.536, which formats as "1.54 MB". 512
            // stays "512 B" with no decimals.
            for (i = 0; i < Sizes.Length - 1; i++)
            {
                if (size < 1000)
                    break;
                size /= 1000;
            }

            return i == 0 
                ? string.Format("{0:0} {1}", size, Sizes[i]) 
                : string.Format("{0:0.00} {1}", size, Sizes[i]);
        }

        private static readonly string[] Sizes = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
    }
}
