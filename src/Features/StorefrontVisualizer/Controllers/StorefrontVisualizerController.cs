/*
 * Serves the CmsAdmins-only staging visualizer pages, all read from an IStagingVisualizerFactory
 * taken from the service locator. Index lists the latest documents and sets, Document shows one
 * document with its Data pretty-printed, Set shows one set by group and number, and Search runs a
 * posted query and shows the form again with the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prinerio.Storefront.Connector.Common.Staging;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Models;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Services;
using EPiServer.ServiceLocation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontVisualizer.Controllers
{
    [Route("[controller]")]
    [Authorize(Roles = "CmsAdmins")]
    public class StorefrontVisualizerController : Controller
    {
        readonly IStagingVisualizerFactory _stagingVisualizerFactory;

        public StorefrontVisualizerController()
        {
            _stagingVisualizerFactory = ServiceLocator.Current.GetInstance<IStagingVisualizerFactory>();
        }

        [Route("[action]")]
        [HttpGet]
        public ActionResult Index()
        {
            // The same size, 15, is requested for both overview lists.
            var overviewViewModel = new OverviewViewModel
            {
                LatestDocuments = _stagingVisualizerFactory.DocumentOverview(15),
                LatestSets = _stagingVisualizerFactory.SetOverview(15)
            };

            return View("~/Features/StorefrontVisualizer/Views/Index.cshtml", overviewViewModel);
        }

        [Route("[action]")]
        [HttpGet]
        public ActionResult Document(int id)
        {
            var documentViewModel = _stagingVisualizerFactory.DocumentSummary(id);
            // Data is parsed and re-serialized only to indent it; a missing document, or a Data
            // value that is empty or not valid JSON, gives the not-found page.
            if (documentViewModel == null || string.IsNullOrWhiteSpace(documentViewModel.Data))
            {
                return NotFound();
            }

            JToken json;
            try
            {
                // Malformed text raises JsonReaderException, which derives from JsonException and
                // so reaches the catch below.
                json = JsonConvert.DeserializeObject<JToken>(documentViewModel.Data);
            }
            catch (JsonException)
            {
                return NotFound();
            }

            // Re-serializing with indentation turns compact Data such as {"a":1} into one property
            // per line.
            var documentWrapper = new DocumentWrapperViewModel
            {
                DocumentViewModel = documentViewModel,
                Json = json.ToString(Formatting.Indented)
            };

            return View("~/Features/StorefrontVisualizer/Views/Document.cshtml", documentWrapper);
        }

        [Route("[action]")]
        [HttpGet]
        public ActionResult Set(string group, int set)
        {
            // These parameter names match the Group and Set fields of OverviewSetViewModel and
            // SetViewModel.
            var setViewModel = _stagingVisualizerFactory.SetSummary(group, set);
            
            return View("~/Features/StorefrontVisualizer/Views/Set.cshtml", setViewModel);
        }

        [HttpPost]
        public ActionResult Search(SearchFormModel formModel)
        {
            // Posted values are copied into a fresh form model so the page shows the query again,
            // and the results are materialized with ToList before they reach the view.
            var searchViewModel = new SearchViewModel
            {
                StagingTypes = GetStagingTypes(), 
                FormModel = new SearchFormModel
                {
                    Type = formModel.Type,
                    Query = formModel.Query,
                    PagingSize = formModel.PagingSize
                },
                DocumentSummaryViewModels = _stagingVisualizerFactory.Search(formModel.Type, formModel.Query, formModel.PagingSize).ToList()
            };
            
            return View("~/Features/StorefrontVisualizer/Views/Search.cshtml", searchViewModel);
        }

        /// <summary>
        /// Builds the same type list as SearchViewComponent, so the form offers the same choices
        /// after a post: enum members by name, then extra factory ids by number. Dictionary.Add
        /// would throw if two enum members shared a number.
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
