/*
 * Serves two lookups over common attribute data through DAArchivesLooksub. Each opens one
 * connection and serialises the query result to JSON. The filtered lookup first works out a filter
 * type from the request code and the calling menu, then queries.
 */
using Cloud.Public;
using Cloud.Public.DataAccess.archives;

namespace Cloud.Public.BusinessLogic.archives
{
    public partial class BLArchivesLooksub
    {
        /// <summary>
        /// 取得款式基本属性
        /// </summary>
        [ApiAttr("public.archives.lookstylebase.get", "获取生效款式基本属性")]
        public CloudDataEntity GetStyleLook()
        {
            CloudDataEntity cloudData = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DAArchivesLooksub da = new DAArchivesLooksub();
                cloudData.Data = JsonHelper.ModelToJson(da.GetStyleLook(db, 10, self.Params));
            }
            return cloudData;
        }
        /// <summary>
        /// 按条件取得常用资料属性
        /// </summary>
        [ApiAttr("public.archives.lookfilter.get", "按条件获取常用资料属性")]
        public CloudDataEntity GetFilterLooksub()
        {
            CloudDataEntity cloudData = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DAArchivesLooksub da = new DAArchivesLooksub();
                // Stays 0 unless code is 3000 and the menu id appears in one of the lists below; 0
                // is passed to the data layer unchanged.
                int filterType = 0;	//过滤查询的类型
                int code = self.Get("code").AsInt32;
                // No menu id appears in two lists, so at most one branch assigns. For example,
                // code 3000 from menu 3001006 gives 2, while code 3000 from an unlisted menu, or
                // any other code, keeps 0.
                if (code == 3000)
                {
                    //品牌
                    if (self.MenuId == 1020101 || self.MenuId == 3001005 || self.MenuId == 3001001 || self.MenuId == 2001004)
                    {
                        filterType = 1;
                    }
                    //货品类型
                    if (self.MenuId == 1020102 || self.MenuId == 3001006 || self.MenuId == 3001002 || self.MenuId == 2001005)
                    {
                        filterType = 2;
                    }
                    //分类
                    if (self.MenuId == 1020103 || self.MenuId == 3001007)
                    {
                        filterType = 3;
                    }
                    //系列
                    if (self.MenuId == 1020104)
                    {
                        filterType = 4;
                    }
                    //骨型骨号
                    if (self.MenuId == 1020105)
                    {
                        filterType = 5;
                    }
                }

                // Every path reaches this call; only filterType differs between menus.
                cloudData.Data = JsonHelper.ModelToJson(da.GetFilterLooksub(db, self.Params, filterType));
            }
            return cloudData;
        }
    }
}
