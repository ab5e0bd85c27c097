
/*
 * Builds CloudFieldList column sets for five stocktake grids: stocktake documents with and without
 * a cost-visibility flag, stocktake adjustments, stocktake type changes, and documents not yet
 * stocktaken. Each method creates a fresh list, fills it with literal CloudFieldEntity values
 * through one or more AddFields calls and returns it, so the methods share no state and can be
 * called in any order. Two methods take a caller flag that decides whether the style cost columns
 * jcsums and hcsums are included. Those methods use three AddFields calls, and the cost pair is
 * passed after the leading identity and quantity block and before the trailing audit block.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Holds no fields, and every method reads only its own argument and literals, so one instance
    /// can serve any number of calls. Every entry in this class passes isEdit true, isSelect false
    /// and hidden 0. The column sets therefore differ only in which fieldIndex values appear and in
    /// their captions, widths, fieldSet, footerColumn and fieldNum.
    /// </summary>
    public class DAFieldsInventory
    {
         #region 盘点读取权限
        /// <summary>
        /// Returns the stocktake column set for a caller that controls cost visibility through a
        /// string flag. Only the exact string "true" adds the two cost columns. "True", "1", an
        /// empty string or null all give the shorter list, because C# string == compares ordinally
        /// and case-sensitively and treats null as unequal without throwing. Compared with
        /// GetInventoryFields, this set binds d_type_name and znums_1 instead of d_type and znums.
        /// It also adds jpsums, chk_comment, sure_comment and sub_type, so the rows it serves must
        /// carry those column names.
        /// </summary>
        public CloudFieldList GetInventoryFieldsPower(string states)
        {
            // A new list is made on every call, so the caller owns it and changes to it do not
            // reach later calls.
            CloudFieldList fields = new CloudFieldList();

            // First block of ten entries, ending with the four summed columns znums_1, dnums,
            // jpsums and xpsums, each 77 wide. code is the only entry in this method whose
            // fieldSet is "单据"; every other entry, including the optional and trailing ones, uses
            // "明细".
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100001, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                new CloudFieldEntity(fieldNum: 100003, fieldIndex: "set_date", caption: "盘点日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100004, fieldIndex: "d_type_name", caption: "盘点类型"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                  
                new CloudFieldEntity(fieldNum: 100005, fieldIndex: "depotid", caption: "盘点仓店"
                                          , width: 88, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100006, fieldIndex: "depot_name", caption: "仓店名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100007, fieldIndex: "znums_1", caption: "盘点数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100008, fieldIndex: "dnums", caption: "差异数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                  new CloudFieldEntity(fieldNum: 100009, fieldIndex: "jpsums", caption: "原价金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100009, fieldIndex: "xpsums", caption: "现价金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0)
                                        
            });
            // Ordinal equality with the literal. With states equal to "true" the method passes 30
            // entries in total; with any other value, including null, it passes 28.
            if (states == "true")
            {
                // The cost pair is passed as its own call after the block that ends with xpsums
                // and before the block that starts with damount, so switching the flag does not
                // touch the other 28 entries. Both entries carry footerColumn "SUM" and width 115,
                // wider than the 77 used by the other summed columns.
                fields.AddFields(new[]
            {                  
                  new CloudFieldEntity(fieldNum: 100025, fieldIndex: "jcsums", caption: "款式实际成本金额"
                                          , width: 115, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100026, fieldIndex: "hcsums", caption: "款式计划成本金额"
                                          , width: 115, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0)
                                        
            });
            }

            // Trailing block of 18 entries, passed whatever states holds. damount is its only
            // summed column. The rest cover sales type, print count and last print, creator,
            // checker and posting names and dates with their remarks, the reference and
            // self-numbered bill codes, the document remark, PDA status and goods type (sub_type).
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100010, fieldIndex: "damount", caption: "差异金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                             
                new CloudFieldEntity(fieldNum: 100011, fieldIndex: "salestype", caption: "销售类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100012, fieldIndex: "prn_count", caption: "打印次数"
                                          , width: 55, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100013, fieldIndex: "prn_name", caption: "最后打印人"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100014, fieldIndex: "prn_date", caption: "最后打印时间"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),

                new CloudFieldEntity(fieldNum: 100015, fieldIndex: "cr_name", caption: "制单人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100016, fieldIndex: "cr_date", caption: "制单时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                
                new CloudFieldEntity(fieldNum: 100017, fieldIndex: "chk_name", caption: "审核人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100018, fieldIndex: "chk_date", caption: "审核时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100023, fieldIndex: "chk_comment", caption: "审核备注"
                                         , width: 200, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100019, fieldIndex: "sure_name", caption: "登帐人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100020, fieldIndex: "sure_date", caption: "登帐时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100023, fieldIndex: "sure_comment", caption: "登帐备注"
                                         , width: 200, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100021, fieldIndex: "cz_code", caption: "参照单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100022, fieldIndex: "bill", caption: "自编单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100023, fieldIndex: "comment", caption: "单据备注"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100024, fieldIndex: "wms_name", caption: "PDA状态"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100025, fieldIndex: "sub_type", caption: "商品类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                                                                 
                
                
            });
            // The list is returned right after the last AddFields call, with nothing removed or
            // reordered in this method.
            return fields;
        }
        #endregion
        #region 盘点读取
        /// <summary>
        /// Returns the stocktake column set with no cost option: 24 entries passed in one AddFields
        /// call. Compared with GetInventoryFieldsPower, it binds d_type and znums rather than
        /// d_type_name and znums_1. It also leaves out jpsums, the cost pair, chk_comment,
        /// sure_comment and sub_type, so edits meant for both stocktake grids have to be made in
        /// both methods.
        /// </summary>
        public CloudFieldList GetInventoryFields()
        {
            // A fresh list on each call, as in every method of this class.
            CloudFieldList fields = new CloudFieldList();

            // Four entries carry footerColumn "SUM": znums, dnums, xpsums and damount. Here
            // damount is passed straight after xpsums, while the Power variant can pass the cost
            // pair between them.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100001, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                new CloudFieldEntity(fieldNum: 100003, fieldIndex: "set_date", caption: "盘点日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100004, fieldIndex: "d_type", caption: "盘点类型"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                  
                new CloudFieldEntity(fieldNum: 100005, fieldIndex: "depotid", caption: "盘点仓店"
                                          , width: 88, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100006, fieldIndex: "depot_name", caption: "仓店名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100007, fieldIndex: "znums", caption: "盘点数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100008, fieldIndex: "dnums", caption: "差异数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100009, fieldIndex: "xpsums", caption: "现价金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100010, fieldIndex: "damount", caption: "差异金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0), 

                   
                new CloudFieldEntity(fieldNum: 100011, fieldIndex: "salestype", caption: "销售类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100012, fieldIndex: "prn_count", caption: "打印次数"
                                          , width: 55, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100013, fieldIndex: "prn_name", caption: "最后打印人"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100014, fieldIndex: "prn_date", caption: "最后打印时间"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),

                new CloudFieldEntity(fieldNum: 100015, fieldIndex: "cr_name", caption: "制单人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100016, fieldIndex: "cr_date", caption: "制单时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                
                new CloudFieldEntity(fieldNum: 100017, fieldIndex: "chk_name", caption: "审核人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100018, fieldIndex: "chk_date", caption: "审核时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                 new CloudFieldEntity(fieldNum: 100019, fieldIndex: "sure_name", caption: "登帐人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100020, fieldIndex: "sure_date", caption: "登帐时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100021, fieldIndex: "cz_code", caption: "参照单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100022, fieldIndex: "bill", caption: "自编单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100023, fieldIndex: "comment", caption: "单据备注"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100024, fieldIndex: "wms_name", caption: "PDA状态"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                                                                
                
                
            });
            // Nothing after the single AddFields call changes the list before it goes back to the
            // caller.
            return fields;
        }
        #endregion
        #region 盘点调整
        /// <summary>
        /// Returns the stocktake adjustment column set. Unlike GetInventoryFieldsPower, the cost
        /// switch is a bool, so a caller holding the string flag must convert it first. true passes
        /// 23 entries and false passes 21. The captions rename shared columns for adjustments:
        /// set_date is the adjustment date, depotid the adjusting warehouse or shop, and znums the
        /// adjusted quantity. The set has no dnums, damount or cz_code column.
        /// </summary>
        public CloudFieldList GetInventorycyFields(bool byViewcost)
        {
            // Built fresh per call; nothing is kept on the instance.
            CloudFieldList fields = new CloudFieldList();
           
            // Leading block of eight entries. znums and xpsums are its only summed columns, and
            // d_type is bound by code value, as in GetInventoryFields, rather than by d_type_name.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100100, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100200, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                new CloudFieldEntity(fieldNum: 100300, fieldIndex: "set_date", caption: "调整日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100301, fieldIndex: "d_type", caption: "盘点类型"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                  
                new CloudFieldEntity(fieldNum: 100400, fieldIndex: "depotid", caption: "调整仓店"
                                          , width: 88, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100500, fieldIndex: "depot_name", caption: "仓店名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),            
                new CloudFieldEntity(fieldNum: 100701, fieldIndex: "znums", caption: "调整数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100800, fieldIndex: "xpsums", caption: "现价金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0)                
                   
                
                
            });
            // A plain bool test. With byViewcost false the cost pair is skipped, and the trailing
            // block follows the block ending in xpsums directly.
            if(byViewcost)
            {
                // The same two entries, with the same fieldNum, width and SUM footer, as the cost
                // pair in GetInventoryFieldsPower. A change to one copy has to be repeated in the
                // other to keep the two grids alike.
                fields.AddFields(new[]
                {
                  new CloudFieldEntity(fieldNum: 100025, fieldIndex: "jcsums", caption: "款式实际成本金额"
                                          , width: 115, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100026, fieldIndex: "hcsums", caption: "款式计划成本金额"
                                          , width: 115, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0)
                });
            }
            // Trailing block of 13 entries with no summed column. prn_count is 75 wide and
            // prn_name 80 here, against 55 and 75 in the read methods.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100901, fieldIndex: "salestype", caption: "销售类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101551, fieldIndex: "prn_count", caption: "打印次数"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101552, fieldIndex: "prn_name", caption: "最后打印人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101553, fieldIndex: "prn_date", caption: "最后打印时间"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                   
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
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101900, fieldIndex: "wms_name", caption: "PDA状态"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                                                                
                
                
            });
            // Returned as filled by the two or three calls above; no sorting or filtering happens
            // here.
            return fields;
        }
        #endregion
        #region 更改盘点类型
        /// <summary>
        /// Returns the column set for changing a stocktake's type: 16 entries in one call. It keeps
        /// the identity, type, warehouse, sales type, audit trail, bill, remark and PDA status
        /// columns but no quantity or amount column, so no entry here sets footerColumn to "SUM".
        /// Like GetInventoryFieldsPower, it binds d_type_name rather than d_type.
        /// </summary>
        public CloudFieldList GetInventorytzFields()
        {
            // A new list per call, owned by the caller.
            CloudFieldList fields = new CloudFieldList();

            // The field numbers repeat those of the adjustment set (100100, 100200, 100300, 100301
            // and onward) rather than the read sets. The print count and last print columns are
            // absent.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100100, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100200, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                new CloudFieldEntity(fieldNum: 100300, fieldIndex: "set_date", caption: "盘点日期"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                new CloudFieldEntity(fieldNum: 100301, fieldIndex: "d_type_name", caption: "盘点类型"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                  
                new CloudFieldEntity(fieldNum: 100400, fieldIndex: "depotid", caption: "盘点仓店"
                                          , width: 88, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100500, fieldIndex: "depot_name", caption: "仓店名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                                                                                                  
                   
                new CloudFieldEntity(fieldNum: 100901, fieldIndex: "salestype", caption: "销售类型"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                                
                   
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
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 101900, fieldIndex: "wms_name", caption: "PDA状态"
                                          , width: 75, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                                                                
                
                
            });
            // Returned as filled, with no further changes.
            return fields;
        }
        #endregion
        
        #region 未盘点单据 
        /// <summary>
        /// Returns the column set under the region for documents not yet stocktaken: 14 entries,
        /// each row having both a sending location (setdepotid, setdepot_name) and a receiving
        /// location (depotid, depot_name). The first four entries (dtype, code, selltype,
        /// sure_date) use fieldSet "单据" and the rest use "明细". sure_date is captioned as the
        /// shipping time here, while the other sets caption the same index as the posting time.
        /// </summary>
        public CloudFieldList GetInventoryNoHandleFields()
        {
            // A fresh list per call.
            CloudFieldList fields = new CloudFieldList();
            // znums and xpsums are the only summed columns. After the amounts there are only
            // creator, bill and remark columns, with no checker, posting, print or PDA status
            // columns.
            fields.AddFields(new[]
            {
                new CloudFieldEntity(fieldNum: 100001, fieldIndex: "dtype", caption: "业务类别"
                                          , width: 75, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100002, fieldIndex: "code", caption: "单据编号"
                                          , width: 165, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100001, fieldIndex: "selltype", caption: "单据类型"
                                          , width: 75, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),                            
                
                new CloudFieldEntity(fieldNum: 100011, fieldIndex: "sure_date", caption: "发货时间"
                                          , width: 99, fieldSet: "单据", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                          
                new CloudFieldEntity(fieldNum: 100003, fieldIndex: "setdepotid", caption: "发货地"
                                          , width: 88, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100004, fieldIndex: "setdepot_name", caption: "发货地名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),   
                
                new CloudFieldEntity(fieldNum: 100005, fieldIndex: "depotid", caption: "收货地"
                                          , width: 88, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100006, fieldIndex: "depot_name", caption: "收货地名称"
                                          , width: 99, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),

                
                new CloudFieldEntity(fieldNum: 100007, fieldIndex: "znums", caption: "数量"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100008, fieldIndex: "xpsums", caption: "现价金额"
                                          , width: 77, fieldSet: "明细", footerColumn: "SUM", isEdit: true, isSelect: false, hidden:0),
                                        
                 new CloudFieldEntity(fieldNum: 100009, fieldIndex: "cr_name", caption: "制单人"
                                          , width: 80, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100010, fieldIndex: "cr_date", caption: "制单时间"
                                          , width: 140, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100011, fieldIndex: "bill", caption: "自编单号"
                                          , width: 165, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0),
                new CloudFieldEntity(fieldNum: 100012, fieldIndex: "comment", caption: "单据备注"
                                          , width: 277, fieldSet: "明细", footerColumn: "", isEdit: true, isSelect: false, hidden:0)
                   
                
                
            });
            // Returned straight after the single AddFields call.
            return fields;
        }
        #endregion
    }
}
