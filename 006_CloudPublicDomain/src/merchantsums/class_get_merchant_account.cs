/*
 * Runs the stored procedure proc_check_merchant_quota_acc for one merchant and copies the columns
 * of the row it returns into the public properties. Construct it with a DbFactory and then call
 * Query. Until Query runs, the strings are null and the decimals are 0. Each call to Query
 * overwrites every property.
 */
using Cloud.Public.Entity;
using System.Text;

namespace Cloud.Public.Domain.merchantsums
{
    public class class_get_merchant_account
    {
        /// <summary>
        /// Database handle supplied by the constructor; Query is the only member that uses it.
        /// </summary>
        DbFactory _db;

        /// <summary>
        /// merchant_id and merchantid are two separate columns of the procedure result, and both
        /// are read.
        /// </summary>
        public string merchant_id {  get; set; }
        public string merchantid {  get; set; }
        public string s_name {  get; set; }
        
        public decimal p_djsums {  get; set; }
        public decimal xj_mqye {  get; set; }
        
        public decimal p_xysums { get; set; }
        public decimal xj_zysums { get; set; }
        public decimal xj_kyye { get; set; }

        public decimal dj_mqye { get; set; }
        public decimal dj_zysums { get; set; }
        public decimal dj_kyye { get; set; }
        public decimal p_pfsums { get; set; }
        public decimal p_fhsums { get; set; }



        public class_get_merchant_account(DbFactory db)
        {
            _db = db;
        }

        public void Query(string _merchant_id)
        {
            // The caller's id is passed only as the procedure parameter.
            string sql = @"exec proc_check_merchant_quota_acc @merchant_id;";
            DbObject _o = _db.QueryItem(sql, new { merchant_id = _merchant_id });
            // merchant_id is taken from the result row, not from the _merchant_id argument, so it
            // reflects what the procedure returned.
            this.merchant_id = _o.GetString("merchant_id");
            this.merchantid = _o.GetString("merchantid");
            this.s_name = _o.GetString("s_name");
            // The decimal fields are read from columns of the same names. The procedure decides
            // how they relate to each other, for example how an available amount compares with the
            // current balance and the amount in use.
            this.p_djsums = _o.GetDecimal("p_djsums");
            this.xj_mqye = _o.GetDecimal("xj_mqye");
            this.p_xysums = _o.GetDecimal("p_xysums");
            this.xj_zysums = _o.GetDecimal("xj_zysums");
            this.xj_kyye = _o.GetDecimal("xj_kyye");
            this.dj_mqye = _o.GetDecimal("dj_mqye");
            this.dj_zysums = _o.GetDecimal("dj_zysums");
            this.dj_kyye = _o.GetDecimal("dj_kyye");
            this.p_pfsums = _o.GetDecimal("p_pfsums");
            this.p_fhsums = _o.GetDecimal("p_fhsums");
        }



    }
}
