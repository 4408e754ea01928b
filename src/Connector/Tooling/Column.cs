namespace Prinerio.Storefront.Connector.Tooling
{
    /// <summary>
    /// A table cell: either text or an activity button.
    /// </summary>
    public class Column
    {
        public Column(string text)
        {
            Text = text;
        }

        public Column(Activity activity)
        {
            Activity = activity;
        }

        public string Text { get; }
        public Activity Activity { get; }
    }
}
