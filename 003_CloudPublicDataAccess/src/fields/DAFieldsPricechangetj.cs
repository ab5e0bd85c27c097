
/*
 * Builds the column set for the sales price-adjustment document grid. Its single method creates a
 * new CloudFieldList, passes fifteen CloudFieldEntity values in one AddFields call and returns it,
 * so there is no shared state and no call order to respect. No column is summed: every
 * footerColumn is empty, which fits a set made up only of dates, price type, reason and audit
 * columns, with no quantity or amount.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Stateless holder for the one method. Every entry it builds passes isEdit true, isSelect
    /// false and hidden 0.
    /// </summary>
    public class DAFieldsPricechangetj
    {
        
       #region 销售调价
        /// <summary>
        /// Returns the price-adjustment columns. Besides the adjustment date in set_date, the
        /// validity window is split into begdate and enddate, each 80 wide. The price-type column
        /// binds price_type_name at width 120, and the adjustment reason in set_text gets width
        /// 200.
        /// </summary>
        public CloudFieldList GetPricechangetjxs()
        {
            // A fresh list per call, owned by the caller.
            CloudFieldList fields = new CloudFieldList();

            // code alone uses fieldSet "单据". There are no print, reference-number or PDA status
            // columns, unlike most of the other document grids built in this namespace.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100100, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100200, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                new CloudFieldEntity(fieldNum: 100300, fieldIndex: "set_date", caption: "调价日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100400, fieldIndex: "begdate", caption: "生效日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100500, fieldIndex: "enddate", caption: "失效日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                   
                new CloudFieldEntity(fieldNum: 100500, fieldIndex: "price_type_name", caption: "取价类型"
                                          , width: 120, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100600, fieldIndex: "set_text", caption: "调价原因"
                                          , width: 200, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                              
                   
                new CloudFieldEntity(fieldNum: 101000, fieldIndex: "cr_name", caption: "制单人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101100, fieldIndex: "cr_date", caption: "制单时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                
                new CloudFieldEntity(fieldNum: 101200, fieldIndex: "chk_name", caption: "审核人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101300, fieldIndex: "chk_date", caption: "审核时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 101400, fieldIndex: "sure_name", caption: "登帐人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101500, fieldIndex: "sure_date", caption: "登帐时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101700, fieldIndex: "bill", caption: "自编单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101800, fieldIndex: "comment", caption: "单据备注"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                                                                
                
                
            });
            // Returned as filled by the single AddFields call.
            return fields;
        }
        #endregion
    }
}
