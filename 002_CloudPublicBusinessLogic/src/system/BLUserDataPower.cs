/*
 * Queues data-permission tasks for user accounts. BLUserDataPower holds the caller's
 * CloudParamEntity and works out which accounts to process: one given account, every user of a
 * role, or all users. For each account it opens a master connection, builds a UserDataPowerApply
 * and calls AddTask. AddTask writes one task row with states 0 and flag 0 through DAUserDataPower
 * on the business connection. The row is stamped with the master and power database names and with
 * the creator from the passed params.
 */
using Cloud.Public.DataAccess.system;
using System;
using System.Text;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// 数据权限标识后台异步任务处理
    /// </summary>
    public class BLUserDataPower : Entity.BaseBusiness
    {
        public BLUserDataPower(CloudParamEntity p)
        {
            // Params supplies the user type in ApplyUser and the creator name that every AddTask
            // call writes.
            this.Params = p;
        }

        /// <summary>
        /// 对账号增加任务
        /// </summary>
        /// <param name="user_id"></param>
        /// <param name="userid">发起请求账号</param>
        public void ApplyUser(DbBase dbbase, string user_id, string userid)
        {
            // Each apply object gets its own master connection from GetDbMaster, and the using
            // block disposes it here.
            using (var dbm = self.GetDbMaster())
            {
                UserDataPowerApply apply = new UserDataPowerApply(dbm, dbbase, user_id, userid);
                // Here the account type comes from the caller's Params.UserType. The role and
                // all-user paths read each user's own utype column instead.
                apply.utype = (int)Params.UserType;
                apply.AddTask(Params);
            }
        }

        /// <summary>
        /// 角色任务添加
        /// </summary>
        /// <param name="db"></param>
        /// <param name="role_id"></param>
        public void AppleyRoleUser(DbBase db, string role_id)
        {
            DAUserDataPower da = new DAUserDataPower();
            // A role with no users yields an empty array, so no tasks are queued.
            DbArray arr = da.getroleuserlist(db, role_id);

            foreach (DbObject user in arr)
            {
                // A master connection is opened and disposed for every user, not once for the
                // whole loop.
                using (var dbm = self.GetDbMaster())
                {
                    UserDataPowerApply apply = new UserDataPowerApply(dbm, db, user.GetString("user_id"), user.GetString("userid"));
                    apply.utype = user.GetInt32("utype");
                    apply.AddTask(Params);
                }
            }
        }

        /// <summary>
        /// 全部账号任务申请
        /// </summary>
        /// <param name="db"></param>
        public void ApplyAllUser(DbBase db)
        {
            DAUserDataPower da = new DAUserDataPower();
            // One task row is written per returned user. All rows share the Params of this
            // instance, so they have the same create_user.
            var arr = da.getalluserlist(db);
            foreach (DbObject user in arr)
            {
                using (var dbm = self.GetDbMaster())
                {
                    UserDataPowerApply apply = new UserDataPowerApply(dbm, db, user.GetString("user_id"), user.GetString("userid"));
                    apply.utype = user.GetInt32("utype");
                    apply.AddTask(Params);
                }
            }
        }

        public void ApplyStyle(DbBase db, string style_id)
        {
        }
        public void ApplyDepot(DbBase db, string depot_id)
        {

        }
        public void ApplySupplier(DbBase db, string supplier_id)
        {

        }
        public void ApplyMerchant(DbBase db, string merchant_id)
        {

        }

    }
    public class UserDataPowerApply : Entity.BaseBusiness
    {
        public string user_id { get; private set; }
        public string userid { get; set; }
        public int utype { get; set; }
        public DbFactory dbMaster { get; private set; }
        public DbBase dbBase { get; private set; }
        /// <summary>
        /// dbmaster is accepted but not stored; both dbMaster and dbBase hold dbbase.
        /// </summary>
        public UserDataPowerApply(DbMaster dbmaster, DbBase dbbase, string user_id, string userid)
        {
            this.user_id = user_id;
            this.userid = userid;
            this.dbMaster = dbbase;
            this.dbBase = dbbase;
        }

        public void AddTask(CloudParamEntity p)
        {
            DAUserDataPower da = new DAUserDataPower();
            // The row goes through dbBase. utype must be set before this call, because an unset
            // value writes 0. create_date uses the server's local clock.
            da.AddTask(this.dbBase, new
            {
                id = self.NewId,
                states = 0,
                user_id = user_id,
                userid = userid,
                flag = 0,
                utype = utype,
                master_db = CloudHelper.MasterDB(),
                power_db = CloudHelper.PowerDB(),
                create_user = p.UserName,
                create_date = DateTime.Now
            });
        }
    }
}
