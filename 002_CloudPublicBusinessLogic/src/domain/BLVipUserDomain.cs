/*
 * Creates members quickly from a phone number, name, depot and birthday. The constructor stores
 * the caller's parameters, so self.UserId and self.NewId reflect that user. FastAdd calls
 * GetVipUser, which builds a VipUserDomain from the stored row when the phone number already
 * exists. Otherwise it builds a new one with a generated id, a member-form bill number and the
 * default VIP type. An existing member causes a ResultException. A new one is saved with state 0
 * and the birthday given.
 */
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.domain;
using Cloud.Public.DataAccess.system;
using Cloud.Public.Domain.vip;
using Cloud.Public.Entity;
using System.Data;

namespace Cloud.Public.BusinessLogic.domain
{
    /// <summary>
    /// VIP用户资料逻辑
    /// </summary>
    public class BLVipUserDomain : BaseBusiness
    {
        public BLVipUserDomain( CloudParamEntity p)
        {
            // Needs to run before any other member, because GetVipUser relies on self.UserId and
            // self.NewId from these parameters.
            self.Params = p;
        }
        /// <summary>
        /// 快速添加会员
        /// </summary>
        /// <param name="db"></param>
        /// <param name="mobtel"></param>
        /// <param name="name"></param>
        /// <param name="depot_id"></param>
        public void FastAdd(DbFactory db, string mobtel, string name, string depot_id, System.DateTime birthday)
        {
            // Resolves the member before the duplicate check; for a new phone number this already
            // generates the id and code and reads the default VIP type.
            VipUserDomain ud = GetVipUser(db, mobtel, name, depot_id);

            //不需要重复添加
            if (ud.exists == true)
            {
                // Stops before any insert, so calling again with the same phone number never
                // creates a second member.
                throw new ResultException("会员手机号码已经存在！");
            }

            // The birthday is set only on the object being saved; GetVipUser takes no birthday.
            ud.st_birthday = birthday;

            DAVipUserDomain duser = new DAVipUserDomain();
            // Saves a new member with state 0 and the type and code that GetVipUser filled in.
            duser.fastAdd(db, new
            {
                id = ud.id,
                state = 0,
                code = ud.code,
                vipcode = ud.vipcode,
                mobtel = ud.mobtel,
                name = ud.name,
                depot_id = ud.depot_id,
                st_birthday = ud.st_birthday,
                viptype_id=ud.viptype_id
            });
        }
        /// <summary>
        /// 获得VIP用户信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="mobtel"></param>
        /// <param name="name"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        private VipUserDomain GetVipUser(DbFactory db, string mobtel, string name, string depot_id)
        {
            DAVipUserDomain duser = new DAVipUserDomain();
            VipUserDomain ud = null;
            //用户存在
            if (duser.ExistsVipUser(db, mobtel, mobtel) == true)
            {
                // Loads the stored row by phone number; the name and depot passed in are not used
                // for an existing member.
                DbObject dbo = duser.GetVipUser(db, mobtel);
                // The constructor order is id, code, vipcode, mobtel, name, depot_id, viptype_id,
                // matching the positions used in the new-member branch.
                ud = new VipUserDomain( dbo.GetString("id"), 
                    dbo.GetString("code"), 
                    dbo.GetString("vipcode"), 
                    dbo.GetString("mobtel"), 
                    dbo.GetString("name"), 
                    dbo.GetString("depot_id"),
                    dbo.GetString("viptype_id"));
                ud.exists = true;
            }
            else//用户不存在
            {
                DASystemFormBill dform = new DASystemFormBill();
                string id = self.NewId;
                // The code is a bill number for the member form, tied to the new id and the
                // current user.
                string code = dform.GetID(db, EnumFormType.会员资料, self.UserId, id);
                //根据手机号创建会员
                ud = new VipUserDomain(id, code, mobtel, mobtel, name, depot_id, GetDefaultViptype(db));
                // The phone number fills both the vipcode and mobtel positions passed to the
                // constructor just above.
                ud.exists = false;
            }
            return ud;
        }
        /// <summary>
        /// 获取默认VIP类型
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private string GetDefaultViptype(DbFactory db)
        {
            DAVipUserDomain duser = new DAVipUserDomain();
            DbObject dbo = duser.GetDefaultVipType(db);
            // A missing default type stops member creation with a ResultException, so a new member
            // is never built without a type.
            if (dbo ==null)
            {
                throw new ResultException("没有设置默认VIP卡类型！");
            }
            // Only the id of the default type is used.
            return dbo.GetString("id");
        }
    }
}
