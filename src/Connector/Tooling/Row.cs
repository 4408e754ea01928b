/*
 * One table row that keeps the column list it was given, as the same list.
 */
using System.Collections.Generic;

namespace Prinerio.Storefront.Connector.Tooling
{
    public class Row
    {
        public Row(List<Column> columns)
        {
            Columns = columns;
        }

        public List<Column> Columns { get; }
    }
}
