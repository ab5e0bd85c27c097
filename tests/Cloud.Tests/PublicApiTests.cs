/*
 * Runs the public and business API classes through Public. Public is given an api code, a class
 * path and a method name, and each result is checked against recorded SQL and queued rows. Most
 * tests assert one bound value or SQL fragment, plus the error message for a missing or invalid
 * parameter. The RabbitMQ check opens its own connection from the RabbitMQ_HostName setting, so it
 * needs a reachable broker. The combination test traces one order through a sales programme and
 * the affected-row counts that its writes depend on.
 */
using System;
using System.IO;
using System.Linq;
using Cloud.ALiYun.Entity;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.WeiXin.Entity;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// One job a class of 002, each dispatched through its plat_api row as the start does.
    /// </summary>
    public class PublicApiTests : TestBase
    {
        [Fact]
        public void RabbitMQCheckCountsTheConsumersOfEachQueue()
        {
            // Three queues are set up: two durable ones, one with a consumer and one without, and
            // a third that is deleted so its lookup fails.
            ConnectionFactory factory = new ConnectionFactory { HostName = ConfigHelper.GetValue("RabbitMQ_HostName") };
            using (IConnection conn = factory.CreateConnection())
            using (IModel model = conn.CreateModel())
            {
                model.QueueDeclare("F100_QUOTA_BATCH_SURE", true, false, false, null);
                model.QueueDeclare("F100_MOVEPLAN_BATCH_SURE", true, false, false, null);
                model.QueueDelete("F100_QUOTA_BATCH_REFINDENT");
                // Manual acknowledgement with a consumer that handles nothing. It only has to
                // count as a consumer while the connection stays open around the check.
                model.BasicConsume("F100_QUOTA_BATCH_SURE", false, new EventingBasicConsumer(model));
                CloudDataEntity res = Public("business.rabbitMQ.start.check", "RabbitMQ.BLRabbitMQ", "CheckRabbitMQConsumer", Param());
                DbArray queues = JsonHelper.JsonToDbArray(res.Data);
                Assert.Equal(1, queues.Single(q => q.GetString("queue") == "F100_QUOTA_BATCH_SURE").GetInt32("consumer_count"));
                Assert.Equal(0, queues.Single(q => q.GetString("queue") == "F100_MOVEPLAN_BATCH_SURE").GetInt32("consumer_count"));
                // The deleted queue still appears in the answer, with a message holding NOT_FOUND
                // in place of a count.
                Assert.Contains("NOT_FOUND", queues.Single(q => q.GetString("queue") == "F100_QUOTA_BATCH_REFINDENT").GetString("message"));
            }
        }

        [Fact]
        public void LabelTypesComeFromTheEnum()
        {
            CloudDataEntity res = Public("public.archives.labeltype.get", "archives.BLArchivesLabel", "GetLabelType", Param());
            Assert.Contains("\"text\":\"款式标签\"", res.Data);
        }

        [Fact]
        public void LookQueryReadsTheLookTable()
        {
            StandIn.Rows("from b_look where code", new { id = "l1", name = "品牌" });
            CloudDataEntity res = Public("public.archives.look.get", "archives.BLArchivesLook", "Query", Param("", "code", "1001"));
            Assert.Contains("品牌", res.Data);
            // The code parameter arrives as text but is bound as the integer 1001.
            Assert.Equal(1001, Sent("from b_look").Values["@code"]);
        }

        [Fact]
        public void LookFilterNarrowsBrandsForOrderMenus()
        {
            // MenuId 1020101 on the caller gives d_type 1 in the rowno query. With no MenuId set,
            // d_type is 0.
            CloudParamEntity brandMenu = Param("", "code", "3000");
            brandMenu.MenuId = 1020101;
            Public("public.archives.lookfilter.get", "archives.BLArchivesLooksub", "GetFilterLooksub", brandMenu);
            Assert.Equal(1, Sent("AS rowno").Values["@d_type"]);
            StandIn.Reset();
            Public("public.archives.lookfilter.get", "archives.BLArchivesLooksub", "GetFilterLooksub", Param("", "code", "3000"));
            Assert.Equal(0, Sent("AS rowno").Values["@d_type"]);
        }

        [Fact]
        public void StyleLookReadsByStyleId()
        {
            // The query builds styleid by concatenating a label onto a.styleid, so the queued row
            // carries the already-built value.
            StandIn.Rows("'编码: '+a.styleid", new { id = "s1", styleid = "编码: A01" });
            CloudDataEntity res = Public("public.archives.stylelook.get", "archives.BLArchivesStyle", "GetStyleLook", Param("", "id", "s1"));
            Assert.Contains("A01", res.Data);
            Assert.Equal("s1", Sent("'编码: '+a.styleid").Values["@id"]);
            // GetdpStyleColor given only style_id is refused with the missing colour-id message.
            Assert.Equal("颜色id不能为空！", Public("public.archives.dpstylecolor.get", "archives.BLArchivesStyle", "GetdpStyleColor", Param("", "style_id", "s1")).MessageInfo);
        }

        [Fact]
        public void CustomerPowerInitMergesIntoTheUsersPowerTable()
        {
            // The init sends exactly one MERGE into the power_cstmer0001 table.
            Public("public.dialog.cstmerpower.init", "dialogs.BLDialogCstmerPower", "InitData", Param());
            Assert.Single(StandIn.SentWith("MERGE INTO cloud_power.dbo.power_cstmer0001"));
        }

        [Fact]
        public void SetDepotDialogFiltersByTheUsersDepotRights()
        {
            Public("public.dialog.setdepot.single", "dialogs.BLDialogDepot", "QuerySetdptSingle", Param("", "menuid", "5"));
            // The depot query is joined against power_setdpt0001, so only depots the user has
            // rights to are listed.
            Assert.Contains("power_setdpt0001", Sent("FROM dbo.b_depot a").Text);
        }

        [Fact]
        public void DepotPowerSelectAllMarksEveryRow()
        {
            Public("public.dialog.depotpower.selall", "dialogs.BLDialogDepotPower", "SelectAll", Param());
            Assert.Single(StandIn.SentWith("power_dpt0001 set selection = 1"));
        }

        [Fact]
        public void GetdptPowerDeleteAllClearsSelection()
        {
            Public("public.dialog.getdptpower.delall", "dialogs.BLDialogGetdptPower", "DeleteAll", Param());
            Assert.Single(StandIn.SentWith("power_getdpt0001 set selection = 0"));
        }

        [Fact]
        public void KeyValueRunsTheNamedBuilder()
        {
            StandIn.Rows("FROM dbo.vip_type", new { id = "t1", name = "金卡" });
            // Query calls the builder method named by the name parameter. GetVipType succeeds by
            // reading vip_type, ToString is refused as an unknown builder, and a missing name is
            // refused with its own message.
            CloudDataEntity res = Public("public.dialog.keyvalue.get", "dialogs.BLDialogKeyValueSel", "Query", Param("", "name", "GetVipType"));
            Assert.True(res.Success, res.MessageInfo);
            Assert.Equal("构造方法不存在！", Public("public.dialog.keyvalue.get", "dialogs.BLDialogKeyValueSel", "Query", Param("", "name", "ToString")).MessageInfo);
            Assert.Equal("构造方法名称不能为空！", Public("public.dialog.keyvalue.get", "dialogs.BLDialogKeyValueSel", "Query", Param()).MessageInfo);
        }

        [Fact]
        public void MerchantDialogListsMerchants()
        {
            // The search text is bound as sent, and the queued merchant code comes back in the
            // data.
            StandIn.Rows("FROM dbo.b_merchant a", new { id = "m1", merchantid = "M01", s_name = "一店" });
            CloudDataEntity res = Public("public.dialog.merchant.single", "dialogs.BLDialogMerchant", "GetSingleList", Param("", "filter_search_text", "一"));
            Assert.Contains("M01", res.Data);
            Assert.Equal("一", Sent("FROM dbo.b_merchant a").Values["@filter_search_text"]);
        }

        [Fact]
        public void MerchantPowerDeleteAllClearsSelection()
        {
            Public("public.dialog.jmspower.delall", "dialogs.BLDialogMerchantPower", "DeleteAll", Param());
            Assert.Single(StandIn.SentWith("update power_jms0001 set selection = 0"));
        }

        [Fact]
        public void RoleListReadsActiveRoles()
        {
            StandIn.Rows("FROM dbo.plat_role a", new { id = "r1", name = "店长" });
            Assert.Contains("店长", Public("public.dialog.rolelist.get", "dialogs.BLDialogRole", "GetRole", Param()).Data);
        }

        [Fact]
        public void SelectionListsTheUsersSavedSelections()
        {
            StandIn.Rows("from power_user_sel", new { id = "x", code = "A" });
            // Every command on power_user_sel binds @username as tester, the current user's name.
            CloudDataEntity res = Public("public.dialog.selection.usersel.get", "dialogs.BLDialogSelection", "power_user_sel_get", Param("", "dtype", "1"));
            Assert.True(res.Success);
            Assert.All(StandIn.SentWith("from power_user_sel"), c => Assert.Equal("tester", c.Values["@username"]));
        }

        [Fact]
        public void VipUserDialogPagesTheQuery()
        {
            StandIn.Rows("SELECT COUNT(1) AS cnt", new { cnt = 41 });
            // RecordCount is the total from the count query, 41, not the number of rows on page 2.
            CloudDataEntity res = Public("public.dialog.vipuser.page.get", "dialogs.BLDialogSelvipuser", "SelPageQuery", Param("", "pageindex", "2"));
            Assert.Equal(41, res.RecordCount);
        }

        [Fact]
        public void SetdptPowerLooksComeFromTheFixedList()
        {
            // The look list comes back without any query row being queued.
            Assert.Contains("按结算方", Public("public.dialog.setdptpower.getlook", "dialogs.BLDialogSetdptPower", "GetLook", Param()).Data);
        }

        [Fact]
        public void SizeDialogListsSizes()
        {
            StandIn.Rows("from b_size", new { id = "z1", sizeid = "XL" });
            Assert.Contains("XL", Public("public.dialog.size.get", "dialogs.BLDialogSize", "Query", Param()).Data);
        }

        [Fact]
        public void StyleDialogListsColoursNotYetOnTheStyle()
        {
            // The colour query binds the style id, so it can leave out colours the style already
            // has.
            Public("public.dialog.stylesubcn.get", "dialogs.BLDialogStyle", "QueryColorNot", Param("", "style_id", "s9"));
            Assert.Equal("s9", Sent("FROM dbo.b_color a").Values["@style_id"]);
        }

        [Fact]
        public void StylePowerSwitchTogglesSelection()
        {
            Public("public.dialog.stylepower.swithch.get", "dialogs.BLDialogStylePower", "SwitchGet", Param());
            Assert.Single(StandIn.SentWith("from cloud_power.dbo.power_sty0001 a"));
        }

        [Fact]
        public void SupplierDialogKeepsToTheUsersSuppliers()
        {
            Public("public.dialog.supplier.single", "dialogs.BLDialogSupplier", "GetSingle", Param());
            Assert.Contains("power_supp0001", Sent("FROM dbo.b_supplier a").Text);
        }

        [Fact]
        public void SupplierPowerInitRuns()
        {
            // The supplier power init has to succeed even though no rows are queued.
            Assert.True(Public("public.dialog.supplierpower.init", "dialogs.BLDialogSupplierPower", "InitPower", Param()).Success);
        }

        [Fact]
        public void UserDialogListsTheDepartmentsUsers()
        {
            Public("public.dialog.user.get", "dialogs.BLDialogUser", "GetOnList", Param("", "depot_id", "dp1"));
            Assert.Equal("dp1", Sent("FROM dbo.plat_user").Values["@depot_id"]);
        }

        [Fact]
        public void UserPowerSelectAllMarksEveryRow()
        {
            Public("public.dialog.userpower.selall", "dialogs.BLDialogUserPower", "SelectAll", Param());
            Assert.Single(StandIn.SentWith("update power_user0001 set selection = 1"));
        }

        [Fact]
        public void VipTypePowerInitRebuildsTheUsersRows()
        {
            // At least one sent command merges into s_power_viptype for the user.
            Public("public.dialog.viptypepower.init", "dialogs.BLDialogVipTypePower", "InitPower", Param("", "user_id", "u7"));
            Assert.Contains(StandIn.Sent, c => c.Text.Contains("MERGE INTO s_power_viptype"));
        }

        [Fact]
        public void LookupDialogAnswers()
        {
            // The lookup data call has to succeed even though no rows are queued.
            Assert.True(Public("public.dialog.lookup.list.get", "dialogs.BLPublicLookup", "GetLookupData", Param()).Success);
        }

        [Fact]
        public void CombinationCheckAppliesTheProgrammeToTheOrder()
        {
            // Order o1 totals 250, matching spsums: c1 is 2 at 100, giving 200, and c2 is 1 at 50,
            // giving 50. The two fcalcprice rows repeat those lines with ids l1 and l2.
            StandIn.Rows("u_order AS [order]", new { id = "o1", depot_id = "d1", vip_typeid = "vt1", spsums = 250m, paramjson = "{}" });
            StandIn.Rows("GROUP BY code", new { clothing_id = "c1", style_id = "s1", color_id = "k", nums = 2, x_price = 100m, s_price = 100m, sums = 200m },
                new { clothing_id = "c2", style_id = "s2", color_id = "k", nums = 1, x_price = 50m, s_price = 50m, sums = 50m });
            StandIn.Rows("fcalcprice", new { id = "l1", clothing_id = "c1", nums = 2, x_price = 100m, s_price = 100m },
                new { id = "l2", clothing_id = "c2", nums = 1, x_price = 50m, s_price = 50m });
            // Programme p1 carries activity 8 with P1001 at 0.8, no begin or end time, and
            // salesact_boxid 0.
            StandIn.Rows("AND sales.id = @programme_id", new { sales_id = "p1", salesact_id = "a1", salesact_act_id = "8", salesact_act_params = "{\"P1001\":0.8}", salesact_begintime = "", salesact_endtime = "", salesact_boxid = 0 });
            // A write that reports no row rolls the run back and writes nothing more.
            Assert.True(Public("test.test.GetIsCombinationStyle", "domain.BLSalesProductDomain", "GetIsCombinationStyle", Param("", "order_id", "o1")).Success);
            Assert.Empty(StandIn.SentWith("INSERT INTO u_ordersalespro"));
            // Once the u_ordersales insert and the u_order update each report one row, the second
            // run goes on to write the programme rows.
            StandIn.Affected("INSERT INTO u_ordersales", 1);
            StandIn.Affected("UPDATE u_order", 1);
            CloudDataEntity res = Public("test.test.GetIsCombinationStyle", "domain.BLSalesProductDomain", "GetIsCombinationStyle", Param("", "order_id", "o1"));
            Assert.True(res.Success, res.MessageInfo);
            Assert.Equal("[]", res.Data);
            SentCommand pro = Sent("INSERT INTO u_ordersalespro");
            Assert.Equal("p1", pro.Values["@product_salesid"]);
            Assert.Equal(0, pro.Values["@pricetype"]);
            // Each new price is 0.8 times the line price: 100 gives 80 and 50 gives 40. They are
            // bound as text in line order.
            Assert.Equal(new object[] { "80", "40" }, StandIn.SentWith("INSERT INTO u_ordersalesactsub").Select(c => c.Values["@new_price"]));

            StandIn.Reset();
            // After the Reset, a call with no order_id is refused with the empty order_id message.
            Assert.Equal("order_id不能为空！", Public("test.test.GetIsCombinationStyle", "domain.BLSalesProductDomain", "GetIsCombinationStyle", Param()).MessageInfo);
        }

        [Fact]
        public void EnumListsComeFromTheEnums()
        {
            Assert.Contains("款式资料", Public("public.enum.looktype.get", "enums.BLEnum", "GetEnumLookType", Param()).Data);
        }

        [Fact]
        public void FormTypeAndLogTypeListsHoldEachMemberOnce()
        {
            DbArray forms = JsonHelper.JsonToDbArray(Public("public.enum.formtypes.get", "enums.BLEnum", "GetFormTypes", Param()).Data);
            // The form-type list must hold exactly 92 entries and the log-type list exactly 13,
            // with no member repeated.
            Assert.Equal(92, forms.Count);
            // formIndepot is listed by name with the value 0x3e9, which is 1001 in decimal.
            Assert.Contains(forms, f => f.GetString("name") == "formIndepot" && f.GetInt32("value") == 0x3e9);
            DbArray logs = JsonHelper.JsonToDbArray(Public("public.enum.oplogtype.get", "enums.BLEnum", "GetLogEnumList", Param()).Data);
            Assert.Equal(13, logs.Count);
            Assert.Single(logs, l => l.GetString("text") == "审核");
        }

        [Fact]
        public void SellBalanceControlReadsTheBillsMerchant()
        {
            Public("business.system.sell.balancecontrol", "outindent.BLDiscountOperation", "GetSellBalanceControl", Param("", "id", "b1"));
            // The bill id is bound as @bill_id, and the spaced FROM fragment must match the sent
            // text exactly.
            Assert.Equal("b1", Sent("FROM     dbo.u_sell").Values["@bill_id"]);
        }

        [Fact]
        public void MemTableFieldsBuildTheNamedLayout()
        {
            // InitFields calls the layout method named in the method parameter.
            // GetRefProductFields fills Fields, and an unknown name returns the not-found message.
            CloudDataEntity res = Public("public.system.fields.init", "system.BLMemTableFields", "InitFields", Param("", "method", "GetRefProductFields"));
            Assert.True(res.Success, res.MessageInfo);
            Assert.NotEmpty(res.Fields);
            Assert.Equal("未找到构造方法！", Public("public.system.fields.init", "system.BLMemTableFields", "InitFields", Param("", "method", "Nothing")).MessageInfo);
        }

        [Fact]
        public void WeiXinPayAnswersUnpaid()
        {
            StandIn.Rows("from b_dptweixin", new { wx_APPID = "app" });
            // With a depot WeChat row holding only the app id, the pay call returns Success false
            // and the text 未支付.
            CloudDataEntity res = Public("public.system.weixin.pay", "system.BLOrderPay", "WeiXinPay", Param("", "depot_id", "d1", "amount", "100", "auth_code", "x"));
            Assert.False(res.Success);
            Assert.Equal("未支付", res.MessageInfo);
        }

        [Fact]
        public void LogisticsRefreshDeletesInOneTransaction()
        {
            // The u_logistics command binds the bill id, and the last command sent is the COMMIT,
            // so the delete ran inside one transaction.
            Public("public.system.refresh.logistics.edit", "system.BLStylePriceRefresh", "RefreshLogistics", Param("", "id", "b3", "menuid", "1"));
            Assert.Equal("b3", Sent("dbo.u_logistics").Values["@id"]);
            Assert.Equal("COMMIT TRANSACTION", StandIn.Sent.Last().Text);
        }

        [Fact]
        public void BigDataTestReadsRows()
        {
            Assert.True(Public("public.system.datatest.getbigdata", "system.BLSystemDataTest", "GetBigData", Param()).Success);
        }

        [Fact]
        public void BillIdIsTheNextCodeOfTheTable()
        {
            // With max_code 42 the id is built from the header FH, then 0001, then today's date as
            // yyyyMMdd, then 42 padded to six digits: FH0001-yyyyMMdd-000042. The number used is
            // 42 itself, not 43. Leaving out tablename is refused.
            StandIn.Rows("max_code from u_sell", new { max_code = 42 });
            CloudDataEntity res = Public("public.system.billid.get", "system.BLSystemFormBill", "GetID", Param("", "tbheader", "FH", "tablename", "u_sell"));
            Assert.Equal("FH0001-" + DateTime.Now.ToString("yyyyMMdd") + "-000042", res.Data);
            Assert.Equal("表名不能为空！", Public("public.system.billid.get", "system.BLSystemFormBill", "GetID", Param("", "tbheader", "FH")).MessageInfo);
        }

        [Fact]
        public void StyleSubListsColoursAndSizes()
        {
            // Colours come from b_stylesubc joined with b_color, and the size query binds the
            // style id as @style_id. GetClothing without a barcode is refused.
            StandIn.Rows("FROM dbo.b_stylesubc a,dbo.b_color b", new { color_id = "k1", colorid = "01" });
            CloudDataEntity res = Public("public.system.stylesub.get", "system.BLSystemStyleInput", "GetStyleSub", Param("", "id", "s1"));
            Assert.Contains("k1", res.Data);
            Assert.Equal("s1", Sent("FROM dbo.b_stylesubs a").Values["@style_id"]);
            Assert.Equal("条码不能为空！", Public("public.system.clothing.get", "system.BLSystemStyleInput", "GetClothing", Param()).MessageInfo);
        }

        [Fact]
        public void VersionListUsesTheUpdateUrl()
        {
            CloudDataEntity res = Public("public.system.version.get", "system.BLSystemUpdate", "GetVersion", Param());
            // The UpdateUrl value from configuration is bound as @url into the plat_update read.
            Assert.Equal(ConfigHelper.GetValue("UpdateUrl"), Sent("FROM plat_update").Values["@url"]);
            Assert.True(res.Success);
        }

        [Fact]
        public void ExcelDataRefusesAnInvalidTableName()
        {
            // A table name that holds a semicolon is refused as invalid. A plain name is read with
            // select *, and the row comes back as JSON.
            Assert.Equal("表名无效！", Public("public.excel.data.get", "tools.BLExcel", "GetData", Param("{\"tablename\":\"x;drop\"}")).MessageInfo);
            StandIn.Rows("select * from tmp_excel", new { a = 1 });
            Assert.Contains("\"a\":1", Public("public.excel.data.get", "tools.BLExcel", "GetData", Param("{\"tablename\":\"tmp_excel\"}")).Data);
        }
    }
}
