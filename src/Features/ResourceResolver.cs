/*
 * Serves Razor views that are embedded as manifest resources in this assembly. A view path maps to
 * a resource name by keeping everything from "Features/" onward, turning slashes into dots and
 * prefixing the assembly name. ResourceExists checks that name against a list cached on first
 * call, and GetResource opens the matching stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Prinerio.Storefront.Connector.Opti.Features
{
    public class ResourceResolver : IResourceResolver
    {
        private string[] _resources;
        private Assembly _assembly;

        private string _assemblyName;

        public string AssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(_assemblyName))
                {
                    return _assemblyName;
                }

                return _assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            }
        }

        private Assembly GetAssembly => _assembly ?? (_assembly = Assembly.Load(AssemblyName));

        private string GetNamespace(string name)
        {
            // For example, with assembly name A, "~/Features/X/Index.cshtml" becomes
            // "A.Features.X.Index.cshtml". Without "Features/", IndexOf gives -1 and Substring
            // throws.
            var index = name.IndexOf("Features/", StringComparison.Ordinal);
            return $"{AssemblyName}." + name.Substring(index, name.Length - index).Replace("/", ".");
        }

        public bool ResourceExists(string name)
        {
            if (_resources == null)
            {
                _resources = GetResourceNames();
            }

            // Only .cshtml paths under "Features/" can match, and this check also keeps
            // GetNamespace from seeing a path without "Features/".
            if (!name.Contains(".cshtml") || !name.Contains("Features/"))
            {
                return false;
            }

            return _resources.Contains(GetNamespace(name));
        }

        private string[] GetResourceNames()
        {
            return GetAssembly.GetManifestResourceNames();
        }

        public Stream GetResource(string name)
        {
            return GetAssembly.GetManifestResourceStream(GetNamespace(name));
        }
    }
}
