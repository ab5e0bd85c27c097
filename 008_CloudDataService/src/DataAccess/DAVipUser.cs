/*
 * Reads and writes member data: lookups of members, member types and coupon templates, plus
 * inserts for card members, issued coupons and points-change records. The coupon lookups compute a
 * date-only validity window, and GetVipItem joins the member's account balances.
 */
using System.Linq;
using Cloud.Public;

namespace Cloud.DataService.DataAccess
{
    public class DAVipUser
    {
        public DbObject getVipuser(DbFactory db, string vipuser_id)
        {
            string str = "select * from vip_user where id = @vipuser_id";
            return db.QueryItem(str, new object[] { new { vipuser_id } });
        }

        public  DbObject getVipType(DbFactory db, string viptype_id)
        {
            return db.QueryItem("select * from vip_type where id = @viptype_id", new object[] { new { viptype_id } });
        }

        /// <summary>
        /// 增加到学会员。
        /// </summary>
        public void addCardVip(DbFactory db, object data)
        {
            db.Insert("vip_cardvip", data);
        }

        /// <summary>
        /// 修改会员数据
        /// </summary>
        public void editVipUser(DbFactory db, object data, object where)
        {
            db.Update("vip_user", data, where);
        }

        public DbObject getTicket(DbFactory db, string ticket_id)
        {
            // Here set_type 0 or null gives a window starting today and lasting useday days
            // inclusive, and any other value uses the fixed begdate and enddate. The CAST to DATE
            // drops the time, so useday 7 runs from today to six days later.
            return db.QueryItem("select t2.*,\r\n    CAST(CASE ISNULL(t2.set_type,0) WHEN 0 THEN GETDATE() ELSE t2.begdate END AS DATE) AS s_begdate,\r\n\tCAST(CASE ISNULL(t2.set_type,0) WHEN 0 THEN DATEADD(dd,t2.useday-1,GETDATE()) ELSE t2.enddate END AS DATE) AS s_enddate\r\nfrom vip_ticket as t2 where id = @ticket_id", new object[] { new { ticket_id } });
        }
        public DbObject getTicket(DbFactory db, string ticket_id, int fold)
        {
            // Same window as the other overload, with value set to ticket_value times fold; for
            // example, 50 with fold 3 gives 150.
            return db.QueryItem("select t2.*,t2.ticket_value * @fold as value,\r\n    CAST(CASE ISNULL(t2.set_type,0) WHEN 0 THEN GETDATE() ELSE t2.begdate END AS DATE) AS s_begdate,\r\n\tCAST(CASE ISNULL(t2.set_type,0) WHEN 0 THEN DATEADD(dd,t2.useday-1,GETDATE()) ELSE t2.enddate END AS DATE) AS s_enddate\r\nfrom vip_ticket as t2 where id = @ticket_id", new object[] { new { ticket_id, fold } });
        }

        public void insertTicketSub(DbFactory db, object data)
        {
            db.Insert("vip_ticketsub", data);
        }

        public void addJfChange(DbFactory db, object data)
        {
            db.Insert("vip_jfchange", data);
        }
        public void addJfChangeSub(DbFactory db,object data)
        {
            db.Insert("vip_jfchangesub", data);
        }

        public DbObject getVipCode(DbFactory db, string vipcode)
        {
            // Maps a vipcode to the member's id, returned under the name vipuser_id.
            return db.QueryItem("select id as vipuser_id from vip_user where vipcode = @vipcode", new object[] { new { vipcode } });
        }

        /// <summary>
        /// 获取Vip
        /// </summary>
        public DbObject GetVipItem(DbFactory db,string vipuser_id)
        {
            // The LEFT JOIN still returns a member who has no vip_account row, with the account
            // columns null.
            return db.QueryItem(@"
SELECT a.id,a.vipcode,a.name,a.mobtel,
    b.centum account_centum,account_amount,account_money,a.image_url,a.mobtel,
    --余额
    b.balance as account_balance,b.waysums as account_way
FROM dbo.vip_user a
LEFT JOIN dbo.vip_account b ON a.id=b.vipuser_id
WHERE a.id = @vipuser_id", new object[] { new { vipuser_id } });
        }
    }
}
