/*
 * Answers lookups used when checking forms: depot and merchant lock dates and the inventory check
 * are read through DAFormPublic, while the store-depot test and the document-existence test run
 * SQL directly on the caller's DbFactory. No method keeps state, so a new DAFormPublic is made for
 * each call and the methods can be called in any order. CheckdepotLockDate builds on
 * GetdepotLockDate. ExistsCheckFormGetId uses the menu id to choose which document table to search
 * for the given id.
 */
using System;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// The class has no fields, so one instance can serve any number of calls on different
    /// connections.
    /// </summary>
    public class DSFormPublic
    {
        /// <summary>
        /// 取得仓位锁定日期
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public DateTime GetdepotLockDate(DbFactory db, string depot_id)
        {
            // The lock date comes back from DAFormPublic.GetdepotLockdate unchanged, and no
            // default is applied here.
            DAFormPublic da = new DAFormPublic();
            return da.GetdepotLockdate(db, depot_id);
        }

        /// <summary>
        /// 检测库存是否盘点
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public bool CheckInventory(DbFactory db, string depot_id, DateTime date)
        {
            DAFormPublic da = new DAFormPublic();
            // The inventory query, and how it uses the date, live in DAFormPublic.checkInventory,
            // and its result is returned as is.
            return da.checkInventory(db, depot_id, date);
        }

        /// <summary>
        /// 检查仓位锁定日期
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool CheckdepotLockDate(DbFactory db, string depot_id, DateTime date)
        {
            // The lock date is read again on every check rather than kept between calls.
            DateTime lockdate = GetdepotLockDate(db, depot_id);
            // Only calendar days are compared, so times of day are ignored. With a lock date of
            // day D, a date of D-1 gives true, and a date of D or later gives false. True
            // therefore means the date falls before the lock date.
            if (lockdate.Date > date.Date)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 检查仓位是否为门店仓位
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public bool CheckDepotForStore(DbFactory db, string depot_id )
        {
            // The depot id is passed as a parameter. The depot counts only when its d_type is one
            // of the listed codes, and an id that is not in b_depot gives false.
            return db.ExistsSql("SELECT id FROM b_depot WHERE d_type IN(0,1,10,80,81,90,91) and id = @depot_id", db.NewDbParam("@depot_id", depot_id));
        }

        /// <summary>
        /// 取得商家锁定日期
        /// </summary>
        /// <param name="db"></param>
        /// <param name="merchant_id"></param>
        /// <returns></returns>
        public DateTime GetMerchantLockDate(DbFactory db, string merchant_id)
        {
            DAFormPublic da = new DAFormPublic();
            // The merchant lock date is passed straight through from DAFormPublic. Callers compare
            // it against a document date themselves.
            return da.GetMerchantLockdate(db, merchant_id);
        }

        //判断菜单和id一起
        public bool ExistsCheckFormGetId(DbFactory db, int menuid, string id)
        {
            // Starts as true, so a menu id that matches no case returns true without touching the
            // database. Only the listed ids run a query.
            bool ret = true;
            // Each case looks for the id in one document table with a parameterized SELECT.
            // Several menu ids share a table: for example, 1020113 and 3001024 both search
            // u_inventory, and 1021001 through 1021003 all search u_quota.
            switch (menuid)
            {
                case 1020113:
                case 1020114:
                case 2001013:
                case 3001022:
                case 3001023:
                case 3001024:
                    // The (nolock) hint reads without waiting on locks held by other transactions,
                    // so a row written by a transaction that has not yet committed can count as
                    // existing.
                    ret = db.ExistsSql("select id from u_inventory(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1020115:
                    ret = db.ExistsSql("select id from u_make(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1020106:
                    ret = db.ExistsSql("select id from u_plan(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1020107:
                    ret = db.ExistsSql("select id from u_plansked(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1020108:
                    ret = db.ExistsSql("select id from u_indepotplan(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1020109:
                    ret = db.ExistsSql("select id from u_indepot(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1020110:
                    ret = db.ExistsSql("select id from u_outdepotplan(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1020111:
                    ret = db.ExistsSql("select id from u_outdepot(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1020101:
                case 1020102:
                case 1020103:
                case 1020104:
                case 1020105:
                    ret = db.ExistsSql("select id from u_indent(nolock) where id = @id", db.NewDbParam("@id", id));

                    break;
                case 1021001:       //门店订货
                    // 1021001 has its own case but runs the same u_quota query as 1021002 and
                    // 1021003 below.
                    ret = db.ExistsSql("select id from u_quota(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1021002:
                case 1021003:
                    ret = db.ExistsSql("select id from u_quota(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1022001:       //门店调拨
                case 1022002:
                    ret = db.ExistsSql("select id from u_moveplan(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1022003:
                    ret = db.ExistsSql("select id from u_move(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1022005:
                    ret = db.ExistsSql("select id from u_msell(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1023001:       //门店调出
                case 1023002:
                    ret = db.ExistsSql("select id from u_outindentsq(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1023003:
                    ret = db.ExistsSql("select id from u_outindentchk(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1023004:
                    ret = db.ExistsSql("select id from u_outindentset(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 1021008:       //门店零售
                case 1021009:
                    ret = db.ExistsSql("select id from u_retail(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;

                //杂项
                case 1020117:
                    // 1020117 searches u_inventory like the first group of cases and sits only
                    // under a separate heading.
                    ret = db.ExistsSql("select id from u_inventory(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 2001004:       //门店订货
                case 2001005:
                    ret = db.ExistsSql("select id from u_indent(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 2001006:       //门店调拨
                    ret = db.ExistsSql("select id from u_move(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 2001008:
                    ret = db.ExistsSql("select id from u_msell(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 2001011:       //门店调出
                    ret = db.ExistsSql("select id from u_outindentsq(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 2001012:
                    ret = db.ExistsSql("select id from u_outindentset(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 2001014:       //盘点
                    ret = db.ExistsSql("select id from u_inventory(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;

                //中央库
                case 3001001:       //订货
                case 3001002:
                case 3001005:
                case 3001006:
                case 3001007:
                    ret = db.ExistsSql("select id from u_indent(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 3001008:       //门店订货
                    ret = db.ExistsSql("select id from u_quota(nolock) where id = @id", db.NewDbParam("@id", id));      //数据还在门店订货表
                    break;
                case 3001009:       //配送
                    ret = db.ExistsSql("select id from u_sell(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 3001017:       //调拨
                case 3001038:
                    ret = db.ExistsSql("select id from u_moveplan(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 3001018:
                    ret = db.ExistsSql("select id from u_move(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 3001036:
                case 3001039:
                    ret = db.ExistsSql("select id from u_msell(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;

                //调出
                case 3001003:
                case 3001012:
                case 3001013:
                    ret = db.ExistsSql("select id from u_outindentsq(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;
                case 3001014:
                    ret = db.ExistsSql("select id from u_outindentchk(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;

                case 3001004:   //退回来自门店调拨审核
                case 3001015:
                    ret = db.ExistsSql("select id from u_outindentset(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;

                case 3001020:   //中央零售
                case 3001021:
                    ret = db.ExistsSql("select id from u_retail(nolock) where id = @id", db.NewDbParam("@id", id));
                    break;

            }

            // False means only that the id was not found in the one table tied to that menu id.
            return ret;
        }

    }
}
