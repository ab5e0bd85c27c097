
/*
 * Keeps two follow-price tables in step with pricing schemes: s_followpricesty holds one row per
 * depot and style, and s_followpricestyc holds one row per depot, style and color. Each add method
 * runs a SQL MERGE that joins a scheme's depot rows to its detail rows and tags them with a
 * constant d_type from 1 to 4. It then upserts on d_type, depot and style (plus color). Matched
 * rows take the new prices and code, and unmatched rows are inserted with the current time and
 * user. Each delete removes every row whose code equals the scheme id, whatever its d_type. Every
 * method casts db to DbFactory, so the DbBase passed in must be one.
 */
namespace Cloud.Public.DataAccess.finance {

  /// <summary>
  /// The table name decides between the style-level and the color-level tables; the d_type constant
  /// in each MERGE decides which kind of scheme owns a row.
  /// </summary>
  public class DASellstyPricetj {

    /// <summary>
    /// 新增固定价款式售价记录
    /// </summary>
    /// <param name="db"></param>
    /// <param name="code"></param>
    /// <param name="username"></param>
    public void addSellPricefixSty(DbBase db, string code, string username) {
      // Fixed-price style rows get d_type 1 and a begdate to enddate range of 1990-01-01 to
      // 2099-01-01. A matched row keeps its old dates and only takes new prices and code. The
      // match key leaves out code, so a depot and style already set by scheme A moves to scheme B
      // when B runs. A later delSellPricefixSty for A then no longer removes that row. SQL Server
      // rejects the MERGE if two source rows with the same depot and style match one target row.
      string sql = @"MERGE s_followpricesty AS aa
USING
(
	SELECT 1 AS d_type,a.depot_id,b.style_id,b.j_price,b.x_price,b.discount,b.s_price,a.code,
		'1990-01-01' AS begdate,'2099-01-01' AS enddate 
	FROM dbo.u_sellpricefollowdpt a,dbo.u_sellpricefollowsub b
	WHERE a.code=b.code AND a.code=@code
	) bb ON aa.d_type=bb.d_type AND aa.depot_id=bb.depot_id AND aa.style_id=bb.style_id
WHEN MATCHED THEN 
UPDATE SET aa.j_price=bb.j_price,aa.x_price=bb.x_price,aa.discount=bb.discount,aa.s_price=bb.s_price,aa.code=bb.code
WHEN NOT MATCHED THEN
INSERT (d_type,depot_id,style_id,begdate,enddate,j_price,x_price,discount,s_price,code,cr_date,cr_name)
VALUES(bb.d_type,bb.depot_id,bb.style_id,bb.begdate,bb.enddate,bb.j_price,bb.x_price,bb.discount,bb.s_price,
		bb.code,GETDATE(),@username);";
      ((DbFactory)db).Execute(sql, new { code, username });
    }

    /// <summary>
    /// 删除固定价款式记录
    /// </summary>
    /// <param name="db"></param>
    /// <param name="id"></param>
    public void delSellPricefixSty(DbBase db, string id) {
      ((DbFactory)db).Delete("s_followpricesty", new { code = id });
    }

    /// <summary>
    /// 新增调价表销售方案款式记录
    /// </summary>
    /// <param name="db"></param>
    /// <param name="id"></param>
    /// <param name="username"></param>
    public void addSellPriceChangetjsty(DbBase db, string id, string username) {
      // Price-change scheme rows get d_type 2, and their dates come from the scheme header c.
      // Matched rows also take the new dates. Joining a to b on depot_id keeps only detail lines
      // whose depot is listed for the scheme.
      string sql = @"MERGE s_followpricesty AS aa
USING
(
	SELECT 2 AS d_type,a.depot_id,b.style_id,b.j_price,b.x_price,b.discount,b.s_price,a.code,
		c.begdate,c.enddate 
	FROM dbo.u_pricechangestytjdpt a,dbo.u_pricechangestytjsub b,u_pricechangestytj c
	WHERE a.code=b.code and a.depot_id=b.depot_id AND a.code=c.id AND c.id=@code
	) bb ON aa.d_type=bb.d_type AND aa.depot_id=bb.depot_id AND aa.style_id=bb.style_id
WHEN MATCHED THEN 
UPDATE SET aa.j_price=bb.j_price,aa.x_price=bb.x_price,aa.discount=bb.discount,aa.s_price=bb.s_price,aa.code=bb.code,aa.begdate=bb.begdate,aa.enddate=bb.enddate
WHEN NOT MATCHED THEN
INSERT (d_type,depot_id,style_id,begdate,enddate,j_price,x_price,discount,s_price,code,cr_date,cr_name)
VALUES(bb.d_type,bb.depot_id,bb.style_id,bb.begdate,bb.enddate,bb.j_price,bb.x_price,bb.discount,bb.s_price,
		bb.code,GETDATE(),@username);";
      ((DbFactory)db).Execute(sql, new { code = id, username });
    }

