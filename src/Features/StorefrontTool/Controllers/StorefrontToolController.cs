/*
 * Serves the CmsAdmins-only tool page. Index shows every injected IStorefrontTool as a tab.
 * Execute finds an activity by id, runs its Action with the posted custom data, and redirects to
 * Index with the outcome. Each request rebuilds the model, so tools recompute Rows and Activities
 * every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Models;
using Prinerio.Storefront.Connector.Tooling;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Prinerio.Storefront.Connector.Opti.Features.StorefrontTool.Controllers
{
    [Route("[controller]")]
    [Authorize(Roles = "CmsAdmins")]
    public class StorefrontToolController : Controller
    {
        private readonly IEnumerable<IStorefrontTool> _storefrontTools;

        public StorefrontToolController(IEnumerable<IStorefrontTool> storefrontTools)
        {
            _storefrontTools = storefrontTools;
        }

        [Route("[action]")]
        [HttpGet]
        public ActionResult Index(StorefrontToolViewModel model)
        {
            var viewModel = CreateViewModel();
            // Query values override the default tab and carry over the message and error from a
            // redirect by Execute.
            viewModel.Tab = model.Tab ?? viewModel.Tab;
            viewModel.Message = model.Message;
            viewModel.Error = model.Error;
            
            return View("~/Features/StorefrontTool/Views/Index.cshtml", viewModel);
        }

        [HttpPost]
        public ActionResult Execute(Guid id, string tab, string customData)
        {
            // SingleOrDefault throws if two tool-level activities share an id. Row activities may
            // repeat an id, as MigrationTool gives every row the same Up id, so the first match is
            // used and customData tells the rows apart.
            var activity = _storefrontTools.SelectMany(x => x.Activities()).SingleOrDefault(x => x.Id.Equals(id));
            if (activity == null)
            {
                activity = _storefrontTools.SelectMany(x => x.Rows()
                    .SelectMany(y => y.Columns.Where(z => z.Activity != null).Select(z => z.Activity))).FirstOrDefault(x => x.Id.Equals(id));
            }

            if (activity == null)
            {
                throw new KeyNotFoundException(string.Format("Activity with id {0} could not be found.", id));
            }
            
            var result = activity.Action(customData);
            var viewModel = CreateViewModel();
            viewModel.Message = result.Message;
            viewModel.Error = result.Error;
            viewModel.Tab = tab;

            // Redirecting keeps a page reload from running the action again, and Index reads only
            // Tab, Message and Error from these route values.
            return RedirectToAction("Index", viewModel);
        }

        private StorefrontToolViewModel CreateViewModel()
        {
            // Tabs follow Priority, but the default tab is that of the first tool in injection
            // order.
            var viewModels = _storefrontTools.OrderBy(tool => tool.Priority).Select(storefrontTool => new StorefrontToolPartialViewModel
            {
                Name = storefrontTool.Name,
                Activities = storefrontTool.Activities(),
                Rows = storefrontTool.Rows(),
                Headers = storefrontTool.Headers(),
                Tab = storefrontTool.Tab,
                IframeUrl = storefrontTool.IframeUrl
            }).ToList();

            return new StorefrontToolViewModel
            {
                ViewModels = viewModels,
                Tab = _storefrontTools.FirstOrDefault()?.Tab
            };
        }
    }
}
