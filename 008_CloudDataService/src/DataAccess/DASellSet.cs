/*
 * Checks whether a bill already has any u_sellpick row under its code and inserts new pick rows,
 * both through the caller's DbFactory.
 */
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    public class DASellSet
    {
        /// <summary>
        /// 检索是否已对应欠单
        /// </summary>
        public bool existsSellPick(DbFactory db, string id)
        {
            string p = @"SELECT TOP 1 * FROM u_sellpick where code = @id";
            return db.ExistsSql(p, new object[] { new { id } });
        }

        /// <summary>
        /// 添加配货欠单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddSellPick(DbFactory db, object data)
        {
            db.Insert("u_sellpick", data);
        }
    }
}
