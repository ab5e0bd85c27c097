/*
 * Reads and writes merchant balance rows in s_merchant_account and their change records in
 * s_merchant_account_records, and computes how much money each kind of document moves between two
 * merchants. Every method runs its SQL on the DbFactory the caller passes in, so the SQL joins
 * whatever transaction that connection holds. Each get* document query filters on one document id
 * and groups its lines into a single aggregated row. That row carries a date, the merchant ids,
 * summed amounts and the parentid of the depots involved. The balance and record methods are thin
 * table writes with no checks of their own.
 */
using Cloud.Public;
using Cloud.Public.Domain.merchantsums;

namespace Cloud.Domain.DataAccess
{
    public class DAMerchantAccoutDomain
    {
        /// <summary>
        /// QueryItem returns one row for the merchant's balance. The row (or its absence) stays
        /// locked until the caller's transaction ends, so a second posting waits for the first.
        /// </summary>
        public DbObject getMerchantAccount(DbFactory db, string merchant_id)
        {
            string strsql = "select * from s_merchant_account with (updlock, holdlock) where merchant_id=@merchant_id";
            return db.QueryItem(strsql, new object[] { new { merchant_id = merchant_id } });
        }

        public void updateAccount(DbFactory db, object data, object where)
        {
            db.Update("s_merchant_account", data, where);
        }

        public void insertAccount(DbFactory db, object data)
        {
            db.Insert("s_merchant_account", data);
        }

        public DbObject getSell(DbFactory db, string id)
        {
            // The inner joins to b_depot drop any sale whose depot or send depot has no row.
            // Same-merchant sales are filtered out, so they yield no row at all. byquota is 1 when
            // the sale's cz_id matches a u_quota row and 2 otherwise. sums is the line total: for
            // example, 3×10 plus 2×5 gives 40.
            string strsql = @"SELECT a.sure_date,c.merchant_id,SUM(b.nums * b.s_price) AS sums,
	MAX(CASE WHEN d.id IS NOT NULL THEN 1 ELSE 2 END) AS byquota,
	MAX(d2.parentid) AS setparent_id,MAX(c.parentid) AS getparent_id
FROM dbo.u_sell a
INNER JOIN dbo.u_sellsub b ON a.id=b.code 
INNER JOIN dbo.b_depot c ON a.depot_id=c.id
INNER JOIN dbo.b_depot d2 ON a.setdepot_id = d2.id
LEFT JOIN dbo.u_quota d ON a.cz_id=d.id AND a.cz_id IS NOT NULL
WHERE a.id=@id AND 
	a.merchant_id<>a.setmerchant_id
GROUP BY c.merchant_id,a.sure_date;";

            return db.QueryItem(strsql, new object[] { new { id = id } });
        }

        public DbObject getQuota(DbFactory db, string id)
        {
            // This has the same shape as getSell but reads quota lines, and it has no byquota
            // column. getparent_id comes from depot_id and setparent_id from setdepot_id.
            string strsql = @"SELECT a.sure_date,c.merchant_id,SUM(b.nums * b.s_price) AS sums,
	MAX(c.parentid) AS getparent_id,
	MAX(d.parentid) AS setparent_id
FROM dbo.u_quota a, dbo.u_quotasub b, dbo.b_depot c,dbo.b_depot d
WHERE a.id = b.code 
	AND a.id = @id 
	AND a.merchant_id <> a.setmerchant_id
    AND a.depot_id = c.id
	AND a.setdepot_id = d.id
GROUP BY c.merchant_id,a.sure_date;";

            return db.QueryItem(strsql, new object[] { new { id = id } });
        }

