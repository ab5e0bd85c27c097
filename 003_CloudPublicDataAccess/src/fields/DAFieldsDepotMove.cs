/*
 * Provides the column lists for store-to-store transfer queries, one for the sending side and one
 * for the receiving side. GetMoveSetqFields returns a fixed list. GetMoveGetqFields makes three
 * AddFields calls on the same list so that one settlement-amount column can be included or left
 * out depending on its string argument. Both lists share the print, remark, PDA-status and
 * courier/recipient columns. They differ in which side's store and poster columns they show and in
 * what they call the posting steps.
 */
using Cloud.Public;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.fields
{
    public class DAFieldsDepotMove
    {
        /// <summary>
        /// Sending side: shows only the receiving store (depotid, depot_name). It adds the notified
        /// quantity (plan_nums), the accumulated weight (sum_weight), and the checker name and
        /// time, none of which the receiving list has.
        /// </summary>
        public CloudFieldList GetMoveSetqFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // plan_nums, znums and fcfs_nums carry "SUM", but xpsums does not here, whereas
            // getxpsums in the receiving list does. The wms_name, courier and recipient entries at
            // the end match those of the receiving list in keys, numbers and integers.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100001,"code","单据编号",165,"单据"),
                    new CloudFieldEntity(100002,"cz_code","参照单号",165,"明细"),
                    new CloudFieldEntity(100003,"selltype","单据类型",75,"明细"),
                    new CloudFieldEntity(100004,"set_date","调拨日期",80,"明细"),
                    new CloudFieldEntity(100005,"depotid","收货地",77,"明细"),
                    new CloudFieldEntity(100006,"depot_name","收货地名称",99,"明细"),
                    new CloudFieldEntity(109001,"plan_nums","通知数量",77,"明细","SUM"),
                    new CloudFieldEntity(100007,"znums","调拨数量",77,"明细","SUM"),
                    new CloudFieldEntity(100008,"fcfs_nums","扫描收货",77,"明细","SUM"),
                    new CloudFieldEntity(100009,"xpsums","现价金额",77,"明细"),
                    new CloudFieldEntity(100010,"salestype","销售类型",75,"明细"),
                    new CloudFieldEntity(100012,"getselltype","调入类型",75,"明细"),
                    new CloudFieldEntity(100011,"prn_count","打印次数",55,"明细"),
                    new CloudFieldEntity(100012,"prn_name","最后打印人",75,"明细"),
                    new CloudFieldEntity(100013,"prn_date","最后打印时间",80,"明细"),
                    new CloudFieldEntity(190001,"sum_weight","累计克重",77,"明细"),
                    new CloudFieldEntity(100014,"cr_name","制单人",80,"明细"),
                    new CloudFieldEntity(100015,"cr_date","制单时间",140,"明细"),
                    new CloudFieldEntity(100016,"chk_name","审核人",80,"明细"),
                    new CloudFieldEntity(100017,"chk_date","审核时间",140,"明细"),
                    new CloudFieldEntity(100018,"sure_name","登帐人",80,"明细"),
                    new CloudFieldEntity(100019,"sure_date","登帐时间",140,"明细"),
                    new CloudFieldEntity(100020,"getsure_name","收货登帐人",80,"明细"),
                    new CloudFieldEntity(100021,"getsure_date","收货登帐时间",140,"明细"),
                    new CloudFieldEntity(100022,"bill","自编单号",165,"明细"),
                    new CloudFieldEntity(100023,"comment","单据备注",277,"明细"),
                    new CloudFieldEntity(100024,"wms_name","PDA状态",75,"明细"),
                    new CloudFieldEntity(100027,"exp_name","快递公司",80,"明细"),
                    new CloudFieldEntity(100033,"exp_number","快递单号",150,"明细"),
                    new CloudFieldEntity(100025,"get_name","联系人",75,"明细"),
                    new CloudFieldEntity(100026,"get_phone","手机",130,"明细"),
                    new CloudFieldEntity(100027,"get_address","收件地址",277,"明细"),
            });
            return m_FieldList;
        }
        /// <summary>
        /// Receiving side: shows both the sending store (setdepotid) and the receiving store
        /// (depotid). It captions sure_name/sure_date as shipper and ship time and
        /// getsure_name/getsure_date as receiver and receive time, and adds get_comment for the
        /// receipt remark.
        /// </summary>
        public CloudFieldList GetMoveGetqFields(string p)
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // The first batch holds everything that must come before the optional settlement
            // amount: document, reference number, type, date, both stores, and the three totalled
            // quantity and amount columns.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100001,"code","单据编号",165,"单据"),
                    new CloudFieldEntity(100002,"cz_code","参照单号",165,"明细"),
                    new CloudFieldEntity(100003,"getselltype","单据类型",75,"明细"),
                    new CloudFieldEntity(100004,"set_date","调拨日期",80,"明细"),
                    new CloudFieldEntity(100005,"setdepotid","发货地",77,"明细"),
                    new CloudFieldEntity(100006,"setdepot_name","发货地名称",99,"明细"),
                    new CloudFieldEntity(100007,"depotid","收货地",77,"明细"),
                    new CloudFieldEntity(100008,"depot_name","收货地名称",99,"明细"),
                    new CloudFieldEntity(100009,"znums","调拨数量",77,"明细","SUM"),
                    new CloudFieldEntity(100010,"fcfs_nums","扫描收货",77,"明细","SUM"),
                    new CloudFieldEntity(100011,"getxpsums","现价金额",77,"明细","SUM"),
                });
            // C# == on strings is an ordinal, case-sensitive match, so only exactly "true" adds
            // getspsums. "True", "1", an empty string or null all leave it out without throwing.
            // Example: p = "true" gives 12 entries before salestype, and p = "false" gives 11.
            if(p=="true"){
                m_FieldList.AddFields(new CloudFieldEntity[] {
                        new CloudFieldEntity(100030,"getspsums","结算金额",77,"明细","SUM")
                    });
            }
            // The third batch is added after the optional entry. getselltype appears again here as
            // 调入类型 (transfer-in type), after being captioned 单据类型 in the first batch, so this list
            // contains that key twice.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100012,"salestype","销售类型",75,"明细"),
                    new CloudFieldEntity(100012,"getselltype","调入类型",75,"明细"),
                    new CloudFieldEntity(100013,"prn_count","打印次数",55,"明细"),
                    new CloudFieldEntity(100014,"prn_name","最后打印人",75,"明细"),
                    new CloudFieldEntity(100015,"prn_date","最后打印时间",80,"明细"),
                    new CloudFieldEntity(100016,"cr_name","制单人",80,"明细"),
                    new CloudFieldEntity(100017,"cr_date","制单时间",140,"明细"),
                    new CloudFieldEntity(100018,"sure_name","发货人",80,"明细"),
                    new CloudFieldEntity(100019,"sure_date","发货时间",140,"明细"),
                    new CloudFieldEntity(100020,"getsure_name","收货人",80,"明细"),
                    new CloudFieldEntity(100021,"getsure_date","收货时间",140,"明细"),
                    new CloudFieldEntity(100022,"bill","自编单号",165,"明细"),
                    new CloudFieldEntity(100023,"comment","单据备注",277,"明细"),
                    new CloudFieldEntity(100023,"get_comment","收货备注",277,"明细"),
                    new CloudFieldEntity(100024,"wms_name","PDA状态",75,"明细"),
                    new CloudFieldEntity(100027,"exp_name","快递公司",80,"明细"),
                    new CloudFieldEntity(100033,"exp_number","快递单号",150,"明细"),
                    new CloudFieldEntity(100025,"get_name","联系人",75,"明细"),
                    new CloudFieldEntity(100026,"get_phone","手机",130,"明细"),
                    new CloudFieldEntity(100027,"get_address","收件地址",277,"明细"),
            });
            return m_FieldList;
        }
    }
}