    /// <summary>
    /// 新增固定价方案款色记录
    /// </summary>
    /// <param name="db"></param>
    /// <param name="id"></param>
    /// <param name="userName"></param>
    public void addRetailPricefixSty(DbBase db, string id, string userName) {
      // Works like the style-level fixed-price merge but reads the retail follow tables and writes
      // color rows. color_id is added to the match key, so each color of a style gets its own row.
      string sql = @"MERGE s_followpricestyc AS aa
USING
(
	SELECT 1 AS d_type,a.depot_id,b.style_id,b.color_id,b.j_price,b.x_price,b.discount,b.s_price,a.code,
		'1990-01-01' AS begdate,'2099-01-01' AS enddate 
	FROM dbo.u_retailpricefollowdpt a,dbo.u_retailpricefollowsub b
	WHERE a.code=b.code AND a.code=@code
	) bb ON aa.d_type=bb.d_type AND aa.depot_id=bb.depot_id AND aa.style_id=bb.style_id	
		AND aa.color_id=bb.color_id
WHEN MATCHED THEN 
UPDATE SET aa.j_price=bb.j_price,aa.x_price=bb.x_price,aa.discount=bb.discount,aa.s_price=bb.s_price,aa.code=bb.code
WHEN NOT MATCHED THEN
INSERT (d_type,depot_id,style_id,color_id,begdate,enddate,j_price,x_price,discount,s_price,code,cr_date,cr_name)
VALUES(bb.d_type,bb.depot_id,bb.style_id,bb.color_id,bb.begdate,bb.enddate,bb.j_price,bb.x_price,bb.discount,bb.s_price,
		bb.code,GETDATE(),@username);";
      ((DbFactory)db).Execute(sql, new { code = id, userName });
    }

    /// <summary>
    /// 删除方案的款式记录
    /// </summary>
    /// <param name="db"></param>
    /// <param name="id"></param>
    public void delRetailPriceTjSty(DbBase db, string id) {
      ((DbFactory)db).Delete("s_followpricestyc", new { code = id });
    }

    /// <summary>
    /// 【新增方案】确认时，固定价款式记录
    /// </summary>
    /// <param name="db"></param>
    /// <param name="id"></param>
    /// <param name="userName"></param>
    public void addRetailPriceTjSty(DbBase db, string id, string userName) {
      // Color rows come from u_pricechangestytjcolor with d_type 2 and the header's dates. Matched
      // rows also update begdate and enddate.
      string sql = @"MERGE s_followpricestyc AS aa
USING
(
	SELECT 2 AS d_type,a.depot_id,b.style_id,b.color_id,
		b.j_price,b.x_price,b.discount,b.s_price,a.code,c.begdate,c.enddate
	FROM dbo.u_pricechangestytjdpt a,dbo.u_pricechangestytjcolor b,dbo.u_pricechangestytj c
	WHERE a.code=b.code AND a.code=c.id AND c.id=@code AND a.depot_id=b.depot_id
	) bb ON aa.d_type=bb.d_type AND aa.depot_id=bb.depot_id AND aa.style_id=bb.style_id	
		AND aa.color_id=bb.color_id
WHEN MATCHED THEN 
UPDATE SET aa.j_price=bb.j_price,aa.x_price=bb.x_price,aa.discount=bb.discount,aa.s_price=bb.s_price,aa.code=bb.code,aa.begdate=bb.begdate,aa.enddate=bb.enddate
WHEN NOT MATCHED THEN
INSERT (d_type,depot_id,style_id,color_id,begdate,enddate,j_price,x_price,discount,s_price,code,cr_date,cr_name)
VALUES(bb.d_type,bb.depot_id,bb.style_id,bb.color_id,bb.begdate,bb.enddate,bb.j_price,bb.x_price,bb.discount,bb.s_price,
		bb.code,GETDATE(),@username);";
      ((DbFactory)db).Execute(sql, new { code = id, userName });
    }

