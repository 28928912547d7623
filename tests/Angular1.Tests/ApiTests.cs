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
            server.Sql("delete from Product; delete from Category;");
        }

        private async Task<string[]> GetStrings(string url)
        {
            return JsonSerializer.Deserialize<string[]>(await server.Client.GetStringAsync(url));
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
            Assert.Equal(new[] { "Books", "Toys" }, await GetStrings("api/values/get"));
        }

        [Fact]
        public async Task ValuesGetAnswersTheErrorWhenTheTableIsMissing()
        {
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
    }
}
