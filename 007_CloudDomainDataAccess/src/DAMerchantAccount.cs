/*
 * Queries the single summary row that one confirmed document contributes to merchant account
 * postings. Each row carries a numeric formtype, a label, the document id and code, its sure_date
 * twice, a merchant_id and an amount column for that document type. The level-1 queries credit a
 * b_depot parent and return a row only when the document's two depots belong to different parents.
 * The level-2 queries credit a merchant from view_b_merchant_parent whose ms_type is 2. The unsure
 * methods hand DeleteRecords the same formtype codes that the matching queries emit, for example 2
 * for u_sell.
 */
using Cloud.Public;
using Cloud.Public.Domain;

namespace Cloud.Domain.DataAccess
{
    public class DAMerchantAccount
    {
        public DbObject GetQuotaParent(DbFactory db, string id)
        {
            return db.QueryItem(@"--【1级】计算配货
SELECT GETDATE() cr_date,1 AS formtype,'1级配货' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,d2.parentid merchant_id,
	SUM(b.nums*b.s_price) AS qh_sums
FROM dbo.u_quota a,dbo.u_quotasub b,dbo.b_depot d1,b_depot d2
WHERE a.id = @id AND a.id = b.code
	AND a.setdepot_id = d1.id 
	AND a.depot_id = d2.id
	AND d1.parentid<>d2.parentid
GROUP BY a.id,d2.parentid;", new { id = id });
        }

        public DbObject GetQuotaSums(DbFactory db, string id)
        {
            // The LEFT JOINs keep the quota when it has no lines, and sums is then NULL. A quota
            // whose setmerchant_id equals its merchant_id yields no row. The row returns both
            // sides' merchant and parent ids, plus the receiving merchant's ms_type.
            string sql = @"--配货单
SELECT a.id,d.parentid AS set_parent_id,d.id AS set_merchant_id,c.parentid as get_parent_id,	
	a.merchant_id as get_merchant_id,c.ms_type,SUM(b.nums*b.s_price) AS sums 
FROM dbo.u_quota a
LEFT JOIN u_quotasub b ON a.id = b.code 
LEFT JOIN view_b_merchant_parent c ON a.merchant_id = c.id
LEFT JOIN view_b_merchant_parent d ON a.setmerchant_id = d.id
WHERE a.id = @id 
	--控制同结算方下的金额不计算
	AND a.setmerchant_id<>a.merchant_id
GROUP BY a.id,d.parentid,d.id,c.parentid,a.merchant_id,c.ms_type";
            return db.QueryItem(sql, new { id = id });
        }

        public DbObject GetQuotaParentSub(DbFactory db, string id)
        {
            // The receiving merchant itself is credited, but only when its ms_type is 2. There is
            // no depot-parent test here.
            return db.QueryItem(@"--【2级】计算配货
SELECT GETDATE() cr_date,1 AS formtype,'2级配货' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id AS merchant_id,
	SUM(b.nums*b.s_price) AS qh_sums
FROM dbo.u_quota a,dbo.u_quotasub b,dbo.view_b_merchant_parent m2
WHERE a.id = @id AND a.id = b.code
	AND a.merchant_id = m2.id AND m2.ms_type = 2
GROUP BY a.id,m2.id;", new { id = id });
        }

        /// <summary>
        /// 【1级】计算发货
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetSellParent(DbFactory db, string id)
        {
            // kt_sums applies each document's backrate as a percentage. For example, one line of
            // 10×100 with backrate 5 gives an fc_sums of 1000 and a kt_sums of 5000/100 = 50.
            // byref is 1 when cz_id matches a u_quota row.
            return db.QueryItem(@"--【1级】计算发货
SELECT GETDATE() as cr_date,2 AS formtype,'1级发货' as formtype_name,
    a.id AS bill_id,max(a.code) as code,MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,
    d2.parentid as merchant_id,
	SUM(b.nums*b.s_price) AS fc_sums,SUM(b.nums*b.s_price * a.backrate) / 100 as kt_sums,
	MAX(a.backrate) as backrate,MAX(a.backdate) as backdate,
	MAX(CASE WHEN t1.id IS NOT NULL THEN 1 ELSE 0 END) AS byref
FROM dbo.u_sell a
INNER JOIN dbo.u_sellsub b ON a.id = b.code 
INNER JOIN dbo.b_depot d1 ON a.setdepot_id = d1.id 
INNER JOIN b_depot d2 ON a.depot_id = d2.id
LEFT JOIN dbo.u_quota t1 ON a.cz_id = t1.id
WHERE a.id = @id
	AND d1.parentid<>d2.parentid
GROUP BY a.id,d2.parentid;", new { id = id });
        }

        /// <summary>
        /// 【2级】计算发货
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetSellParentSub(DbFactory db, string id)
        {
            // This has the same amounts as the level-1 sell row, but it credits the receiving
            // merchant with ms_type 2 and skips the depot-parent comparison.
            return db.QueryItem(@"--【2级】计算发货
SELECT GETDATE() as cr_date,2 AS formtype,'2级发货' as formtype_name,a.id AS bill_id,max(a.code) as code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id as merchant_id,
	SUM(b.nums*b.s_price) AS fc_sums,SUM(b.nums*b.s_price * a.backrate) / 100 kt_sums,
	MAX(a.backrate) backrate,MAX(a.backdate) backdate,
	MAX(CASE WHEN t1.id IS NOT NULL THEN 1 ELSE 0 END) AS byref
FROM dbo.u_sell a
INNER JOIN dbo.u_sellsub b ON a.id = b.code 
INNER JOIN dbo.view_b_merchant_parent m2 ON a.merchant_id = m2.id AND m2.ms_type = 2
LEFT JOIN dbo.u_quota t1 ON a.cz_id = t1.id
WHERE a.id = @id
GROUP BY a.id,m2.id;", new { id = id });
        }

        public DbObject GetOutindentParent(DbFactory db, string id)
        {
            // Unlike quota and sell, the setdepot side's parent (d1) is credited here. d_type is
            // carried through MAX because each document has one header.
            return db.QueryItem(@"--【1级】退货收货
SELECT GETDATE() cr_date,4 AS formtype,'1级退货收货' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,d1.parentid merchant_id,
	SUM(b.nums*b.s_price) AS th_sums,max(a.d_type) as d_type
FROM dbo.u_outindent a,dbo.u_outindentsub b,dbo.b_depot d1,b_depot d2
WHERE a.id = @id AND a.id = b.code
	AND a.setdepot_id = d1.id 
	AND a.depot_id = d2.id
	AND d1.parentid<>d2.parentid
GROUP BY a.id,d1.parentid;", new { id = id });
        }

        public DbObject GetOutindentParentSub(DbFactory db, string id)
        {
            // The setmerchant_id side is credited, matching the level-1 choice of the setdepot
            // parent.
            return db.QueryItem(@"--【2级】退货收货
SELECT GETDATE() cr_date,4 AS formtype,'2级退货收货' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id merchant_id,
	SUM(b.nums*b.s_price) AS th_sums,max(a.d_type) as d_type
FROM dbo.u_outindent a,dbo.u_outindentsub b,dbo.view_b_merchant_parent m2
WHERE a.id = @id AND a.id = b.code
	AND a.setmerchant_id = m2.id AND m2.ms_type = 2
GROUP BY a.id,m2.id", new { id = id });
        }

        public DbObject GetSellSums(DbFactory db, string id)
        {
            // cz_id is the matched u_quota id, or NULL when none matches. byref is cast to INT for
            // readers that expect an integer. The column name set_parenti_id must be read exactly
            // as spelled. A sell whose setmerchant_id equals its merchant_id yields no row.
            string sql = @"--计算发货
SELECT d.parentid AS set_parenti_id,d.id AS set_merchant_id, 
	c.parentid AS get_parent_id,a.merchant_id AS get_merchant_id,c.ms_type,
	SUM(b.nums*b.s_price) AS sums,
	MAX(t1.id) AS  cz_id,
	CAST(MAX(CASE WHEN t1.id IS NOT NULL THEN 1 ELSE 0 END) AS INT) AS byref
FROM u_sell a
LEFT JOIN u_sellsub b ON a.id = b.code 
LEFT JOIN view_b_merchant_parent c ON a.merchant_id = c.id
LEFT JOIN u_quota t1 ON a.cz_id = t1.id
LEFT JOIN view_b_merchant_parent d ON a.setmerchant_id = d.id
WHERE a.setmerchant_id<>a.merchant_id AND a.id = @id
GROUP BY d.parentid,d.id,c.parentid,a.merchant_id,c.ms_type";

            return db.QueryItem(sql, new { id = id });
        }

        public DbObject GetOutindentchkOvsureParent(DbFactory db, string id)
        {
            // @id is matched against the view's quota_id, not a document id. ov_sums treats NULL
            // amounts as 0. HAVING drops a zero total: for example, qh 500 and fc 300 give 200,
            // while qh 300 and fc 300 give no row.
            return db.QueryItem(@"--【1级】退货审批结案释放
SELECT GETDATE() cr_date,5 AS formtype,'1级退货审批结案' formtype_name,a.quota_id AS bill_id,MAX(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,d1.parentid merchant_id,
	SUM(ISNULL(a.qh_sums,0) - ISNULL(a.fc_sums,0)) AS ov_sums
FROM dbo.view_outindentchk_out_ovsure a,dbo.b_depot d1,b_depot d2
WHERE a.quota_id = @id AND a.setdepot_id = d1.id 
	AND a.depot_id = d2.id
	AND d1.parentid<>d2.parentid
GROUP BY a.quota_id,d1.parentid
HAVING SUM(ISNULL(a.qh_sums,0) - ISNULL(a.fc_sums,0)) <> 0;", new { id = id });
        }

        public DbObject GetOutindentchkOvsureParentSub(DbFactory db, string id)
        {
            // This is the same balance as the level-1 release, credited to the setmerchant_id side
            // when that merchant has ms_type 2.
            return db.QueryItem(@"--【2级】退货审批结案释放
SELECT GETDATE() cr_date,5 AS formtype,'2级退货审批结案' formtype_name,a.quota_id AS bill_id,MAX(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id merchant_id,
	SUM(ISNULL(a.qh_sums,0) - ISNULL(a.fc_sums,0)) AS ov_sums
FROM dbo.view_outindentchk_out_ovsure a,dbo.view_b_merchant_parent m2
WHERE a.quota_id = @id AND a.setmerchant_id = m2.id AND m2.ms_type = 2
GROUP BY a.quota_id,m2.id
HAVING SUM(ISNULL(a.qh_sums,0) - ISNULL(a.fc_sums,0)) <> 0;", new { id = id });
        }
        /// <summary>
        /// 作废智能过账-结算方收款凭证
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void unsureCertmch(DbFactory db, string id)
        {
            // Code 9 matches the formtype emitted by GetCertmchMerchant.
            this.DeleteRecords(db, id, 9);
        }
        public DbObject GetCertmchMerchant(DbFactory db, string id)
        {
            // Only d_type 0 vouchers count. The document's own merchant_id is credited, and yfsums
            // and yssums are totaled separately rather than netted.
            return db.QueryItem(@"--计算凭证
SELECT GETDATE() cr_date,CAST(9 AS INT) AS formtype,'结算方收款凭证' formtype_name,a.id as bill_id,max(a.code) code,
	MAX(a.sure_date) sure_date,MAX(a.sure_date) sure_date2,a.merchant_id,SUM(b.yfsums) yf_sums,SUM(b.yssums) ys_sums
FROM dbo.u_certmch (NOLOCK) a,u_certsub (NOLOCK) b
WHERE a.id = @id AND a.id = b.code AND a.d_type=0
GROUP BY a.id,a.merchant_id;", new { id = id });
        }

        public void InsertRecords(DbFactory db, DbObject data)
        {
        }

        public void unsureMsell(DbFactory db, string id)
        {
            // A u_msell emits rows under both 7 (sending side) and 8 (receiving side), so both
            // codes are passed.
            this.DeleteRecords(db, id, 7);
            this.DeleteRecords(db, id, 8);
        }

        /// <summary>
        /// 【1级】计算跨区发货 - 发货地
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetMsellSetParent(DbFactory db, string id)
        {
            // The sending side's amount is negated. For example, one line of 4×25 gives a kq_sums
            // of -100, credited to the setdepot parent.
            return db.QueryItem(@"--【1级】计算跨区发货 - 发货地
SELECT GETDATE() cr_date,7 AS formtype,'1级跨区发货-发货地' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,d1.parentid merchant_id,
	-1*SUM(b.nums * s_price) kq_sums
FROM dbo.u_msell a,dbo.u_msellsub b,dbo.b_depot d1,b_depot d2
WHERE a.id = @id AND a.id = b.code
	AND a.setdepot_id = d1.id 
	AND a.depot_id = d2.id
	AND d1.parentid<>d2.parentid
GROUP BY a.id,d1.parentid;", new { id = id });
        }

        /// <summary>
        /// 【2级】计算跨区发货 - 发货地
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetMsellSetParentSub(DbFactory db, string id)
        {
            // This is the negated sending amount, credited to the setmerchant_id side when that
            // merchant has ms_type 2.
            return db.QueryItem(@"--【2级】计算跨区发货 - 发货地
SELECT GETDATE() cr_date,7 AS formtype,'2级跨区发货-发货地' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id merchant_id,
	-1*SUM(b.nums * s_price) kq_sums
FROM dbo.u_msell a,dbo.u_msellsub b,dbo.view_b_merchant_parent m2
WHERE a.id = @id AND a.id = b.code
	AND a.setmerchant_id  = m2.id  AND m2.ms_type = 2
GROUP BY a.id,m2.id;", new { id = id });
        }

        /// <summary>
        /// 【1级】计算跨区发货 - 收货地
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetMsellGetParent(DbFactory db, string id)
        {
            // The receiving side uses get_s_price and a positive sign, credited to the receiving
            // depot's parent (d2).
            return db.QueryItem(@"--【1级】计算跨区发货 - 收货地
SELECT GETDATE() cr_date,8 AS formtype,'1级跨区发货-收货地' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,d2.parentid merchant_id,
	SUM(b.nums * get_s_price) kq_sums
FROM dbo.u_msell a,dbo.u_msellsub b,dbo.b_depot d1,b_depot d2
WHERE a.id = @id AND a.id = b.code
	AND a.setdepot_id = d1.id 
	AND a.depot_id = d2.id
	AND d1.parentid<>d2.parentid
GROUP BY a.id,d2.parentid;", new { id = id });
        }

        /// <summary>
        /// 【2级】计算跨区发货 - 收货地
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetMsellGetParentSub(DbFactory db, string id)
        {
            // The receiving amount is credited to a.merchant_id when that merchant has ms_type 2.
            return db.QueryItem(@"--【2级】计算跨区发货 - 收货地
SELECT GETDATE() cr_date,8 AS formtype,'2级跨区发货-收货地' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id merchant_id,
	SUM(b.nums * get_s_price) kq_sums
FROM dbo.u_msell a,dbo.u_msellsub b,dbo.view_b_merchant_parent m2
WHERE a.id = @id AND a.id = b.code
	AND a.merchant_id  = m2.id AND m2.ms_type = 2
GROUP BY a.id,m2.id", new { id = id });
        }

        public DbObject GetQuotaOvsureParent(DbFactory db, string id)
        {
            // This release reads view_quota_sell_ovsure by quota_id and credits the receiving
            // depot's parent. A zero qh-minus-fc total yields no row.
            return db.QueryItem(@"--【1级】配货结案释放
SELECT GETDATE() cr_date,6 AS formtype,'1级配货结案' formtype_name,a.quota_id AS bill_id,MAX(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,d2.parentid merchant_id,
	SUM(ISNULL(a.qh_sums,0) - ISNULL(a.fc_sums,0)) AS ov_sums
FROM dbo.view_quota_sell_ovsure a,dbo.b_depot d1,b_depot d2
WHERE a.quota_id = @id AND a.setdepot_id = d1.id 
	AND a.depot_id = d2.id
	AND d1.parentid<>d2.parentid
GROUP BY a.quota_id,d2.parentid
HAVING SUM(ISNULL(a.qh_sums,0) - ISNULL(a.fc_sums,0)) <> 0;", new { id = id });
        }

        public DbObject GetQuotaOvsureParentSub(DbFactory db, string id)
        {
            // The receiving merchant is credited when its ms_type is 2, and zero balances are
            // dropped by HAVING.
            return db.QueryItem(@"--【2级】配货结案释放
SELECT GETDATE() cr_date,6 AS formtype,'2级配货结案' formtype_name,a.quota_id AS bill_id,MAX(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id merchant_id,
	SUM(ISNULL(a.qh_sums,0) - ISNULL(a.fc_sums,0)) AS ov_sums
FROM dbo.view_quota_sell_ovsure a,dbo.view_b_merchant_parent m2
WHERE a.quota_id = @id AND a.merchant_id = m2.id AND m2.ms_type = 2
GROUP BY a.quota_id,m2.id
HAVING SUM(ISNULL(a.qh_sums,0) - ISNULL(a.fc_sums,0)) <> 0;", new { id = id });
        }

        /// <summary>
        /// 作废智能过账-退货收货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void unsureOutindent(DbFactory db, string id)
        {
            // Code 4 matches the formtype of GetOutindentParent and GetOutindentParentSub.
            this.DeleteRecords(db, id, 4);
        }

        /// <summary>
        /// 作废智能过账-退货审批单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void unsureOutindentchk(DbFactory db, string id)
        {
            // Code 3 matches the formtype of GetOutindentchkParent and GetOutindentchkParentSub.
            this.DeleteRecords(db, id, 3);
        }

        /// <summary>
        /// 【1级】计算退货审批
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetOutindentchkParent(DbFactory db, string id)
        {
            // The setdepot parent (d1) is credited. Comma joins drop a document that has no
            // u_outindentchksub lines.
            return db.QueryItem(@"--【1级】退货审批
SELECT GETDATE() cr_date,3 AS formtype,'1级退货审批' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,d1.parentid as merchant_id,
	SUM(b.nums*b.s_price) AS sp_sums,max(a.d_type) as d_type
FROM dbo.u_outindentchk a,dbo.u_outindentchksub b,dbo.b_depot d1,b_depot d2
WHERE a.id = @id AND a.id = b.code
	AND a.setdepot_id = d1.id 
	AND a.depot_id = d2.id
	AND d1.parentid<>d2.parentid
GROUP BY a.id,d1.parentid;", new { id = id });
        }

        /// <summary>
        /// 【2级】计算退货审批
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetOutindentchkParentSub(DbFactory db, string id)
        {

            // The setmerchant_id side is credited when that merchant has ms_type 2.
            return db.QueryItem(@"--【2级】退货审批
SELECT GETDATE() cr_date,3 AS formtype,'2级退货审批' as formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id as merchant_id,
	SUM(b.nums*b.s_price) AS sp_sums,max(a.d_type) as d_type
FROM dbo.u_outindentchk a,dbo.u_outindentchksub b,dbo.view_b_merchant_parent m2
WHERE a.id = @id AND a.id = b.code
	AND a.setmerchant_id = m2.id AND m2.ms_type = 2
GROUP BY a.id,m2.id;", new { id = id });
        }

        /// <summary>
        /// 作废智能过账-发货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void unsureSell(DbFactory db, string id)
        {
            // Code 2 matches the formtype of both sell queries.
            this.DeleteRecords(db, id, 2);
        }

        /// <summary>
        /// 作废智能过账-配货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void unsureQuota(DbFactory db, string id)
        {
            // Code 1 matches the formtype of GetQuotaParent and GetQuotaParentSub.
            this.DeleteRecords(db, id, 1);
        }

        public void DeleteRecords(DbFactory db, string id, int formtype)
        {
        }

        private object insertRecordsobj = new object();
        private object deleteRecordsobj = new object();

        public DbArray getSureCertTh(DbFactory db, string id)
        {
            // Query returns a list because lines can name different merchants, and the result
            // holds one row per b.merchant_id. Only vouchers with sure > 0 and d_type 0 count.
            string sql = @"SELECT GETDATE() cr_date ,CAST(10 AS INT) AS formtype,'结算方退货额调整' as formtype_name,a.id as bill_id,
    MAX(a.code) as code,
	MAX(a.sure_date) as sure_date,MAX(a.sure_date) as sure_date2,b.merchant_id,SUM(b.sums) thtz_sums,
    MAX(b.backdate) as backdate
FROM dbo.u_certth (NOLOCK) a,u_certthsub (NOLOCK) b
WHERE a.id = @id AND a.id = b.code AND a.sure > 0 AND a.d_type=0
GROUP BY a.id,b.merchant_id;";

            return db.Query(sql, new { id = id });
        }

        /// <summary>
        /// 【2级】计算退货发货
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getSureOutindentSetParentSub(DbFactory db, string id)
        {
            // Only documents with sure > 0 produce a row. byref is 1 when cz_id matches a
            // u_outindentchk row.
            string sql = @"--【2级】退货发货
SELECT GETDATE() cr_date,11 AS formtype,'2级退货发货' formtype_name,a.id AS bill_id,
    max(a.code) code,MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,m2.id as merchant_id,
	SUM(b.nums*b.s_price) AS tf_sums,
	MAX(CASE WHEN t1.id IS NOT NULL THEN 1 ELSE 0 END) AS byref,
    max(a.d_type) as d_type
FROM dbo.u_outindentset a 
INNER JOIN dbo.u_outindentsetsub b ON a.id = b.code
INNER JOIN dbo.view_b_merchant_parent m2 ON a.setmerchant_id = m2.id AND m2.ms_type = 2
LEFT JOIN dbo.u_outindentchk t1 ON a.cz_id = t1.id 
WHERE a.id = @id AND a.sure > 0
GROUP BY a.id,m2.id";

            return db.QueryItem(sql, new { id = id });
        }

        /// <summary>
        /// 【1级】计算退货发货
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject getSureOutindentSetParent(DbFactory db, string id)
        {
            // The setdepot parent is credited when the two depots' parents differ. Documents with
            // sure of 0 or less yield no row.
            string sql = @"--【1级】退货发货
SELECT GETDATE() cr_date,11 AS formtype,'1级退货发货' formtype_name,a.id AS bill_id,max(a.code) code,
    MAX(a.sure_date) AS sure_date,MAX(a.sure_date) AS sure_date2,d1.parentid as merchant_id,
	SUM(b.nums*b.s_price) AS tf_sums,
	MAX(CASE WHEN t1.id IS NOT NULL THEN 1 ELSE 0 END) AS byref,
    max(a.d_type) as d_type
FROM dbo.u_outindentset a
INNER JOIN dbo.u_outindentsetsub b ON a.id = b.code
INNER JOIN dbo.b_depot d1 ON a.setdepot_id = d1.id 
INNER JOIN b_depot d2 ON a.depot_id = d2.id
LEFT JOIN dbo.u_outindentchk t1 ON a.cz_id = t1.id 
WHERE a.id = @id AND a.sure > 0	
	AND d1.parentid<>d2.parentid
GROUP BY a.id,d1.parentid;";

            return db.QueryItem(sql, new { id = id });
        }
    }
}
