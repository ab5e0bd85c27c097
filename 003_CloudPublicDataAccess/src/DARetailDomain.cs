/*
 * Reads, writes and changes the status of retail bills, which are stored as a u_retail header plus
 * child tables for items, styles, payment methods and salespeople. Child rows link to the header
 * through a code column that holds the header id. The status methods only flip the chk_sure and
 * sure flags on the header.
 */
using Cloud.Public.Domain;
using System;
using System.Text;

namespace Cloud.Public.DataAccess
{
    public class DARetailDomain
    {
        /// <summary>
        /// 查询零售单头档明细数据集
        /// </summary>
        public DbArray select(DbBase db, string id)
        {
            StringBuilder q = new StringBuilder();
            // Filters on the id primary column, so at most the rows for that one retail bill come
            // back.
            q.AppendLine("SELECT * FROM u_retail WHERE id=@id ORDER BY cr_date desc,code");
            return db.Query(q.ToString(), new { id = id });
        }

        /// <summary>
        /// 查询零售单商品明细数据集
        /// </summary>
        public DbArray selectsub(DbBase db, string id)
        {
            StringBuilder q = new StringBuilder();
            // Child tables are keyed by code, which holds the header id, so this returns every
            // item line of the bill.
            q.AppendLine("SELECT * FROM u_retailsub WHERE code=@id ORDER BY code");
            return db.Query(q.ToString(), new { id = id });
        }

        /// <summary>
        /// 查询零售单收款方式明细数据集
        /// </summary>
        public DbArray selectskfs(DbBase db, string id)
        {
            StringBuilder q = new StringBuilder();
            // Payment lines come back ordered by creation time.
            q.AppendLine("SELECT * FROM u_retailskfs WHERE code=@id ORDER BY cr_date, code");
            return db.Query(q.ToString(), new { id = id });
        }

        /// <summary>
        /// 查询零售单销售员明细数据集
        /// </summary>
        public DbArray selectemp(DbBase db, string id)
        {
            StringBuilder q = new StringBuilder();
            q.AppendLine("SELECT * FROM dbo.u_retailemp WHERE code=@id ORDER BY code");
            return db.Query(q.ToString(), new { id = id });
        }

        /// <summary>
        /// 新增零售单头档数据
        /// </summary>
        public void add(DbBase db, Object data)
        {
            // The five add methods each insert one object into their own table. Any ordering
            // between header and children is left to the caller.
            db.Insert("u_retail", data);
        }

        /// <summary>
        /// 新增零售单商品明细数据
        /// </summary>
        public void addsub(DbBase db, Object data)
        {
            db.Insert("u_retailsub", data);
        }

        /// <summary>
        /// 新增零售单商品明细数据
        /// </summary>
        public void addstyle(DbBase db, Object data)
        {
            db.Insert("u_retailstyle", data);
        }

        /// <summary>
        /// 新增零售单收款方式明细数据
        /// </summary>
        public void addskfs(DbBase db, Object data)
        {
            db.Insert("u_retailskfs", data);
        }

        /// <summary>
        /// 新增零售单销售人员明细数据
        /// </summary>
        public void addemp(DbBase db, Object data)
        {
            db.Insert("u_retailemp", data);
        }

        /// <summary>
        /// 删除零售单数据
        /// </summary>
        public void delete(DbBase db, string id)
        {
            // Each table is deleted by the same id: the header first, then items, payments and
            // salespeople.
            db.Delete("u_retail", id);
            db.Delete("u_retailsub", id);
            db.Delete("u_retailskfs", id);
            db.Delete("u_retailemp", id);
        }

        /// <summary>
        /// 修改零售单数据
        /// </summary>
        public void edit(DbBase db, RetailMain data, string id)
        {
            // The header and four child collections taken from the RetailMain are each written
            // with the same id.
            db.Update("u_retail", data, id);
            db.Update("u_retailsub", data.RetailSub, id);
            db.Update("u_retailstyle", data.RetailStyle, id);
            db.Update("u_retailskfs", data.RetailSkfs, id);
            db.Update("u_retailemp", data.RetailEmploye, id);
        }

        /// <summary>
        /// 复核零售单
        /// </summary>
        public void chk_sure(DbBase db, string id)
        {
            // Sets chk_sure to 1 whatever its current value, so repeated calls have no further
            // effect. An unknown id updates no rows.
            db.Execute("update u_retail set chk_sure=1 where id=@id", new { id = id });
        }

        /// <summary>
        /// 审核零售单
        /// </summary>
        public void sure(DbBase db, string id)
        {
            // Sets sure to 1 on the header. Nothing checks the chk_sure flag first.
            db.Execute(@"update u_retail set sure=1 where id=@id", new { id = id });
        }

        /// <summary>
        /// 反复核
        /// </summary>
        public void chk_sure_rev(DbBase db, string id)
        {
            // Clears chk_sure back to 0 for this bill.
            db.Execute("update u_retail set chk_sure=0 where id=@id", new { id = id });
        }

        /// <summary>
        /// 反审核
        /// </summary>
        public void sure_rev(DbBase db, string id)
        {
            // Clears sure back to 0 for this bill. The chk_sure flag is left unchanged.
            db.Execute("update u_retail set sure=0 where id=@id", new { id = id });
        }

    }
}
