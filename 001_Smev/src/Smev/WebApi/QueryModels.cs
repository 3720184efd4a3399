/*
 * Plain property bags for query input: Expr pairs a filter string with a list of OrderInfo sort
 * entries, and FilterInfo holds a field-value pair.
 */
using System.Collections.Generic;

namespace Smev.WebApi
{
    public class Expr
    {
        public string filter { get; set; }

        public List<OrderInfo> sort { get; set; }
    }

    public class FilterInfo
    {
        public string @field { get; set; }

        public string value { get; set; }
    }

    public class OrderInfo
    {
        public string @field { get; set; }

        public bool desc { get; set; }
    }
}
