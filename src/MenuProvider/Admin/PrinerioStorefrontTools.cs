/*
 * Adds a single admin menu entry, "[Prinerio Storefront] Tools", that opens /StorefrontTool/Index.
 * It is always marked available but requires the episerver:cmsadmin policy, and SortIndex 100 sets
 * its place among sibling items.
 */
using System;
using System.Collections.Generic;
using EPiServer.Shell.Navigation;

namespace Prinerio.Storefront.Connector.Opti.MenuProvider.Admin
{
    [MenuProvider]
    public class PrinerioStorefrontTools : IMenuProvider
    {
        public IEnumerable<MenuItem> GetMenuItems()
        {
            var prinerioStorefrontTools = new UrlMenuItem("[Prinerio Storefront] Tools",
                "/global/cms/admin/storefronttool",
                "/StorefrontTool/Index")
            {
                IsAvailable = _ => true,
                SortIndex = 100,
                AuthorizationPolicy = "episerver:cmsadmin",

            };

            return new List<MenuItem>(1) 
            {
                prinerioStorefrontTools
            };
        }
    }
}
