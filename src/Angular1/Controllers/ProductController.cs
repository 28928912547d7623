/*
 * Serves product data over Web API in the same way as the category controller. Get returns a JSON
 * string of all products, each joined with the name of its category. This read is done with plain
 * ADO.NET and mapped to ProductView by column name. CreateOrEditProduct upserts by Id, and
 * DeleteProduct removes by Id, both through the Entity Framework context held in dbEntities,
 * followed by SaveChanges. The Post, Put and Delete overloads without an ActionName do nothing.
 */
using Angular1.server.Model;
using Angular1.server.ViewModel;
using Newtonsoft.Json;
using System.Configuration;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;

namespace Angular1
{
    public class ProductController : System.Web.Http.ApiController
    {
        [System.Web.Http.HttpGet]
        [System.Web.Http.ActionName("Get")]
        public string Get()
        {
            return this.GetAll();
        }

        public void Post([System.Web.Http.FromBody]string value)
        {
            ;
        }

        [System.Web.Http.ActionName("PostProduct"), System.Web.Http.HttpPost]
        public void CreateOrEditProduct(Angular1.server.Model.Product product)
        {


            // Finding an entity with the same Id means update; finding none creates and attaches a
            // new one. Either way every field is then overwritten from the posted product.
            Angular1.server.Model.Product prod = dbEntities.Products.Where(e => e.Id == product.Id).FirstOrDefault();
            if (prod == null)
            {
                prod = dbEntities.Products.CreateObject();
                dbEntities.AddToProducts(prod);
            }
            prod.Id = product.Id;
            prod.ProductCode = product.ProductCode;
            prod.ProductName = product.ProductName;
            // Description is the only nullable product property, so a posted product without a
            // description stores null here. A null code or name throws instead.
            prod.Description = product.Description;
            prod.CategoryID = product.CategoryID;

            dbEntities.SaveChanges();
        }

        public void Put(int id, [System.Web.Http.FromBody]string value)
        {
        }

        public void Delete(int id)
        {
        }

        [System.Web.Http.HttpDelete, System.Web.Http.ActionName("DeleteProduct")]
        public void DeleteProduct(int productID)
        {
            // If no product has this Id, nothing happens and nothing is saved.
            Angular1.server.Model.Product result = dbEntities.Products.Where(e => e.Id == productID).FirstOrDefault();
            if (result != null)
            {
                dbEntities.Products.DeleteObject(result);
                //save
                dbEntities.SaveChanges();
            }
        }
        #region PRIVATE MEMBERS
        //use normal ADO.NET operations    
        private string MyConnectionString
        {
            get
            {
                return ConfigurationManager.ConnectionStrings["MyConnectionString"].ConnectionString;
            }
        }
        private string GetAll()
        {
            string result = "";
            try
            {
                // The inner join keeps only products whose CategoryID matches a category Id, and
                // it adds CategoryName to each row so ProductView can be filled. For example, a
                // product with CategoryID 9 and no category 9 is left out.
                string queryString = @"
select p.*,c.CategoryName 
from product p
inner join category c on c.Id = p.CategoryID
";
                SqlCeConnection conn = new SqlCeConnection(this.MyConnectionString);
                SqlCeCommand cmd = new SqlCeCommand(queryString, conn);

                DataTable dt = new DataTable();
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);

                conn.Open();
                da.Fill(dt);
                conn.Close();

                // Each column fills the ProductView property with the same name; Id, CategoryID
                // and CategoryName come from the joined row.
                var productList = dt.DataTableToList<ProductView>();


                result = JsonConvert.SerializeObject(productList);
            }
            catch { throw; }
            return result;
        }
        #endregion

        /// <summary>
        /// One context for each controller instance, used by both write actions.
        /// </summary>
        private AngularDemoDatabaseEntities dbEntities = new AngularDemoDatabaseEntities();
    }
}
