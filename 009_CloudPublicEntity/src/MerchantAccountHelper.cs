/*
 * Loads a merchant's account balances and derives the credit amounts available for purchasing and
 * selling. The constructor stores the database handle and merchant id; Query runs
 * proc_calc_merchant_account and copies its balance columns into properties, while
 * QueryMerchantInfo reads only number, name and type from b_merchant. The derived amounts are
 * recomputed on each read from the stored balances, so they reflect the last Query call and are
 * zero before one.
 */
using System.Text;


namespace Cloud.Public.Entity
{
    /// <summary>
    /// 商户对账助手
    /// </summary>
    public class MerchantAccountHelper
    {
        private DbFactory _db;
        /// <summary>
        /// 商户对账助手构造
        /// </summary>
        /// <param name="db"></param>
        /// <param name="_merchant_id"></param>
        public MerchantAccountHelper(DbFactory db,string _merchant_id)
        {
            _db = db;
            merchant_id = _merchant_id;
            
        }
        /// <summary>
        /// 查询
        /// </summary>
        public void Query()
        {
            // merchant_id is bound to @merchant_id, and each returned column is copied into the
            // property of the same name.
            var obj = _db.QueryItem("exec proc_calc_merchant_account @merchant_id;",
            new object[] { new { merchant_id = merchant_id } });
            merchantid = obj.GetString("merchantid");
            merchant_name = obj.GetString("merchant_name");
            this.m_type = obj.GetInt32("m_type");
            mq_sums = obj.GetDecimal("mq_sums");
            xy_sums = obj.GetDecimal("xy_sums");
            ky_sums = obj.GetDecimal("ky_sums");
            p_xy_sums = obj.GetDecimal("p_xy_sums");
            f_xy_sums = obj.GetDecimal("f_xy_sums");
            mq_dj_sums = obj.GetDecimal("mq_dj_sums");
            ky_dj_sums = obj.GetDecimal("ky_dj_sums");

        }
        /// <summary>
        /// 查询供应商信息
        /// </summary>
        public void QueryMerchantInfo()
        {
            // Here the name comes from the s_name column rather than merchant_name, and the
            // balance properties are left untouched.
            var obj = _db.QueryItem("SELECT * FROM dbo.b_merchant WHERE id = @merchant_id",
                new object[] { new { merchant_id = merchant_id } });
            merchantid = obj.GetString("merchantid");
            merchant_name = obj.GetString("s_name");
            this.m_type = obj.GetInt32("m_type");
        }
        /// <summary>
        /// 商户ID
        /// </summary>
        public string merchant_id
        {
            get; set;
        }
        /// <summary>
        /// 商户编号
        /// </summary>
        public string merchantid
        {
            get; set;
        }
        /// <summary>
        /// 商户名称
        /// </summary>
        public string merchant_name
        {
            get; set;
        }
        /// <summary>
        /// 商户类型
        /// </summary>
        public int m_type
        {
            get; set;
        }
        /// <summary>
        /// 参数：P1007012 -《销售账户中暂估抵欠货款不可用，直到暂估转实际后转入可用资金》
        /// </summary>
        public bool P1007012
        {
            get; set;
        }
        /// <summary>
        /// 采购门店欠款
        /// </summary>
        public decimal mq_sums
        {
            get; set;
        }
        /// <summary>
        /// 信用DAO
        /// </summary>
        public decimal xy_sums
        {
            get; set;
        }
        /// <summary>
        /// 可用DAO
        /// </summary>
        public decimal ky_sums
        {
            get; set;
        }
        /// <summary>
        /// 代垫信用DAO
        /// </summary>
        public decimal p_xy_sums
        {
            get; set;
        }
        /// <summary>
        /// 代垫给其他售货供应商备用款
        /// </summary>
        public decimal f_xy_sums
        {
            get; set;
        }
        /// <summary>
        /// 门前锁定
        /// </summary>
        public decimal mq_dj_sums
        {
            get; set;
        }
        /// <summary>
        /// 可用锁定
        /// </summary>
        public decimal ky_dj_sums
        {
            get; set;
        }
        /// <summary>
        /// 采购可用额度
        /// </summary>
        public decimal quota_ky_sums
        {
            get {
                // Example: ky_sums 300 and p_xy_sums 50 give 350.
                return ky_sums + p_xy_sums;
            }
        }
        /// <summary>
        /// 门店销售可用额度
        /// </summary>
        public decimal msell_ky_sums
        {
            get {
                if (this.P1007012)
                {
                    // Example: mq_sums 200, xy_sums 500 and p_xy_sums 100 give 400 with the
                    // parameter on and 300 with it off.
                    return -1 * mq_sums + xy_sums + p_xy_sums;
                }
                else
                {
                    return -1 * mq_sums + xy_sums;
                }
                
            }
        }
        /// <summary>
        /// 售货额度
        /// </summary>
        public decimal sell_ky_sums
        {
            get {
                // Same base as msell_ky_sums but always adds f_xy_sums; mq_sums 200, xy_sums 500
                // and f_xy_sums 80 give 380.
                return -1 * mq_sums + xy_sums + f_xy_sums;
            }
        }
    }
}
