/*
 * Issues coupons into vip_ticketsub from a vip_ticket template and checks whether a code or box is
 * already used. batchAdd reads the template with getTicket, then inserts all new boxes from a
 * table parameter in one MERGE, reusing the template's value, type and computed validity window.
 */
using System.Linq;
using System.Text;
using System.Data;
using Cloud.Public;

namespace Cloud.DataService.DataAccess
{
    public class DATicket
    {
        /// <summary>
        /// 消券码。大家如果看不明白这个方法的来龙去脉。就用市场消券码这个词去理解它把 
        /// </summary>
        public bool existsTickCode(DbFactory db, string ticket_code)
        {
            string p = "select top 1 1 from vip_ticketsub where ticket_code = @ticket_code;";
            return db.ExistsSql(p, new object[] { new { ticket_code } });
        }

        /// <summary>
        /// 券码
        /// </summary>
        public DbObject getTicket(DbFactory db, string id)
        {
            // s_begdate and s_enddate give the validity window. set_type 1 uses the template's
            // fixed begdate and enddate. Any other value, or null, starts at the current time and
            // spans useday days inclusive, so useday 30 ends 29 days later at the same time of
            // day.
            return db.QueryItem(@"select *,
	CASE ISNULL(set_type,0) WHEN 1 THEN begdate ELSE GETDATE() END AS s_begdate,
	CASE ISNULL(set_type,0) WHEN 1 THEN enddate ELSE DATEADD(dd,useday-1,GETDATE()) END AS s_enddate
FROM vip_ticket
WHERE id = @id", new object[] { new { id } });
        }

        /// <summary>
        /// 优惠券明细
        /// </summary>
        public void addsub(DbFactory db, object data)
        {
            db.Insert("vip_ticketsub",data);
        }

        public void editTicketSub(DbFactory db, object data, object @where)
        {
            db.Update("vip_ticketsub", data, @where);
        }

        /// <summary>
        /// 消券箱码。如果存在表明这个箱子已经消券。已经用市场消券码这个词去理解它把
        /// </summary>
        public bool existsTickBox(DbFactory db, string ticket_box)
        {
            string p = "select top 1 1 from vip_ticketsub where ticket_box = @ticket_box;";
            return db.ExistsSql(p, new object[] { new { ticket_box } });
        }

        /// <summary>
        /// 批量增加优惠券
        /// </summary>
        public DbObject batchAdd(DbFactory db, string code, DataTable dt, string username,int states)
        {
            var p = getTicket(db, code);
            db.ClearParameters();
            db.AddParameterKeyList("@tbvalue", dt);
            // @n1 counts the incoming boxes already in vip_ticketsub before the MERGE, which
            // inserts only the unmatched boxes, each with a fresh id and ticket_code. The count is
            // returned as _COUNT. Example: 10 boxes with 3 existing insert 7 and return 3.
            string sql = @"DECLARE @n1 INT;
SELECT @n1 = COUNT(*) FROM @tbvalue 
WHERE  value IN (SELECT ticket_box FROM  dbo.vip_ticketsub);

MERGE INTO vip_ticketsub AS aa
USING
(
	SELECT *
	FROM @tbvalue
	) AS bb ON aa.ticket_box = bb.value
WHEN NOT MATCHED THEN INSERT(id,states,code,ticket_box,ticket_code,value,ticktype_id,usetype,begdate,enddate,sure,cr_date,cr_name)
VALUES(dbo.func_newid(),@states,@code,bb.value,dbo.func_newid(),@value,@ticktype_id,@usetype,@begdate,@enddate,0,GETDATE(),@username);

SELECT @N1 AS _COUNT;";

            return db.QueryItem(sql, new object[] { new { code, value = p.GetValue("ticket_value"), ticktype_id = p.GetString("ticktype_id"), usetype = p.GetValue("usetype"), begdate = p.GetValue("s_begdate"), enddate = p.GetValue("s_enddate"), username, states } });
        }
    }
}
