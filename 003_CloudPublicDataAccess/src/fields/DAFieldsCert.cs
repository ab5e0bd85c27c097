/*
 * Builds the column definitions for four settlement-document queries, one per counterpart:
 * supplier, store, store with payee details, and settlement party. Each public method creates a
 * new CloudFieldList, hands one array of new CloudFieldEntity entries to AddFields, and returns
 * the list. Nothing is cached or shared between calls, so a caller can change its list without
 * affecting what the next call returns. All four lists share the same core columns: document
 * number, counterpart id and name, method and date, four totalled amounts, creator, checker and
 * poster names and times, account name, bill number and remark. They differ only in the
 * counterpart keys, in payment versus receipt captions, and in three payee columns that the last
 * two lists add.
 */
using Cloud.Public;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Has no fields, so the methods are independent and can be called in any order on any
    /// instance.
    /// </summary>
    public class DAFieldsCert
    {
        /// <summary>
        /// Supplier side: the counterpart columns are keyed supplierid and supplier_name, and the
        /// captions use payment wording (付款, 应付, 已付, 未付).
        /// </summary>
        public CloudFieldList GetSupplierCertFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // Each entry passes a number, a column key, a caption and an integer. Only the four
            // amount entries also pass a group caption and "SUM". yfsums and yssums sit under 发生额
            // (amount incurred), while wfsums and wssums sit under 余额 (balance). As a result,
            // yssums and wssums both read 已付 and differ only in that group caption.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100100,"code","单据编号",165),
                    new CloudFieldEntity(100300,"supplierid","供应商编号",70),
                    new CloudFieldEntity(100401,"supplier_name","供应商名称",80),
                    new CloudFieldEntity(100500,"set_fktype","付款方式",80),
                    new CloudFieldEntity(100600,"set_date","付款日期",80),
                    new CloudFieldEntity(100701,"yfsums","应付",75,"发生额","SUM"),
                    new CloudFieldEntity(100800,"yssums","已付",75,"发生额","SUM"),
                    new CloudFieldEntity(100900,"wfsums","未付",75,"余额","SUM"),
                    new CloudFieldEntity(101000,"wssums","已付",75,"余额","SUM"),
                    new CloudFieldEntity(101100,"cr_name","制单人",80),
                    new CloudFieldEntity(101200,"cr_date","制单时间",140),
                    new CloudFieldEntity(101300,"chk_name","审核人",80),
                    new CloudFieldEntity(101400,"chk_date","审核时间",140),
                    new CloudFieldEntity(101500,"sure_name","登帐人",80),
                    new CloudFieldEntity(101600,"sure_date","登帐时间",140),
                    new CloudFieldEntity(101601,"account_name","帐户名称",165),
                    new CloudFieldEntity(101700,"bill","帐单编号",165),
                    new CloudFieldEntity(101800,"comment","单据备注",277),
            });
            return m_FieldList;
        }
        /// <summary>
        /// Uses the same numbers and integers as the supplier list. depotid and depot_name replace
        /// the supplier columns, and the captions use receipt wording (收款, 应收, 已收, 未收) instead of
        /// payment wording.
        /// </summary>
        public CloudFieldList GetDepotCertFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100100,"code","单据编号",165),
                    new CloudFieldEntity(100300,"depotid","店铺编号",70),
                    new CloudFieldEntity(100401,"depot_name","店铺名称",80),
                    new CloudFieldEntity(100500,"set_fktype","收款方式",80),
                    new CloudFieldEntity(100600,"set_date","收款日期",80),
                    new CloudFieldEntity(100701,"yfsums","应收",75,"发生额","SUM"),
                    new CloudFieldEntity(100800,"yssums","已收",75,"发生额","SUM"),
                    new CloudFieldEntity(100900,"wfsums","未收",75,"余额","SUM"),
                    new CloudFieldEntity(101000,"wssums","已收",75,"余额","SUM"),
                    new CloudFieldEntity(101100,"cr_name","制单人",80),
                    new CloudFieldEntity(101200,"cr_date","制单时间",140),
                    new CloudFieldEntity(101300,"chk_name","审核人",80),
                    new CloudFieldEntity(101400,"chk_date","审核时间",140),
                    new CloudFieldEntity(101500,"sure_name","登帐人",80),
                    new CloudFieldEntity(101600,"sure_date","登帐时间",140),
                    new CloudFieldEntity(101601,"account_name","帐户名称",165),
                    new CloudFieldEntity(101700,"bill","帐单编号",165),
                    new CloudFieldEntity(101800,"comment","单据备注",277),
            });
            return m_FieldList;
        }
        /// <summary>
        /// Combines the two previous lists: it uses the store keys (depotid, depot_name) with
        /// payment captions (付款, 应付), then adds payee, payee account and reimbursement type.
        /// </summary>
        public CloudFieldList GetCertDepotSkqFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // The three extra entries, numbered 101701 to 101703, are placed after bill and before
            // comment, so comment stays last as it does in the shorter lists.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100100,"code","单据编号",165),
                    new CloudFieldEntity(100300,"depotid","店铺编号",70),
                    new CloudFieldEntity(100401,"depot_name","店铺名称",80),
                    new CloudFieldEntity(100500,"set_fktype","付款方式",80),
                    new CloudFieldEntity(100600,"set_date","付款日期",80),
                    new CloudFieldEntity(100701,"yfsums","应付",75,"发生额","SUM"),
                    new CloudFieldEntity(100800,"yssums","已付",75,"发生额","SUM"),
                    new CloudFieldEntity(100900,"wfsums","未付",75,"余额","SUM"),
                    new CloudFieldEntity(101000,"wssums","已付",75,"余额","SUM"),
                    new CloudFieldEntity(101100,"cr_name","制单人",80),
                    new CloudFieldEntity(101200,"cr_date","制单时间",140),
                    new CloudFieldEntity(101300,"chk_name","审核人",80),
                    new CloudFieldEntity(101400,"chk_date","审核时间",140),
                    new CloudFieldEntity(101500,"sure_name","登帐人",80),
                    new CloudFieldEntity(101600,"sure_date","登帐时间",140),
                    new CloudFieldEntity(101601,"account_name","帐户名称",165),
                    new CloudFieldEntity(101700,"bill","帐单编号",165),
                    new CloudFieldEntity(101701,"sk_name","收款人",165),
                    new CloudFieldEntity(101702,"sk_account","收款帐号",165),
                    new CloudFieldEntity(101703,"reimb_type","报销类型",165),
                    new CloudFieldEntity(101800,"comment","单据备注",277),
            });
            return m_FieldList;
        }
        /// <summary>
        /// Settlement-party version, keyed merchantid and merchant_name, with the receipt captions
        /// of the store list and the same three payee entries as GetCertDepotSkqFields. Each method
        /// builds its own array, so a change to a shared column must be repeated in all four
        /// methods.
        /// </summary>
        public CloudFieldList GetCertMerchantqFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100100,"code","单据编号",165),
                    new CloudFieldEntity(100300,"merchantid","结算方编号",70),
                    new CloudFieldEntity(100401,"merchant_name","结算方名称",80),
                    new CloudFieldEntity(100500,"set_fktype","收款方式",80),
                    new CloudFieldEntity(100600,"set_date","收款日期",80),
                    new CloudFieldEntity(100701,"yfsums","应收",75,"发生额","SUM"),
                    new CloudFieldEntity(100800,"yssums","已收",75,"发生额","SUM"),
                    new CloudFieldEntity(100900,"wfsums","未收",75,"余额","SUM"),
                    new CloudFieldEntity(101000,"wssums","已收",75,"余额","SUM"),
                    new CloudFieldEntity(101100,"cr_name","制单人",80),
                    new CloudFieldEntity(101200,"cr_date","制单时间",140),
                    new CloudFieldEntity(101300,"chk_name","审核人",80),
                    new CloudFieldEntity(101400,"chk_date","审核时间",140),
                    new CloudFieldEntity(101500,"sure_name","登帐人",80),
                    new CloudFieldEntity(101600,"sure_date","登帐时间",140),
                    new CloudFieldEntity(101601,"account_name","帐户名称",165),
                    new CloudFieldEntity(101700,"bill","帐单编号",165),
                    new CloudFieldEntity(101701,"sk_name","收款人",165),
                    new CloudFieldEntity(101702,"sk_account","收款帐号",165),
                    new CloudFieldEntity(101703,"reimb_type","报销类型",165),
                    new CloudFieldEntity(101800,"comment","单据备注",277),
            });
            return m_FieldList;
        }
    }
}
