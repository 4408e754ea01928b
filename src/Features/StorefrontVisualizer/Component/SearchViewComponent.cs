/*
 * Renders the staging visualizer's search form before any search, with the staging type choices, a
 * paging size of 25 and no results. DocumentSummaryViewModels is left null rather than empty.
 */
using System;
using System.Collections.Generic;
using Prinerio.Storefront.Connector.Common.Staging;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Services;
using EPiServer.ServiceLocation;
using Microsoft.AspNetCore.Mvc;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Component
{
    public class SearchViewComponent : ViewComponent
    {
        readonly IStagingVisualizerFactory _stagingVisualizerFactory;

        public SearchViewComponent()
        {
            _stagingVisualizerFactory = ServiceLocator.Current.GetInstance<IStagingVisualizerFactory>();
        }
        
        public IViewComponentResult Invoke()
        {
            var searchViewModel = new SearchViewModel
            {
                StagingTypes = GetStagingTypes(),
                FormModel = new SearchFormModel { PagingSize = 25 },
                DocumentSummaryViewModels = null
            };

            return View("~/Features/StorefrontVisualizer/Views/Shared/Components/Search/Default.cshtml", searchViewModel);
        }

        /// <summary>
        /// Builds the type choices the same way as StorefrontVisualizerController.GetStagingTypes.
        /// StagingType members come first, keyed by number with their names. Factory type ids
        /// absent from the enum follow, labelled by the number itself, so an id 99 unknown to the
        /// enum shows as 99.
        /// </summary>
        private Dictionary<int, string> GetStagingTypes()
        {
            var result = new Dictionary<int, string>();

            foreach (StagingType type in Enum.GetValues(typeof(StagingType)))
            {
                result.Add((int)type, type.ToString());
            }

            foreach (var typeId in _stagingVisualizerFactory.StagingTypes())
            {
                if (!result.ContainsKey(typeId))
                {
                    result.Add(typeId, typeId.ToString());
                }
            }

            return result;
        }
    }
}
