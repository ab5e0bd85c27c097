/*
 * Wraps DATicket data access for coupon campaign tickets. It confirms a store sale on an issued
 * ticket row and issues single ticket rows whose type, value and validity are copied from the
 * campaign header. It also checks whether a ticket code or box already exists and saves tickets in
 * bulk from a DataTable. Each method creates its own DATicket and runs on the DbFactory the caller
 * passes in. Audit fields such as dates, user names and new ids are read from base.self.
 */
using Cloud.DataService.DataAccess;
using Cloud.Public;
using Cloud.Public.BusinessLogic.enums;
using Cloud.Public.BusinessLogic.RabbitMQ;
using Cloud.Public.Entity;
using System;
using System.Data;
namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 优惠券营销活动
    /// </summary>
    public class DSTicket : BaseBusiness
    {
        public DSTicket(CloudParamEntity p)
        {
            this.Params = p;
        }

        #region 门店销售
         /// <summary>
        /// 门店销售确认
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ticket_id"></param>
        /// <param name="set_date"></param>
        public void SureRetail(DbFactory db ,string ticket_id , string retail_id , string depot_id, string vipuser_id , DateTime set_date)
        {
            // A blank ticket_id turns the call into a no-op: nothing is updated and no error is
            // raised.
            if (!string.IsNullOrWhiteSpace(ticket_id))
            {
                DATicket s = new DATicket();
                // Updates the ticket row whose id is ticket_id, setting state 十 and bool_states
                // true. It records the member, the depot, the sale date and the retail id as
                // set_id, and mod_date and mod_name stamp the change with the current user.
                s.editTicketSub(db, new { vipuser_id = vipuser_id, states = EnumTicketStates.十, bool_states = true, depot_id = depot_id, set_date = set_date, set_id = retail_id, mod_date = base.self.GetDate, mod_name = base.self.UserName }, new { id = ticket_id });

            }
        }
        #endregion
        #region 微商城抢购发送券
        /// <summary>
        /// 发送微商城抢购活动券
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code">券id</param>
        /// <param name="ticket_box">券箱号</param>
        /// <param name="ticket_code">券号</param>
        /// <param name="states">券状态</param>
        public void AddSub(DbFactory db, string code, string ticket_box, string ticket_code, int states)
        {
            DATicket dao = new DATicket();
            // The campaign header for code supplies ticktype_id, usetype, ticket_value and the
            // s_begdate/s_enddate window copied into the new row, so the header must exist before
            // a sub row is issued.
            DbObject obj = dao.getTicket(db, code);
            // Each call inserts one new row with a fresh id and barcode_times starting at 0;
            // ticket_box and ticket_code are stored as given and are not checked here, as Exists
            // and ExistsBox are the separate lookups for that.
            dao.addsub(db, new
            {
                id = base.self.NewId,
                states = states,
                ticket_id = code,
                ticket_box = ticket_box,
                ticket_code = ticket_code,
                ticktype_id = obj.GetValue("ticktype_id"),
                usetype = obj.GetValue("usetype"),
                ticket_value = obj.GetValue("ticket_value"),
                beg_date = obj.GetValue("s_begdate"),
                end_date = obj.GetValue("s_enddate"),
                barcode_times = 0,
                cr_date = base.self.GetDate,
                cr_name = base.self.UserName
            });
           
        }
        #endregion
        #region 公共方法

        /// <summary>
        /// 判断券号是否存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ticket_code">券号</param>
        /// <returns>布尔类型 存在返回true , 不存在返回 false</returns>
        public Boolean Exists(DbFactory db, string ticket_code)
        {
            DATicket dao = new DATicket();
            return dao.existsTickCode(db, ticket_code);
        }
        /// <summary>
        /// 判断券箱号是否存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ticket_box">券箱</param>
        /// <returns>布尔类型 存在返回true , 不存在返回 false</returns>
        public Boolean ExistsBox(DbFactory db, string ticket_box)
        {
            DATicket dao = new DATicket();
            return dao.existsTickBox(db, ticket_box);
        }
        /// <summary>
        /// 批量保存券
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code">券code</param>
        /// <param name="dt">券dt</param>
        /// <param name="states">券状态</param>
        /// <returns>DbObject</returns>
        public DbObject BatchAdd(DbFactory db, string code, DataTable dt, int states)
        {
            DATicket dao = new DATicket();
            // Hands the whole table to DATicket.batchAdd together with code, the current user name
            // and states, and returns the DbObject that call produces unchanged.
            return dao.batchAdd(db, code, dt,base.self.UserName,states);
        }
        #endregion
    }
}
