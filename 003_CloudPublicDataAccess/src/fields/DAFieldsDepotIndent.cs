/*
 * Supplies the column lists for two store indent queries: orders (订货) and replenishments (补货).
 * Each method builds a new CloudFieldList from a single array and returns it. Apart from the
 * captions of set_date and znums, the two arrays match in keys, numbers, integers and groups. None
 * of their entries carries an aggregate keyword, unlike the retail and transfer lists.
 */
using Cloud.Public;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.fields
{
    public class DAFieldsDepotIndent
    {

        /// <summary>
        /// Order query: set_date reads 订货日期 (order date) and znums reads 订货数量 (order quantity).
        /// </summary>
        public CloudFieldList GetQueryDhFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // The quantity columns follow the flow from ordered to allocated to shipped. xqcynums
            // (订配差) is the difference between ordered and allocated, and pfcynums (配发差) is the
            // difference between allocated and shipped. Only code is grouped under 单据; all other
            // entries are under 明细.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100001,"code","单据编号",165,"单据"),
                    new CloudFieldEntity(100002,"selltype","单据类型",75,"明细"),
                    new CloudFieldEntity(100003,"set_date","订货日期",80,"明细"),
                    new CloudFieldEntity(100004,"setdepotid","发货仓库",88,"明细"),
                    new CloudFieldEntity(100005,"setdepot_name","仓库名称",99,"明细"),
                    new CloudFieldEntity(100006,"znums","订货数量",77,"明细"),
                    new CloudFieldEntity(100007,"xpsums","现价金额",77,"明细"),
                    new CloudFieldEntity(100008,"xqph_nums","配货数量",77,"明细"),
                    new CloudFieldEntity(100009,"xqcynums","订配差",77,"明细"),
                    new CloudFieldEntity(100010,"phfc_nums","发货数量",77,"明细"),
                    new CloudFieldEntity(100011,"pfcynums","配发差",77,"明细"),
                    new CloudFieldEntity(109001,"ov_name","结案人",80,"明细"),
                    new CloudFieldEntity(109002,"ov_date","结案时间",130,"明细"),
                    new CloudFieldEntity(100012,"salestype","销售类型",75,"明细"),
                    new CloudFieldEntity(100013,"cr_name","制单人",80,"明细"),
                    new CloudFieldEntity(100014,"cr_date","制单时间",130,"明细"),
                    new CloudFieldEntity(100015,"chk_name","审核人",80,"明细"),
                    new CloudFieldEntity(100016,"chk_date","审核时间",130,"明细"),
                    new CloudFieldEntity(100017,"sure_name","登帐人",80,"明细"),
                    new CloudFieldEntity(100018,"sure_date","登帐时间",130,"明细"),
                    new CloudFieldEntity(100020,"bill","自编单号",165,"明细"),
                    new CloudFieldEntity(100021,"comment","单据备注",277,"明细"),
            });
            return m_FieldList;
        }
        /// <summary>
        /// Replenishment query, identical to GetQueryDhFields except that set_date reads 补货日期 and
        /// znums reads 补货数量. Neither method reuses the other's array, so a column added to one list
        /// must be added to the other by hand.
        /// </summary>
        public CloudFieldList GetQueryBhFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // The allocation gap keeps the caption 订配差 in this list too, even though the quantity
            // before it is captioned 补货数量 here.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100001,"code","单据编号",165,"单据"),
                    new CloudFieldEntity(100002,"selltype","单据类型",75,"明细"),
                    new CloudFieldEntity(100003,"set_date","补货日期",80,"明细"),
                    new CloudFieldEntity(100004,"setdepotid","发货仓库",88,"明细"),
                    new CloudFieldEntity(100005,"setdepot_name","仓库名称",99,"明细"),
                    new CloudFieldEntity(100006,"znums","补货数量",77,"明细"),
                    new CloudFieldEntity(100007,"xpsums","现价金额",77,"明细"),
                    new CloudFieldEntity(100008,"xqph_nums","配货数量",77,"明细"),
                    new CloudFieldEntity(100009,"xqcynums","订配差",77,"明细"),
                    new CloudFieldEntity(100010,"phfc_nums","发货数量",77,"明细"),
                    new CloudFieldEntity(100011,"pfcynums","配发差",77,"明细"),
                    new CloudFieldEntity(109001,"ov_name","结案人",80,"明细"),
                    new CloudFieldEntity(109002,"ov_date","结案时间",130,"明细"),
                    new CloudFieldEntity(100012,"salestype","销售类型",75,"明细"),
                    new CloudFieldEntity(100013,"cr_name","制单人",80,"明细"),
                    new CloudFieldEntity(100014,"cr_date","制单时间",130,"明细"),
                    new CloudFieldEntity(100015,"chk_name","审核人",80,"明细"),
                    new CloudFieldEntity(100016,"chk_date","审核时间",130,"明细"),
                    new CloudFieldEntity(100017,"sure_name","登帐人",80,"明细"),
                    new CloudFieldEntity(100018,"sure_date","登帐时间",130,"明细"),
                    new CloudFieldEntity(100020,"bill","自编单号",165,"明细"),
                    new CloudFieldEntity(100021,"comment","单据备注",277,"明细"),
            });
            return m_FieldList;
        }
    }
}
