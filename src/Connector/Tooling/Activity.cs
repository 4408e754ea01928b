using System;

namespace Prinerio.Storefront.Connector.Tooling
{
    /// <summary>
    /// A button on the tools page; Action receives the CustomData posted with it.
    /// </summary>
    public class Activity
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public bool Enabled { get; set; }
        public Func<string, ActivityResult> Action { get; set; }
        public string CustomData { get; set; }
    }
}
