/*
 * Reads and inserts vip_user rows. ExistsVipUser is true when any row matches either the vipcode
 * or the mobtel. GetDefaultVipType returns the id of one vip_type marked default, and no ordering
 * decides which one if several are. fastAdd inserts the given object into vip_user.
 */
using System.Linq;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.domain
{
    /// <summary>
    /// VIP资料
    /// </summary>
    public class DAVipUserDomain
    {
        public bool ExistsVipUser(DbFactory db, string vipcode,string mobtel)
        {
            return db.ExistsSql(@"select 1 from vip_user where vipcode=@vipcode or mobtel=@mobtel", new { vipcode, mobtel });
        }
        public DbObject GetVipUser(DbFactory db, string vipcode)
        {
            return db.QueryItem(@"select * from vip_user where vipcode=@vipcode", new { vipcode });
        }
        public DbObject GetDefaultVipType(DbFactory db)
        {
            return db.QueryItem(@"select top 1 id from vip_type where param_default=1;", null);
        }
        public void fastAdd(DbFactory db, object data)
        {
            db.Insert("vip_user", data);
        }
    }
}
