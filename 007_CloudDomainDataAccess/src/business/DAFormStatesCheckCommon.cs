/*
 * Answers yes/no questions about whether a stock document's warehouse already has a confirmed
 * inventory record in dbo.u_inventory on or after some day. Each check runs the same two-step SQL
 * batch through the DbBase it is given. First it copies the document's depot column, and for the
 * third group also its sure_date, into a session temp table #temp. Then it probes u_inventory for
 * one matching row, and the Boolean from db.ExistsSql is returned. Nothing is kept between calls;
 * each call rebuilds #temp, so calls can come in any order.
 */
using System;


using Cloud.Public.Domain;
using Cloud.Public.Entity;
using Cloud.Public;
namespace Cloud.Domain.DataAccess.business
{
    /// <summary>
    /// Holds no fields. Every method takes the DbBase to run on plus the document id, and most take
    /// a cut-off date. The first region compares against u_inventory.chk_date; the second region
    /// compares against u_inventory.sure_date, either with a date passed in or with the document's
    /// own sure_date.
    /// </summary>
    public class DAFormStatesCheckCommon
    {
        #region 是否有盘点超过指定日期入库

        /// <summary>
        /// Looks up the depot_id of the dbo.u_indepot row with this id and reports whether that
        /// depot has a u_inventory row with d_type 0 or 1, sure above 0 and chk_date on or after
        /// the day of date. If no document has this id, #temp is empty, EXISTS never holds and the
        /// result is false.
        /// </summary>
        public  Boolean CheckIndepotChkByPD(DbBase db, String id, DateTime date)
        {
            // OBJECT_ID yields NULL when #temp is absent, so the DROP runs only when an earlier
            // batch on this session left #temp behind; without it SELECT INTO would fail because
            // the table already exists. Both sides are CAST to DATE, so the time of day is
            // ignored: a check at 09:00 matches a date given as 17:30 on the same day.
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_indepot b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            // The property names id and date must stay equal to the @id and @date parameters named
            // in the SQL text.
            Object args = new { id = id, date = date };
            // The batch returns either one row holding the constant 1 or no rows, and the Boolean
            // db.ExistsSql gives for that is passed back unchanged.
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Same chk_date test, with the depot taken from dbo.u_outdepot.depot_id.
        /// </summary>
        public Boolean CheckOutdepotChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_outdepot b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes u_quota.setdepot_id and aliases it as depot_id, so the second statement, which
        /// always joins on #temp.depot_id, stays the same across methods.
        /// </summary>
        public Boolean CheckQuotaChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_quota b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Reads setdepot_id from dbo.u_sell; CheckSellGetChkByPD below reads depot_id from the
        /// same table, so the two test different depot columns of one sell document.
        /// </summary>
        public Boolean CheckSellChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_sell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Same u_sell row as CheckSellChkByPD, but tests the depot held in u_sell.depot_id.
        /// </summary>
        public Boolean CheckSellGetChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_sell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Runs the setdepot_id form of the test against dbo.u_move; CheckMoveChkByPD below sends
        /// identical SQL, so both return the same answer for the same id and date.
        /// </summary>
        public Boolean CheckMovePlanChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_move.setdepot_id against chk_date.
        /// </summary>
        public Boolean CheckMoveChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_move.depot_id, the other depot column of the move document, against chk_date.
        /// </summary>
        public Boolean CheckMoveGetChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_msell.setdepot_id; CheckMSellGetChkByPD is the depot_id counterpart.
        /// </summary>
        public Boolean CheckMSellChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_msell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_msell.depot_id against chk_date.
        /// </summary>
        public Boolean CheckMSellGetChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_msell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_outindentset.setdepot_id, aliased to depot_id for the shared probe.
        /// </summary>
        public Boolean CheckOutIndentsetChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_outindentset b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_outindent.depot_id against chk_date.
        /// </summary>
        public Boolean CheckOutIndentChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_outindent b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// The retail lookup carries the NOLOCK hint, so the depot_id read from u_retail may come
        /// from a row whose change is not yet committed. The u_inventory probe takes no such hint.
        /// </summary>
        public Boolean CheckRetailChkByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_retail b (NOLOCK) WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) 
AND CAST(a.chk_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        #endregion
        #region 是否有审核指定日期入库

        /// <summary>
        /// Same depot lookup as CheckIndepotChkByPD, but the cut-off is compared with
        /// u_inventory.sure_date instead of chk_date. The probe still requires sure above 0 and
        /// d_type 0 or 1.
        /// </summary>
        public Boolean CheckIndepotSureByPD(DbBase db, String id, DateTime date)
        {
            // A u_inventory row whose sure_date is NULL never satisfies the >= comparison, so such
            // rows are not counted even when sure is above 0.
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_indepot b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_outdepot.depot_id against sure_date.
        /// </summary>
        public Boolean CheckOutdepotSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_outdepot b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_quota.setdepot_id against sure_date.
        /// </summary>
        public Boolean CheckQuotaSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_quota b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_sell.setdepot_id against sure_date.
        /// </summary>
        public Boolean CheckSellSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_sell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_sell.depot_id against sure_date.
        /// </summary>
        public Boolean CheckSellGetSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_sell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// The only check reading dbo.u_selljh. It tests that document's depot_id against
        /// sure_date, with the same probe as the other Sure methods.
        /// </summary>
        public Boolean CheckSelljhGetSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_selljh b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }

        /// <summary>
        /// Finds the u_selljh rows whose id appears as code in u_selljhcode for the given cz_id and
        /// hands the query to db.QueryItem, returning the DbObject it produces. Unlike the other
        /// members, it returns data instead of a Boolean and takes no date.
        /// </summary>
        public DbObject getSelljhForSell_Code(DbBase db, String sell_id)
        {
            // The comma join with the WHERE condition acts as an inner join: a u_selljh row
            // appears once for each u_selljhcode row that links it to sell_id. The query has no
            // ORDER BY, so the order of several matches is not fixed.
            String strSql = @"SELECT a.* FROM dbo.u_selljh a,dbo.u_selljhcode b
WHERE a.id = b.code AND b.cz_id=@sell_id";
            // The name sell_id must match the @sell_id parameter.
            Object args = new { sell_id = sell_id };
            return db.QueryItem(strSql, args);
            
        }

        /// <summary>
        /// Tests u_move.setdepot_id against sure_date; CheckMoveSureByPD below sends identical SQL.
        /// </summary>
        public Boolean CheckMovePlanSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_move.setdepot_id against sure_date.
        /// </summary>
        public Boolean CheckMoveSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_move.depot_id against sure_date.
        /// </summary>
        public Boolean CheckMoveGetSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_msell.setdepot_id against sure_date.
        /// </summary>
        public Boolean CheckMSellSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_msell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_msell.depot_id against sure_date.
        /// </summary>
        public Boolean CheckMSellGetSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_msell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_outindentset.setdepot_id against sure_date.
        /// </summary>
        public Boolean CheckOutIndentsetSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id INTO #temp FROM dbo.u_outindentset b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_outindent.depot_id against sure_date.
        /// </summary>
        public Boolean CheckOutIndentSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_outindent b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Tests u_retail.depot_id, read with NOLOCK, against sure_date.
        /// </summary>
        public Boolean CheckRetailSureByPD(DbBase db, String id, DateTime date)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id INTO #temp FROM dbo.u_retail b (NOLOCK) WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=CAST(@date AS DATE) AND a.d_type in(0,1) AND sure>0";
            Object args = new { id = id, date = date };
            return db.ExistsSql(strSql, args);
        }

