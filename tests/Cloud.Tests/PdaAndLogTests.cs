/*
 * Smoke and parameter checks for the PDA warehouse steps and two data services. The sell-pick,
 * move-get and return-order sync calls must each give back a result. UpdateF100State must copy the
 * caller's two posting switches into the pick remark. The user-log and plan services must send the
 * values they were given.
 */
using System;
using System.Linq;
using Cloud.DataService.BusinessLogic;
using Cloud.DataService.BusinessLogic.PDA;
using Cloud.DataService.BusinessLogic.wms;
using Cloud.Public;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// The PDA warehouse steps and the user and plan services of 004.
    /// </summary>
    public class PdaAndLogTests : TestBase
    {
        [Fact]
        public void PdaSellPickSyncAnswers()
        {
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                CloudDataEntity res = new BLWmsSellPick(db, "p1", "pda1", "u1", "tester").SyncSellPick(false, false);
                Assert.NotNull(res);
            }
        }

        [Fact]
        public void PdaUploadReadsTheCallersPostingSwitches()
        {
            CloudParamEntity p = Param();
            // The switches are read from the caller's parameters p, not from the fresh
            // CloudParamEntity behind the db connection. The expected remark gives each switch as
            // key, full-width colon and boolean text, with one space between them.
            p.SystemParams = new DbObject { { "P1005041", true }, { "P1005042", false } };
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                new BLWms(p).UpdateF100State(db, "pda1", "p1", "上传完成", "发货捡货", "u1");
            }
            Assert.Equal("P1005041：True P1005042：False", StandIn.SentWith("UPDATE u_pda_sell SET remark").First().Values["@remark"]);
        }

        [Fact]
        public void PdaMoveGetAndReturnSyncAnswer()
        {
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                Assert.NotNull(new BLWmsMoveGet(db, "m1", "pda1", "u1", "tester").SyncMoveGet(false));
                Assert.NotNull(new BLWmsOutindent(db, "r1", "pda1", "u1", "tester").SyncOutindent(false));
            }
        }

        [Fact]
        public void UserLogWritesTheOperation()
        {
            new DSLogUser(Param()).LogChksure("b9", "C9", DateTime.Today);
            // Only checks that some sent command bound the bill id, whatever parameter name it
            // used.
            Assert.Contains(StandIn.Sent, c => c.Values.Values.Contains("b9"));
        }

        [Fact]
        public void PlanIsInserted()
        {
            using (DbBase db = new DbBase(new CloudParamEntity()))
            {
                new DSPlan(Param()).Add(db, new DbObject { { "id", "pl1" }, { "code", "P1" } });
                // Single means the plan add sends exactly one INSERT, and that INSERT binds the
                // given id.
                Assert.Equal("pl1", StandIn.Sent.Single(c => c.Text.StartsWith("INSERT")).Values["@id"]);
            }
        }
    }
}
