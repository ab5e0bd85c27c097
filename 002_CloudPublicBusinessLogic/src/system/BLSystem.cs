/*
 * Returns the company name by handing the caller's database to DASystem.getCompanyName; no
 * connection is opened or disposed here.
 */
using Cloud.Public.DataAccess.system;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// 系统业务逻辑
    /// </summary>
    public class BLSystem : Cloud.Public.Entity.BaseBusiness
    {
        /// <summary>
        /// 公司名
        /// </summary>
        public string CompanyName(Cloud.Public.DbFactory db)
        {
            DASystem das = new DASystem();
            return das.getCompanyName(db);
        }
    }
}
