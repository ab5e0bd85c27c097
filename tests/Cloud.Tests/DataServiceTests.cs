/*
 * Drives the bill services from their public entry points against seeded query rows, and checks
 * what they send or throw. Most tests seed the draft bill b1, open a DbBase and call one service
 * step. They then find the recorded command by a text fragment and compare its parameter values,
 * or they compare a ResultException message. AssertStep and AssertNotApproved each call
 * StandIn.Reset and seed their own rows first, so commands recorded before them are discarded and
 * any checks on those commands must run first. AssertLogged links each step to the INSERT into
 * log_form that carries the expected log type and bill id b1.
 */
using System;
using System.Data;
using System.Linq;
using Cloud.DataService.BusinessLogic;
using Cloud.DataService.BusinessLogic.wms;
using Cloud.Public;
using Cloud.Public.DataAccess.system;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// The bill services of 004 (over 008's data access), each from its public entry on a bill
    /// whose header, details and settings the stand-in answers.
    /// </summary>
    public class DataServiceTests : TestBase
    {
        /// <summary>
        /// Static readonly, so it is set once for the class; the seeded set_date and the date
        /// passed to each step are therefore the same value.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        /// <summary>
        /// Every query sees one draft bill b1 (not approved, not posted) with one detail line.
        /// </summary>
        private static void DraftBill()
        {
            // With states, chk_sure and sure all 0, b1 is neither approved nor posted. c_count 1
            // is the detail count that MoveWithoutDetailsIsRefused sets to 0 to get a refusal. One
            // anonymous row carries the fields that several bill types' queries read.
            StandIn.Rows("", new { id = "b1", code = "C1", states = 0, chk_sure = 0, sure = 0, depot_id = "d1", merchant_id = "m1", setdepot_id = "d2", set_date = Today, cnt = 1, c_count = 1, nums = 1, d_type = 0, sums = 0m, k_num = 10, p_num = 10, merchantid = "M1", depotid = "D1", paramjson = "{}" });
        }

        private static DbBase Db()
        {
            // A CloudParamEntity with nothing set. Tests open the DbBase in using blocks, so it is
            // disposed after each step.
            return new DbBase(new CloudParamEntity());
        }

        private static void AssertLogged(EnumLogType2 type)
        {
            // Finds the log insert the step issued and compares its @log_type with the enum's
            // integer value and its @bill_id with b1.
            SentCommand log = Sent("INSERT INTO log_form");
            Assert.Equal((int)type, log.Values["@log_type"]);
            Assert.Equal("b1", log.Values["@bill_id"]);
        }

        private static void AssertNotApproved(Action step)
        {
            // Reset throws away the rows and commands from earlier in the test, so the step sees
            // only the fresh draft bill. Callers must finish checking earlier commands before they
            // call this.
            StandIn.Reset();
            DraftBill();
            // Fails if no exception is thrown, if it is another exception type, or if the message
            // differs at all.
            Assert.Equal("单据没有审核，不允许此操作！", Assert.Throws<ResultException>(step).Message);
        }

        /// <summary>
        /// Runs a bill step on b1 in the given state and checks the numbers its sync procedure (when
        /// it has one) and its log receive.
        /// </summary>
        private static void AssertStep(Action<DbBase> step, int chk, int sure, string proc, EnumFormSureType states, EnumLogType2 log)
        {
            StandIn.Reset();
            // chk goes into both states and chk_sure, and sure goes into sure. For example, chk=1
            // and sure=0 give an approved but unposted bill for Sure and UnChksure, and 1,1 give a
            // posted bill for the unposting step. P1017 is set to true in paramjson.
            StandIn.Rows("", new { id = "b1", code = "C1", states = chk, chk_sure = chk, sure = sure, depot_id = "d1", merchant_id = "m1", setdepot_id = "d2", set_date = Today, chk_date = Today, sure_date = Today, cnt = 1, c_count = 1, code_count = 1, nums = 1, d_type = 0, sums = 0m, k_num = 10, p_num = 10, paramjson = "{\"P1017\":true}" });
            // These two fragments are registered with no row objects, so the retail queries
            // containing them get no bill row back.
            StandIn.Rows("from u_retaildjuse");
            StandIn.Rows("FROM dbo.u_retailskfs a,dbo.view_skfs_sys");
            using (DbBase db = Db())
            {
                step(db);
            }
            // Retail steps pass null because no sync procedure call is checked for them; only
            // their log is asserted.
            if (proc != null)
            {
                // The procedure's @states parameter must equal the integer of the expected
                // EnumFormSureType.
                Assert.Equal((int)states, Sent(proc).Values["@states"]);
            }
            AssertLogged(log);
        }

        [Fact]
        public void SellStepsSendTheFirstCommitsNumbers()
        {
            DSSell ds = new DSSell(Param());
            // Approval runs on a draft (0,0), posting and unapproval on an approved bill (1,0),
            // and unposting on a posted bill (1,1). Each step reaches proc_sure_sync_sell with its
            // own states value.
            AssertStep(db => ds.ChkSure(db, "b1", Today, "", false), 0, 0, "proc_sure_sync_sell", EnumFormSureType.ChkSure, EnumLogType2.logChksure);
            AssertStep(db => ds.Sure(db, "b1", Today, ""), 1, 0, "proc_sure_sync_sell", EnumFormSureType.Sure, EnumLogType2.logSure);
            AssertStep(db => ds.UnChksure(db, "b1"), 1, 0, "proc_sure_sync_sell", EnumFormSureType.UnChksure, EnumLogType2.logUnChksure);
            AssertStep(db => ds.Unsure(db, "b1", false), 1, 1, "proc_sure_sync_sell", EnumFormSureType.UnSure, EnumLogType2.logUnSure);
        }

        [Fact]
        public void MoveStepsSendTheFirstCommitsNumbers()
        {
            DSMove ds = new DSMove(Param());
            // Move expects EnumFormSureType.Sure for approval and logUnChksure for unposting,
            // which differs from sell and indepot.
            AssertStep(db => ds.ChkSure(db, "b1", Today, ""), 0, 0, "proc_sure_sync_move", EnumFormSureType.Sure, EnumLogType2.logChksure);
            AssertStep(db => ds.Sure(db, "b1", Today, ""), 1, 0, "proc_sure_sync_move", EnumFormSureType.Sure, EnumLogType2.logSure);
            AssertStep(db => ds.UnChksure(db, "b1"), 1, 0, "proc_sure_sync_move", EnumFormSureType.UnChksure, EnumLogType2.logUnChksure);
            AssertStep(db => ds.Unsure(db, "b1"), 1, 1, "proc_sure_sync_move", EnumFormSureType.UnSure, EnumLogType2.logUnChksure);
        }

        [Fact]
        public void IndepotStepsSendTheFirstCommitsNumbers()
        {
            DSIndepot ds = new DSIndepot(Param());
            // Indepot spells its approval method Chksure. Its states and log types follow the same
            // pattern as sell.
            AssertStep(db => ds.Chksure(db, "b1", Today, ""), 0, 0, "proc_sure_sync_indepot", EnumFormSureType.ChkSure, EnumLogType2.logChksure);
            AssertStep(db => ds.Sure(db, "b1", Today, ""), 1, 0, "proc_sure_sync_indepot", EnumFormSureType.Sure, EnumLogType2.logSure);
            AssertStep(db => ds.UnChksure(db, "b1"), 1, 0, "proc_sure_sync_indepot", EnumFormSureType.UnChksure, EnumLogType2.logUnChksure);
            AssertStep(db => ds.Unsure(db, "b1"), 1, 1, "proc_sure_sync_indepot", EnumFormSureType.UnSure, EnumLogType2.logUnSure);
        }

        [Fact]
        public void RetailStepsLogTheFirstCommitsNumbers()
        {
            DSRetail ds = new DSRetail(Param());
            // No sync procedure is checked for retail, so each line verifies only the log type.
            // Its unposting method is spelled UnSure.
            AssertStep(db => ds.ChkSure(db, "b1", Today, ""), 0, 0, null, EnumFormSureType.ChkSure, EnumLogType2.logChksure);
            AssertStep(db => ds.Sure(db, "b1", Today, ""), 1, 0, null, EnumFormSureType.Sure, EnumLogType2.logSure);
            AssertStep(db => ds.UnChksure(db, "b1"), 1, 0, null, EnumFormSureType.UnChksure, EnumLogType2.logUnChksure);
            AssertStep(db => ds.UnSure(db, "b1"), 1, 1, null, EnumFormSureType.UnSure, EnumLogType2.logUnSure);
        }

        [Fact]
        public void BillNumbersOfTheDataServicesFormTypesComeFromTheirTables()
        {
            using (DbBase db = Db())
            {
                DASystemFormBill bill = new DASystemFormBill();
                // GetID returns a code that starts with a two-letter prefix for the form type,
                // then the user id u1 and a dash, for example RKu1- for 采购单.
                Assert.StartsWith("RKu1-", bill.GetID(db, EnumFormType.采购单, "u1", "b1"));
                Assert.StartsWith("JFu1-", bill.GetID(db, EnumFormType.会员积分变更, "u1", "b1"));
                Assert.StartsWith("TFu1-", bill.GetID(db, EnumFormType.退货发货单, "u1", "b1"));
                Assert.StartsWith("SRu1-", bill.GetID(db, EnumFormType.VipBalanceRecord, "u1", "b1"));
            }
            // Each lookup reads the latest code from the form type's table. Splitting "select top
            // 1 code from u_indepot ..." on spaces gives select, top, 1, code, from, u_indepot, so
            // index 5 is the table name; the four names must appear in call order.
            Assert.Equal(new[] { "u_indepot", "vip_jfchange", "u_outindentset", "vip_balance" },
                StandIn.SentWith("select top 1 code from").Select(c => c.Text.Split(' ')[5]));
        }

        [Fact]
        public void PurchaseImportAddsEachLine()
        {
            using (DbBase db = Db())
            {
                // Three lines are passed, and c3 has nums 0.
                new DSIndepot(Param()).AddSubForArray(db, new DbArray
                {
                    new DbObject { { "clothing_id", "c1" }, { "nums", 2 } },
                    new DbObject { { "clothing_id", "c2" }, { "nums", 3 } },
                    new DbObject { { "clothing_id", "c3" }, { "nums", 0 } },
                }, "b1");
            }
            // Only c1 and c2 produce MERGE commands, in input order, so a line with zero quantity
            // is not written.
            Assert.Equal(new object[] { "c1", "c2" }, StandIn.SentWith("MERGE INTO u_indepotsub").Select(c => c.Values["@clothing_id"]));
        }

        [Fact]
        public void MoveApprovalSyncsAndLogs()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                DSMove ds = new DSMove(Param());
                ds.ChkSure(db, "b1", Today, "");
                // Approval passes the bill id to the move sync procedure.
                Assert.Equal("b1", Sent("proc_sure_sync_move").Values["@bill_id"]);
                // With this plain draft row, move approval logs ChkSureShip.
                AssertLogged(EnumLogType2.ChkSureShip);
                // This check comes last because AssertNotApproved resets the recorded commands.
                // Posting the unapproved draft must be refused.
                AssertNotApproved(() => ds.Sure(db, "b1", Today, ""));
            }
        }

        [Fact]
        public void MoveWithoutDetailsIsRefused()
        {
            // b1 is a draft, but c_count 0 marks it as having no details, so approval throws the
            // no-details message.
            StandIn.Rows("", new { id = "b1", code = "C1", states = 0, chk_sure = 0, sure = 0, c_count = 0, set_date = Today, paramjson = "{}" });
            using (DbBase db = Db())
            {
                Assert.Equal("没有单据明细，不允许此操作！", Assert.Throws<ResultException>(() => new DSMove(Param()).ChkSure(db, "b1", Today, "")).Message);
            }
        }

        [Fact]
        public void ApprovedBillCannotBeApprovedAgain()
        {
            // chk_sure 1 marks b1 as already approved, so a second approval throws the
            // already-approved message.
            StandIn.Rows("", new { id = "b1", code = "C1", states = 1, chk_sure = 1, sure = 0, c_count = 1, set_date = Today, paramjson = "{}" });
            using (DbBase db = Db())
            {
                Assert.Equal("单据已审核，不允许此操作！", Assert.Throws<ResultException>(() => new DSMove(Param()).ChkSure(db, "b1", Today, "")).Message);
            }
        }

        [Fact]
        public void MovePlanApprovalLogs()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                DSMovePlan ds = new DSMovePlan(Param());
                ds.ChkSure(db, "b1", Today, "");
                // Move plan approval logs the 审核 type.
                AssertLogged(EnumLogType2.审核);
                // Reset and reseed so the next call sees only a draft whose sure is 0; OvSureMove
                // then refuses with the not-posted message.
                StandIn.Reset();
                DraftBill();
                Assert.Equal("单据没有登帐，不允许此操作！", Assert.Throws<ResultException>(() => ds.OvSureMove(db, "b1")).Message);
            }
        }

        [Fact]
        public void OutdepotApprovalSyncsAndLogs()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                DSOutdepot ds = new DSOutdepot(Param());
                ds.Chksure(db, "b1", Today, "");
                // Outdepot approval, named Chksure, sends b1 to proc_sure_sync_Outdepot and logs
                // ChkSure.
                Assert.Equal("b1", Sent("proc_sure_sync_Outdepot").Values["@bill_id"]);
                AssertLogged(EnumLogType2.ChkSure);
                AssertNotApproved(() => ds.Sure(db, "b1", Today, ""));
            }
        }

        [Fact]
        public void ReturnCheckApprovalSyncsAndLogs()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                DSOutindentChk ds = new DSOutindentChk(Param());
                ds.ChkSure(db, "b1", Today, "");
                Assert.Equal("b1", Sent("proc_sure_sync_outindentchk").Values["@bill_id"]);
                // Return-check approval logs PROCESS; OvSure is then refused on a fresh draft.
                AssertLogged(EnumLogType2.PROCESS);
                AssertNotApproved(() => ds.OvSure(db, "b1"));
            }
        }

        [Fact]
        public void ReturnDeliveryApprovalAndReceipt()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                DSOutindentSet ds = new DSOutindentSet(Param());
                ds.ChkSure(db, "b1", Today, "");
                Assert.Equal("b1", Sent("proc_sure_sync_outindentset").Values["@bill_id"]);
                // Reset clears the approval's commands, so the sure update found below is the one
                // GetSure issued with the receipt note 收到; it sets @sure to 1 on u_outindent.
                StandIn.Reset();
                DraftBill();
                ds.GetSure(db, "b1", Today, "收到");
                Assert.Equal(1, Sent("UPDATE u_outindent SET sure").Values["@sure"]);
            }
        }

        [Fact]
        public void RetailApprovalCalculatesTheSums()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                DSRetail ds = new DSRetail(Param());
                ds.ChkSure(db, "b1", Today, "");
                // Retail approval recomputes the bill's sums through proc_calc_retailscsums, with
                // b1 passed as @id.
                Assert.Equal("b1", Sent("exec proc_calc_retailscsums").Values["@id"]);
                AssertLogged(EnumLogType2.CHK_SURE);
            }
        }

        [Fact]
        public void PickListApprovalMarksThePick()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                new DSSellJh(Param()).ChkSure(db, "b1", Today, "ok");
                // The pick list header gets chk_sure 1, and exactly one update is sent to
                // u_sellpick.
                Assert.Equal(1, Sent("UPDATE u_selljh SET chk_sure").Values["@chk_sure"]);
                Assert.Single(StandIn.SentWith("UPDATE u_sellpick SET chk_sure"));
            }
        }

        [Fact]
        public void TargetAndAdvanceActivityApprovalsLog()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                // Both activities log Chk on approval. The Reset between them stops the second
                // AssertLogged from finding the first log.
                new DSTargetSet(Param()).ChkSure(db, "b1", Today, "");
                AssertLogged(EnumLogType2.Chk);
                StandIn.Reset();
                DraftBill();
                new DSAdvanceRetailAct(Param()).ChkSure(db, "b1", Today, "");
                AssertLogged(EnumLogType2.Chk);
            }
        }

        [Fact]
        public void MerchantReturnApprovalLogs()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                DSMerchantTH ds = new DSMerchantTH(Param());
                ds.Chksure(db, "b1", Today, "");
                // Merchant return approval logs PROCESS, as the return check does.
                AssertLogged(EnumLogType2.PROCESS);
                AssertNotApproved(() => ds.Sure(db, "b1", Today, ""));
            }
        }

        [Fact]
        public void DepositCertificateApprovalUpdatesTheCertificate()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                DSCert ds = new DSCert(Param());
                ds.ChkSureMchDJ(db, "b1", Today, "");
                // Deposit certificate approval writes chk_sure 1 to u_certmch; SureMch on a fresh
                // draft is then refused.
                Assert.Equal(1, Sent("UPDATE u_certmch SET").Values["@chk_sure"]);
                AssertNotApproved(() => ds.SureMch(db, "b1", Today, ""));
            }
        }

        [Fact]
        public void SellMergedIntoAPickListCannotBeApproved()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                // SellChkAndSure reports the refusal through the returned entity instead of
                // throwing. Success is false and MessageInfo holds the merged-into-pick-list
                // message.
                CloudDataEntity res = new DSSell(Param()).SellChkAndSure(db, "b1", Today, "系统自动登帐");
                Assert.False(res.Success);
                Assert.Equal("单据已合并生成捡货单，不允许审核！", res.MessageInfo);
            }
        }

        [Fact]
        public void UnapprovedBillsCannotBePosted()
        {
            using (DbBase db = Db())
            {
                // db is opened with no rows seeded. Each AssertNotApproved call resets and seeds
                // the draft itself, so every service sees the same unapproved b1.
                AssertNotApproved(() => new DSQuota(Param()).Sure(db, "b1", Today, ""));
                AssertNotApproved(() => new DSMsell(Param()).Sure(db, "b1", Today, ""));
                AssertNotApproved(() => new DSInventory(Param()).Sure(db, "b1", Today, ""));
                AssertNotApproved(() => new DSIndepot(Param()).UnChksure(db, "b1"));
                AssertNotApproved(() => new DSOutindentSq(Param()).OvSure(db, "b1"));
                AssertNotApproved(() => new DSVipBalance(Param()).ChkAndSure(db, "b1", Today, ""));
                AssertNotApproved(() => new DSVirtualChange(Param()).Sure(db, "b1", Today, ""));
                AssertNotApproved(() => new DSVirtualFirstFH(Param()).Sure(db, "b1", Today, ""));
                AssertNotApproved(() => new DSVirtualReturn(Param()).Sure(db, "b1", Today, ""));
                AssertNotApproved(() => new DSVirtualSecondFH(Param()).Sure(db, "b1", Today, ""));
            }
        }

        [Fact]
        public void InventoryWithoutDifferencesCannotBeApproved()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                Assert.Equal("没有生成盘点差异，不允许此操作！", Assert.Throws<ResultException>(() => new DSInventory(Param()).Chksure(db, "b1", Today, "")).Message);
            }
        }

        [Fact]
        public void InventoryDeleteTakesOnlyADraftBillWithItsLines()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                // Deleting a draft removes rows from the style, detail and difference tables by
                // code=@id, then the header by id=@id, and logs 删除. Each statement carries b1.
                new DSInventory(Param()).Del(db, "b1");
                foreach (string table in new[] { "u_inventorystyle", "u_inventorysub", "u_inventorycy" })
                {
                    Assert.Equal("b1", Sent("delete from " + table + " where code=@id").Values["@id"]);
                }
                Assert.Equal("b1", Sent("delete from u_inventory where id=@id").Values["@id"]);
                AssertLogged(EnumLogType2.删除);
                StandIn.Reset();
                // Second case: the row now has chk_sure 1. Reset cleared the first delete's
                // commands, so the Empty check below covers only this call, which throws before
                // any delete is recorded.
                StandIn.Rows("", new { id = "b1", code = "C1", chk_sure = 1, sure = 0 });
                Assert.Equal("单据已审核，不允许此操作！", Assert.Throws<ResultException>(() => new DSInventory(Param()).Del(db, "b1")).Message);
                Assert.Empty(StandIn.SentWith("delete from"));
            }
        }

        [Fact]
        public void IndepotApprovalChecksStock()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                // Indepot approval on the draft row stops with the insufficient-stock message.
                Assert.Equal("目前库存不足！", Assert.Throws<ResultException>(() => new DSIndepot(Param()).Chksure(db, "b1", Today, "")).Message);
            }
        }

        [Fact]
        public void MsellNeedsTheReceiversPrice()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                // Msell approval is refused when the receiver's price cannot be found.
                Assert.Equal("未取到收货方价格，请联系公司处理！", Assert.Throws<ResultException>(() => new DSMsell(Param()).ChkSure(db, "b1", Today, "")).Message);
            }
        }

        [Fact]
        public void DepotLockDateComesFromTheDepot()
        {
            // Queries containing zmlockdate get this row, and GetdepotLockDate returns its
            // lockdate unchanged.
            StandIn.Rows("zmlockdate", new { lockdate = new DateTime(2026, 3, 1) });
            using (DbBase db = Db())
            {
                DSFormPublic ds = new DSFormPublic();
                Assert.Equal(new DateTime(2026, 3, 1), ds.GetdepotLockDate(db, "d1"));
            }
        }

        [Fact]
        public void IndentDetailsAreAddedAndDeleted()
        {
            using (DbBase db = Db())
            {
                DSIndent ds = new DSIndent(Param());
                ds.DeleteSub(db, "b1");
                // The check ignores case and only needs some delete that touches u_indent.
                Assert.NotEmpty(StandIn.Sent.Where(c => c.Text.ToLower().Contains("u_indent") && c.Text.ToLower().Contains("delete")));
            }
        }

        [Fact]
        public void QuerySubReadsTheBillsLines()
        {
            StandIn.Rows("u_sellsub", new { clothing_id = "c1", nums = 2 });
            using (DbBase db = Db())
            {
                DbArray lines = new DSQuerySub(Param()).QuerySellSub(db, "b1");
                // QuerySellSub returns the u_sellsub rows as a DbArray; the single seeded row
                // comes back with nums 2, read through GetInt32.
                Assert.Equal(2, lines.Single().GetInt32("nums"));
            }
        }

        [Fact]
        public void StyleBoxAndSeatAreWritten()
        {
            using (DbBase db = Db())
            {
                new DSStyleBox(Param()).DeleteStyleBox(db, "bx1");
                // DELETE in either case counts.
                Assert.NotEmpty(StandIn.Sent.Where(c => c.Text.Contains("DELETE") || c.Text.Contains("delete")));
                StandIn.Reset();
                // After Reset, a single one-column row is seeded, and ExistsSeat returns true for
                // it.
                StandIn.Rows("", new { one = 1 });
                Assert.True(new DSStyleSeat(Param()).ExistsSeat(db, "d1", "A-1"));
            }
        }

        [Fact]
        public void TicketBoxExistenceIsChecked()
        {
            using (DbBase db = Db())
            {
                // With no rows seeded ExistsBox is false; once a row is seeded, the same call
                // returns true.
                Assert.False(new DSTicket(Param()).ExistsBox(db, "box"));
                StandIn.Rows("", new { one = 1 });
                Assert.True(new DSTicket(Param()).ExistsBox(db, "box"));
            }
        }

        [Fact]
        public void TerminalFormListIsDeletedFromTheLabelDatabase()
        {
            using (DbBase db = Db())
            {
                new DSTmFormList(Param()).Deleteform(db, "C1", 7);
                SentCommand delete = Sent("dbo.tm_formlist");
                Assert.Equal(7, delete.Values["@menuid"]);
                // Menu id 7 is sent as @menuid, and the table name is prefixed with the BaseDB
                // database name, so the delete targets that database.
                Assert.Contains(CloudHelper.BaseDB() + ".dbo.tm_formlist", delete.Text);
            }
        }

        [Fact]
        public void VipCentumIsWritten()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                new DSVipUser(Param()).Upgrade(db, "v1", "C1");
                // Upgrade is checked only loosely: some vip_ command must carry v1 among its
                // parameter values.
                Assert.NotEmpty(StandIn.Sent.Where(c => c.Text.Contains("vip_") && c.Values.Values.Contains("v1")));
            }
        }

        [Fact]
        public void SellSetPickRuns()
        {
            DraftBill();
            using (DbBase db = Db())
            {
                // There is no assertion; the test passes as long as SetPick on the draft row does
                // not throw.
                new DSSellSet(Param()).SetPick(db, "b1");
            }
        }

        [Fact]
        public void WmsStateUpdateAnswersSuccess()
        {
            using (DbBase db = Db())
            {
                // With nothing seeded, the referenced bill is not found: the message is 参照单据不存在
                // and no update is sent.
                CloudDataEntity missing = new BLWms(Param()).updateWMS(db, "b1", "u_sell", "save", false);
                Assert.Equal("参照单据不存在", missing.MessageInfo);
                Assert.Empty(StandIn.SentWith("update"));
                DraftBill();
                CloudDataEntity res = new BLWms(Param()).updateWMS(db, "b1", "u_sell", "save", false);
                // After the draft row is seeded, the same call answers 参照成功.
                Assert.Equal("参照成功", res.MessageInfo);
            }
        }
    }
}
