/*
 * Fetches the single b_dptweixin row for a depot id. db must be a DbFactory, because the as-cast
 * otherwise yields null.
 */
using System.Linq;

namespace Cloud.Public.DataAccess.tools
{
    public class DAWeiXinHelper
    {
        private const string GetDepotUrl = "select * from b_dptweixin where depot_id=@id";
        public DbObject getDepotEntity(DbBase db, string p)
        {
            return (db as DbFactory).QueryItem(GetDepotUrl, new object[] { new { id = p } });
        }
    }
}
