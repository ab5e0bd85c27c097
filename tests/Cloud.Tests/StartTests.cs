/*
 * Checks that an API code is resolved through its plat_api row to a DLL, class and method, and
 * that the method is called and its result or error is returned. DispatchJob uses the newer form,
 * which reads params through self. DispatchJobOld uses the older form, which receives a connection
 * and the params. Each test registers rows with StandIn, dispatches through TestBase.Invoke or
 * over HTTP, then asserts on the CloudDataEntity and on the SQL commands StandIn recorded.
 */
using System.Data.SqlClient;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// A job class as the registry names it: the newer form reads Params through self.
    /// </summary>
    public class DispatchJob : BaseBusiness
    {
        public CloudDataEntity Echo()
        {
            // Param always sets UserName to "tester", so a name of "abc" yields "abc@tester".
            return new CloudDataEntity { Data = self.Get("name").Value + "@" + self.UserName };
        }

        public void Refuse()
        {
            // The dispatcher turns this raised message into a reply with Success false and this
            // exact MessageInfo.
            self.ShowRaiseMessage("不允许此操作！");
        }
    }

    /// <summary>
    /// The older form: (SqlConnection con, CloudParamEntity p).
    /// </summary>
    public class DispatchJobOld
    {
        public CloudDataEntity Count(SqlConnection con, CloudParamEntity p)
        {
            using (DbBase db = new DbBase(con))
            {
                // StandIn answers with the row registered for "from b_depot", so cnt = 3 gives
                // RecordCount 3; @id carries the "id" param.
                return new CloudDataEntity { RecordCount = db.QueryItem("select count(1) as cnt from b_depot where id = @id", new { id = p.Get("id").Value }).GetInt32("cnt") };
            }
        }
    }

    public class StartTests : TestBase
    {
        [Fact]
        public void UnknownCodeAnswersNotFoundOverHttp()
        {
            // Builds and starts the real host so that myApiHelper posts over HTTP; the finally
            // block stops it even when an assert fails.
            var app = CloudApi.Program.Build(new string[0]);
            app.StartAsync().Wait();
            try
            {
                using (myApiHelper api = new myApiHelper())
                {
                    api.Add("id", "7");
                    api.Add("mobile", "13800138000");
                    CloudDataEntity res = api.Post("no.such.code");
                    Assert.False(res.Success);
                    Assert.Equal("没有找到接口no.such.code！", res.MessageInfo);
                }
                // Single fails unless exactly one plat_api lookup was sent, and that lookup must
                // carry the code as @api_code.
                SentCommand lookup = StandIn.SentWith("FROM plat_api").Single();
                Assert.Equal("no.such.code", lookup.Values["@api_code"]);
            }
            finally
            {
                app.StopAsync().Wait();
            }
        }

        [Fact]
        public void MalformedEnvelopeIsRefused()
        {
            // Input that is not JSON must come back as a serialized failure reply rather than as a
            // thrown exception.
            Assert.Contains("\"Success\":false", CloudApi.Program.Invoke("not json"));
        }

        [Fact]
        public void RegisteredCodeRunsWithItsParams()
        {
            Register("test.echo", "Cloud.Tests.dll", "Cloud.Tests.DispatchJob", "Echo");
            CloudDataEntity res = Invoke("test.echo", Param("", "name", "abc"));
            Assert.True(res.Success);
            Assert.Equal("abc@tester", res.Data);
        }

        [Fact]
        public void RepointedCodeRunsItsNewMethod()
        {
            Register("test.repoint", "Cloud.Tests.dll", "Cloud.Tests.DispatchJob", "Echo");
            Assert.True(Invoke("test.repoint", Param()).Success);
            // Only the row changes and the cache key is not removed, so getting Refuse's message
            // proves the new row is honoured.
            StandIn.Rows("FROM plat_api WHERE api_code", new { api_dllname = "Cloud.Tests.dll", api_classname = "Cloud.Tests.DispatchJob", api_methodname = "Refuse", no_log = false });
            Assert.Equal("不允许此操作！", Invoke("test.repoint", Param()).MessageInfo);
        }

        [Fact]
        public void ResultExceptionAnswersItsMessage()
        {
            Register("test.refuse", "Cloud.Tests.dll", "Cloud.Tests.DispatchJob", "Refuse");
            CloudDataEntity res = Invoke("test.refuse", Param());
            Assert.False(res.Success);
            Assert.Equal("不允许此操作！", res.MessageInfo);
        }

        [Fact]
        public void OlderMethodFormGetsConnectionAndParams()
        {
            Register("test.count", "Cloud.Tests.dll", "Cloud.Tests.DispatchJobOld", "Count");
            StandIn.Rows("from b_depot", new { cnt = 3 });
            CloudDataEntity res = Invoke("test.count", Param("", "id", "d1"));
            Assert.True(res.Success);
            Assert.Equal(3, res.RecordCount);
            Assert.Equal("d1", StandIn.SentWith("from b_depot").Single().Values["@id"]);
        }

        [Fact]
        public void MissingDllAnswersFileError()
        {
            // No such DLL exists beside the tests, so the failure message must name the missing
            // file.
            Register("test.nodll", "Cloud.Missing.dll", "Cloud.Missing.X", "Y");
            CloudDataEntity res = Invoke("test.nodll", Param());
            Assert.False(res.Success);
            Assert.Contains("Cloud.Missing.dll", res.MessageInfo);
        }
    }
}
