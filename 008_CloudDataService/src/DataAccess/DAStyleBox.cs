/*
 * Maintains style box headers in u_stylebox and their detail lines in u_styleboxsub, which belong
 * to a header through code. UpdateStyleBox needs db to actually be a DbFactory.
 */
using System.Linq;
using Cloud.Public;

namespace Cloud.DataService.DataAccess
{
    public class DAStyleBox
    {
        /// <summary>
        /// 增加"款式箱色"明细
        /// </summary>
        public void addSubObject(DbFactory db, object data)
        {
            db.Insert("u_styleboxsub", data);
        }

        /// <summary>
        /// 删除"款式箱色"明细细
        /// </summary>
        public void deleteSub(DbFactory db, string code)
        {
            db.Execute("delete from u_styleboxsub where code = @code", new object[] { new { code } });
        }

        /// <summary>
        /// 更新配码档明细
        /// </summary>
        public void UpdateStyleBox(DbBase db, object data, object where)
        {
            ((DbFactory)db).Update("u_stylebox", data, where);
        }
        /// <summary>
        /// 删除配码档
        /// </summary>
        public void deleteStyleBox(DbFactory db, string id)
        {
            // Detail lines are deleted before the header in one batch, so no line is left under a
            // removed header.
            string str = @"delete from u_styleboxsub where code = @id;
delete from u_stylebox where id = @id";
            db.Execute(str, new object[] { new { id } });
        }

    }
}