        public DbObject getCert(DbFactory db, string id)
        {
            // The payable and receivable columns are summed separately over the certificate's
            // lines. Unlike the other queries there is no cross-merchant filter and no depot join.
            string strsql = @"SELECT a.merchant_id,a.sure_date,SUM(b.yfsums) AS yfsums,SUM(b.yssums) AS yssums 
FROM dbo.u_certmch a,dbo.u_certsub b
WHERE a.id=b.code AND a.id=@id
GROUP BY a.merchant_id,a.sure_date";

            return db.QueryItem(strsql, new object[] { new { id = id } });
        }

        public DbObject getOutindent(DbFactory db, string id)
        {
            // The merchant returned is the sending side (setmerchant_id). The cross-merchant
            // filter compares the two depots' merchant_id values, not the document's own merchant
            // columns.
            string strsql = @"
SELECT a.setmerchant_id as merchant_id,a.id,a.sure_date,SUM(b.nums*b.s_price) AS sums,
	MAX(c.parentid) AS setparent_id,MAX(d.parentid) AS getparent_id
FROM dbo.u_outindent a,u_outindentsub b,dbo.b_depot c,dbo.b_depot d
WHERE a.id=b.code AND a.id=@id
	AND a.setdepot_id=c.id
	AND a.depot_id=d.id AND c.merchant_id<>d.merchant_id
GROUP BY a.setmerchant_id,a.id,a.sure_date";

            return db.QueryItem(strsql, new object[] { new { id = id } });
        }

        //取得易物交割资金变化
        public DbObject getMsell(DbFactory db, string id)
        {
            // Each barter line is priced twice. set_sums uses s_price for the sending merchant,
            // taken from the send depot. get_sums uses get_s_price for the receiving merchant,
            // taken from the depot.
            string strsql = @"SELECT a.id,a.sure_date,c.merchant_id AS setmerchant_id,d.merchant_id AS getmerchant_id,
	SUM(b.nums*s_price) AS set_sums,
	SUM(b.nums*get_s_price) AS get_sums,
	MAX(c.parentid) AS setparent_id,
	MAX(d.parentid) AS getparent_id
FROM dbo.u_msell a,u_msellsub b,dbo.b_depot c,dbo.b_depot d
WHERE a.id = b.code and a.id=@id
	AND a.setdepot_id=c.id
	AND a.depot_id=d.id
	AND c.merchant_id<>d.merchant_id
GROUP BY a.id,a.sure_date,c.merchant_id,d.merchant_id;";

            return db.QueryItem(strsql, new object[] { new { id = id } });
        }

        public DbObject getMsellOvsure(DbFactory db, string id)
        {
            // The net is the planned quantity minus the quantity already sold against the plan.
            // The plan's lines count only if some u_msell row has this plan as its cz_id. For
            // example, a plan of 10 at price 5, with 6 sold at 5, nets 4×5=20. The date returned
            // is the plan's ov_date.
            string strsql = @"WITH sub AS 
(
	SELECT a.id,a.ov_date,a.setmerchant_id,a.merchant_id,b.nums,b.s_price,b.get_s_price
	FROM dbo.u_moveplan a,dbo.u_moveplansub b
	WHERE a.id = b.code AND a.id = @id AND EXISTS (SELECT 1 FROM dbo.u_msell c WHERE c.cz_id = a.id)
	UNION ALL
	SELECT a.id,a.ov_date,a.setmerchant_id,a.merchant_id,-1*b.nums AS sums,b.s_price,b.get_s_price
	FROM dbo.u_moveplan a,dbo.u_msellsub b,dbo.u_msell c
	WHERE a.id=c.cz_id AND b.code = c.id AND c.cz_id = @id
	) 
SELECT a.id,MAX(a.ov_date) AS sure_date,MAX(a.setmerchant_id) AS setmerchant_id,MAX(a.merchant_id) AS getmerchant_id,
	SUM(a.nums*a.s_price) AS set_sums,
	SUM(a.nums*a.get_s_price) AS get_sums,
	MAX(d2.parentid) AS setparent_id,
	MAX(d1.parentid) AS getparent_id	
FROM sub a,dbo.u_moveplan b,dbo.b_depot d1,b_depot d2
WHERE a.id=b.id AND b.depot_id = d1.id AND b.setdepot_id = d2.id
GROUP BY a.id;";

            return db.QueryItem(strsql, new object[] { new { id = id } });
        }

