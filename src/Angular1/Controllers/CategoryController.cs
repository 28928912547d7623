/*
 * Serves category data over Web API. Reads go through ADO.NET against a SQL Server Compact
 * database and come back as a JSON string. Creates, edits and deletes go through the Entity
 * Framework context held in dbEntities. Get calls GetAll, which loads every Category row into a
 * DataTable, maps it to CategoryView objects by column name and serializes that list.
 * CreateOrEditCategory and DeleteCategory look a category up by Id in the context and then call
 * SaveChanges. The context is created with each controller instance, so the entities it tracks
 * live only as long as that instance.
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
    public class CategoryController : System.Web.Http.ApiController
    {
        [System.Web.Http.ActionName("Get")]
        [System.Web.Http.HttpGet]
        public string Get()
        {
            return this.GetAll();
        }

        public string Get(int id)
        {
            return "value";
        }

        public void Post([System.Web.Http.FromBody]string value)
        {
            ;
        }

        [System.Web.Http.HttpPost]
        [System.Web.Http.ActionName("PostCategory")]
        public void CreateOrEditCategory(Angular1.server.Model.Category category)
        {


            // Looks for an existing entity with the same Id, so one action handles both insert and
            // update. For example, if Id 7 exists, its code and name are overwritten; if Id 7 is
            // absent, a new Category with Id 7 is added.
            Angular1.server.Model.Category cat = dbEntities.Categories.Where(e=> e.Id == category.Id).FirstOrDefault();
            if (cat == null)
            {
                cat = dbEntities.Categories.CreateObject();            
                dbEntities.AddToCategories(cat);
            }
            // On a found entity this assignment changes nothing, because the Id setter reports a
            // change only when the value differs. On a new entity it sets the key before
            // SaveChanges.
            cat.Id = category.Id;
            cat.CategoryCode = category.CategoryCode;
            cat.CategoryName = category.CategoryName;
            //save
            dbEntities.SaveChanges();
        }

        public void Put(int id, [System.Web.Http.FromBody]string value)
        {
        }

        public void Delete(int id)
        {
        }

        [System.Web.Http.ActionName("DeleteCategory")]
        [System.Web.Http.HttpDelete]
        public void DeleteCategory(int CategoryID)
        {
            // An Id that matches nothing is ignored: no row is removed and SaveChanges is not
            // called.
            Angular1.server.Model.Category result = dbEntities.Categories.Where(e => e.Id == CategoryID).FirstOrDefault();
            if (result != null)
            {
                dbEntities.Categories.DeleteObject(result);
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
                // The ConnectionStrings indexer returns null for a missing name, so a config
                // without MyConnectionString fails here with a NullReferenceException.
                return ConfigurationManager.ConnectionStrings["MyConnectionString"].ConnectionString;
            }
        }
        private string GetAll()
        {
            string result = "";
            try
            {
                string queryString = @"
select * from Category c
";
                SqlCeConnection conn = new SqlCeConnection(this.MyConnectionString);
                SqlCeCommand cmd = new SqlCeCommand(queryString, conn);

                DataTable dt = new DataTable();
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);

                conn.Open();
                da.Fill(dt);
                conn.Close();

                // Columns are copied into CategoryView properties of the same name.
                // DataTableToList returns null on failure, and serializing null gives the text
                // "null".
                var catList = dt.DataTableToList<CategoryView>();

                result = JsonConvert.SerializeObject(catList);
            }
            catch { throw; }
            return result;
        }
        #endregion

        /// <summary>
        /// Shared by CreateOrEditCategory and DeleteCategory; SaveChanges writes whatever this
        /// context is tracking.
        /// </summary>
        private AngularDemoDatabaseEntities dbEntities = new AngularDemoDatabaseEntities();
    }
}
