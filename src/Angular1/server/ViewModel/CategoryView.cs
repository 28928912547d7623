/*
 * Flat shape of a Category row; GetAll fills it by column name and serializes it to JSON.
 */
using System.Web;

namespace Angular1.server.ViewModel
{
    public class CategoryView
    {
        public int Id { get; set; }
        public string CategoryCode { get; set; }
        public string CategoryName { get; set; }
    }
}
