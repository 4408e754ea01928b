/*
 * Declares lookup and stream access for named resources in an assembly.
 */
using System.IO;

namespace Prinerio.Storefront.Connector.Opti.Features
{
	public interface IResourceResolver
	{
		string AssemblyName { get; }
		bool ResourceExists(string name);
		Stream GetResource(string name);
	}
}
