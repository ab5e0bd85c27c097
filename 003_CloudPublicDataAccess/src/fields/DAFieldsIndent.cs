/*
 * Builds the column definitions for the order, replenishment, distribution, consignment and buyout
 * document screens; per the region titles, each list serves that kind's query, edit, review and
 * posting screens. Each method creates its own CloudFieldList, appends CloudFieldEntity entries in
 * a fixed sequence and returns it. The class keeps no fields, so calls are independent and can
 * come in any order. All the methods follow one shared sequence: number, type, date, store,
 * warehouse, totals, differences, close-out, people, own number and remark. They differ in
 * captions and in which amount, adjustment, return and logistics entries they include.
 */
using Cloud.Public.Entity;
using Cloud.Public.Domain;

using System.Data.SqlClient;


namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Each method's list and entries are created with new on every call, so a returned list
    /// belongs to its caller alone. The sequences are copied out per method rather than shared, so
    /// a change to a common entry has to be repeated in each method that lists it.
    /// </summary>
    public class DAFieldsIndent
    {

        #region 订货查询、订货修改、订货审核、订货登帐

        /// <summary>
        /// Returns the entries for order documents (订货). Only this list and GetQueryDhFieldsbyback
        /// include the order adjustment count tz_nums. It carries all six amount entries: xpsums
        /// and spsums for the order, phxpsums and phspsums for allocation, and fxpsums and fspsums
        /// for shipment.
        /// </summary>
        public CloudFieldList GetQueryDhFields()
        {
            CloudFieldList cloudFieldList = new CloudFieldList();

            CloudFieldEntity fieldEntity;
            // Only the document number uses group 单据; every other entry in this file uses 明细.
            // Every entry passes true then false as its two booleans.
            fieldEntity = new CloudFieldEntity(100100, "code", "单据编号", 165, "单据", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100200, "selltype", "单据类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // The key stays set_date in every method while the caption changes with the kind: 订货日期
            // here, then 补货日期, 铺货日期, 代销日期 and 买断日期. It gets 80, unlike the 130 of the time entries
            // further down.
            fieldEntity = new CloudFieldEntity(100300, "set_date", "订货日期", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Store pair depotid/depot_name is followed by warehouse pair
            // setdepotid/setdepot_name. In every method of this file the ids get 88 and the names
            // get 99.
            fieldEntity = new CloudFieldEntity(100400, "depotid", "订货店铺", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100500, "depot_name", "店铺名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100600, "setdepotid", "发货仓库", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100700, "setdepot_name", "仓库名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Order quantity znums carries SUM. So do all the quantity, amount and difference
            // entries, while ids, names, times, people and remarks pass an empty string.
            fieldEntity = new CloudFieldEntity(100701, "znums", "订货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Settlement amount spsums comes before current-price amount xpsums, the reverse of
            // the allocation and shipment pairs below, where the current-price entry comes first.
            fieldEntity = new CloudFieldEntity(100800, "spsums", "结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100801, "xpsums", "现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Allocation quantity phnums and actual allocation quantity sj_phnums; sj_phnums is
            // the only total given 80 instead of 77.
            fieldEntity = new CloudFieldEntity(100900, "phnums", "配货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100905, "sj_phnums", "实际配货数量", 80, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Order adjustment count tz_nums reuses 100900 from phnums; the key string is what
            // separates them.
            fieldEntity = new CloudFieldEntity(100900, "tz_nums", "订单调整数", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100911, "phxpsums", "配货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100910, "phspsums", "配货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            // Order-versus-allocation difference phcynums. The key is the same in every method and
            // only the caption changes: 订配, 补配, 铺配, 代配, 买配差异.
            fieldEntity = new CloudFieldEntity(100901, "phcynums", "订配差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Shipped quantity fhnums, its current-price and settlement amounts, and the
            // order-versus-shipped difference fhcynums. The amount entries use 119114 and 119113,
            // outside the 1009xx numbers of the quantities.
            fieldEntity = new CloudFieldEntity(100902, "fhnums", "发货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119114, "fxpsums", "发货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119113, "fspsums", "发货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100903, "fhcynums", "订发差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Close-out name and time ov_name/ov_date come right after the shipment totals in
            // every method of this file.
            fieldEntity = new CloudFieldEntity(119111, "ov_name", "结案人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119112, "ov_date", "结案时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100904, "salestype", "销售类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Creator, reviewer and poster (登帐人) name/time pairs follow in that order in every
            // method. Each name gets 80 and each time gets 130.
            fieldEntity = new CloudFieldEntity(101000, "cr_name", "制单人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101100, "cr_date", "制单时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101200, "chk_name", "审核人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101300, "chk_date", "审核时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101400, "sure_name", "登帐人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101500, "sure_date", "登帐时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Own document number bill and remark comment end the list; order documents add no
            // logistics entries.
            fieldEntity = new CloudFieldEntity(101700, "bill", "自编单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101800, "comment", "单据备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            return cloudFieldList;
        }



        /// <summary>
        /// Returns the same entries as GetQueryDhFields in the same sequence, with two extra
        /// entries after the order amounts: the return/exchange rate backrate and the return date
        /// backdate. The two sequences are kept separately, so an edit to a shared entry must be
        /// made in both.
        /// </summary>
        public CloudFieldList GetQueryDhFieldsbyback()
        {
            CloudFieldList cloudFieldList = new CloudFieldList();

            CloudFieldEntity fieldEntity;
            fieldEntity = new CloudFieldEntity(100100, "code", "单据编号", 165, "单据", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100200, "selltype", "单据类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100300, "set_date", "订货日期", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100400, "depotid", "订货店铺", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100500, "depot_name", "店铺名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100600, "setdepotid", "发货仓库", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100700, "setdepot_name", "仓库名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100701, "znums", "订货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100800, "spsums", "结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100801, "xpsums", "现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

             // backrate and backdate pass an empty string rather than SUM and use 77 like the
             // totals around them; their numbers 120111 and 120112 occur nowhere else in the file.
             fieldEntity = new CloudFieldEntity(120111, "backrate", "退换货率", 77, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(120112, "backdate", "退货日期", 77, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // From here to the end the entries match GetQueryDhFields one for one, including
            // tz_nums.
            fieldEntity = new CloudFieldEntity(100900, "phnums", "配货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100905, "sj_phnums", "实际配货数量", 80, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100900, "tz_nums", "订单调整数", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100911, "phxpsums", "配货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100910, "phspsums", "配货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100901, "phcynums", "订配差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100902, "fhnums", "发货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119114, "fxpsums", "发货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119113, "fspsums", "发货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100903, "fhcynums", "订发差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(119111, "ov_name", "结案人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119112, "ov_date", "结案时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100904, "salestype", "销售类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101000, "cr_name", "制单人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101100, "cr_date", "制单时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101200, "chk_name", "审核人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101300, "chk_date", "审核时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101400, "sure_name", "登帐人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101500, "sure_date", "登帐时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101700, "bill", "自编单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101800, "comment", "单据备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            return cloudFieldList;
        }
        #endregion

        #region 补货查询、补货修改、补货审核、补货登帐

        /// <summary>
        /// Returns the entries for replenishment documents (补货). Compared with the order list it
        /// has no tz_nums and appends three logistics entries at the end. It keeps all six amount
        /// entries.
        /// </summary>
        public CloudFieldList GetQueryBhFields()
        {
            CloudFieldList cloudFieldList = new CloudFieldList();

            CloudFieldEntity fieldEntity;
            fieldEntity = new CloudFieldEntity(100100, "code", "单据编号", 165, "单据", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100200, "selltype", "单据类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100300, "set_date", "补货日期", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100400, "depotid", "补货店铺", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100500, "depot_name", "店铺名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100600, "setdepotid", "发货仓库", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100700, "setdepot_name", "仓库名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Replenishment quantity keeps the key znums and number 100701 used for the order
            // quantity; only the caption 补货数量 differs.
            fieldEntity = new CloudFieldEntity(100701, "znums", "补货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100800, "spsums", "结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100801, "xpsums", "现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100900, "phnums", "配货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100905, "sj_phnums", "实际配货数量", 80, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100911, "phxpsums", "配货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100910, "phspsums", "配货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            // Difference captions here are 补配差异 and, further down, 补发差异.
            fieldEntity = new CloudFieldEntity(100901, "phcynums", "补配差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100902, "fhnums", "发货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119114, "fxpsums", "发货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119113, "fspsums", "发货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100903, "fhcynums", "补发差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Close-out, sales type, creator, reviewer and poster entries follow as in the order
            // list.
            fieldEntity = new CloudFieldEntity(119111, "ov_name", "结案人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119112, "ov_date", "结案时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100904, "salestype", "销售类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101000, "cr_name", "制单人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101100, "cr_date", "制单时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101200, "chk_name", "审核人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101300, "chk_date", "审核时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101400, "sure_name", "登帐人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101500, "sure_date", "登帐时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101700, "bill", "自编单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101800, "comment", "单据备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            //物流信息
            fieldEntity = new CloudFieldEntity(101900, "exp_name", "物流公司", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(102000, "exp_number", "物流单号", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Recipient get_name completes the logistics group after company exp_name and tracking
            // number exp_number. All three use 277, and replenishment is the only kind in this
            // file that lists them.
            fieldEntity = new CloudFieldEntity(102100, "get_name", "收件人", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            return cloudFieldList;
        }
        #endregion

        #region 铺货查询、铺货修改、铺货审核、铺货登帐

        /// <summary>
        /// Returns the entries for distribution documents (铺货): the replenishment sequence without
        /// its logistics group, captioned with 铺 (铺货日期, 铺货店铺, 铺货数量, 铺配差异, 铺发差异).
        /// </summary>
        public CloudFieldList GetQueryPhFields()
        {
            CloudFieldList cloudFieldList = new CloudFieldList();

            CloudFieldEntity fieldEntity;
            fieldEntity = new CloudFieldEntity(100100, "code", "单据编号", 165, "单据", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100200, "selltype", "单据类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100300, "set_date", "铺货日期", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100400, "depotid", "铺货店铺", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100500, "depot_name", "店铺名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100600, "setdepotid", "发货仓库", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100700, "setdepot_name", "仓库名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Distribution quantity uses znums with SUM, like the other kinds.
            fieldEntity = new CloudFieldEntity(100701, "znums", "铺货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100800, "spsums", "结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100801, "xpsums", "现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100900, "phnums", "配货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100905, "sj_phnums", "实际配货数量", 80, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Allocation amounts phxpsums and phspsums are kept here, as in the order and
            // replenishment lists.
            fieldEntity = new CloudFieldEntity(100911, "phxpsums", "配货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100910, "phspsums", "配货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100901, "phcynums", "铺配差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100902, "fhnums", "发货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119114, "fxpsums", "发货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119113, "fspsums", "发货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100903, "fhcynums", "铺发差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(119111, "ov_name", "结案人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119112, "ov_date", "结案时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100904, "salestype", "销售类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101000, "cr_name", "制单人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101100, "cr_date", "制单时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101200, "chk_name", "审核人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101300, "chk_date", "审核时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101400, "sure_name", "登帐人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101500, "sure_date", "登帐时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101700, "bill", "自编单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101800, "comment", "单据备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            // The list returns right after the remark, with no logistics entries.
            return cloudFieldList;
        }

        #endregion


        #region 代销查询、代销修改、代销审核、代销登帐

        /// <summary>
        /// Returns the entries for consignment documents (代销), the shortest list in the file. Of
        /// the amount entries only spsums is kept: no xpsums and no allocation or shipment amounts.
        /// The remaining SUM entries are spsums, the quantities and their two differences.
        /// </summary>
        public CloudFieldList GetQueryDxFields()
        {
            CloudFieldList cloudFieldList = new CloudFieldList();

            CloudFieldEntity fieldEntity;
            fieldEntity = new CloudFieldEntity(100100, "code", "单据编号", 165, "单据", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100200, "selltype", "单据类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100300, "set_date", "代销日期", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100400, "depotid", "代销店铺", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100500, "depot_name", "店铺名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100600, "setdepotid", "发货仓库", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100700, "setdepot_name", "仓库名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100701, "znums", "代销数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Settlement amount alone; xpsums is not added for consignment.
            fieldEntity = new CloudFieldEntity(100800, "spsums", "结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100900, "phnums", "配货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100905, "sj_phnums", "实际配货数量", 80, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            // 代配差异 directly follows sj_phnums, because no allocation amount entries sit between
            // them here.
            fieldEntity = new CloudFieldEntity(100901, "phcynums", "代配差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100902, "fhnums", "发货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            // 代发差异 directly follows fhnums for the same reason: no shipment amount entries are
            // listed.
            fieldEntity = new CloudFieldEntity(100903, "fhcynums", "代发差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(119111, "ov_name", "结案人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119112, "ov_date", "结案时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100904, "salestype", "销售类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101000, "cr_name", "制单人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101100, "cr_date", "制单时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101200, "chk_name", "审核人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101300, "chk_date", "审核时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101400, "sure_name", "登帐人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101500, "sure_date", "登帐时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101700, "bill", "自编单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101800, "comment", "单据备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            return cloudFieldList;
        }
        #endregion

        #region 买断查询、买断修改、买断审核、买断登帐

        /// <summary>
        /// Returns the entries for buyout documents (买断). Like consignment it lists spsums without
        /// xpsums at the document level. Unlike consignment it keeps both the allocation pair
        /// phxpsums/phspsums and the shipment pair fxpsums/fspsums.
        /// </summary>
        public CloudFieldList GetQueryMdFields()
        {
            CloudFieldList cloudFieldList = new CloudFieldList();

            CloudFieldEntity fieldEntity;
            fieldEntity = new CloudFieldEntity(100100, "code", "单据编号", 165, "单据", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100200, "selltype", "单据类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100300, "set_date", "买断日期", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100400, "depotid", "买断店铺", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100500, "depot_name", "店铺名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100600, "setdepotid", "发货仓库", 88, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100700, "setdepot_name", "仓库名称", 99, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100701, "znums", "买断数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            // Only the settlement amount is listed for the buyout quantity itself.
            fieldEntity = new CloudFieldEntity(100800, "spsums", "结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100900, "phnums", "配货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100905, "sj_phnums", "实际配货数量", 80, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(100911, "phxpsums", "配货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100910, "phspsums", "配货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            // Buyout difference captions are 买配差异 here and 买发差异 after the shipment amounts.
            fieldEntity = new CloudFieldEntity(100901, "phcynums", "买配差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100902, "fhnums", "发货数量", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119114, "fxpsums", "发货现价金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119113, "fspsums", "发货结算金额", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(100903, "fhcynums", "买发差异", 77, "明细", "SUM", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(119111, "ov_name", "结案人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(119112, "ov_date", "结案时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);


            fieldEntity = new CloudFieldEntity(100904, "salestype", "销售类型", 75, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101000, "cr_name", "制单人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101100, "cr_date", "制单时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101200, "chk_name", "审核人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101300, "chk_date", "审核时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101400, "sure_name", "登帐人", 80, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);
            fieldEntity = new CloudFieldEntity(101500, "sure_date", "登帐时间", 130, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101700, "bill", "自编单号", 165, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            fieldEntity = new CloudFieldEntity(101800, "comment", "单据备注", 277, "明细", "", true, false);
            cloudFieldList.AddField(fieldEntity);

            // The list returns after the remark; buyout documents add no logistics entries.
            return cloudFieldList;
        }
        #endregion
    }
}