        /// <summary>
        /// Takes no date: the cut-off is the indepot document's own sure_date, copied into #temp
        /// next to depot_id. The result is true when the depot has a confirmed u_inventory row of
        /// d_type 0 or 1 whose sure_date falls on or after the day the document was confirmed.
        /// </summary>
        public Boolean CheckIndepotRefSureByPD(DbBase db, String id)
        {
            // The scalar subquery reads the cut-off from #temp. With no row, or a NULL sure_date,
            // it yields NULL, no row passes and the result is false. If more than one document row
            // shared the id, SQL Server would raise an error because the subquery returns more
            // than one value.
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id,b.sure_date INTO #temp FROM dbo.u_indepot b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            // Only @id appears in this SQL, so only id is passed.
            Object args = new {id=id};
            return db.ExistsSql(strSql, args);
        }

        /// <summary>
        /// Uses the u_outdepot document's depot_id and sure_date as depot and cut-off.
        /// </summary>
        public Boolean CheckOutdepotRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id,b.sure_date INTO #temp FROM dbo.u_outdepot b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes setdepot_id, aliased to depot_id, and sure_date from u_quota.
        /// </summary>
        public Boolean CheckQuotaRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id,b.sure_date INTO #temp FROM dbo.u_quota b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes setdepot_id and sure_date from u_sell.
        /// </summary>
        public Boolean CheckSellRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id,b.sure_date INTO #temp FROM dbo.u_sell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// The alias depot_id as depot_id changes nothing; this is the depot_id counterpart of
        /// CheckSellRefSureByPD.
        /// </summary>
        public Boolean CheckSellGetRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id as depot_id,b.sure_date INTO #temp FROM dbo.u_sell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes setdepot_id and sure_date from u_move; CheckMoveRefSureByPD below runs the same
        /// SQL.
        /// </summary>
        public Boolean CheckMovePlanRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id,b.sure_date INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes setdepot_id and sure_date from u_move.
        /// </summary>
        public Boolean CheckMoveRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id,b.sure_date INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes depot_id and sure_date from u_move.
        /// </summary>
        public Boolean CheckMoveGetRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id,b.sure_date INTO #temp FROM dbo.u_move b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes setdepot_id and sure_date from u_msell.
        /// </summary>
        public Boolean CheckMSellRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id,b.sure_date INTO #temp FROM dbo.u_msell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes depot_id and sure_date from u_msell.
        /// </summary>
        public Boolean CheckMSellGetRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id,b.sure_date INTO #temp FROM dbo.u_msell b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a  
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes setdepot_id and sure_date from u_outindentset.
        /// </summary>
        public Boolean CheckOutIndentsetRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.setdepot_id as depot_id,b.sure_date INTO #temp FROM dbo.u_outindentset b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes depot_id and sure_date from u_outindent.
        /// </summary>
        public Boolean CheckOutIndentRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id,b.sure_date INTO #temp FROM dbo.u_outindent b WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        /// <summary>
        /// Takes depot_id and sure_date from u_retail under NOLOCK, so the cut-off day may come
        /// from a change that is not yet committed.
        /// </summary>
        public Boolean CheckRetailRefSureByPD(DbBase db, String id)
        {
            String strSql = @"IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT b.depot_id,b.sure_date INTO #temp FROM dbo.u_retail b (NOLOCK) WHERE b.id=@id

SELECT TOP 1 1 FROM dbo.u_inventory a 
WHERE EXISTS (SELECT 1 FROM #temp b WHERE a.depot_id=b.depot_id) and a.sure>0
AND CAST(a.sure_date AS DATE)>=(SELECT CAST(b.sure_date AS DATE) FROM dbo.#temp b) AND a.d_type in(0,1)";
            Object args = new { id = id };
            return db.ExistsSql(strSql, args);
        }
        #endregion
    }
}
