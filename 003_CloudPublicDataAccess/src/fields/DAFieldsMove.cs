
/*
 * Builds CloudFieldList column sets for three transfer grids: transfer notices, transfers, and a
 * transfer variant that adds current-price amounts and reviewer columns. Each method creates a new
 * list, passes every CloudFieldEntity in one AddFields call and returns it, so the methods share
 * no state and need no call order. All three bind the same sending-location columns (setdepotid,
 * setdepot_name) and receiving-location columns (depotid, depot_name). All three end with courier
 * and recipient contact columns. They differ in which quantity columns are summed and in how the
 * same field index is captioned.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Stateless; each call returns an independent list. Every entry in this class passes isEdit
    /// true, isSelect false and hidden 0, and in each method code is the only entry with fieldSet
    /// "单据". Each method spells out its own entries rather than sharing a common block, so a
    /// caption or width changed in one method changes only that grid.
    /// </summary>
    public class DAFieldsMove
    {
        
        /// <summary>
        /// Returns the transfer-notice column set: 30 entries. Here znums is captioned as the
        /// notice quantity, while in GetMoveqFields and GetMoveSellqFields znums is the transferred
        /// quantity and the notice quantity comes from plan_nums. The transferred quantity and its
        /// difference come from dfnums and dfcynums instead. This set alone has the closing columns
        /// ov_sure, ov_name and ov_date. It has no print, receiver, reference-number or weight
        /// columns.
        /// </summary>
        public CloudFieldList GetMovePlanqFields()
        {
            // A new list per call, owned by the caller; nothing is cached between calls.
            CloudFieldList fields = new CloudFieldList();

            // Four summed columns: znums, spsums, dfnums and dfcynums; every other entry has an
            // empty footerColumn. The checker and posting columns are followed by the three
            // closing columns, then bill, remark, PDA status and the five courier and contact
            // columns. get_phone is 130 wide and get_address 277, the same widths the other two
            // methods pass for them, so the contact columns have identical widths in all three
            // sets.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100001, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                new CloudFieldEntity(fieldNum: 100003, fieldIndex: "set_date", caption: "通知日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100004, fieldIndex: "setdepotid", caption: "发货地"
                                          , width: 77, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100005, fieldIndex: "setdepot_name", caption: "发货地名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                  
                new CloudFieldEntity(fieldNum: 100006, fieldIndex: "depotid", caption: "收货地"
                                          , width: 77, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100007, fieldIndex: "depot_name", caption: "收货地名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                
                new CloudFieldEntity(fieldNum: 100008, fieldIndex: "znums", caption: "通知数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100009, fieldIndex: "spsums", caption: "结算金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100010, fieldIndex: "dfnums", caption: "调拨数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100011, fieldIndex: "dfcynums", caption: "调拨差异"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                   
                new CloudFieldEntity(fieldNum: 100015, fieldIndex: "salestype", caption: "销售类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "getselltype", caption: "调入类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                
                new CloudFieldEntity(fieldNum: 100016, fieldIndex: "cr_name", caption: "制单人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100017, fieldIndex: "cr_date", caption: "制单时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                
                new CloudFieldEntity(fieldNum: 100018, fieldIndex: "chk_name", caption: "审核人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100019, fieldIndex: "chk_date", caption: "审核时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100020, fieldIndex: "sure_name", caption: "登帐人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100021, fieldIndex: "sure_date", caption: "登帐时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),

                new CloudFieldEntity(fieldNum: 100012, fieldIndex: "ov_sure", caption: "结案标识"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100013, fieldIndex: "ov_name", caption: "结案人"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100014, fieldIndex: "ov_date", caption: "结案时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100022, fieldIndex: "bill", caption: "自编单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100023, fieldIndex: "comment", caption: "单据备注"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101900, fieldIndex: "wms_name", caption: "PDA状态"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                   new CloudFieldEntity(fieldNum: 100027, fieldIndex: "exp_name", caption: "快递公司"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0), 
                    new CloudFieldEntity(fieldNum: 100033, fieldIndex: "exp_number", caption: "快递单号"
                                          , width: 150, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0), 
                  new CloudFieldEntity(fieldNum: 101902, fieldIndex: "get_name", caption: "联系人"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                          
                  new CloudFieldEntity(fieldNum: 101903, fieldIndex: "get_phone", caption: "手机"
                                          , width: 130, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101904, fieldIndex: "get_address", caption: "收件地址"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)

               
                   
                
                
            });
            // The list goes back exactly as the single AddFields call left it; nothing is
            // appended, removed or reordered afterwards.
            return fields;
        }
        
        /// <summary>
        /// Returns the transfer column set: 35 entries. plan_nums (notice quantity) comes before
        /// znums (transferred quantity). The receiving side adds dsnums and dscynums for the
        /// received quantity and its difference. The five summed columns are plan_nums, znums,
        /// spsums, dsnums and dscynums. sum_weight, captioned as a cumulative gram weight, has an
        /// empty footerColumn. The receiver name and time come from getsure_name and getsure_date.
        /// </summary>
        public CloudFieldList GetMoveqFields()
        {
            // Built fresh per call, like the other two methods.
            CloudFieldList fields = new CloudFieldList();

            // Compared with GetMovePlanqFields, this block adds the print count and last print
            // columns, sum_weight, the receiver pair and cz_code. It drops the closing columns and
            // the dfnums and dfcynums pair. It ends with wms_name, then the courier and contact
            // columns in this order: company, tracking number, contact, phone, address.
            // GetMoveSellqFields uses the same tail except that it has no wms_name and passes
            // phone before contact, so an edit to this tail should be checked against both
            // methods.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100001, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                new CloudFieldEntity(fieldNum: 100003, fieldIndex: "set_date", caption: "调拨日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100004, fieldIndex: "setdepotid", caption: "发货地"
                                          , width: 77, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100005, fieldIndex: "setdepot_name", caption: "发货地名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                  
                new CloudFieldEntity(fieldNum: 100006, fieldIndex: "depotid", caption: "收货地"
                                          , width: 77, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100007, fieldIndex: "depot_name", caption: "收货地名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 109002, fieldIndex: "plan_nums", caption: "通知数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100008, fieldIndex: "znums", caption: "调拨数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100009, fieldIndex: "spsums", caption: "结算金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100010, fieldIndex: "dsnums", caption: "收货数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100011, fieldIndex: "dscynums", caption: "收货差异"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                   
                new CloudFieldEntity(fieldNum: 100012, fieldIndex: "salestype", caption: "销售类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "getselltype", caption: "调入类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                
                new CloudFieldEntity(fieldNum: 100013, fieldIndex: "prn_count", caption: "打印次数"
                                          , width: 55, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100014, fieldIndex: "prn_name", caption: "最后打印人"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100015, fieldIndex: "prn_date", caption: "最后打印时间"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 190001, fieldIndex: "sum_weight", caption: "累计克重"
                                          , width: 77, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                                
                new CloudFieldEntity(fieldNum: 100016, fieldIndex: "cr_name", caption: "制单人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100017, fieldIndex: "cr_date", caption: "制单时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                
                new CloudFieldEntity(fieldNum: 100018, fieldIndex: "chk_name", caption: "审核人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100019, fieldIndex: "chk_date", caption: "审核时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100020, fieldIndex: "sure_name", caption: "登帐人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100021, fieldIndex: "sure_date", caption: "登帐时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100022, fieldIndex: "getsure_name", caption: "收货人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100023, fieldIndex: "getsure_date", caption: "收货时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100024, fieldIndex: "cz_code", caption: "参照单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100025, fieldIndex: "bill", caption: "自编单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100026, fieldIndex: "comment", caption: "单据备注"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100027, fieldIndex: "wms_name", caption: "PDA状态"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                   new CloudFieldEntity(fieldNum: 100027, fieldIndex: "exp_name", caption: "快递公司"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0), 
                    new CloudFieldEntity(fieldNum: 100033, fieldIndex: "exp_number", caption: "快递单号"
                                          , width: 150, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                  new CloudFieldEntity(fieldNum: 100031, fieldIndex: "get_name", caption: "联系人"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                          
                new CloudFieldEntity(fieldNum: 100029, fieldIndex: "get_phone", caption: "手机"
                                          , width: 130, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100030, fieldIndex: "get_address", caption: "收件地址"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                   
                
                
            });
            // Returned as filled by the one AddFields call.
            return fields;
        }

         /// <summary>
         /// Returns the 37-entry column set for the transfer variant with current-price amounts. Up
         /// to getsure_date it matches GetMoveqFields except for one added entry: xpsums, a summed
         /// current-price amount placed right after spsums. That gives six summed columns:
         /// plan_nums, znums, spsums, xpsums, dsnums and dscynums. After the receiver pair it adds
         /// the reviewer columns fh_name and fh_date, and it has no wms_name column.
         /// </summary>
         public CloudFieldList GetMoveSellqFields()
        {
            // A new list per call; the caller owns it.
            CloudFieldList fields = new CloudFieldList();

            // plan_nums passes fieldNum 109001 here and 109002 in GetMoveqFields, and get_phone
            // passes 100034 here against 100029 there. Most other shared columns, such as code
            // through dscynums and the print and audit columns, keep the same fieldNum in both
            // methods. xpsums uses 100028, which no other entry in this method uses.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100001, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                new CloudFieldEntity(fieldNum: 100003, fieldIndex: "set_date", caption: "调拨日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100004, fieldIndex: "setdepotid", caption: "发货地"
                                          , width: 77, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100005, fieldIndex: "setdepot_name", caption: "发货地名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                  
                new CloudFieldEntity(fieldNum: 100006, fieldIndex: "depotid", caption: "收货地"
                                          , width: 77, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100007, fieldIndex: "depot_name", caption: "收货地名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 109001, fieldIndex: "plan_nums", caption: "通知数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100008, fieldIndex: "znums", caption: "调拨数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100009, fieldIndex: "spsums", caption: "结算金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100028, fieldIndex: "xpsums", caption: "现价金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100010, fieldIndex: "dsnums", caption: "收货数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100011, fieldIndex: "dscynums", caption: "收货差异"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                   
                new CloudFieldEntity(fieldNum: 100012, fieldIndex: "salestype", caption: "销售类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "getselltype", caption: "调入类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                
                new CloudFieldEntity(fieldNum: 100013, fieldIndex: "prn_count", caption: "打印次数"
                                          , width: 55, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100014, fieldIndex: "prn_name", caption: "最后打印人"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100015, fieldIndex: "prn_date", caption: "最后打印时间"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 190001, fieldIndex: "sum_weight", caption: "累计克重"
                                          , width: 77, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                                
                new CloudFieldEntity(fieldNum: 100016, fieldIndex: "cr_name", caption: "制单人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100017, fieldIndex: "cr_date", caption: "制单时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                
                new CloudFieldEntity(fieldNum: 100018, fieldIndex: "chk_name", caption: "审核人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100019, fieldIndex: "chk_date", caption: "审核时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100020, fieldIndex: "sure_name", caption: "登帐人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100021, fieldIndex: "sure_date", caption: "登帐时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100022, fieldIndex: "getsure_name", caption: "收货人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100023, fieldIndex: "getsure_date", caption: "收货时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                
                new CloudFieldEntity(fieldNum: 100122, fieldIndex: "fh_name", caption: "复核人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100123, fieldIndex: "fh_date", caption: "复核时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                
                
                new CloudFieldEntity(fieldNum: 100024, fieldIndex: "cz_code", caption: "参照单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100025, fieldIndex: "bill", caption: "自编单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100026, fieldIndex: "comment", caption: "单据备注"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100027, fieldIndex: "exp_name", caption: "快递公司"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0), 
                    new CloudFieldEntity(fieldNum: 100033, fieldIndex: "exp_number", caption: "快递单号"
                                          , width: 150, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0), 
                  new CloudFieldEntity(fieldNum: 100034, fieldIndex: "get_phone", caption: "手机"
                                          , width: 130, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100031, fieldIndex: "get_name", caption: "联系人"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                          
                
                new CloudFieldEntity(fieldNum: 100030, fieldIndex: "get_address", caption: "收件地址"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                   
                
                
            });
            // No post-processing: the caller receives the list exactly as the single call filled
            // it.
            return fields;
        }

      

        
    }
}
