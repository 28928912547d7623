/*
 * Integration tests that call the running back end over HTTP and check its answers against rows
 * written straight into its SQLite file with the fixture's Sql. One ServerFixture, and so one
 * server process, is shared by all tests of the class, while xUnit builds a new ApiTests per test,
 * so the constructor clears both tables before every test. GetStrings reads a plain JSON array of
 * strings, and GetList reads the doubly encoded answers of the category and product routes and
 * picks one property from each item. Tests that rename the Category table put it back in a finally
 * block, because the next constructor's delete would otherwise make sqlite3 fail and throw.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Angular1.Tests
{
    public class ApiTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public ApiTests(ServerFixture server)
        {
            this.server = server;
            // Rows left by an earlier test would otherwise show up in the next one's lists, since
            // every test shares the one database file.
            server.Sql("delete from Product; delete from Category;");
        }

        private async Task<string[]> GetStrings(string url)
        {
            return JsonSerializer.Deserialize<string[]>(await server.Client.GetStringAsync(url));
        }

        // The category and product GET jobs answer a JSON string that holds the list.
        private async Task<string[]> GetList(string url, string property)
        {
            string list = JsonSerializer.Deserialize<string>(await server.Client.GetStringAsync(url));
            // The first Deserialize yields text, not objects. For an answer of
            // "[{\"CategoryCode\":\"B\"}]" it gives the string [{"CategoryCode":"B"}], which is
            // parsed again to give ["B"]. An item without the property makes GetProperty throw.
            return JsonDocument.Parse(list).RootElement.EnumerateArray().Select(e => e.GetProperty(property).GetString()).ToArray();
        }

        private async Task Post(string url, string json)
        {
            (await server.Client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
        }

        private async Task Delete(string url)
        {
            (await server.Client.DeleteAsync(url)).EnsureSuccessStatusCode();
        }

        [Fact]
        public async Task PageIsServedWithItsForm()
        {
            string page = await server.Client.GetStringAsync("WebForm1.aspx");
            Assert.Contains("id=\"form1\"", page);
        }

        [Fact]
        public async Task ValuesGetListsCategoryNames()
        {
            server.Sql("insert into Category values (1, 'B', 'Books'); insert into Category values (2, 'T', 'Toys');");
            // Assert.Equal compares arrays item by item, so the answer must list the names in this
            // order, not only contain them.
            Assert.Equal(new[] { "Books", "Toys" }, await GetStrings("api/values/get"));
        }

        [Fact]
        public async Task ValuesGetAnswersTheErrorWhenTheTableIsMissing()
        {
            // With the table renamed, the back end's query fails. The values route still answers
            // with a two-string array, and its first string holds SQLite's error text.
            server.Sql("alter table Category rename to Missing;");
            try
            {
                string[] answer = await GetStrings("api/values/get");
                Assert.Equal(2, answer.Length);
                Assert.Contains("no such table: Category", answer[0]);
            }
            finally
            {
                server.Sql("alter table Missing rename to Category;");
            }
        }
    
        [Fact]
        public async Task CategoryGetListsEveryCategory()
        {
            server.Sql("insert into Category values (1, 'B', 'Books'); insert into Category values (2, 'T', 'Toys');");
            Assert.Equal(new[] { "B", "T" }, await GetList("api/category/get", "CategoryCode"));
        }

        [Fact]
        public async Task PostCategoryInsertsANewIdAndEditsAnExistingOne()
        {
            // The first two posts carry new ids and insert rows. The third reuses id 1, so it
            // renames that row instead of adding one, which leaves two names: Old books and Toys.
            await Post("api/category/postcategory", "{\"Id\":1,\"CategoryCode\":\"B\",\"CategoryName\":\"Books\"}");
            await Post("api/category/postcategory", "{\"Id\":2,\"CategoryCode\":\"T\",\"CategoryName\":\"Toys\"}");
            await Post("api/category/postcategory", "{\"Id\":1,\"CategoryCode\":\"B\",\"CategoryName\":\"Old books\"}");
            Assert.Equal(new[] { "Old books", "Toys" }, await GetStrings("api/values/get"));
        }

        [Fact]
        public async Task DeleteCategoryRemovesItAndLeavesAllForAnUnknownId()
        {
            server.Sql("insert into Category values (1, 'B', 'Books'); insert into Category values (2, 'T', 'Toys');");
            await Delete("api/category/deletecategory?CategoryID=1");
            // An id that matches no row must still give a success status, since Delete throws
            // otherwise, and it must remove nothing.
            await Delete("api/category/deletecategory?CategoryID=9");
            Assert.Equal(new[] { "Toys" }, await GetStrings("api/values/get"));
        }

        [Fact]
        public async Task CategoryAndProductGetAnswerAnErrorWhenTheTableIsMissing()
        {
            server.Sql("alter table Category rename to Missing;");
            try
            {
                // Unlike the values route, these two routes answer the missing table with status
                // 500 rather than an error text in the body.
                Assert.Equal(System.Net.HttpStatusCode.InternalServerError, (await server.Client.GetAsync("api/category/get")).StatusCode);
                Assert.Equal(System.Net.HttpStatusCode.InternalServerError, (await server.Client.GetAsync("api/product/get")).StatusCode);
            }
            finally
            {
                server.Sql("alter table Missing rename to Category;");
            }
        }

        [Fact]
        public async Task ProductGetListsEveryProductWithItsCategoryName()
        {
            // The last value of each Product row is the category id that the product route turns
            // into a name: 1 gives Books and 2 gives Toys.
            server.Sql("insert into Category values (1, 'B', 'Books'); insert into Category values (2, 'T', 'Toys');"
                + "insert into Product values (1, 'N', 'Novel', 'Long', 1); insert into Product values (2, 'K', 'Kite', null, 2);");
            Assert.Equal(new[] { "Books", "Toys" }, await GetList("api/product/get", "CategoryName"));
        }

        [Fact]
        public async Task PostProductInsertsANewIdAndEditsAnExistingOne()
        {
            server.Sql("insert into Category values (1, 'B', 'Books'); insert into Category values (2, 'T', 'Toys');");
            await Post("api/product/postproduct", "{\"Id\":1,\"ProductCode\":\"N\",\"ProductName\":\"Novel\",\"Description\":null,\"CategoryID\":1}");
            await Post("api/product/postproduct", "{\"Id\":2,\"ProductCode\":\"K\",\"ProductName\":\"Kite\",\"Description\":\"Red\",\"CategoryID\":2}");
            // Id 1 already exists, so this post edits it: a null Description becomes Long and
            // category 1 becomes 2. Both products then show Toys.
            await Post("api/product/postproduct", "{\"Id\":1,\"ProductCode\":\"N\",\"ProductName\":\"Novel\",\"Description\":\"Long\",\"CategoryID\":2}");
            Assert.Equal(new[] { "Long", "Red" }, await GetList("api/product/get", "Description"));
            Assert.Equal(new[] { "Toys", "Toys" }, await GetList("api/product/get", "CategoryName"));
        }

        [Fact]
        public async Task DeleteProductRemovesIt()
        {
            server.Sql("insert into Category values (1, 'B', 'Books');"
                + "insert into Product values (1, 'N', 'Novel', null, 1); insert into Product values (2, 'K', 'Kite', null, 1);");
            await Delete("api/product/deleteproduct?productID=1");
            Assert.Equal(new[] { "Kite" }, await GetList("api/product/get", "ProductName"));
        }
    }
}
