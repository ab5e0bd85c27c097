/*
 * Reads, counts and deletes merchant return certificates in u_certth together with their
 * u_certthsub lines.
 */
using System.Linq;
using Cloud.Public;

namespace Cloud.DataService.DataAccess.财务
{
    public class DAMerchantTH
    {
        /// <summary>
        /// 查找明细
        /// </summary>
        public DbObject getItem(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_certth where id = @id", new object[] { new { id } });
        }

        /// <summary>
        /// 查看退货数
        /// </summary>
        public int getSubCount(DbFactory db, string id)
        {

            // count(*) always yields one row, so a certificate without lines gives 0.
            return db.QueryItem("select count(*) as cnt from u_certthsub where code = @id", new object[] { new { id } }).GetInt32("cnt");
        }

        /// <summary>
        /// 删除明细及主表
        /// </summary>
        public void del(DbFactory db, string id)
        {
            // Lines are removed by code before the header by id, so no line outlives its header.
            db.Delete("u_certthsub", (object)new { code = id });
            db.Delete("u_certth", (object)new { id = id });
        }
    }
}
