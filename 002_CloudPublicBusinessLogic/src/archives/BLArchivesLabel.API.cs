/*
 * Serves the label-type enum as JSON. EnumHelper lists the items of EnumLabelType and JsonHelper
 * serialises them into the response Data, with no database access.
 */
using Cloud.Public;
using Cloud.Public.BusinessLogic.enums;
namespace Cloud.Public.BusinessLogic.archives
{
    public partial class BLArchivesLabel
    {
        /// <summary>
        /// 取得标签档案类别列表
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.archives.labeltype.get", "获取标签档案类别")]
        public CloudDataEntity GetLabelType()
        {
            CloudDataEntity clouddata = new CloudDataEntity();
            clouddata.Data = JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumLabelType>());
            return clouddata;
        }
    }
}
