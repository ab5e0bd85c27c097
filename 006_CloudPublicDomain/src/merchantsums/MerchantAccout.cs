/*
 * Holds one merchant's four running balances (payable, receivable, relationship adjustment, fee
 * adjustment) plus a list of journal lines. Each Add method adds an amount to one balance and
 * appends a record with that same amount in the matching column and zeros elsewhere. Summing one
 * column of the records therefore gives that balance's change since construction. parentid, s_type
 * and unsure are not set by the constructor.
 */
using System;
using System.Collections.Generic;
using Cloud.Public.Entity;
using System.Collections;

namespace Cloud.Public.Domain.merchantsums
{
    /// <summary>
    /// 往来帐
    /// </summary>
    public class MerchantAccout
    {
        /// <summary>
        /// 商号编号
        /// </summary>
        public string merchant_id { get; set; }

        /// <summary>
        /// 父商号编号
        /// </summary>
        public string parentid { get; set; }

        /// <summary>
        /// 业态编号
        /// </summary>
        public int s_type { get; set; }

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
        /// 是否存在原来的账
        /// </summary>
        public bool exists{ get; set; }

        /// <summary>
        /// 是否统一系数
        /// </summary>
        public bool unsure { get; set; }

        
        /// <summary>
        /// 帐流水
        /// </summary>
        public IList<MerchantAccoutRecords> account_records {get; private set;}

        /// <summary>
        /// Starts from the given balances with an empty record list, so records cover only changes
        /// made through this object.
        /// </summary>
        public MerchantAccout(string merchant_id,decimal yfsums, decimal yssums, decimal tzsums, decimal fcsums, bool exists)
        {
            this.merchant_id = merchant_id;
            this.yfsums = yfsums;
            this.yssums = yssums;
            this.tzsums = tzsums;
            this.fcsums = fcsums;
            this.exists = exists;
            account_records = new List<MerchantAccoutRecords>();
        }

        public void Addyfsums(string bill_id, EnumMerchantAccoutFormType formtype, DateTime sure_date, decimal sums)
        {
            // Amounts are added as given, negatives included. For example, yfsums 100 with sums
            // -30 becomes 70, and the record stores -30 in its yfsums column.
            yfsums+= sums;
            account_records.Add(new MerchantAccoutRecords(formtype, bill_id, sure_date, merchant_id, sums, 0, 0, 0));

        }

        public void Addyssums(string bill_id, EnumMerchantAccoutFormType formtype, DateTime sure_date, decimal sums)
        {
            yssums += sums;
            account_records.Add(new MerchantAccoutRecords(formtype, bill_id, sure_date, merchant_id, 0, sums, 0, 0));
        }

        public void Addtzsums(string bill_id, EnumMerchantAccoutFormType formtype, DateTime sure_date, decimal sums)
        {
            tzsums += sums;
            account_records.Add(new MerchantAccoutRecords(formtype, bill_id, sure_date, merchant_id, 0, 0, sums, 0));
        }

        public void Addfcsums(string bill_id, EnumMerchantAccoutFormType formtype, DateTime sure_date , decimal sums)
        {
            fcsums += sums;
            account_records.Add(new MerchantAccoutRecords(formtype, bill_id, sure_date, merchant_id, 0, 0, 0, sums));
        }
    }
}
