/*
 * Reads the system_value column of the plat_system row whose system_id is 1000.
 */
using System.Linq;
using System.Text;
using Cloud.Public.Entity;
using Cloud.Public.Entity.enums;
namespace Cloud.Public.DataAccess.system
{
    public partial class DASystem
    {
        /// <summary>
        /// 获取公司名称
        /// </summary>
        /// <returns></returns>
        public string getCompanyName(DbFactory db)
        {
            string sql = "select system_value from plat_system where system_id=1000";
            // Takes system_value from the single row that QueryItem returns for the query above.
            return db.QueryItem(sql).GetString("system_value");
        }
    }
}
