/*
 * Returns SQL text, not rows, for the generic single-select dialog. The filter_type value picks a
 * query string for Data and the shared three-column field list for MessageInfo. An unknown filter
 * type assigns neither.
 */
using System;

using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.dialogs;

namespace Cloud.Public.BusinessLogic.dialogs
{
    public partial class BLPublicLookup
    {
        /// <summary>
        /// 取得选择对话框所需要的字段与数据
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.dialog.lookup.list.get", "获取选择对话框数据与字段")]
        public CloudDataEntity GetLookupData()
        {
            CloudDataEntity result = new CloudDataEntity();
            //
            int menuId = Self.Get("menuid").AsInt32;    //菜单id，用于区分各个菜单自己不同的数据
            // Lower-cased so matching ignores case; for example, FILTER_TYPE_BRAND selects the
            // brand query.
            string filterType = Self.Get("filter_type").AsString.ToLower();
            if (filterType == "filter_webchat") //系统类别
            {
                result.Data = @"SELECT id,states,code,name,comment
FROM dbo.plat_accounts
WHERE states = 1
ORDER BY code;";
                result.MessageInfo = JsonHelper.AsJson<CloudFieldList>(GetDefaultFields());
            }
            if (filterType == "filter_type_brand") //品牌
            {
                // Lists brands not yet linked in plat_accounts_brand, each with a fixed comment
                // and selected set to false.
                result.Data = @"SELECT a.*,'款式品牌' as comment,cast(0 as bit) as selected
FROM dbo.view_brand a
WHERE a.id NOT IN(SELECT brand_id FROM dbo.plat_accounts_brand)
ORDER BY a.showorder,a.code;";
                result.MessageInfo = JsonHelper.AsJson<CloudFieldList>(GetDefaultFields());
            }

            return result;
        }

        /// <summary>
        /// 取得基础对话框本身返回的字段
        /// </summary>
        private CloudFieldList GetDefaultFields()
        {
            // Both filters share this list of code, name and comment columns, which the webchat
            // query selects by those names.
            CloudFieldList fields = new CloudFieldList();
            fields.AddFields(new CloudFieldEntity(1001,"code","编号",80,"NONE",true,false,0),
                new CloudFieldEntity(1002,"name","名称",120,"NONE",true,false,0),
                new CloudFieldEntity(1003,"comment","描述",200,"NONE",true,false,0));
            return fields;
        }
    }
}
