/*
 * Returns the platform parameters from SystemParamsHelper as JSON in Data, without opening a
 * connection or reading any request value.
 */
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Plat.BusinessLogic
{
    /// <summary>
    /// 系统参数
    /// </summary>
    [ApiAttr("平台参数业务处理")]
    public class BLParams : BaseBusiness
    { 
        /// <summary>
        /// 获取平台参数
        /// </summary>
        [ApiAttr("plat.params.list.get", "获取平台参数")]
        public CloudDataEntity GetParams()
        {
            CloudDataEntity response = new CloudDataEntity();
            response.Data = JsonHelper.ModelToJson(SystemParamsHelper.GetParams());
            return response;
        }
    }
}
