using System;

namespace Prinerio.Storefront.Connector.Common.Migration
{
    /// <summary>
    /// A migration in code; the engine runs them by ascending Order.
    /// </summary>
    public interface IMigration
    {
        Guid Id { get; }
        int Order { get; }
        string DisplayName { get; }
        void Up();
        void Down();
    }
}
