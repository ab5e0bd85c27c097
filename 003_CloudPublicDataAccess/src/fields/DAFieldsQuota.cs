/*
 * Builds the column definitions for several document list views, with one method per view. Each
 * method creates a new CloudFieldList and fills it in a single AddFields call. The entries are
 * CloudFieldEntity values given by position: a numeric id, a column key, a caption, a number that
 * varies by column, a group string (单据 or 明细), an aggregate marker ("", "SUM" or "COUNT"), true,
 * false and 0. No state is kept between calls, so each call returns an independent list that the
 * caller may change freely. GetSellJhqFields is the only method that takes input: a flag that can
 * drop the spsums column after the list is built.
 */
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Has no fields, so one instance can serve every caller, and its methods can be called in any
    /// order and any number of times.
    /// </summary>
    public class DAFieldsQuota
    {
        /// <summary>
        /// 取得限额单列表显示字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQuotaqFields()
        {
            // A new list is created on every call, so a caller that removes or edits entries does
            // not affect what later calls return.
            var result = new CloudFieldList();
            // Only the code column is grouped under 单据; every other column uses 明细. The numeric
            // first argument is not unique within this list: 100002 is used by both by_sell and
            // selltype, 100012 by ov_sure and cr_name, and 100013 by ov_name, ov_date and cr_date.
            // Code that has to find a column should therefore match on the key, as
            // GetSellJhqFields does. "SUM" is set only on the quantity and amount columns (znums,
            // spsums, xpsums, fhnums, fhsums, pfcynums). avg_discount keeps an empty marker.
            result.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据", "", true, false, 0),
                new CloudFieldEntity(100002, "by_sell", "是否发货", 65, "明细", "", true, false, 0),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100003, "set_date", "配货日期", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100004, "setdepotid", "发货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100005, "setdepot_name", "发货地名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100006, "depotid", "收货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100007, "depot_name", "收货地名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(1000021, "merchantid", "结算方", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(1000022, "merchant_name", "结算方名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100008, "znums", "配货数量", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100109, "xpsums", "现价金额", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100010, "fhnums", "发货数量", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100021, "fhsums", "发货金额", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(1000023, "avg_discount", "平均折扣", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100011, "pfcynums", "配发差异", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100012, "ov_sure", "结案状态", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100013, "ov_name", "结案人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100013, "ov_date", "结案时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100012, "cr_name", "制单人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100013, "cr_date", "制单时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100014, "chk_name", "审核人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100015, "chk_date", "审核时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100016, "sure_name", "登帐人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100017, "sure_date", "登帐时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100018, "cz_code", "参照单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100019, "bill", "自编单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100020, "comment", "单据备注", 277, "明细", "", true, false, 0),
                new CloudFieldEntity(101900, "wms_name", "PDA状态", 75, "明细", "", true, false, 0)
            );
            // Returns the 31 entries exactly as passed above, with no filtering by caller or by
            // permission.
            return result;
        }
        /// <summary>
        /// 取得销售单列表显示字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetSellqFields()
        {
            // A fresh list per call, built the same way as the quota list.
            var result = new CloudFieldList();
            // The key selltype appears twice here, with two different captions. Any lookup or
            // removal by FieldName will therefore match both entries, not just one. The ids 100010
            // and 100011 are each shared by two columns (shnums with cr_name, sfcynums with
            // cr_date). xpsums uses 190001, the same id it carries in the two pick lists below.
            // Unlike the quota list, this list has recipient-side columns (getsure_name,
            // getsure_date, shnums) and logistics columns (exp_name, exp_number).
            result.AddFields(
                new CloudFieldEntity(100001, "code", "单据编号", 165, "单据", "", true, false, 0),
                new CloudFieldEntity(100002, "selltype", "通知捡货", 66, "明细", "", true, false, 0),
                new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100003, "set_date", "发货日期", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100004, "setdepotid", "发货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100005, "setdepot_name", "发货地名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100006, "depotid", "收货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100007, "depot_name", "收货地名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100008, "znums", "发货数量", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(190001, "xpsums", "现价金额", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100009, "spsums", "结算金额", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(1000023, "avg_discount", "平均折扣", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100010, "shnums", "收货数量", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100011, "sfcynums", "收发差异", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100010, "cr_name", "制单人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100011, "cr_date", "制单时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100012, "chk_name", "审核人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100013, "chk_date", "审核时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100014, "sure_name", "登帐人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100015, "sure_date", "登帐时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100016, "getsure_name", "收货人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100017, "getsure_date", "收货时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100116, "fh_name", "复核人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100117, "fh_date", "复核时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100018, "cz_code", "参照单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100019, "bill", "自编单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100020, "comment", "单据备注", 277, "明细", "", true, false, 0),
                new CloudFieldEntity(101900, "wms_name", "PDA状态", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100033, "exp_name", "物流公司", 100, "明细", "", true, false, 0),
                new CloudFieldEntity(100034, "exp_number", "物流单号", 170, "明细", "", true, false, 0)
            );
            // Returns the list with both price columns, spsums and xpsums, always present.
            return result;
        }

        /// <summary>
        /// 取得销售单捡货列表显示字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetSellPcikqFields()
        {
            // A fresh list per call. This method takes no parameters, so its contents never vary.
            var result = new CloudFieldList();
            // Here the first six entries are grouped under 单据 rather than only code. by_pick_lv
            // and sell_order share the id 100000, and both have one-letter captions and the value
            // 25 in the fourth position. The ids 100027 (sure_name and pick_name) and 100035
            // (get_name and get_mobile) each appear twice, so a match on the key is the only way
            // to tell these columns apart. The list ends with recipient and customer columns
            // (get_*, custome_*) that the other lists lack.
            result.AddFields(
                new CloudFieldEntity(100001, "salestype", "销售类型", 75, "单据", "", true, false, 0),
                new CloudFieldEntity(100002, "tz_date", "通知发货时间", 140, "单据", "", true, false, 0),
                new CloudFieldEntity(100003, "code", "单据编号", 165, "单据", "", true, false, 0),
                new CloudFieldEntity(100000, "by_pick_lv", "L", 25, "单据", "", true, false, 0),
                new CloudFieldEntity(100000, "sell_order", "T", 25, "单据", "", true, false, 0),
                new CloudFieldEntity(200001, "dpt_tzsell_order", "店发次序", 55, "单据", "", true, false, 0), 
                new CloudFieldEntity(100004, "prn_count", "打印次数", 55, "明细", "", true, false, 0),
                new CloudFieldEntity(100005, "selltype", "单据类型", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100007, "setdepotid", "发货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100008, "setdepot_name", "发货地名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100009, "merchantid", "结算编号", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100010, "merchant_name", "结算方名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100011, "depotid", "收货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100012, "depot_name", "收货地名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100013, "box_count", "箱数", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100014, "znums", "发货数量", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100015, "box_nums", "装箱数量", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100016, "cy_nums", "差异数量", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100031, "comment", "单据备注", 277, "明细", "", true, false, 0),
                new CloudFieldEntity(190001, "xpsums", "现价金额", 77, "明细", "SUM", true, false, 0), 
                new CloudFieldEntity(100017, "spsums", "结算金额", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100018, "tz_name", "通知发货人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100019, "take_name", "最后扫描人", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100020, "take_date", "最后扫描时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100021, "prn_name", "最后打印人", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100022, "prn_date", "最后打印时间", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100023, "cr_name", "制单人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100024, "cr_date", "制单时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100025, "chk_name", "审核人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100026, "chk_date", "审核时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100027, "sure_name", "登帐人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100028, "sure_date", "登帐时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100029, "cz_code", "参照单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100030, "bill", "自编单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100032, "wms_name", "PDA状态", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100027, "pick_name", "拣货人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100033, "exp_name", "物流公司", 100, "明细", "", true, false, 0),
                new CloudFieldEntity(100034, "exp_number", "物流单号", 170, "明细", "", true, false, 0),
                new CloudFieldEntity(100035, "get_name", "收件人", 170, "明细", "", true, false, 0),
                new CloudFieldEntity(100035, "get_mobile", "收件人电话", 100, "明细", "", true, false, 0),
                new CloudFieldEntity(100036, "get_address", "收件地址", 320, "明细", "", true, false, 0),
                new CloudFieldEntity(100037, "custome_name", "客户名称", 160, "明细", "", true, false, 0),
                new CloudFieldEntity(100038, "custome_mobtel", "客户手机号", 110, "明细", "", true, false, 0),
                new CloudFieldEntity(100039, "custome_boxid", "批次号", 90, "明细", "", true, false, 0),
                new CloudFieldEntity(100040, "custome_employe_name", "店员", 90, "明细", "", true, false, 0)
            );
            // Returns all listed columns, price columns included. This method has no counterpart
            // to the byviewprice check in GetSellJhqFields.
            return result;
        }
        /// <summary>
        /// 取得销售单捡货列表显示字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetSellJhqFields(bool byviewprice = true)
        {
            // byviewprice defaults to true, so callers that pass nothing get the full list
            // including spsums.
            var result = new CloudFieldList();
            // Uses the same columns and ids as GetSellPcikqFields for the shared keys, but without
            // the leading order columns, tz_*, pick_name, cz_code and the customer columns. spsums
            // is included here so that the check below can take it out. The other price column,
            // xpsums, is not touched by that check.
            result.AddFields(
                new CloudFieldEntity(100003, "code", "单据编号", 165, "单据", "", true, false, 0),
                new CloudFieldEntity(100004, "prn_count", "打印次数", 55, "明细", "", true, false, 0),
                new CloudFieldEntity(100005, "selltype", "单据类型", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100007, "setdepotid", "发货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100008, "setdepot_name", "发货发名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100009, "merchantid", "结算编号", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100010, "merchant_name", "结算方名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100011, "depotid", "收货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100012, "depot_name", "收货地名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100013, "box_count", "箱数", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100014, "znums", "发货数量", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100015, "box_nums", "装箱数量", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100016, "cy_nums", "差异数量", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100029, "comment", "单据备注", 277, "明细", "", true, false, 0),
                new CloudFieldEntity(190001, "xpsums", "现价金额", 77, "明细", "SUM", true, false, 0), 
                new CloudFieldEntity(100017, "spsums", "结算金额", 77, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(190002, "take_name", "最后扫描人", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(190003, "take_date", "最后扫描时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100019, "prn_name", "最后打印人", 90, "明细", "", true, false, 0),
                new CloudFieldEntity(100020, "prn_date", "最后打印时间", 95, "明细", "", true, false, 0),
                new CloudFieldEntity(100021, "cr_name", "制单人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100022, "cr_date", "制单时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100023, "chk_name", "审核人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100024, "chk_date", "审核时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100025, "sure_name", "登帐人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100026, "sure_date", "登帐时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100028, "bill", "自编单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100030, "wms_name", "PDA状态", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100033, "exp_name", "物流公司", 100, "明细", "", true, false, 0),
                new CloudFieldEntity(100034, "exp_number", "物流单号", 170, "明细", "", true, false, 0),
                new CloudFieldEntity(100035, "get_name", "收件人", 100, "明细", "", true, false, 0),
                new CloudFieldEntity(100036, "get_address", "收件地址", 150, "明细", "", true, false, 0)
            );

            // Matching is done on FieldName rather than on the numeric id, which is the safer
            // choice because ids repeat across columns in these lists. For example, with
            // byviewprice = false the 32 entries become 31: only spsums is removed, and xpsums and
            // every other column stay. With true, nothing is removed.
            if (!byviewprice)
                result.RemoveAll(p => p.FieldName == "spsums");

            // The returned list reflects the flag, so callers need not filter prices again.
            return result;
        }

        /// <summary>
        /// 取得物流设定 - 物流发货确认查询字段
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetLogisticsSetQueryFields()
        {
            // A fresh list per call, built independently of the sales lists even though many keys
            // are the same.
            var result = new CloudFieldList();
            // formtype_name is the only column in this document marked "COUNT"; the numeric
            // columns box_count, ok_box_count, st_weight and znums use "SUM". The first two
            // entries are grouped under 单据 and the rest under 明细. The id 100028 is shared by
            // st_weight and logst_set_date, so these two can only be told apart by key. The
            // setdepot_name caption is written the same way as in GetSellJhqFields, which differs
            // from the caption used in the quota and sales lists.
            result.AddFields(
                new CloudFieldEntity(100002, "formtype_name", "业务类别", 75, "单据", "COUNT", true, false, 0),
                new CloudFieldEntity(100003, "code", "单据编号", 165, "单据", "", true, false, 0),
                new CloudFieldEntity(100004, "selltype", "单据类型", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100005, "set_date", "发货日期", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100006, "setdepotid", "发货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100007, "setdepot_name", "发货发名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100008, "depotid", "收货地", 77, "明细", "", true, false, 0),
                new CloudFieldEntity(100009, "depot_name", "收货地名称", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100010, "salestype", "销售类型", 75, "明细", "", true, false, 0),
                new CloudFieldEntity(100011, "box_count", "箱数", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100012, "ok_box_count", "确认箱数", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100028, "st_weight", "重量", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100013, "exp_name", "物流公司", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100014, "exp_number", "快递单号", 99, "明细", "", true, false, 0),
                new CloudFieldEntity(100015, "znums", "发货数量", 70, "明细", "SUM", true, false, 0),
                new CloudFieldEntity(100018, "exp_set_name", "物流发货确认", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100019, "exp_set_date", "物流发货日期", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100028, "logst_set_date", "寄件时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100020, "chk_name", "审核人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100021, "chk_date", "审核时间", 140, "明细", "", true, false, 0),
                new CloudFieldEntity(100022, "sure_name", "登帐人", 80, "明细", "", true, false, 0),
                new CloudFieldEntity(100023, "sure_date", "登帐时间", 140, "明细", "", true, false, 0),                
                new CloudFieldEntity(100024, "cz_code", "参照单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100025, "bill", "自编单号", 165, "明细", "", true, false, 0),
                new CloudFieldEntity(100026, "comment", "单据备注", 277, "明细", "", true, false, 0),
                new CloudFieldEntity(100027, "wms_name", "PDA状态", 75, "明细", "", true, false, 0)
            );
            // Returns all 26 entries, with no price columns in this list.
            return result;
        }
    }
}
