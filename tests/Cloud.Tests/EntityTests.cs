/*
 * Checks the system-parameter, validation and merchant-account helpers by pairing seeded query
 * rows with the commands recorded and the Redis values read back. The depot parameter test relies
 * on order: the first read queries the database, a reset shows that the second read sends nothing,
 * and removal empties the cached value.
 */
using System;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// Rules of 009's own helpers that the jobs rest on.
    /// </summary>
    public class EntityTests : TestBase
    {
        [Fact]
        public void DepotParamsAreReadOnceThenServedFromRedis()
        {
            // A new depot id on each run keeps cached parameters from an earlier run from
            // answering the first read.
            string depot = "dp-" + Guid.NewGuid().ToString("N");
            StandIn.Rows("FROM dbo.b_depot WHERE id", new { paramjson = "{\"P1\":\"1\"}" });
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                Assert.True(SystemParamsHelper.GetRdsDepotParams(db, depot).GetBoolean("P1"));
                // Exactly one b_depot query is sent, with the depot id as @depot_id.
                // GetDepotParams then returns P1 without being given a DbBase.
                Assert.Equal(depot, StandIn.SentWith("b_depot").Single().Values["@depot_id"]);
                Assert.True(SystemParamsHelper.GetDepotParams(depot).GetBoolean("P1"));

                StandIn.Reset();
                Assert.True(SystemParamsHelper.GetRdsDepotParams(db, depot).GetBoolean("P1"));
                // Since nothing was sent after Reset, the second read did not query the database.
                Assert.Empty(StandIn.Sent);

                SystemParamsHelper.RemoveDepotParams(db, depot);
                // After removal, the read without a database gives an empty object.
                Assert.True(SystemParamsHelper.GetDepotParams(depot).IsEmpty());
            }
        }

        [Fact]
        public void DepotWithoutParamsGetsAnEmptyObject()
        {
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                Assert.True(SystemParamsHelper.GetRdsDepotParams(db, "dp-" + Guid.NewGuid().ToString("N")).IsEmpty());
            }
        }

        [Fact]
        public void StoredSystemParamsWinOverDefaults()
        {
            string key = "cloudstore.system.params:database." + CloudHelper.BaseDB();
            BusinessParamEntity first = SystemParamsHelper.GetP1001().First();
            using (RedisHelper redis = new RedisHelper())
            {
                // The stored JSON sets only the first P1001 field, with a lifetime argument of 60.
                // Removing the key before the second read makes GetParams return the default
                // value.
                redis.Set(key, "{\"" + first.FieldName + "\":\"stored\"}", 60);
                DbObject stored = SystemParamsHelper.GetParams();
                redis.Remove(key);
                DbObject defaults = SystemParamsHelper.GetParams();
                Assert.Equal("stored", stored.GetString(first.FieldName));
                Assert.Equal(first.DefaultValue, defaults.GetValue(first.FieldName));
            }
        }

        [Fact]
        public void RequiredKeysAreChecked()
        {
            // Three failures: an empty key list, a missing key code, and a value that is only
            // whitespace. The last call passes.
            Assert.Equal("参数列表不能为空!", Assert.Throws<Exception>(() => QmCloudCheck.CheckDbObjectContainsKey(new DbObject(), new string[0])).Message);
            Assert.Equal("参数code为必填项!", Assert.Throws<Exception>(() => QmCloudCheck.CheckDbObjectContainsKey(new DbObject("id", "1"), new[] { "id", "code" })).Message);
            Assert.Equal("参数id的值不能为空!", Assert.Throws<Exception>(() => QmCloudCheck.CheckDbObjectContainsKey(new DbObject("id", " "), new[] { "id" })).Message);
            QmCloudCheck.CheckDbObjectContainsKey(new DbObject("id", "1"), new[] { "id" });
        }

        [Fact]
        public void RequiredTableFieldMustBeFilled()
        {
            StandIn.Rows("FROM dbo.s_tabledit", new { fieldname = "code", name = "编号" });
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                // The required-field row maps code to the display name 编号, so an empty code throws
                // a message that uses that name; the table id 12 is sent as @id.
                ResultException ex = Assert.Throws<ResultException>(() => new TableCheckEmpty().CheckEmpty(db, 12, new DbObject("code", "")));
                Assert.Equal("字段【编号】已设置必填，不许为空！", ex.Message);
                Assert.Equal(12, StandIn.SentWith("s_tabledit").First().Values["@id"]);
                // A filled code passes without throwing.
                new TableCheckEmpty().CheckEmpty(db, 12, new DbObject("code", "A1"));
            }
        }

        [Fact]
        public void MerchantAccountIsReadFromTheProcedure()
        {
            StandIn.Rows("proc_calc_merchant_account", new { merchantid = "M01", merchant_name = "一店", m_type = 2, ky_sums = 12.5m });
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                MerchantAccountHelper helper = new MerchantAccountHelper(db, "m-1");
                // Query fills merchantid and ky_sums from the procedure's row and sends the
                // constructor's merchant id m-1 as @merchant_id.
                helper.Query();
                Assert.Equal("M01", helper.merchantid);
                Assert.Equal(12.5m, helper.ky_sums);
                Assert.Equal("m-1", StandIn.SentWith("proc_calc_merchant_account").Single().Values["@merchant_id"]);
            }
        }
    }
}
