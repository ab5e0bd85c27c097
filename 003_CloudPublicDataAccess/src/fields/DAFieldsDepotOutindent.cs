/*
 * Gives the column lists for two store return queries: return applications and return documents.
 * Each method fills a new CloudFieldList from one array and returns it. The application list
 * tracks approved, shipped and received quantities against the requested amount, with totals. The
 * return-document list has no totals but adds receiver, reference number and courier/recipient
 * columns.
 */
using Cloud.Public;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.fields
{
    public class DAFieldsDepotOutindent
    {
        /// <summary>
        /// Application query: the only list in this file that opens with form_type_name (业务类型,
        /// business type), which is grouped with code under 单据.
        /// </summary>
        public CloudFieldList GetOutIndentSQqFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // The six entries numbered 100901 to 100906 come in pairs, each quantity followed by
            // its difference column (审批差异, 发货差异, 收货差异). All six carry "SUM", while znums and
            // xpsums carry none. salestype follows them as 100907.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(200001,"form_type_name","业务类型",75,"单据"),
                    new CloudFieldEntity(100001,"code","单据编号",165,"单据"),
                    new CloudFieldEntity(100002,"selltype","单据类型",75,"明细"),
                    new CloudFieldEntity(100003,"set_date","申请日期",80,"明细"),
                    new CloudFieldEntity(100006,"depotid","收货地",77,"明细"),
                    new CloudFieldEntity(100007,"depot_name","收货地名称",99,"明细"),
                    new CloudFieldEntity(100008,"znums","退货数量",77,"明细"),
                    new CloudFieldEntity(100009,"xpsums","现价金额",77,"明细"),
                    new CloudFieldEntity(100901,"spnums","审批数量",77,"明细","SUM"),
                    new CloudFieldEntity(100902,"spcynums","审批差异",77,"明细","SUM"),
                    new CloudFieldEntity(100903,"tfnums","发货数量",77,"明细","SUM"),
                    new CloudFieldEntity(100904,"tfcynums","发货差异",77,"明细","SUM"),
                    new CloudFieldEntity(100905,"tsnums","收货数量",77,"明细","SUM"),
                    new CloudFieldEntity(100906,"tscynums","收货差异",77,"明细","SUM"),
                    new CloudFieldEntity(100907,"salestype","销售类型",75,"明细"),
                    new CloudFieldEntity(100010,"cr_name","制单人",80,"明细"),
                    new CloudFieldEntity(100011,"cr_date","制单时间",140,"明细"),
                    new CloudFieldEntity(100012,"chk_name","审核人",80,"明细"),
                    new CloudFieldEntity(100013,"chk_date","审核时间",140,"明细"),
                    new CloudFieldEntity(100014,"sure_name","登帐人",80,"明细"),
                    new CloudFieldEntity(100015,"sure_date","登帐时间",140,"明细"),
                    new CloudFieldEntity(100016,"bill","自编单号",165,"明细"),
                    new CloudFieldEntity(100017,"comment","单据备注",277,"明细"),
                    new CloudFieldEntity(101900,"wms_name","PDA状态",75,"明细"),

            });
            return m_FieldList;
        }

        /// <summary>
        /// Return-document query: set_date reads 退货日期 (return date) instead of 申请日期 (application
        /// date). Here salestype takes the number 100901, which the application list uses for
        /// spnums.
        /// </summary>
        public CloudFieldList GetOutIndentSetqFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // getsure_name and getsure_date follow the poster columns, and cz_code, bill, comment
            // and wms_name come after them. The five courier and recipient entries close the list
            // with numbers 101901 to 101905, which differ from the numbers the transfer lists give
            // the same keys.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100001,"code","单据编号",165,"单据"),
                    new CloudFieldEntity(100002,"selltype","单据类型",75,"明细"),
                    new CloudFieldEntity(100003,"set_date","退货日期",80,"明细"),
                    new CloudFieldEntity(100006,"depotid","收货地",77,"明细"),
                    new CloudFieldEntity(100007,"depot_name","收货地名称",99,"明细"),
                    new CloudFieldEntity(100008,"znums","退货数量",77,"明细"),
                    new CloudFieldEntity(100009,"xpsums","现价金额",77,"明细"),
                    new CloudFieldEntity(100901,"salestype","销售类型",75,"明细"),
                    new CloudFieldEntity(100010,"cr_name","制单人",80,"明细"),
                    new CloudFieldEntity(100011,"cr_date","制单时间",140,"明细"),
                    new CloudFieldEntity(100012,"chk_name","审核人",80,"明细"),
                    new CloudFieldEntity(100013,"chk_date","审核时间",140,"明细"),
                    new CloudFieldEntity(100014,"sure_name","登帐人",80,"明细"),
                    new CloudFieldEntity(100015,"sure_date","登帐时间",140,"明细"),
                    new CloudFieldEntity(190001,"getsure_name","收货人",80,"明细"),
                    new CloudFieldEntity(190002,"getsure_date","收货时间",140,"明细"),
                    new CloudFieldEntity(100016,"cz_code","参照单号",165,"明细"),
                    new CloudFieldEntity(100017,"bill","自编单号",165,"明细"),
                    new CloudFieldEntity(100018,"comment","单据备注",277,"明细"),
                    new CloudFieldEntity(101900,"wms_name","PDA状态",75,"明细"),
                    new CloudFieldEntity(101901,"exp_name","快递公司",80,"明细"),
                    new CloudFieldEntity(101902,"exp_number","快递单号",150,"明细"),
                    new CloudFieldEntity(101903,"get_name","联系人",75,"明细"),
                    new CloudFieldEntity(101904,"get_phone","手机",130,"明细"),
                    new CloudFieldEntity(101905,"get_address","收件地址",277,"明细"),
            });
            return m_FieldList;
        }

    }
}