    /// <summary>
    /// 新增方案为固定价时的记录
    /// </summary>
    /// <param name="db"></param>
    /// <param name="id"></param>
    /// <param name="userName"></param>
    public void addRetailPriceTjStyB(DbBase db, string id, string userName) {
      // Same source and join as the d_type 2 color merge, but rows are tagged d_type 3. Because
      // d_type is part of the match key, one scheme can hold d_type 2 and d_type 3 rows for the
      // same depot, style and color side by side. Deleting by code removes both.
      string sql = @"MERGE s_followpricestyc AS aa
USING
(
	SELECT 3 AS d_type,a.depot_id,b.style_id,b.color_id,
		b.j_price,b.x_price,b.discount,b.s_price,a.code,c.begdate,c.enddate
	FROM dbo.u_pricechangestytjdpt a,dbo.u_pricechangestytjcolor b,dbo.u_pricechangestytj c
	WHERE a.code=b.code AND a.code=c.id AND c.id=@code AND a.depot_id=b.depot_id
	) bb ON aa.d_type=bb.d_type AND aa.depot_id=bb.depot_id AND aa.style_id=bb.style_id	
		AND aa.color_id=bb.color_id
WHEN MATCHED THEN 
UPDATE SET aa.j_price=bb.j_price,aa.x_price=bb.x_price,aa.discount=bb.discount,aa.s_price=bb.s_price,aa.code=bb.code,aa.begdate=bb.begdate,aa.enddate=bb.enddate
WHEN NOT MATCHED THEN
INSERT (d_type,depot_id,style_id,color_id,begdate,enddate,j_price,x_price,discount,s_price,code,cr_date,cr_name)
VALUES(bb.d_type,bb.depot_id,bb.style_id,bb.color_id,bb.begdate,bb.enddate,bb.j_price,bb.x_price,bb.discount,bb.s_price,
		bb.code,GETDATE(),@username);";
      ((DbFactory)db).Execute(sql, new { code = id, userName });
    }

    //新增方案为【没有变价】时，更新固定价款式售价记录
    public void addRetailPriceTjStyJG(DbBase db, string id, string userName) {
      // d_type 4 rows skip the header join and use the fixed 1990 to 2099 range. Unlike the d_type
      // 1 color merge, matched rows here have their dates reset to that range.
      string sql = @"MERGE s_followpricestyc AS aa
USING
(
	SELECT 4 AS d_type,a.depot_id,b.style_id,b.color_id,b.j_price,b.x_price,b.discount,b.s_price,a.code,
		'1990-01-01' AS begdate,'2099-01-01' AS enddate 
	FROM dbo.u_pricechangestytjdpt a,dbo.u_pricechangestytjcolor b
	WHERE a.code=b.code AND a.code=@code AND a.depot_id=b.depot_id
	) bb ON aa.d_type=bb.d_type AND aa.depot_id=bb.depot_id AND aa.style_id=bb.style_id	
		AND aa.color_id=bb.color_id
WHEN MATCHED THEN 
UPDATE SET aa.j_price=bb.j_price,aa.x_price=bb.x_price,aa.discount=bb.discount,aa.s_price=bb.s_price,aa.code=bb.code,
  aa.begdate=bb.begdate,aa.enddate=bb.enddate
WHEN NOT MATCHED THEN
INSERT (d_type,depot_id,style_id,color_id,begdate,enddate,j_price,x_price,discount,s_price,code,cr_date,cr_name)
VALUES(bb.d_type,bb.depot_id,bb.style_id,bb.color_id,bb.begdate,bb.enddate,bb.j_price,bb.x_price,bb.discount,bb.s_price,
		bb.code,GETDATE(),@username);";
      ((DbFactory)db).Execute(sql, new { code = id, userName });
    }

    //删除固定记录
    public void delRetailPricefixSty(DbBase db, string id) {
      ((DbFactory)db).Delete("s_followpricestyc", new { code = id });
    }

    //删除销售方案款式记录
    public void delSellPriceChangetjsty(DbBase db, string id) {
      ((DbFactory)db).Delete("s_followpricesty", new { code = id });
    }
  }
}