        public void insertRecords(DbFactory db, MerchantAccoutRecords p)
        {
            db.Insert("s_merchant_account_records", (object)p);
        }

        public DbObject getOvsureQuota(DbFactory db, string id)
        {
            // Here the filter is on a sale id. The quota behind that sale adds its own lines, and
            // that one sale's lines are subtracted. For example, a quota of 10×3=30 with the sale
            // 4×3=12 nets 18.
            string strsql = @"WITH sub AS 
(
	SELECT a.id,a.ov_date,a.merchant_id,b.nums*b.s_price AS sums 
	FROM dbo.u_quota a,dbo.u_quotasub b,dbo.u_sell c
	WHERE a.id = b.code AND a.id=c.cz_id AND c.id=@id
	UNION ALL
	SELECT a.id,a.ov_date,a.merchant_id,-1*b.nums*b.s_price AS sums 
	FROM dbo.u_quota a,dbo.u_sellsub b,dbo.u_sell c
	WHERE a.id=c.cz_id AND b.code = c.id AND c.id = @id
	) 
SELECT a.id,MAX(a.ov_date) AS sure_date,MAX(a.merchant_id) AS merchant_id,
	SUM(sums) AS sums,
	MAX(d1.parentid) AS getparent_id,
	MAX(d2.parentid) AS setparent_id
FROM sub a,dbo.u_quota b,dbo.b_depot d1,b_depot d2
WHERE a.id=b.id AND b.depot_id = d1.id AND b.setdepot_id = d2.id
GROUP BY a.id;";

            return db.QueryItem(strsql, new object[] { new { id = id } });
        }

        public DbObject getOvsureQuota2(DbFactory db, string id)
        {
            // Unlike getOvsureQuota, the filter is on the quota id, so every sale drawn from the
            // quota is subtracted. The quota lines come back once, whether the quota has several
            // sales or none.
            string strsql = @"WITH sub AS 
(
	SELECT a.id,a.ov_date,a.merchant_id,b.nums*b.s_price AS sums 
	FROM dbo.u_quota a,dbo.u_quotasub b
	WHERE a.id = b.code AND a.id=@id
	UNION ALL
	SELECT a.id,a.ov_date,a.merchant_id,-1*b.nums*b.s_price AS sums 
	FROM dbo.u_quota a,dbo.u_sellsub b,dbo.u_sell c
	WHERE a.id=c.cz_id AND b.code = c.id AND a.id = @id
	) 
SELECT a.id,MAX(a.ov_date) AS sure_date,MAX(a.merchant_id) AS merchant_id,
	SUM(sums) AS sums,
	MAX(d1.parentid) AS getparent_id,
	MAX(d2.parentid) AS setparent_id
FROM sub a,dbo.u_quota b,dbo.b_depot d1,b_depot d2
WHERE a.id=b.id AND b.depot_id = d1.id AND b.setdepot_id = d2.id
GROUP BY a.id;";

            return db.QueryItem(strsql, new object[] { new { id = id } });
        }

        public DbObject getMerchantStype(DbFactory db, string merchant_id)
        {
            // This returns the merchant's s_type and parentid, or whatever QueryItem yields when
            // the id has no b_merchant row.
            DbObject row = db.QueryItem("select s_type,parentid from b_merchant where id = @merchant_id", new object[] { new { merchant_id = merchant_id } });
            return row;
        }

        public void deleteRecords(DbFactory db, string id)
        {
            // This removes every balance-change record of the bill, whichever merchant it belongs
            // to.
            string strsql = "delete from s_merchant_account_records where bill_id=@id";
            db.Execute(strsql, new object[] { new { id = id } });
        }
    }
}
