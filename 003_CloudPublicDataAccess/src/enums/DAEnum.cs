using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.enums {
    /// <summary>
    /// 系统枚举类
    /// </summary>
    public class DAEnum {
        /// <summary>
        /// 查询类型数据集
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray getLookItems(DbBase db, string code) {
            // Active entries for a lookup code. Rows with value_bit equal to 1 come first, then
            // the rest ordered by showorder and lookid.
            string sql = @"SELECT id,lookid,name AS value 
FROM dbo.b_looksub WHERE code=@code AND states=1
ORDER BY CASE value_bit WHEN 1 THEN 1 ELSE 2 END,showorder,lookid;";

            return db.Query(sql, new { code = code });
        }

        /// <summary>
        /// 查询门店类型信息
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public DbArray getDptType(DbBase db) {
            // Store types, returned as value/text pairs plus a comment. No parameters are bound.
            return db.Query("SELECT d_type as value,typename as text,comment FROM dbo.view_dptype",null);
        }
    }
}
