/*
 * Builds the column definitions for two franchise delivery-note screens: the order
 * shipped-quantity query (加盟订单发货数量查询) and the transfer-allocation view (加盟转配). Each method creates
 * a new CloudFieldList, appends CloudFieldEntity entries in a fixed sequence and returns it. The
 * class has no fields, so the two methods share no state and can be called in any order or
 * repeatedly. Each entry pairs a key string such as set_date or znums with a Chinese caption.
 * Quantity and amount entries pass SUM where every other entry passes an empty string.
 */
using Cloud.Public.Entity;
using Cloud.Public.Domain;

using System.Data.SqlClient;


namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// No fields are declared, and every list and entry is created with new inside the method that
    /// returns it, so one call's result is never handed out again by a later call.
    /// </summary>
    public class DAFieldsDepotSell
    {

        #region 加盟-发货单确认

        #region 加盟订单发货数量查询
        /// <summary>
        /// Returns the entries for the shipped-quantity query. Compared with GetSelljhqFields it
        /// captions set_date as planned shipping date (计划发货日期) with 90 rather than 80 as the fourth
        /// argument. It also keeps the settlement amount spsums and adds the receiving remark
        /// get_comment, but has none of the three box-count entries.
        /// </summary>
        public CloudFieldList GetSellqFields()
        {
            // A fresh list per call means a caller that edits the returned list cannot affect what
            // the next call returns.
            CloudFieldList cloudFieldList = new CloudFieldList();

            CloudFieldEntity fieldEntity;
            // Only this document-number entry uses the group string 单据; every later entry in both
            // methods uses 明细. Every entry in the file passes true then false as its two booleans.
            fieldEntity = new CloudFieldEntity(100001, "code", "单据编号", 165, "单据", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100003, "set_date", "计划发货日期", 90, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100004, "setdepotid", "发货地", 77, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100005, "setdepot_name", "发货地名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Receiving location pair depotid and depot_name reuse the numbers 100004 and 100005
            // given to the shipping location pair just above; only the key strings and captions
            // tell the two pairs apart.
            fieldEntity = new CloudFieldEntity(100004, "depotid", "收货地", 77, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100005, "depot_name", "收货地名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            // Shipped quantity znums and scan-received quantity fcfs_nums carry SUM. So does every
            // quantity and amount entry after them, while ids, names, dates, people and remarks
            // pass an empty string in that position.
            fieldEntity = new CloudFieldEntity(100008, "znums", "发货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100019, "fcfs_nums", "扫描收货", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // The current-price amount xpsums and the settlement amount spsums. spsums (100020)
            // appears only in this method; the transfer list keeps xpsums alone.
            fieldEntity = new CloudFieldEntity(100009, "xpsums", "现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100020, "spsums", "结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Creator, shipper and receiver each get a name entry with 80 and a time entry with
            // 140, always in that order.
            fieldEntity = new CloudFieldEntity(100010, "cr_name", "制单人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100011, "cr_date", "制单时间", 140, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100012, "sure_name", "发货人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100013, "sure_date", "发货时间", 140, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100014, "getsure_name", "收货人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100015, "getsure_date", "收货时间", 140, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100016, "cz_code", "参照单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100017, "bill", "自编单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100018, "comment", "单据备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // The receiving remark get_comment exists only in this list. Like comment, it uses
            // 277, the largest fourth argument in the file.
            fieldEntity = new CloudFieldEntity(100021, "get_comment", "收货备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);




            // The PDA status entry wms_name sits after the remarks and before the two logistics
            // entries, exp_name (物流公司) and exp_number (物流单号).
            fieldEntity = new CloudFieldEntity(101900, "wms_name", "PDA状态", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            //物流信息
            fieldEntity = new CloudFieldEntity(100033, "exp_name", "物流公司", 100, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100034, "exp_number", "物流单号", 170, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            return cloudFieldList;
        }
        #endregion

        #region 加盟转配
        /// <summary>
        /// Returns the entries for the transfer-allocation view. It follows the same sequence as
        /// GetSellqFields, but set_date is captioned shipping date (发货日期) with 80. It inserts three
        /// box-count totals after fcfs_nums and drops spsums and get_comment.
        /// </summary>
        public CloudFieldList GetSelljhqFields()
        {
            CloudFieldList cloudFieldList = new CloudFieldList();

            CloudFieldEntity fieldEntity;
            fieldEntity = new CloudFieldEntity(100001, "code", "单据编号", 165, "单据", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100002, "selltype", "单据类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100003, "set_date", "发货日期", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100004, "setdepotid", "发货地", 77, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100005, "setdepot_name", "发货地名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100004, "depotid", "收货地", 77, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100005, "depot_name", "收货地名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100008, "znums", "发货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100019, "fcfs_nums", "扫描收货", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            // Total boxes z_box_nums, confirmed boxes ok_box_nums and box difference cy_box_nums
            // all reuse 100019 from fcfs_nums, so only their key strings and captions distinguish
            // them; each carries SUM.
            fieldEntity = new CloudFieldEntity(100019, "z_box_nums", "总箱数", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100019, "ok_box_nums", "确认箱数", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100019, "cy_box_nums", "差异箱数", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Only the current-price amount is listed here; no settlement amount entry follows.
            fieldEntity = new CloudFieldEntity(100009, "xpsums", "现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100901, "salestype", "销售类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100010, "cr_name", "制单人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100011, "cr_date", "制单时间", 140, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100012, "sure_name", "发货人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100013, "sure_date", "发货时间", 140, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100014, "getsure_name", "收货人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100015, "getsure_date", "收货时间", 140, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100016, "cz_code", "参照单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100017, "bill", "自编单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // The document remark is the last text entry; no receiving-remark entry is added
            // before the PDA and logistics entries.
            fieldEntity = new CloudFieldEntity(100018, "comment", "单据备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);




            fieldEntity = new CloudFieldEntity(101900, "wms_name", "PDA状态", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            //物流信息
            fieldEntity = new CloudFieldEntity(100033, "exp_name", "物流公司", 100, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100034, "exp_number", "物流单号", 170, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            return cloudFieldList;
        }
        #endregion

        #endregion
    }
}
