/*
 * Reads one vip_balance row by id through the caller's DbFactory.
 */
using System.Linq;
using Cloud.Public;

namespace Cloud.DataService.DataAccess.会员
{
    public class DAVipBalance
    {
        public DbObject GetItem(DbFactory db,string id)
        {
            return db.QueryItem("select * from vip_balance where id = @id", new object[] { new { id } });
        }
    }
}
