using System;
using System.Collections.Generic;
using System.Linq;
using Prinerio.Storefront.Connector.Bootstrapper;
using Prinerio.Storefront.Connector.Opti.Features;
using Prinerio.Storefront.Connector.Licensing;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using log4net;
using StructureMap;
using Prinerio.Storefront.Connector.Logging;
using Microsoft.AspNetCore.Builder;

namespace Prinerio.Storefront.Connector.Opti
{
    internal class SiteProvider : ISiteProvider
    {
        private readonly ISiteDefinitionRepository _siteDefinitionRepository;
        private readonly ILog _log;

        /// <summary>
        /// Both dependencies are required, and only the logger factory's progress log is kept.
        /// </summary>
        public SiteProvider(ISiteDefinitionRepository siteDefinitionRepository, IStorefrontLoggerFactory loggerFactory)
        {
            _siteDefinitionRepository = siteDefinitionRepository ?? throw new ArgumentNullException(nameof(siteDefinitionRepository));

            if (loggerFactory == null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }
            _log = loggerFactory.ProgressLog;
        }

        public IEnumerable<string> GetAllSites()
        {
            // The LINQ Select is deferred, so the repository is listed when the result is
            // enumerated, not when this method returns.
            return _siteDefinitionRepository.List().Select(x => x.Name);
        }

        public IList<string> GetAllHostnames()
        {
            var hostnames = new List<string>();
            foreach (var siteDefinition in _siteDefinitionRepository.List())
            {
                foreach (var hostDefinition in siteDefinition.Hosts)
                {
                    var hostname = hostDefinition.Name.ToLower().Replace("www.", string.Empty);

                    //temporarly add http or https so Uri can convert hostnames to a valid Uri 
                    if (!hostname.StartsWith("http://") && !hostname.StartsWith("https://"))
                    {
                        hostname = "http://" + hostname;
                    }

                    string result;
                    try
                    {
                        result = new Uri(hostname).Host;
                    }
                    catch (UriFormatException)
                    {
                        _log.WarnFormat("Hostname {0} in site definition could not be parsed to a valid uri and is therefore not valid for license validation", hostDefinition.Name);
                        continue;
                    }
                    hostnames.Add(result);
                }
            }
            return hostnames;
        }
    }
}
