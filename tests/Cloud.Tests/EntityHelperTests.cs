/*
 * Calls the shared helpers directly and checks SMS rendering and queuing, grid column building,
 * the AES round trip, power-filter SQL text, key-value tables and the caching of clothing rules in
 * Redis. Only the SMS and clothing tests open a DbBase against seeded rows.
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
    /// More rules of 009's helpers: SMS messages, grid columns, encryption and the power filters.
    /// </summary>
    public class EntityHelperTests : TestBase
    {
        [Fact]
        public void SmsMessageIsRenderedAndQueued()
        {
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                SendSmsHelper sms = new SendSmsHelper(db);
                BaseBusiness self = new BaseBusiness { Params = Param() };
                sms.Self = self;
                sms.TelPhone = "13900000000";
                sms.Fmt_Message = "尊敬的$Vipcode，本次消费$Sums元";
                sms.SmsEntity.Vipcode = "V01";
                sms.SmsEntity.Sums = 88m;
                // Add replaces $Vipcode and $Sums in Fmt_Message with the entity's values, V01 and
                // 88, and queues the text to TelPhone with sm_sendtype 0.
                sms.Add(self.Params, DateTime.Today);
                SentCommand insert = Sent("INSERT INTO sms_message");
                Assert.Equal("尊敬的V01，本次消费88元", insert.Values["@sm_sms"]);
                Assert.Equal("13900000000", insert.Values["@sm_phone"]);
                Assert.Equal(0, insert.Values["@sm_sendtype"]);

                StandIn.Reset();
                // With P1012004 set, Add_Sure looks up the phone by vip code, so the seeded
                // 13800000000 is used instead of TelPhone.
                self.Params.SystemParams.Set("P1012004", true);
                StandIn.Rows("SELECT sms_phone FROM dbo.vip_user", new { sms_phone = "13800000000" });
                sms.Add_Sure(self.Params, DateTime.Today);
                Assert.Equal("V01", Sent("SELECT sms_phone").Values["@vipcode"]);
                Assert.Equal("13800000000", Sent("INSERT INTO sms_message").Values["@sm_phone"]);
            }
        }

        [Fact]
        public void GridColumnsNeedMatchingLists()
        {
            var fields = GridInfoHelper.GetArray(new[] { "编号", "名称" }, new[] { "code", "name" }, new[] { 80, 120 });
            Assert.Equal(new[] { "code", "name" }, fields.Select(f => f.FieldName));
            // FieldId is the zero-based position, so the second column has id 1.
            Assert.Equal(1, fields[1].FieldId);
            // One title against two field names and two widths throws the count-mismatch message.
            Assert.Equal("字段元素个数不一致！", Assert.Throws<ResultException>(() => GridInfoHelper.GetArray(new[] { "编号" }, new[] { "code", "name" }, new[] { 80, 120 })).Message);
        }

        [Fact]
        public void AesRoundTrips()
        {
            AesHelp aes = new AesHelp();
            string secret = aes.Eecode("13912345678");
            Assert.NotEqual("13912345678", secret);
            Assert.Equal("13912345678", aes.Decode(secret));
        }

        [Fact]
        public void PowerFiltersUseTheUsersTables()
        {
            // The user code 0001 is appended to the table name. A flag of 1 adds the selection and
            // column conditions, while 0 with an empty column leaves only access = 1.
            Assert.Equal("select power.id from " + CloudHelper.PowerDB() + ".dbo.power_getdpt0001 as power where access = 1 and selection=1 and power.id=a.depot_id", UserPowerData.GetGetdpt("0001", 1, "a.depot_id"));
            Assert.Equal("select power.id from " + CloudHelper.PowerDB() + ".dbo.power_sty0001 as power where access = 1", UserPowerData.GetStyle("0001", 0, ""));
        }

        [Fact]
        public void KeyValueTablesCarryTheField()
        {
            DbArray rows = new DbArray { new DbObject("id", "a"), new DbObject("id", "b") };
            var table = new sfDataTypeParamter().CreateDataItemValueTable(rows, "id");
            Assert.Equal(2, table.Rows.Count);
            // Rows keep their input order, and each value sits in column 0.
            Assert.Equal("b", table.Rows[1][0]);
        }

        [Fact]
        public void ClothingRulesAreCachedFromTheTable()
        {
            StandIn.Rows("FROM b_clothtm_set", new { code = "1", tm_len = 12 });
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                new ClothingHelper().ApplyRule(db);
            }
            using (RedisHelper redis = new RedisHelper())
            {
                // The rule row is stored as JSON under the database's clothing.regular key.
                Assert.Contains("\"tm_len\":12", redis.GetString("cloudstore.system.params:database." + CloudHelper.BaseDB() + ".clothing.regular"));
            }
        }
    }
}
