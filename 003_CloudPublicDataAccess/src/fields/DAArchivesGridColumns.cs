
/*
 * Builds the column set for a style archive grid. GetStyleNumber creates a new CloudFieldList,
 * adds a fixed array of CloudFieldEntity definitions in display order, and returns the list. Each
 * entry pairs a numeric id with a data field key and a caption.
 */
namespace Cloud.Public.DataAccess.fields {
    public class DAArchivesGridColumns {

        /// <summary>
        /// 获取款式
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetStyleNumber() {
            // A new list is built on every call, so a caller that changes the returned list does
            // not affect later calls.
            CloudFieldList list = new CloudFieldList();
            // The ids rise in array order but are not evenly spaced: 100701 and 100702 sit between
            // 100700 and 100800. A new column can take a free id in a gap without renumbering the
            // others. Apart from the key, caption and the fourth argument, every entry passes the
            // same settings.
            list.AddFields(new CloudFieldEntity[] {
                                 //款式编号
                                 new CloudFieldEntity(100101, "styleid", "款式编号",100,"明细","",true,false,0),
                                 //款式名称
                                 new CloudFieldEntity(100200, "s_name", "款式名称", 150, "明细", "", true, false, 0),
                                 //助记码
                                 new CloudFieldEntity(100300, "helpid", "助记码", 100, "明细", "", true, false, 0),
                                 //品牌
                                 new CloudFieldEntity(100400, "brand_name", "品牌", 80, "明细", "", true, false, 0),
                                 //年份
                                 new CloudFieldEntity(100500, "st_year", "年份", 80, "明细", "", true, false, 0),
                                 //季节
                                 new CloudFieldEntity(100600, "st_month", "季节", 80, "明细", "", true, false, 0),
                                 //大类
                                 new CloudFieldEntity(100700, "st_dl", "大类", 80, "明细", "", true, false, 0),
                                 //小类
                                 new CloudFieldEntity(100701, "st_xl", "小类",80, "明细", "", true, false, 0),
                                 //供应商
                                 new CloudFieldEntity(100702, "supplier_name", "供应商", 80, "明细", "", true, false, 0),
                                 //备注
                                 new CloudFieldEntity(100800, "comment", "备注", 200, "明细", "", true, false, 0)
                              });
            return list;
        }

    }
}
