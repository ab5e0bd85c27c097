/*
 * Builds fixed column definitions for production document lists: plans, make orders, cutting
 * notices, inbound notices, inbound documents, return notices and return documents. Each public
 * method creates a new CloudFieldList, passes it a hard-coded set of CloudFieldEntity values
 * through AddFields, and returns it, so calls share no state and may come in any order. Every
 * entry has the same shape: a numeric id, a field key such as code or znums, a Chinese caption, a
 * number, a group label, an aggregate marker that is SUM only on quantity and amount columns, and
 * true. Only the inbound method that takes a flag changes its output by input.
 */
using Cloud.Public.Entity;
using Cloud.Public.Domain;
using System.Data.SqlClient;

namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Has no fields, so every method is an independent factory and one instance can serve any
    /// number of calls without affecting their results.
    /// </summary>
    public class DAFieldsProduce
    {
        /// <summary>
        /// 生产--生产计划----列表字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQueryPlanFields()
        {
            // A new list is made on each call, so a caller that edits the returned list does not
            // change what later calls return.
            CloudFieldList CFL = new CloudFieldList();
            // The first entry is grouped under 单据 and every later one under 明细, a split that all
            // the methods here keep. Entries are passed in argument order, not id order: salestype
            // carries 100901 yet sits between the 100011 and 100012 entries. That gives 21 entries
            // in all.
            CFL.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 190, "单据", "", true),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细", "", true),
                new CloudFieldEntity(100003, "set_date", "计划日期", 83, "明细", "", true),
                new CloudFieldEntity(100004, "supplierid", "供应商", 77, "明细", "", true),
                new CloudFieldEntity(100005, "supplier_name", "供应商名称", 99, "明细", "", true),
                new CloudFieldEntity(100006, "depotid", "计划仓库", 77, "明细", "", true),
                new CloudFieldEntity(100007, "depot_name", "仓库名称", 99, "明细", "", true),
                new CloudFieldEntity(100008, "znums", "计划数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true),
                new CloudFieldEntity(100010, "cznums", "制单数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100011, "cynums", "制单差异", 77, "明细", "SUM", true),
                new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true),
                new CloudFieldEntity(100012, "cr_name", "制单人", 69, "明细", "", true),
                new CloudFieldEntity(100013, "cr_date", "制单时间", 144, "明细", "", true),
                new CloudFieldEntity(100014, "chk_name", "审核人", 69, "明细", "", true),
                new CloudFieldEntity(100015, "chk_date", "审核时间", 144, "明细", "", true),
                new CloudFieldEntity(100016, "sure_name", "登帐人", 69, "明细", "", true),
                new CloudFieldEntity(100017, "sure_date", "登帐时间", 144, "明细", "", true),
                new CloudFieldEntity(100018, "cz_code", "参照单号", 190, "明细", "", true),
                new CloudFieldEntity(100019, "bill", "自编单号", 190, "明细", "", true),
                new CloudFieldEntity(100020, "comment", "单据备注", 277, "明细", "", true)
                );
            // Returns the list filled above; the method has no branch, so the result is the same
            // on every call.
            return CFL;
        }
        /// <summary>
        /// 生产--生产制单----列表字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQueryMakeFields()
        {
            // Same construction as the plan list, with a new list per call.
            CloudFieldList CFL = new CloudFieldList();
            // Uses the same keys, ids and order as the plan list; only captions differ. set_date,
            // depotid, znums, cznums and cynums are captioned for a make order here, so code that
            // reads these columns by key sees one shape for both lists, while the headings change.
            CFL.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 190, "单据", "", true),
                new CloudFieldEntity(100002, "selltype", "单据类型", 69, "明细", "", true),
                new CloudFieldEntity(100003, "set_date", "制造日期", 83, "明细", "", true),
                new CloudFieldEntity(100004, "supplierid", "供应商", 77, "明细", "", true),
                new CloudFieldEntity(100005, "supplier_name", "供应商名称", 99, "明细", "", true),
                new CloudFieldEntity(100006, "depotid", "收货仓库", 77, "明细", "", true),
                new CloudFieldEntity(100007, "depot_name", "仓库名称", 99, "明细", "", true),
                new CloudFieldEntity(100008, "znums", "制单数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true),
                new CloudFieldEntity(100010, "cznums", "裁床数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100011, "cynums", "裁床差异", 77, "明细", "SUM", true),
                new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true),
                new CloudFieldEntity(100012, "cr_name", "制单人", 69, "明细", "", true),
                new CloudFieldEntity(100013, "cr_date", "制单时间", 144, "明细", "", true),
                new CloudFieldEntity(100014, "chk_name", "审核人", 69, "明细", "", true),
                new CloudFieldEntity(100015, "chk_date", "审核时间", 144, "明细", "", true),
                new CloudFieldEntity(100016, "sure_name", "登帐人", 69, "明细", "", true),
                new CloudFieldEntity(100017, "sure_date", "登帐时间", 144, "明细", "", true),
                new CloudFieldEntity(100018, "cz_code", "参照单号", 190, "明细", "", true),
                new CloudFieldEntity(100019, "bill", "自编单号", 190, "明细", "", true),
                new CloudFieldEntity(100020, "comment", "单据备注", 277, "明细", "", true)
                );
            // Returns the 21-entry list.
            return CFL;
        }
        /// <summary>
        /// 生产--加工裁床通知----列表字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQueryPlanskedFields()
        {
            // Builds the cutting-notice list in a new object on each call.
            CloudFieldList CFL = new CloudFieldList();
            // Has no cznums or cynums columns, so it holds 19 entries. From cr_name onward the ids
            // are one higher than in the plan list: here 100013 is cr_name, while in the plan list
            // 100013 is cr_date. Code that looks up a column should match on the key, since the
            // same id can name a different key in another method.
            CFL.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 190, "单据", "", true),
                new CloudFieldEntity(100002, "selltype", "单据类型", 69, "明细", "", true),
                new CloudFieldEntity(100003, "set_date", "裁床日期", 83, "明细", "", true),
                new CloudFieldEntity(100004, "supplierid", "供应商", 77, "明细", "", true),
                new CloudFieldEntity(100005, "supplier_name", "供应商名称", 99, "明细", "", true),
                new CloudFieldEntity(100006, "depotid", "裁床仓库", 77, "明细", "", true),
                new CloudFieldEntity(100007, "depot_name", "仓库名称", 99, "明细", "", true),
                new CloudFieldEntity(100008, "znums", "裁床数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true),
                new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true),
                new CloudFieldEntity(100013, "cr_name", "制单人", 69, "明细", "", true),
                new CloudFieldEntity(100014, "cr_date", "制单时间", 144, "明细", "", true),
                new CloudFieldEntity(100015, "chk_name", "审核人", 69, "明细", "", true),
                new CloudFieldEntity(100016, "chk_date", "审核时间", 144, "明细", "", true),
                new CloudFieldEntity(100017, "sure_name", "登帐人", 69, "明细", "", true),
                new CloudFieldEntity(100018, "sure_date", "登帐时间", 144, "明细", "", true),
                new CloudFieldEntity(100019, "cz_code", "参照单号", 190, "明细", "", true),
                new CloudFieldEntity(100020, "bill", "自编单号", 190, "明细", "", true),
                new CloudFieldEntity(100021, "comment", "单据备注", 277, "明细", "", true)
                );
            // Returns the 19-entry list.
            return CFL;
        }

        /// <summary>
        /// 生产--委外加工入库----列表字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQueryIndepotPlanFields()
        {
            // Builds the inbound-notice list in a new object on each call.
            CloudFieldList CFL = new CloudFieldList();
            // Keeps the plan-list layout with inbound captions, where cznums and cynums are the
            // stored quantity and its difference against the notice quantity. It adds wms_name at
            // the end with id 101900, outside the 1000xx run, giving 22 entries.
            CFL.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 190, "单据", "", true),
                new CloudFieldEntity(100002, "selltype", "单据类型", 69, "明细", "", true),
                new CloudFieldEntity(100003, "set_date", "通知日期", 83, "明细", "", true),
                new CloudFieldEntity(100004, "supplierid", "供应商", 77, "明细", "", true),
                new CloudFieldEntity(100005, "supplier_name", "供应商名称", 99, "明细", "", true),
                new CloudFieldEntity(100006, "depotid", "入库仓库", 77, "明细", "", true),
                new CloudFieldEntity(100007, "depot_name", "仓库名称", 99, "明细", "", true),
                new CloudFieldEntity(100008, "znums", "通知数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true),
                new CloudFieldEntity(100010, "cznums", "入库数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100011, "cynums", "入库差异", 77, "明细", "SUM", true),
                new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true),
                new CloudFieldEntity(100012, "cr_name", "制单人", 69, "明细", "", true),
                new CloudFieldEntity(100013, "cr_date", "制单时间", 144, "明细", "", true),
                new CloudFieldEntity(100014, "chk_name", "审核人", 69, "明细", "", true),
                new CloudFieldEntity(100015, "chk_date", "审核时间", 144, "明细", "", true),
                new CloudFieldEntity(100016, "sure_name", "登帐人", 69, "明细", "", true),
                new CloudFieldEntity(100017, "sure_date", "登帐时间", 144, "明细", "", true),
                new CloudFieldEntity(100018, "cz_code", "参照单号", 190, "明细", "", true),
                new CloudFieldEntity(100019, "bill", "自编单号", 190, "明细", "", true),
                new CloudFieldEntity(100020, "comment", "单据备注", 277, "明细", "", true),
                new CloudFieldEntity(101900, "wms_name", "PDA状态", 75, "明细", "", true)
                );
            // Returns the 22-entry list.
            return CFL;
        }
        /// <summary>
        /// 生产--加工入库----列表字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQueryIndepotFields()
        {
            // Builds the inbound-document list in a new object on each call.
            CloudFieldList CFL = new CloudFieldList();
            // Drops cznums and cynums and adds print columns prn_count, prn_name and prn_date
            // after salestype, for 23 entries. Here salestype takes 100010 and wms_name 100023,
            // rather than the 100901 and 101900 those keys get in the notice lists, so ids again
            // differ by method for the same key.
            CFL.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 190, "单据", "", true),
                new CloudFieldEntity(100002, "selltype", "单据类型", 69, "明细", "", true),
                new CloudFieldEntity(100003, "set_date", "入库日期", 83, "明细", "", true),
                new CloudFieldEntity(100004, "supplierid", "供应商", 77, "明细", "", true),
                new CloudFieldEntity(100005, "supplier_name", "供应商名称", 99, "明细", "", true),
                new CloudFieldEntity(100006, "depotid", "入库仓库", 77, "明细", "", true),
                new CloudFieldEntity(100007, "depot_name", "仓库名称", 99, "明细", "", true),
                new CloudFieldEntity(100008, "znums", "入库数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true),
                new CloudFieldEntity(100010, "salestype", "销售类型", 75, "明细", "", true),
                new CloudFieldEntity(100011, "prn_count", "打印次数", 55, "明细", "", true),
                new CloudFieldEntity(100012, "prn_name", "最后打印人", 75, "明细", "", true),
                new CloudFieldEntity(100013, "prn_date", "最后打印时间", 80, "明细", "", true),
                new CloudFieldEntity(100014, "cr_name", "制单人", 69, "明细", "", true),
                new CloudFieldEntity(100015, "cr_date", "制单时间", 144, "明细", "", true),
                new CloudFieldEntity(100016, "chk_name", "审核人", 69, "明细", "", true),
                new CloudFieldEntity(100017, "chk_date", "审核时间", 144, "明细", "", true),
                new CloudFieldEntity(100018, "sure_name", "登帐人", 69, "明细", "", true),
                new CloudFieldEntity(100019, "sure_date", "登帐时间", 144, "明细", "", true),
                new CloudFieldEntity(100020, "cz_code", "参照单号", 190, "明细", "", true),
                new CloudFieldEntity(100021, "bill", "自编单号", 190, "明细", "", true),
                new CloudFieldEntity(100022, "comment", "单据备注", 277, "明细", "", true),
                new CloudFieldEntity(100023, "wms_name", "PDA状态", 75, "明细", "", true)
                );
            // Returns the 23-entry list.
            return CFL;
        }
        /// <summary>
        /// 生产--加工入库----列表字段-转权限
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQueryPowerIndepotFields(bool byViewpirce)
        {
            // byViewpirce decides whether the settlement amount column spsums appears; every other
            // column is added whatever its value.
            CloudFieldList CFL = new CloudFieldList();
            // The first batch ends with the box quantity columns box_nums and box_cynums, both
            // marked SUM like znums; spsums, if added, must follow them.
            CFL.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 190, "单据", "", true),
                new CloudFieldEntity(100002, "selltype", "单据类型", 69, "明细", "", true),
                new CloudFieldEntity(100003, "set_date", "入库日期", 83, "明细", "", true),
                new CloudFieldEntity(100004, "supplierid", "供应商", 77, "明细", "", true),
                new CloudFieldEntity(100005, "supplier_name", "供应商名称", 99, "明细", "", true),
                new CloudFieldEntity(100006, "depotid", "入库仓库", 77, "明细", "", true),
                new CloudFieldEntity(100007, "depot_name", "仓库名称", 99, "明细", "", true),
                new CloudFieldEntity(100008, "znums", "入库数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100008, "box_nums", "装箱数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100008, "box_cynums", "装箱差异", 77, "明细", "SUM", true)
                );
            // The list is built in three AddFields calls so that spsums, when present, lands
            // between box_cynums and salestype. With false, 10 plus 17 entries are passed, 27 in
            // total; with true, 28.
            if (byViewpirce)
            {
                // Adds only spsums, with the same id, group and SUM marker it has in the lists
                // without a flag.
                CFL.AddFields(
                     new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true)
                    );
            }

            // The closing batch adds review columns fh_name and fh_date after sure_date, and
            // make_code after cz_code; make_code appears in no other list here. wms_name ends the
            // list as in the plain inbound version.
            CFL.AddFields(
                new CloudFieldEntity(100010, "salestype", "销售类型", 75, "明细", "", true),
                new CloudFieldEntity(100011, "prn_count", "打印次数", 55, "明细", "", true),
                new CloudFieldEntity(100012, "prn_name", "最后打印人", 75, "明细", "", true),
                new CloudFieldEntity(100013, "prn_date", "最后打印时间", 80, "明细", "", true),
                new CloudFieldEntity(100014, "cr_name", "制单人", 69, "明细", "", true),
                new CloudFieldEntity(100015, "cr_date", "制单时间", 144, "明细", "", true),
                new CloudFieldEntity(100016, "chk_name", "审核人", 69, "明细", "", true),
                new CloudFieldEntity(100017, "chk_date", "审核时间", 144, "明细", "", true),
                new CloudFieldEntity(100018, "sure_name", "登帐人", 69, "明细", "", true),
                new CloudFieldEntity(100019, "sure_date", "登帐时间", 144, "明细", "", true),
                new CloudFieldEntity(100120, "fh_name", "复核人", 69, "明细", "", true),
                new CloudFieldEntity(100121, "fh_date", "复核时间", 144, "明细", "", true),
                new CloudFieldEntity(100022, "cz_code", "参照单号", 190, "明细", "", true),
                new CloudFieldEntity(100023, "make_code", "制造单号", 190, "明细", "", true),
                new CloudFieldEntity(100024, "bill", "自编单号", 190, "明细", "", true),
                new CloudFieldEntity(100025, "comment", "单据备注", 277, "明细", "", true),
                new CloudFieldEntity(100026, "wms_name", "PDA状态", 75, "明细", "", true)
                );

            // Returns the list, whose length depends on the flag as traced above.
            return CFL;
        }
        /// <summary>
        /// 生产退厂通知单--列表字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQueryOutdepotPlanFields()
        {
            // Builds the return-notice list in a new object on each call.
            CloudFieldList CFL = new CloudFieldList();
            // Has the same 22-key layout as the inbound notice list, with return captions and with
            // the numeric argument set to 165, 80, 88 and 140 on several columns where the other
            // lists use 190, 83, 77 and 144; wms_name again carries 101900.
            CFL.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据", "", true),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细", "", true),
                new CloudFieldEntity(100003, "set_date", "通知日期", 80, "明细", "", true),
                new CloudFieldEntity(100004, "supplierid", "供应商", 77, "明细", "", true),
                new CloudFieldEntity(100005, "supplier_name", "供应商名称", 99, "明细", "", true),
                new CloudFieldEntity(100006, "depotid", "退厂仓库", 88, "明细", "", true),
                new CloudFieldEntity(100007, "depot_name", "仓库名称", 99, "明细", "", true),
                new CloudFieldEntity(100008, "znums", "通知数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true),
                new CloudFieldEntity(100010, "cznums", "退厂数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100011, "cynums", "退厂差异", 77, "明细", "SUM", true),
                new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true),
                new CloudFieldEntity(100012, "cr_name", "制单人", 80, "明细", "", true),
                new CloudFieldEntity(100013, "cr_date", "制单时间", 140, "明细", "", true),
                new CloudFieldEntity(100014, "chk_name", "审核人", 80, "明细", "", true),
                new CloudFieldEntity(100015, "chk_date", "审核时间", 140, "明细", "", true),
                new CloudFieldEntity(100016, "sure_name", "登帐人", 80, "明细", "", true),
                new CloudFieldEntity(100017, "sure_date", "登帐时间", 140, "明细", "", true),
                new CloudFieldEntity(100018, "cz_code", "参照单号", 165, "明细", "", true),
                new CloudFieldEntity(100019, "bill", "自编单号", 165, "明细", "", true),
                new CloudFieldEntity(100020, "comment", "单据备注", 277, "明细", "", true),
                new CloudFieldEntity(101900, "wms_name", "PDA状态", 75, "明细", "", true)
                );
            // Returns the 22-entry list.
            return CFL;
        }
        /// <summary>
        /// 生产---退厂单--列表字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQueryOutdepotFields()
        {
            // Builds the return-document list in a new object on each call.
            CloudFieldList CFL = new CloudFieldList();
            // Follows the inbound-document layout and adds review columns fh_name and fh_date with
            // ids 100112 and 100113. Here they come right after the print columns and before
            // cr_name, while the flag-driven inbound list places them after sure_date. The list
            // has 25 entries.
            CFL.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据", "", true),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细", "", true),
                new CloudFieldEntity(100003, "set_date", "退厂日期", 80, "明细", "", true),
                new CloudFieldEntity(100004, "supplierid", "供应商", 77, "明细", "", true),
                new CloudFieldEntity(100005, "supplier_name", "供应商名称", 99, "明细", "", true),
                new CloudFieldEntity(100006, "depotid", "退厂仓库", 88, "明细", "", true),
                new CloudFieldEntity(100007, "depot_name", "仓库名称", 99, "明细", "", true),
                new CloudFieldEntity(100008, "znums", "退厂数量", 77, "明细", "SUM", true),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true),
                new CloudFieldEntity(100010, "salestype", "销售类型", 75, "明细", "", true),
                new CloudFieldEntity(100011, "prn_count", "打印次数", 55, "明细", "", true),
                new CloudFieldEntity(100012, "prn_name", "最后打印人", 75, "明细", "", true),
                new CloudFieldEntity(100013, "prn_date", "最后打印时间", 80, "明细", "", true),
                new CloudFieldEntity(100112, "fh_name", "复核人", 80, "明细", "", true),
                new CloudFieldEntity(100113, "fh_date", "复核时间", 140, "明细", "", true),
                new CloudFieldEntity(100014, "cr_name", "制单人", 80, "明细", "", true),
                new CloudFieldEntity(100015, "cr_date", "制单时间", 140, "明细", "", true),
                new CloudFieldEntity(100016, "chk_name", "审核人", 80, "明细", "", true),
                new CloudFieldEntity(100017, "chk_date", "审核时间", 140, "明细", "", true),
                new CloudFieldEntity(100018, "sure_name", "登帐人", 80, "明细", "", true),
                new CloudFieldEntity(100019, "sure_date", "登帐时间", 140, "明细", "", true),
                new CloudFieldEntity(100020, "cz_code", "参照单号", 165, "明细", "", true),
                new CloudFieldEntity(100021, "bill", "自编单号", 165, "明细", "", true),
                new CloudFieldEntity(100022, "comment", "单据备注", 277, "明细", "", true),
                new CloudFieldEntity(100023, "wms_name", "PDA状态", 75, "明细", "", true)
                );
            // Returns the 25-entry list.
            return CFL;
        }
    }
}
