using System;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.merchantsums
{
    /// <summary>
    /// 往来帐流水
    /// </summary>
    public class MerchantAccoutRecords
    {
        /// <summary>
        /// 流水编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public EnumMerchantAccoutFormType formtype { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string bill_id { get; set; }
        
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime sure_date { get; set; }

        /// <summary>
        /// 商号编号
        /// </summary>
        public string merchant_id { get; set; }
        
        /// <summary>
        /// 应付账
        /// </summary>
        public decimal yfsums { get; set; }
        
        /// <summary>
        /// 应收账
        /// </summary>
        public decimal yssums { get; set; }

        /// <summary>
        /// 关系调整
        /// </summary>
        public decimal tzsums { get; set; }

        /// <summary>
        /// 费用调整
        /// </summary>
        public decimal fcsums { get; set; }

        /// <summary>
        /// 操作用户
        /// </summary>
        public string cr_name { get; set; }

        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime cr_date { get; set; }

        /// <summary>
        /// Builds one ledger line for a merchant. Each of the four amounts is a signed delta, and
        /// the callers in MerchantAccout set exactly one of them to non-zero. For example,
        /// Addyssums(…, 120m) produces yssums 120 and 0 for the other three.
        /// </summary>
        public MerchantAccoutRecords(EnumMerchantAccoutFormType formtype, string bill_id, DateTime sure_date, string merchant_id, decimal yfsums, decimal yssums,decimal tzsums, decimal fcsums)
        {
            // Every record gets a fresh id, so adding the same bill twice produces two distinct
            // lines rather than a duplicate-key clash.
            this.id = CloudHelper.NewId();
            this.formtype = formtype;
            this.bill_id = bill_id;
            this.sure_date = sure_date;
            this.merchant_id = merchant_id;
            this.yfsums = yfsums;
            this.yssums = yssums;
            this.tzsums = tzsums;
            // cr_name and cr_date are not set here. They keep their defaults (null and
            // DateTime.MinValue) until a caller assigns them.
            this.fcsums = fcsums;           
        }
    }
}
