/*
 * Loads one merchant's balances from s_merchant_account, lets callers add amounts to each balance,
 * and then writes the changes back through stored procedures or a row in s_merchant_account_ins.
 * The constructor reads the row and sets exists. Each Add method raises one in-memory total and
 * puts the amount it was given into the matching var_ field. UpdateSums inserts those var_ amounts
 * with a timestamp. UpdateMerchantAccount and UpdateMerchantAccount2 send only merchant_id, so the
 * in-memory totals reach the database only through what UpdateSums inserts.
 */
using Cloud.Public.Entity;
using System;

namespace Cloud.Public.Domain.merchantsums
{
    public class MerchantAccount
    {
        /// <summary>
        /// Set once by the constructor and used by both procedure calls and by UpdateSums; the
        /// object keeps no connection state of its own.
        /// </summary>
        DbFactory _db;

        /// <summary>
        /// 商家id
        /// </summary>
        public string merchant_id { get; set; }
        /// <summary>
        /// 应付
        /// </summary>
        public decimal yfsums { get; set; }
        /// <summary>
        /// 变化应付
        /// </summary>
        public decimal var_yfsums { get; set; }
        /// <summary>
        /// 应收
        /// </summary>
        public decimal yssums { get; set; }
        /// <summary>
        /// 变化应收
        /// </summary>
        public decimal var_yssums { get; set; }
        /// <summary>
        /// 头寸
        /// </summary>
        public decimal tzsums { get; set; }
        /// <summary>
        /// 变化头寸
        /// </summary>
        public decimal var_tzsums { get; set; }
        /// <summary>
        /// 浮存
        /// </summary>
        public decimal fcsums { get; set; }
        /// <summary>
        /// 变化浮存
        /// </summary>
        public decimal var_fcsums { get; set; }
        /// <summary>
        /// 批发往来
        /// </summary>
        public decimal phwf_sums { get; set; }
        /// <summary>
        /// 批发往来变化
        /// </summary>
        public decimal var_phwf_sums { get; set; }
        /// <summary>
        /// 批发浮存
        /// </summary>
        public decimal phfc_sums { get; set; }
        /// <summary>
        /// 变化
        /// </summary>
        public decimal var_phfc_sums { get; set; }
        /// <summary>
        /// 账户存在
        /// </summary>
        public bool exists { get; set; }


        public MerchantAccount(DbFactory db, string merchant_id)
        {
            _db = db;
            this.merchant_id = merchant_id;
            string sql = @"select merchant_id,yfsums,yssums,tzsums,fcsums,phwf_sums,phfc_sums from s_merchant_account where merchant_id = @merchant_id";
            // QueryItem returns one row object, and the code below checks it with IsEmpty rather
            // than against null.
            DbObject _o = db.QueryItem(sql, new { merchant_id = this.merchant_id });
            // exists is true only when the select found a row for this merchant_id; callers can
            // use it to tell a new merchant from a real zero balance.
            if (_o.IsEmpty())
            {
                this.exists = false;
            }
            else
            {
                this.exists = true;
            }
            
            // These reads run whether or not a row was found, so the six totals are filled from
            // the same object in both cases.
            this.yfsums = _o.GetDecimal("yfsums");//应付
            this.yssums = _o.GetDecimal("yssums");//应收
            this.tzsums = _o.GetDecimal("tzsums");//头寸
            this.fcsums = _o.GetDecimal("fcsums");//浮存
            this.phwf_sums = _o.GetDecimal("phwf_sums");//批发往来
            this.phfc_sums = _o.GetDecimal("phfc_sums");//批发浮存
        }

        /// <summary>
        /// 增加账户应付，会修改变化应付 var_yfsums
        /// </summary>
        /// <param name="sums"></param>
        public void Addyfsums(decimal sums)
        {
            // var_yfsums keeps only the last amount passed, not a running sum: Addyfsums(10) then
            // Addyfsums(5) raises yfsums by 15 but leaves var_yfsums at 5.
            this.yfsums += sums;
            this.var_yfsums = sums;
        }
        /// <summary>
        /// 增加账户应收，会修改变化应收 var_yssums
        /// </summary>
        /// <param name="sums"></param>
        public void Addyssums(decimal sums)
        {
            // As with the other Add methods, a second call replaces var_yssums instead of adding
            // to it.
            this.yssums += sums;
            this.var_yssums = sums;
        }
        /// <summary>
        /// 增加账户头寸，会修改变化头寸 var_tzsums
        /// </summary>
        /// <param name="sums"></param>
        public void Addtzsums(decimal sums)
        {
            this.tzsums += sums;
            this.var_tzsums = sums;
        }
        /// <summary>
        /// 批发往来
        /// </summary>
        /// <param name="sums"></param>
        public void Add_phwf_sums(decimal sums)
        {
            // Same pattern for the wholesale balance: the total accumulates and var_phwf_sums
            // holds only the latest amount.
            this.phwf_sums += sums;
            this.var_phwf_sums = sums;
        }
        /// <summary>
        /// 批发浮存
        /// </summary>
        /// <param name="sums"></param>
        public void Add_phfc_sums(decimal sums)
        {
            // Same pattern as the other Add methods; var_phfc_sums is what UpdateSums later
            // inserts for this balance.
            this.phfc_sums += sums;
            this.var_phfc_sums = sums;
        }
        /// <summary>
        /// 增加账户浮存，会修改变化浮存 var_fcsums
        /// </summary>
        /// <param name="sums"></param>
        public void Addfcsums(decimal sums)
        {
            // A negative sums lowers fcsums and is recorded as a negative change.
            this.fcsums += sums;
            this.var_fcsums = sums;
        }

        /// <summary>
        /// 根据上面的函数改变之后重新统计总金额,会自动插入变化记录到s_merchant_account_ins
        /// </summary>
        public void UpdateMerchantAccount()
        {
            // Only merchant_id is passed, so neither the in-memory totals nor the var_ amounts are
            // sent by this call; the procedure works from what is already in the database.
            string sql = @"exec proc_update_merchant_account_obj @merchant_id;";//计算变化数额，改变商家总账户，和插入流水
            _db.Execute(sql, new { merchant_id = merchant_id });
        }

        /// <summary>
        /// 根据上面的函数改变之后重新统计总金额,会自动插入变化记录到s_merchant_account_ins
        /// </summary>
        public void UpdateMerchantAccount2()
        {
            // Same call shape as UpdateMerchantAccount, with the second procedure name; again only
            // merchant_id is sent.
            string sql = @"exec proc_update_merchant_account_obj2 @merchant_id;";//计算变化数额，改变商家总账户，和插入流水
            _db.Execute(sql, new { merchant_id = merchant_id });
        }

        /// <summary>
        /// 更新变化额的方法，inde主要统计->主业务
        /// </summary>
        public void UpdateSums()
        {
            // Each var_ field is 0 unless its Add method was called since construction, so a
            // single Addtzsums(20) inserts a row with var_tzsums 20 and zeros elsewhere. The date
            // is the local time of this call.
            var _f = new { merchant_id= merchant_id, var_yfsums = var_yfsums, var_yssums = var_yssums, var_tzsums = var_tzsums, var_fcsums = var_fcsums, var_phwf_sums = var_phwf_sums, var_phfc_sums= var_phfc_sums, date = DateTime.Now };
            _db.Insert("s_merchant_account_ins", _f);
        }
    }
}
