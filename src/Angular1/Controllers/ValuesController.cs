/*
 * Returns the CategoryName of every Category row as a string array, read through ADO.NET from the
 * database named by the MyConnectionString setting. The other actions return a fixed value or do
 * nothing.
 */
using System;
using System.Configuration;
using System.Data.SqlServerCe;

namespace Angular1
{
    public class ValuesController : System.Web.Http.ApiController
    {
        //GET api/values
        public System.Collections.Generic.IEnumerable<string> Get()
        {
            return this.GetCategories();
        }

        //GET api/values/5
        public string Get(int id)
        {
            return "value";
        }

        //POST api/values
        public void Post([System.Web.Http.FromBody]string value)
        {
            ;
        }

        //PUT api/values/5
        public void Put(int id, [System.Web.Http.FromBody]string value)
        {
        }

        //DELETE api/values/5
        public void Delete(int id)
        {
        }

        //use normal ADO.NET operations

        private string MyConnectionString
        {
            get
            {
                return ConfigurationManager.ConnectionStrings["MyConnectionString"].ConnectionString;
            }
        }
        private string[] GetCategories()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

            try
            {
                SqlCeConnection conn = new SqlCeConnection(this.MyConnectionString);
                SqlCeCommand cmd = new SqlCeCommand("select * from Category", conn);

                System.Data.DataTable dt = new System.Data.DataTable();
                SqlCeDataAdapter da = new SqlCeDataAdapter(cmd);
                conn.Open();
                da.Fill(dt);
                conn.Close();

                foreach (System.Data.DataRow row in dt.Rows)
                {
                    // The column is read by name, so a result without a CategoryName column throws
                    // and ends in the catch block.
                    list.Add(row["CategoryName"].ToString());
                }
            }
            catch (Exception ex)
            {
                // On any failure, the message and the full exception text are appended after any
                // names already collected. The caller gets them in the same array instead of an
                // error status.
                list.Add(ex.Message);
                list.Add(ex.ToString());
            }
            return list.ToArray();
        }
    }
}
