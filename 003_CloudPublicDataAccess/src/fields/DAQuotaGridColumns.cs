
/*
 * Builds the column set for the retail sales document grid. Its one method creates a new
 * CloudFieldList, passes 27 CloudFieldEntity values through a single AddFields call and returns
 * it. Nothing is cached, so each call yields an independent list and there is no call order to
 * keep. The set combines document and shop columns with quantity and amount totals, member card
 * and points columns, shopping-mall card columns, and three ec_ columns that tie the sale to an
 * online order, its shipment and its payment time.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Holds no state. Every entry passes isEdit true, isSelect false and hidden 0, and code is the
    /// only one with fieldSet "单据".
    /// </summary>
    public class DAQuotaGridColumns
    {
        /// <summary>
        /// Returns the retail document columns. Five carry footerColumn "SUM": znums, spsums,
        /// fcalcsums, xpsums and bd_centum, the last being the points earned on the document.
        /// nocentum, the flag for a document that earns no points, has an empty footer. Member
        /// identity comes from vipcode and vipuser_name, and the mall card from mall_name and
        /// retail_receipt, both 100 wide.
        /// </summary>
        public CloudFieldList GetRetailqFields()
        {
            // A new list per call; the caller may change it without affecting later calls.
            CloudFieldList fields = new CloudFieldList();

            // The entries are passed in the order written, which is not fieldNum order. xpsums
            // (100057) follows fcalcsums (100007). The mall-card and no-points columns (100023 to
            // 100025) come before the ec_ columns (100020 to 100022). comment (100019) is last.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100000, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100001, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "set_date", caption: "销售日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100003, fieldIndex: "depotid", caption: "销售店铺"
                                          , width: 88, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100004, fieldIndex: "depot_name", caption: "店铺名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100005, fieldIndex: "znums", caption: "销售数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100006, fieldIndex: "spsums", caption: "结算金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100007, fieldIndex: "fcalcsums", caption: "实销金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0), 
                new CloudFieldEntity(fieldNum: 100057, fieldIndex: "xpsums", caption: "现价金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),                
                new CloudFieldEntity(fieldNum: 100008, fieldIndex: "vipcode", caption: "VIP卡号"
                                          , width: 90, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100009, fieldIndex: "vipuser_name", caption: "会员名称"
                                          , width: 90, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100010, fieldIndex: "bd_centum", caption: "本单积分"
                                          , width: 80, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100011, fieldIndex: "salestype", caption: "销售类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100012, fieldIndex: "cr_name", caption: "制单人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100013, fieldIndex: "cr_date", caption: "制单时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100014, fieldIndex: "chk_name", caption: "审核人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100015, fieldIndex: "chk_date", caption: "审核时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100016, fieldIndex: "sure_name", caption: "登帐人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100017, fieldIndex: "sure_date", caption: "登帐时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100018, fieldIndex: "bill", caption: "自编单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100023, fieldIndex: "mall_name", caption: "商场卡"
                                          , width: 100, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100024, fieldIndex: "retail_receipt", caption: "商场卡号"
                                          , width: 100, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100025, fieldIndex: "nocentum", caption: "此单不积分"
                                          , width: 100, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                 
                new CloudFieldEntity(fieldNum: 100020, fieldIndex: "ec_order_code", caption: "NEXT订单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100021, fieldIndex: "ec_sell_code", caption: "NEXT全渠道发货单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100022, fieldIndex: "ec_order_crdate", caption: "NEXT订单付款时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100019, fieldIndex: "comment", caption: "单据备注"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                
                
            });
            // Returned as filled; nothing here sorts the entries by fieldNum or by any other key.
            return fields;
        }
        
    }
}
