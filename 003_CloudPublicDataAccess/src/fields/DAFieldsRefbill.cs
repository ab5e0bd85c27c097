/*
 * Builds the column lists used when one document is created by referencing another, such as a
 * workshop plan built from a cutting dispatch or a shipping notice built from an allocation plan.
 * Each public method creates a new CloudFieldList, passes it one array of CloudFieldEntity items
 * through a single AddFields call, and returns it. The methods share no state and can be called in
 * any order. Most lists follow one shape: a document-number column in the "单据" group, then date,
 * party and location columns, then a source quantity (znums), this document's quantity (refnums)
 * and a difference (cynums), and finally creator, checker and posting audit columns.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// 参照的字段表
    /// </summary>
    public class DAFieldsRefbill
    {
        /// <summary>
        /// 车间生产计划：由裁床派工生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetMakeFromPlan()
        {
            // A new list and new entities are created on every call, so a caller that edits the
            // returned columns does not change what the next caller receives.
            CloudFieldList f = new CloudFieldList();
            // Two constructor shapes appear here. The first three entries pass a type string
            // ("ftString" or "ftDate") and extra arguments; the rest pass id, field name, caption,
            // a number and a group, and the quantity and amount columns add "SUM". Array order is
            // not id order: 100600 and 100700 come before 100400, and 100701, 100901 and 100902
            // sit between round ids. Check the ids already in the list before adding a column.
            // Here znums is captioned 计划数量 (planned quantity) and refnums 制单数量 (created quantity).
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,190,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "计划日期",0,83,"",true,"明细"),
             new CloudFieldEntity(100600, "supplierid","供应商编号", 77,"明细"),
new CloudFieldEntity(100700, "supplier_name","供应商", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","计划数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","制单数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),

                 });
            // Returns the 20-column list; only "code" is in the "单据" group, and every other column
            // is in "明细".
            return f;
        }


        /// <summary>
        /// 裁床生产计划：由车间派工生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetPlanSkedFromMake()
        {
            // The columns, ids and constructor arguments match GetMakeFromPlan. Only the captions
            // differ: set_date reads 制单日期 (creation date), znums 制单数量, and refnums 裁床数量 (cutting
            // quantity).
            CloudFieldList f = new CloudFieldList();
            // The code column keeps the 190 argument used in GetMakeFromPlan, while most later
            // lists pass 165 in that position.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,190,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "制单日期",0,83,"",true,"明细"),
             new CloudFieldEntity(100600, "supplierid","供应商编号", 77,"明细"),
new CloudFieldEntity(100700, "supplier_name","供应商", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","制单数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","裁床数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),

                 });
            // Returns 20 columns with the same ids as GetMakeFromPlan, so code that looks columns
            // up by id sees the same set in both lists.
            return f;
        }
        /// <summary>
        /// 收货通知：由车间生产计划生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetInDepotPlanFromMake()
        {
            // This list is identical to GetPlanSkedFromMake except that refnums is captioned 通知数量
            // (notice quantity).
            CloudFieldList f = new CloudFieldList();
            // znums keeps the caption 制单数量, so in this list the source quantity is the created
            // quantity of the upstream plan and refnums is what the notice records.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,190,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "制单日期",0,83,"",true,"明细"),
             new CloudFieldEntity(100600, "supplierid","供应商编号", 77,"明细"),
new CloudFieldEntity(100700, "supplier_name","供应商", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","制单数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","通知数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),

                 });
            // Returns the 20-column list; cynums stays captioned only as 差异数量 (difference
            // quantity).
            return f;
        }
        /// <summary>
        /// 退厂通知：由车间生产计划生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetOutDepotPlanFromMake()
        {
            // This is the same layout as GetInDepotPlanFromMake, except that refnums is captioned
            // 退厂数量 (return-to-factory quantity).
            CloudFieldList f = new CloudFieldList();
            // Because the ids and field names match the receiving-notice list, the receiving and
            // return-notice lists differ only in the caption of refnums.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,190,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "制单日期",0,83,"",true,"明细"),
             new CloudFieldEntity(100600, "supplierid","供应商编号", 77,"明细"),
new CloudFieldEntity(100700, "supplier_name","供应商", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","制单数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","退厂数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),

                 });
            // Returns 20 columns; the quantity, amount and difference columns carry "SUM", as in
            // the preceding lists.
            return f;
        }
        /// <summary>
        /// 采购订单：由收货通知生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetInDepotFromPlan()
        {
            // Unlike the lists above, the first three columns use the short constructor with no
            // type string. "code" passes 165, selltype 75, and set_date 80, captioned 到货日期
            // (arrival date).
            CloudFieldList f = new CloudFieldList();
            // znums is captioned 通知数量 (notice quantity) and refnums 入库数量 (stock-in quantity). A
            // 21st column, wms_name (101900, "PDA状态"), is appended after comment.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "单据编号",165, "单据"),           
             new CloudFieldEntity(100200, "selltype", "单据类型",75, "明细"),
             new CloudFieldEntity(100300, "set_date", "到货日期", 80,"明细"),
             new CloudFieldEntity(100600, "supplierid","供应商编号", 77,"明细"),
new CloudFieldEntity(100700, "supplier_name","供应商", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","通知数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","入库数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),
            new CloudFieldEntity(101900, "wms_name", "PDA状态",75,"明细"),

                 });
            // Returns 21 columns. wms_name is the only column here beyond the 20-column shape of
            // the earlier lists.
            return f;
        }

        /// <summary>
        /// 退厂通知：由采购订单生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetOutDepotFromPlan()
        {
            // This list goes back to the typed form for the first three columns, with 165 for
            // "code" and set_date captioned 通知日期 (notice date).
            CloudFieldList f = new CloudFieldList();
            // znums, spsums, refnums and cynums are passed without the trailing "SUM" argument
            // that the other lists give their quantity and amount columns. Anything keyed on that
            // argument treats these four like plain columns. The list also ends with wms_name.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,165,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "通知日期",0,83,"",true,"明细"),
             new CloudFieldEntity(100600, "supplierid","供应商编号", 77,"明细"),
new CloudFieldEntity(100700, "supplier_name","供应商", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","通知数量", 77,"明细"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细"),

new CloudFieldEntity(100900, "refnums","退厂数量", 77,"明细"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),
            new CloudFieldEntity(101900, "wms_name", "PDA状态",75,"明细"),

                 });
            // Returns 21 columns: the standard 20 plus wms_name.
            return f;
        }

        /// <summary>
        /// 配货计划：由要货需求计划生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetQuotaFromIndent()
        {
            // The party columns change from supplier to ship-from location. setdepot_id and
            // setdepot_name reuse ids 100600 and 100700, which belong to supplierid and
            // supplier_name in the supplier-based lists, so an id alone does not identify the
            // field name across lists.
            CloudFieldList f = new CloudFieldList();
            // This is the widest list, at 25 columns. cznums (100801, 已参照数量, already-referenced
            // quantity) sits between spsums and refnums. A 110001–110005 block adds the allocation
            // amount, the shipped quantity and amount, and two differences: xp_cynums (需配差, demand
            // minus allocation) and pf_cynums (配发差, allocation minus shipment). It has no plain
            // cynums column, and all eleven quantity and amount columns carry "SUM".
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,165,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "需求日期",0,83,"",true,"明细"),
new CloudFieldEntity(100600, "setdepot_id","发货地", 77,"明细"),
new CloudFieldEntity(100700, "setdepot_name","发货地名称", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","需求数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","需求金额", 77,"明细","SUM"),
new CloudFieldEntity(100801, "cznums","已参照数量", 77,"明细","SUM"),
new CloudFieldEntity(100900, "refnums","配货数量", 77,"明细","SUM"),
 new CloudFieldEntity(110001, "refsums","配货金额", 77,"明细","SUM"),
 new CloudFieldEntity(110002, "sell_nums","发货数量", 77,"明细","SUM"),
 new CloudFieldEntity(110003, "sell_sums","发货金额", 77,"明细","SUM"),
 new CloudFieldEntity(110004, "xp_cynums","需配差", 77,"明细","SUM"),
 new CloudFieldEntity(110005, "pf_cynums","配发差", 77,"明细","SUM"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),
         });
            // Returns the list without a wms_name column.
            return f;
        }

        /// <summary>
        /// 发货通知：由配货计划生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetSellFromQuota()
        {
            // Ship-from and ship-to columns follow the allocation layout. set_date is captioned
            // 配货日期 (allocation date), znums 配货数量 and refnums 发货数量 (shipped quantity).
            CloudFieldList f = new CloudFieldList();
            // This list returns to the single cynums difference column instead of the xp/pf pair
            // used in GetQuotaFromIndent, and it appends wms_name.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,165,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "配货日期",0,83,"",true,"明细"),
new CloudFieldEntity(100600, "setdepot_id","发货地", 77,"明细"),
new CloudFieldEntity(100700, "setdepot_name","发货地名称", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","配货数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","发货数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),
            new CloudFieldEntity(101900, "wms_name", "PDA状态",75,"明细"),
                });
            // Returns 21 columns: the standard 20 plus wms_name.
            return f;
        }

        /// <summary>
        /// 调拨单：由调拨通知来
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetMoveFromMovePlan()
        {
            // The transfer list drops the salestype column, so ids jump from 100901 straight to
            // 101000. refnums is captioned 调拨数量 (transfer quantity).
            CloudFieldList f = new CloudFieldList();
            // With salestype removed and wms_name added, the list still holds 20 columns, but its
            // set differs from the earlier 20-column lists. A caller that expects salestype in
            // every list would not find it here.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,165,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "通知日期",0,83,"",true,"明细"),
new CloudFieldEntity(100600, "setdepot_id","发货地", 77,"明细"),
new CloudFieldEntity(100700, "setdepot_name","发货地名称", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","通知数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","调拨数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),



            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),
            new CloudFieldEntity(101900, "wms_name", "PDA状态",75,"明细"),
                });
            // Returns the transfer column list.
            return f;
        }

        /// <summary>
        /// 虚拟发货
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetMSellFromMovePlan()
        {
            // Column for column, including captions and ids, this list matches
            // GetMoveFromMovePlan. The two arrays are built separately, so a change to one is not
            // carried into the other.
            CloudFieldList f = new CloudFieldList();
            // refnums keeps the caption 调拨数量 here as well, and the list also lacks salestype and
            // ends with wms_name.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,165,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "通知日期",0,83,"",true,"明细"),
new CloudFieldEntity(100600, "setdepot_id","发货地", 77,"明细"),
new CloudFieldEntity(100700, "setdepot_name","发货地名称", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","通知数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","调拨数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),



            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),

            new CloudFieldEntity(101900, "wms_name", "PDA状态",75,"明细"),
                });
            // Returns 20 columns, the same set as GetMoveFromMovePlan.
            return f;
        }

        /// <summary>
        /// 要货需求审批：由要货需求申请
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetOutIndentChkFromOutIndentSQ()
        {
            // This is the only list whose ids run in array order, 100001 through 100022. The same
            // field names carry different ids elsewhere: "code" is 100001 here but 100100 in the
            // other lists. Look columns up by field name, not by id, when comparing lists.
            CloudFieldList f = new CloudFieldList();
            // The list adds jpsums (原价金额, original-price amount) next to spsums, and cznums
            // (已参照数量, already-referenced quantity) before refnums. znums is captioned 申请数量
            // (requested quantity) and refnums 审批数量 (approved quantity).
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100001, "code", "ftString", "单据编号",100,165,"",true,"单据"),
             
             new CloudFieldEntity(100002, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100003, "set_date", "ftDate", "申请日期",0,83,"",true,"明细"),
new CloudFieldEntity(100004, "setdepot_id","发货地", 77,"明细"),
new CloudFieldEntity(100005, "setdepot_name","发货地名称", 99,"明细"),
new CloudFieldEntity(100006, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100007, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100008, "znums","申请数量", 77,"明细","SUM"),

new CloudFieldEntity(100009, "spsums","结算金额", 77,"明细","SUM"),
new CloudFieldEntity(100010, "jpsums","原价金额", 77,"明细","SUM"),
new CloudFieldEntity(100011, "cznums","已参照数量", 77,"明细","SUM"),
new CloudFieldEntity(100012, "refnums","审批数量", 77,"明细","SUM"),
 new CloudFieldEntity(100013, "cynums","差异数量", 77,"明细","SUM"),


new CloudFieldEntity(100014, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(100015, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(100016, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(100017, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(100018, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(100019, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(100020, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(100021, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(100022, "comment", "单据备注",277,"明细"),
         });
            // Returns 22 columns with no wms_name.
            return f;
        }

        /// <summary>
        /// 配货计划：由要货需求审批生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetOutIndentSetFromOutIndentChkPlan()
        {
            // This is the standard ship-from and ship-to shape: set_date is captioned 审批日期
            // (approval date), znums 审批数量 and refnums 发货数量.
            CloudFieldList f = new CloudFieldList();
            // Unlike GetQuotaFromIndent, which also produces an allocation plan, this list has no
            // cznums and no xp/pf difference pair, only the single cynums.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "ftString", "单据编号",100,165,"",true,"单据"),
             
             new CloudFieldEntity(100200, "selltype", "ftString", "单据类型",100,69,"",true,"明细"),
             new CloudFieldEntity(100300, "set_date", "ftDate", "审批日期",0,83,"",true,"明细"),
new CloudFieldEntity(100600, "setdepot_id","发货地", 77,"明细"),
new CloudFieldEntity(100700, "setdepot_name","发货地名称", 99,"明细"),
new CloudFieldEntity(100400, "depotid","收货地", 77,"明细"),
new CloudFieldEntity(100500, "depot_name","收货地名称", 99,"明细"),

new CloudFieldEntity(100701, "znums","审批数量", 77,"明细","SUM"),

new CloudFieldEntity(100800, "spsums","结算金额", 77,"明细","SUM"),

new CloudFieldEntity(100900, "refnums","发货数量", 77,"明细","SUM"),
 new CloudFieldEntity(100901, "cynums","差异数量", 77,"明细","SUM"),


new CloudFieldEntity(100902, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),
                });
            // Returns 20 columns with no wms_name.
            return f;
        }
        /// <summary>
        /// 盘点单:由盘点通知生成
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetInventoryFromInventoryTz()
        {
            // The stock-count list has no quantity, amount or difference columns and no second
            // party. The only location pair is depotid and depot_name, captioned 盘点仓店 (counted
            // store or warehouse), and depotid passes 88.
            CloudFieldList f = new CloudFieldList();
            // The first three columns use the short constructor, as in GetInDepotFromPlan.
            // d_type_name (100301, 盘点类型, count type) follows set_date. salestype takes id 100901,
            // which is the id of cynums in the other lists.
            f.AddFields(new CloudFieldEntity[]
            {
             new CloudFieldEntity(100100, "code", "单据编号",165, "单据"),           
             new CloudFieldEntity(100200, "selltype", "单据类型",75, "明细"),
             new CloudFieldEntity(100300, "set_date", "盘点日期", 80,"明细"),
new CloudFieldEntity(100301, "d_type_name", "盘点类型", 80,"明细"),
new CloudFieldEntity(100400, "depotid","盘点仓店", 88,"明细"),
new CloudFieldEntity(100500, "depot_name","仓店名称", 99,"明细"),
new CloudFieldEntity(100901, "salestype","销售类型", 75,"明细"),
            new CloudFieldEntity(101000, "cr_name", "制单人",80,"明细"),
            new CloudFieldEntity(101100, "cr_date", "制单时间",140,"明细"),
            new CloudFieldEntity(101200, "chk_name", "审核人",80,"明细"),
            new CloudFieldEntity(101300, "chk_date", "审核时间",140,"明细"),
            new CloudFieldEntity(101400, "sure_name", "登帐人",80,"明细"),
            new CloudFieldEntity(101500, "sure_date", "登帐时间",140,"明细"),
            new CloudFieldEntity(101700, "bill", "自编单号",165,"明细"),
            new CloudFieldEntity(101800, "comment", "单据备注",277,"明细"),
            new CloudFieldEntity(101900, "wms_name", "PDA状态",75,"明细"),
                });
            // Returns 16 columns, the last being wms_name.
            return f;
        }


    }
}
