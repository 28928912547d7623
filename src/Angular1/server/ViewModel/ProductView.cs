/*
 * Flat shape of a product row joined with CategoryName from the category table. ProductController
 * fills it by column name and serializes it to JSON.
 */
using System.Web;

namespace Angular1.server.ViewModel
{
    public class ProductView
    {
        public int Id { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
    }
}
