/*
 * Reads and writes s_merchant_account rows and computes per-document totals. getSell and getQuota
 * each sum nums times s_price over one u_sell or u_quota document's sub-lines. They join b_depot
 * to find the merchant owning the document's depot and return sure_date, merchant_id and sums.
 */
namespace Cloud.Public.DataAccess.domain
{
    public class DAMerchantAccoutDomain
    {
        public DbObject getMerchantAccount(DbFactory db, string merchant_id)
        {
            string query = "select * from s_merchant_account where merchant_id=@merchant_id";
            return db.QueryItem(query, new object[] { new { merchant_id = merchant_id } });
        }

        /// <summary>
        /// p1 and p2 go to DbFactory.Update unchanged and in this order.
        /// </summary>
        public void updateAccount(DbFactory db, object p1, object p2)
        {
            db.Update("s_merchant_account", p1, p2);
        }

        public void insertAccount(DbFactory db, object p)
        {
            db.Insert("s_merchant_account", p);
        }

        public DbObject getSell(DbFactory db, string id)
        {
            // Because id is fixed, the grouping yields one row per document: lines of 2×10 and 1×5
            // give sums 25. The inner joins return no row for a document without sub-lines or with
            // an unknown depot.
            string query = "SELECT a.sure_date,c.merchant_id,SUM(b.nums * b.s_price) AS sums\r\nFROM dbo.u_sell a, dbo.u_sellsub b, dbo.b_depot c\r\nWHERE a.id = b.code AND a.id = @id\r\n    AND a.depot_id = c.id\r\nGROUP BY c.merchant_id,a.sure_date; ";
            return db.QueryItem(query, new object[] { new { id = id } });
        }

        public DbObject getQuota(DbFactory db, string id)
        {
            string query = "SELECT a.sure_date,c.merchant_id,SUM(b.nums * b.s_price) AS sums\r\nFROM dbo.u_quota a, dbo.u_quotasub b, dbo.b_depot c\r\nWHERE a.id = b.code \r\n\tAND a.id = @id\r\n    AND a.depot_id = c.id\r\nGROUP BY c.merchant_id,a.sure_date;";
            return db.QueryItem(query, new object[] { new { id = id } });
        }
    }
}
