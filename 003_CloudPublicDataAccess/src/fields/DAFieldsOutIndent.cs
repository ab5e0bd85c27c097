/*
 * Builds the column lists for the return document screens, one list per screen: application,
 * approval, return setting, and two return-record lists, one with settlement-price columns and one
 * without. Each method creates a new CloudFieldList, passes a fixed set of CloudFieldEntity
 * entries to AddFields in a single call, and returns that list. The methods share no state, so
 * they can be called in any order. Every list starts with the "code" entry, the only one tagged
 * "单据"; all other entries are tagged "明细". Quantity and amount columns carry a sixth "SUM"
 * argument, which name, date and text columns never have.
 */
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// The class has no fields, so any instance gives the same results and calls do not affect one
    /// another.
    /// </summary>
    public class DAFieldsOutIndent
    {
        /// <summary>
        /// Column list for the application screen. Besides the common document columns, it has the
        /// return type name th_typename, settlement-party columns, and approval, shipping and
        /// receiving quantities. Each of those quantities is paired with a difference column
        /// (spcynums, tfcynums, tscynums). Approver name and time follow. In this list set_date is
        /// captioned 申请日期 (application date) and znums 退货数量 (return quantity).
        /// </summary>
        public CloudFieldList GetOutIndentSQqFields()
        {
            // A new list is built on every call, so a caller that edits the returned list does not
            // change what later calls return.
            var fieldList = new CloudFieldList();
            // Every entry from znums through tscynums carries "SUM", including both amount columns
            // spsums and chk_spsums. The type, name, time, number and remark columns after them do
            // not.
            fieldList.AddFields
            (
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100022, "th_typename", "退货类型", 75, "明细"),
                new CloudFieldEntity(100003, "set_date", "申请日期", 80, "明细"),
                new CloudFieldEntity(100020, "merchantid", "结算方编号", 100, "明细"),
                new CloudFieldEntity(100021, "merchant_name", "结算方名称", 150, "明细"),
                new CloudFieldEntity(100004, "setdepotid", "退货仓店", 77, "明细"),
                new CloudFieldEntity(100005, "setdepot_name", "仓店名称", 99, "明细"),
                new CloudFieldEntity(100006, "depotid", "收货地", 77, "明细"),
                new CloudFieldEntity(100007, "depot_name", "收货地名称", 99, "明细"),
                new CloudFieldEntity(100008, "znums", "退货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100009, "xpsums", "现价金额", 77, "明细", "SUM"),
                new CloudFieldEntity(180001, "spsums", "结算金额", 77, "明细", "SUM"),
                new CloudFieldEntity(180002, "chk_spsums", "审批金额", 77, "明细", "SUM"),
                new CloudFieldEntity(100010, "spnums", "审批数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100011, "spcynums", "审批差异", 77, "明细", "SUM"),
                new CloudFieldEntity(100901, "tfnums", "发货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100902, "tfcynums", "发货差异", 77, "明细", "SUM"),
                new CloudFieldEntity(100903, "tsnums", "收货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100904, "tscynums", "收货差异", 77, "明细", "SUM"),
                new CloudFieldEntity(100905, "salestype", "销售类型", 75, "明细"),
                new CloudFieldEntity(100906, "sp_name", "审批人", 80, "明细"),
                new CloudFieldEntity(100907, "sp_date", "审批时间", 140, "明细"),
                new CloudFieldEntity(100012, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100013, "cr_date", "制单时间", 140, "明细"),
                new CloudFieldEntity(100014, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100015, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100016, "sure_name", "登帐人", 80, "明细"),
                new CloudFieldEntity(100017, "sure_date", "登帐时间", 140, "明细"),
                new CloudFieldEntity(100018, "bill", "自编单号", 165, "明细"),
                new CloudFieldEntity(100019, "comment", "单据备注", 277, "明细")
            );

            // The list is returned as built; nothing is kept on the instance between calls.
            return fieldList;
        }

        /// <summary>
        /// Column list for the approval screen. It reuses column names from the application list
        /// with different captions: set_date reads 审批日期 (approval date) and znums reads 审批数量
        /// (approval quantity). Editing a caption in one method therefore leaves the other lists
        /// unchanged. This list adds the original-price amount jpsums, shipped and received
        /// quantities, the received amount, a shipping difference, the closing status, person and
        /// time (ov_sure, ov_name, ov_date), and the reference number cz_code.
        /// </summary>
        public CloudFieldList GetOutIndentChkqFields()
        {
            // Each call gets its own list instance.
            var fieldList = new CloudFieldList();
            // Here spsums is captioned 审批金额 (approved amount). In the application list that
            // caption belongs to chk_spsums, and spsums is shown as 结算金额 (settlement amount).
            fieldList.AddFields
            (
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100003, "set_date", "审批日期", 80, "明细"),
                new CloudFieldEntity(100020, "merchantid", "结算方编号", 100, "明细"),
                new CloudFieldEntity(100021, "merchant_name", "结算方名称", 150, "明细"),                
                new CloudFieldEntity(100004, "setdepotid", "退货仓店", 77, "明细"),
                new CloudFieldEntity(100005, "setdepot_name", "仓店名称", 99, "明细"),
                new CloudFieldEntity(100006, "depotid", "收货地", 77, "明细"),
                new CloudFieldEntity(100007, "depot_name", "收货地名称", 99, "明细"),
                new CloudFieldEntity(100008, "znums", "审批数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100009, "xpsums", "现价金额", 77, "明细", "SUM"),
                new CloudFieldEntity(180002, "spsums", "审批金额", 77, "明细", "SUM"),
                new CloudFieldEntity(100902, "jpsums", "原价金额", 88, "明细", "SUM"),
                new CloudFieldEntity(100010, "fhnums", "发货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100020, "shnums", "收货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100022, "shsums", "收货金额", 77, "明细", "SUM"),
                new CloudFieldEntity(100011, "fhcynums", "发货差异", 77, "明细", "SUM"),
                new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细"),
                new CloudFieldEntity(100011, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100012, "cr_date", "制单时间", 140, "明细"),
                new CloudFieldEntity(100013, "ov_sure", "结案状态", 80, "明细"),
                new CloudFieldEntity(100013, "ov_name", "结案人", 80, "明细"),
                new CloudFieldEntity(100014, "ov_date", "结案时间", 140, "明细"),
                new CloudFieldEntity(100013, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100014, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100015, "sure_name", "登帐人", 80, "明细"),
                new CloudFieldEntity(100016, "sure_date", "登帐时间", 140, "明细"),
                new CloudFieldEntity(100017, "cz_code", "参照单号", 165, "明细"),
                new CloudFieldEntity(100018, "bill", "自编单号", 165, "明细"),
                new CloudFieldEntity(100019, "comment", "单据备注", 277, "明细")

            );

            // Returned without any filtering or sorting.
            return fieldList;
        }

        /// <summary>
        /// Column list for the return setting screen, the longest of the five. It adds applied and
        /// approved quantities (sq_nums, chk_nums), the scanned return quantity scan_num, print
        /// count and last printer, and receiver and reviewer names and times. It also has the
        /// originating application number sq_code, the PDA status column wms_name, and courier and
        /// recipient contact columns.
        /// </summary>
        public CloudFieldList GetOutIndentSetqFields()
        {
            var fieldList = new CloudFieldList();
            // The first arguments run in order from 100001 to 100040, except spsums, which keeps
            // 180002 as in the application list.
            fieldList.AddFields
            (
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100003, "set_date", "退货日期", 80, "明细"),                
                new CloudFieldEntity(100004, "merchantid", "结算方编号", 100, "明细"),
                new CloudFieldEntity(100005, "merchant_name", "结算方名称", 150, "明细"),
                new CloudFieldEntity(100006, "setdepotid", "退货仓店", 77, "明细"),
                new CloudFieldEntity(100007, "setdepot_name", "仓店名称", 99, "明细"),
                new CloudFieldEntity(100008, "depotid", "收货地", 77, "明细"),
                new CloudFieldEntity(100009, "depot_name", "收货地名称", 99, "明细"),
                new CloudFieldEntity(100010, "sq_nums", "申请数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100011, "chk_nums", "审批数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100012, "znums", "退货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100013, "scan_num", "退货扫描数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100014, "xpsums", "现价金额", 77, "明细", "SUM"),
                new CloudFieldEntity(180002, "spsums", "结算金额", 77, "明细", "SUM"),
                new CloudFieldEntity(100015, "shnums", "收货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100016, "shcynums", "收货差异", 77, "明细", "SUM"),
                new CloudFieldEntity(100017, "salestype", "销售类型", 75, "明细"),
                new CloudFieldEntity(100018, "prn_count", "打印次数", 55, "明细"),
                new CloudFieldEntity(100019, "prn_name", "最后打印人", 75, "明细"),
                new CloudFieldEntity(100020, "prn_date", "最后打印时间", 80, "明细"),
                new CloudFieldEntity(100021, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100022, "cr_date", "制单时间", 140, "明细"),
                new CloudFieldEntity(100023, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100024, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100025, "sure_name", "登帐人", 80, "明细"),
                new CloudFieldEntity(100026, "sure_date", "登帐时间", 140, "明细"),
                new CloudFieldEntity(100027, "sq_code", "申请单号", 165, "明细"),
                 new CloudFieldEntity(100028, "getsure_name", "收货人", 75, "明细"),
                new CloudFieldEntity(100029, "getsure_date", "收货时间", 140, "明细"),
                new CloudFieldEntity(100030, "fh_name", "复核人", 75, "明细"),
                new CloudFieldEntity(100031, "fh_date", "复核时间", 140, "明细"),
                new CloudFieldEntity(100032, "cz_code", "参照单号", 165, "明细"),
                new CloudFieldEntity(100033, "bill", "自编单号", 165, "明细"),
                new CloudFieldEntity(100034, "comment", "单据备注", 277, "明细"),
                 new CloudFieldEntity(100035, "wms_name", "PDA状态", 75, "明细"),
                new CloudFieldEntity(100036, "exp_name", "快递公司", 100, "明细"),
                new CloudFieldEntity(100037, "exp_number", "快递单号", 165, "明细"),
                new CloudFieldEntity(100038, "get_address", "收件地址", 277, "明细"),
                new CloudFieldEntity(100039, "get_name", "联系人", 100, "明细"),
                new CloudFieldEntity(100040, "get_phone", "手机", 165, "明细")

            );

            // Like the other methods, this returns a newly built list on every call.
            return fieldList;
        }

        /// <summary>
        /// Column list for return records with prices. It has the same columns as
        /// GetOutIndentqFields plus the settlement-party columns (merchantid, merchant_name) after
        /// set_date and the settlement-price amount spsums after xpsums. It also passes 100 as the
        /// fourth argument for exp_name and get_name, where the plain list passes 75. In both
        /// record lists setdepotid is captioned 发货地 (shipping location), while the first three
        /// lists call it 退货仓店.
        /// </summary>
        public CloudFieldList GetOutIndentqFieldsPrice()
        {
            var fieldList = new CloudFieldList();
            // The scanned-receipt quantity fcfs_nums carries "SUM"; the last-scanner name and time
            // that follow it do not.
            fieldList.AddFields
            (
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100003, "set_date", "退货日期", 80, "明细"),
                new CloudFieldEntity(100020, "merchantid", "结算方编号", 100, "明细"),
                new CloudFieldEntity(100021, "merchant_name", "结算方名称", 150, "明细"),
                new CloudFieldEntity(100004, "setdepotid", "发货地", 88, "明细"),
                new CloudFieldEntity(100005, "setdepot_name", "发货地名称", 99, "明细"),
                new CloudFieldEntity(100006, "depotid", "收货地", 88, "明细"),
                new CloudFieldEntity(100007, "depot_name", "收货地名称", 99, "明细"),
                new CloudFieldEntity(100008, "znums", "退货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100009, "fcfs_nums", "扫描收货", 77, "明细", "SUM"),
                new CloudFieldEntity(100011, "fcfs_name", "最后扫描人", 80, "明细"),
                new CloudFieldEntity(100010, "fcfs_date", "最后扫描时间", 140, "明细"),
                new CloudFieldEntity(100012, "xpsums", "现价金额", 77, "明细", "SUM"),
                new CloudFieldEntity(100013, "spsums", "结算价金额", 77, "明细", "SUM"),
                new CloudFieldEntity(100014, "salestype", "销售类型", 75, "明细"),
                new CloudFieldEntity(100015, "prn_count", "打印次数", 55, "明细"),
                new CloudFieldEntity(100016, "prn_name", "最后打印人", 75, "明细"),
                new CloudFieldEntity(100017, "prn_date", "最后打印时间", 80, "明细"),
                new CloudFieldEntity(100018, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100019, "cr_date", "制单时间", 140, "明细"),
                new CloudFieldEntity(100020, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100021, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100022, "sure_name", "登帐人", 80, "明细"),
                new CloudFieldEntity(100023, "sure_date", "登帐时间", 140, "明细"),
                new CloudFieldEntity(100024, "cz_code", "参照单号", 165, "明细"),
                new CloudFieldEntity(100025, "bill", "自编单号", 165, "明细"),
                new CloudFieldEntity(100026, "comment", "单据备注", 277, "明细"),
                new CloudFieldEntity(100027, "get_comment", "收货备注", 277, "明细"),
                new CloudFieldEntity(100030, "exp_name", "快递公司", 100, "明细"),
                new CloudFieldEntity(100031, "exp_number", "快递单号", 165, "明细"),
                new CloudFieldEntity(100032, "get_address", "收件地址", 277, "明细"),
                new CloudFieldEntity(100033, "get_name", "联系人", 100, "明细"),
                new CloudFieldEntity(100034, "get_phone", "手机", 165,"明细")

            );

            // The caller receives the complete list in one step; there is no lazy loading.
            return fieldList;
        }

        /// <summary>
        /// Column list for return records without settlement data. Amounts appear only as the
        /// current-price total xpsums.
        /// </summary>
        public CloudFieldList GetOutIndentqFields()
        {
            var fieldList = new CloudFieldList();
            // This list and GetOutIndentqFieldsPrice are built separately. A column added or
            // recaptioned here must also be changed there if both screens should match.
            fieldList.AddFields
            (
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据"),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细"),
                new CloudFieldEntity(100003, "set_date", "退货日期", 80, "明细"),
                new CloudFieldEntity(100004, "setdepotid", "发货地", 88, "明细"),
                new CloudFieldEntity(100005, "setdepot_name", "发货地名称", 99, "明细"),
                new CloudFieldEntity(100006, "depotid", "收货地", 88, "明细"),
                new CloudFieldEntity(100007, "depot_name", "收货地名称", 99, "明细"),
                new CloudFieldEntity(100008, "znums", "退货数量", 77, "明细", "SUM"),
                new CloudFieldEntity(100009, "fcfs_nums", "扫描收货", 77, "明细", "SUM"),
                new CloudFieldEntity(100011, "fcfs_name", "最后扫描人", 80, "明细"),
                new CloudFieldEntity(100010, "fcfs_date", "最后扫描时间", 140, "明细"),
                new CloudFieldEntity(100012, "xpsums", "现价金额", 77, "明细", "SUM"),
                new CloudFieldEntity(100013, "salestype", "销售类型", 75, "明细"),
                new CloudFieldEntity(100014, "prn_count", "打印次数", 55, "明细"),
                new CloudFieldEntity(100015, "prn_name", "最后打印人", 75, "明细"),
                new CloudFieldEntity(100016, "prn_date", "最后打印时间", 80, "明细"),
                new CloudFieldEntity(100017, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100018, "cr_date", "制单时间", 140, "明细"),
                new CloudFieldEntity(100019, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100020, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100021, "sure_name", "登帐人", 80, "明细"),
                new CloudFieldEntity(100022, "sure_date", "登帐时间", 140, "明细"),
                new CloudFieldEntity(100023, "cz_code", "参照单号", 165, "明细"),
                new CloudFieldEntity(100024, "bill", "自编单号", 165, "明细"),
                new CloudFieldEntity(100025, "comment", "单据备注", 277, "明细"),
                new CloudFieldEntity(100026, "get_comment", "收货备注", 277, "明细"),
                new CloudFieldEntity(100030, "exp_name", "快递公司", 75, "明细"),
                new CloudFieldEntity(100031, "exp_number", "快递单号", 165, "明细"),
                new CloudFieldEntity(100032, "get_address", "收件地址", 277, "明细"),
                new CloudFieldEntity(100033, "get_name", "联系人", 75, "明细"),
                new CloudFieldEntity(100034, "get_phone", "手机", 165,"明细")

            );

            // Returns the new list; no instance state is touched.
            return fieldList;
        }
    }
}
