/*
 * Serves one API call: it opens a database through self, fetches a DbArray through
 * DASystemDataTest.GetBigData, and returns that array converted to JSON inside a CloudDataEntity.
 */
using Cloud.Public.DataAccess.system;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// 系统
    /// </summary>
    [ApiAttr("系统数据测试")]
    public class BLSystemDataTest : Cloud.Public.Entity.BaseBusiness
    {
        /// <summary>
        /// 取得数据
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.system.datatest.getbigdata","大数据测试")]
        public Cloud.Public.CloudDataEntity GetBigData()
        {
            Cloud.Public.CloudDataEntity je_result = new Cloud.Public.CloudDataEntity();

            using (Cloud.Public.DbBase db = self.GetDbBase())
            {
                DASystemDataTest dal = new DASystemDataTest();
                Cloud.Public.DbArray list = dal.GetBigData(db);
                // The conversion runs inside the using block while db is still open, and db is
                // disposed when the block ends, even if this line throws.
                je_result.Data = Cloud.Public.JsonHelper.ModelTofastJSON(list);
            }

            return je_result;
        }
    }
}
