/*
 * Builds per-size quantity rows for one style and colour, shaped for a grid whose columns are
 * keyed "s" plus each size's order value. The constructor loads the style's size list once into
 * styleInfo, and getGridinit turns that list into column descriptors. Each public Get* method
 * fetches per-size quantities for one depot, inner-joins them to the size list on sizeid, and
 * returns one row object with a key per matched size plus a d_type label. Sending versus receiving
 * depot is decided only by the depot_id the caller passes and the label chosen.
 */
using System.Linq;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.system;


namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// Retail款色库存信息查询
    /// </summary>
    public class BLQueryStyleColorKcRetailInfo : BaseBusiness
    {
        /// <summary>
        /// Set once by the constructor and passed into every quantity query, so one instance only
        /// ever reports on a single style and colour.
        /// </summary>
        private string style_id;
        private string color_id;
        /// <summary>
        /// Size rows for the style, read for sizeid and size_order. They are loaded once in the
        /// constructor and shared by getGridinit and every Get* join. They are never reloaded, so a
        /// long-lived instance keeps the size list as it was when it was built.
        /// </summary>
        private DbArray styleInfo = null;

        public BLQueryStyleColorKcRetailInfo(DbFactory db, string style_id, string color_id)
        {
            // Both ids must be stored before getStyleInfoObject runs, because that helper reads
            // the style_id field rather than taking it as an argument.
            this.style_id = style_id;
            this.color_id = color_id;
            // The size list is loaded by style alone. Colour filtering happens only in the
            // quantity queries the Get* methods run.
            styleInfo = getStyleInfoObject(db);    
        }

        public DbArray getGridinit()
        {
            // Produces one column descriptor per size row, in styleInfo order. For example,
            // size_order 3 becomes key "s3", with size_id carrying the raw sizeid. Every Get*
            // method builds its keys the same way, so its values land under these columns.
            var styleColorInfo = styleInfo;
            var ret = new DbArray();
            foreach (DbObject p in styleColorInfo)
            {
                var item = new DbObject();
                item.Set("size_order","s" + p.GetString("size_order"));
                item.Set("size_id", p.GetString("sizeid"));
                ret.Add(item);
            }
            return ret;
        }

        //发货地库存定义
        public DbObject GetSetdptk_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            // Typed local null, so the conditional below has type int?. A bare null literal beside
            // an int does not type-check without target-typed conditionals.
            int? nullValue = null;
            // Current stock rows for this depot, already filtered by the stored style and colour.
            var styleColorkNums = getDepotStyleColork_num(db, depot_id);

           
            // Inner join on sizeid. A size with no quantity row is dropped and gets no key in the
            // result, and a sizeid repeated on either side yields one pair per match. Example:
            // size row {sizeid "M", size_order "2"} joined with quantity row {sizeid "M", nums 7}
            // gives ("s2", 7).
            var result = from p in styleInfo
                         join p1 in styleColorkNums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            foreach (var p in result)
            {
                // A zero quantity is stored as null, so in the example above nums 0 would give
                // ("s2", null). A missing size and a zero size therefore both read as empty.
                ret.Add(p.size,p.nums == 0 ? nullValue : p.nums);

            }

            // The label goes in after the size keys. It is the only thing that distinguishes this
            // row from GetGetdptk_num, which runs the same query.
            ret.Add("d_type","发货地目前库存");
            return ret;
        }

        //发货地可配库存定义
        public DbObject GetSetdptp_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            // Same join-and-blank-zero pattern as GetSetdptk_num, fed by getDepotStyleColorp_num.
            var styleColorpNums = getDepotStyleColorp_num(db, depot_id);

            int? nullValue = null;
           
            var result = from p in styleInfo
                         join p1 in styleColorpNums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "发货地可配库存");
            return ret;
        }

        //发货地销售定义
        public DbObject GetSetdptx_num(DbBase db, string depot_id)
        {
            var ret = new DbObject();
            int? nullValue = null;
            // Runs the same sales query as GetGetdptx_num. Only the d_type label differs, so the
            // caller's depot_id decides which side this row describes.
            var styleColorxNums = getDepotStyleColorx_num(db, depot_id);
            
            var result = from p in styleInfo
                         join p1 in styleColorxNums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }
            ret.Add("d_type", "发货地销售明细");
            return ret;
        }

        //收货地已配未发定义
        public DbObject GetYPWF_num(DbBase db, string depot_id)
        {
            var ret = new DbObject();
            int? nullValue = null;
            // Per-size totals from getYPWF_num for the given depot, joined to the size list and
            // blanked at zero like every other row.
            var ypwfNums = getYPWF_num(db, depot_id);            

            var result = from p in styleInfo
                         join p1 in ypwfNums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }
            ret.Add("d_type", "收货地已配未发");
            return ret;
        }

    // 收货地销售定义
        public DbObject GetGetdptx_num(DbBase db, string depot_id)
        {
            var ret = new DbObject();
            int? nullValue = null;
            // Same query as GetSetdptx_num; only the label below differs.
            var depotStyleColorxNums = getDepotStyleColorx_num(db, depot_id);

            var result = from p in styleInfo
                         join p1 in depotStyleColorxNums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "收货地销售明细");
            return ret;
        }

        //收货地同店调拨定义
        public DbObject GetGetdpt_move_num(DbBase db, string depot_id)
        {
            var ret = new DbObject();
            int? nullValue = null;
            // Sums quantities per size from the u_move header and u_movesub detail tables. Detail
            // rows are matched to their header on a.id = b.code and to the garment on clothing_id,
            // then limited to this depot, style and colour and to headers with sure greater than
            // 0. NOLOCK reads skip shared locks, so totals can include rows from uncommitted
            // transactions.
            string sql = @"SELECT c.sizeid,SUM(b.nums) AS nums 
FROM u_move AS a (NOLOCK),u_movesub AS b (NOLOCK),dbo.b_clothing AS c (NOLOCK)
WHERE a.id = b.code AND b.clothing_id = c.id
	AND a.depot_id = @depot_id
	AND c.style_id = @style_id
	AND c.color_id = @color_id
    and a.sure > 0
GROUP BY c.sizeid;";
            // The anonymous object's property names match the @depot_id, @style_id and @color_id
            // placeholders; style_id and color_id come from the instance fields.
            var result = db.Query(sql, new { depot_id, style_id, color_id });

            // The SQL already groups by sizeid, so each size matches at most one row unless
            // styleInfo itself repeats a sizeid.
            var res = from p in styleInfo
                         join p1 in result
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            foreach (var p in res)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "店铺同区调拨");
            return ret;
        }

        //收货地跨区调拨定义
        public DbObject GetGetdpt_msell_num(DbBase db, string depot_id)
        {
            var ret = new DbObject();
            int? nullValue = null;
            // Same shape as the query in GetGetdpt_move_num, reading u_msell and u_msellsub
            // instead. A size with no qualifying document gets no row and so no key.
            string sql = @"SELECT c.sizeid,SUM(b.nums) AS nums 
FROM u_msell AS a (NOLOCK),u_msellsub AS b (NOLOCK),dbo.b_clothing AS c (NOLOCK)
WHERE a.id = b.code AND b.clothing_id = c.id
	AND a.depot_id = @depot_id
	AND c.style_id = @style_id
	AND c.color_id = @color_id
    and a.sure > 0
GROUP BY c.sizeid;";
            var result = db.Query(sql, new { depot_id, style_id, color_id });
            // Joined and keyed exactly as in GetGetdpt_move_num.
            var res = from p in styleInfo
                      join p1 in result
                      on p.GetString("sizeid") equals p1.GetString("sizeid")
                      select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            foreach (var p in res)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "店铺跨区调拨");
            return ret;
        }

        //收货地目前库存定义
        public DbObject GetGetdptk_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            int? nullValue = null;
            // Identical to GetSetdptk_num apart from the label added below.
            var styleColorkNums = getDepotStyleColork_num(db, depot_id);


            var result = from p in styleInfo
                         join p1 in styleColorkNums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "收货地目前库存");
            return ret;
        }

 
        //收货地在途库存定义
        public DbObject GetGetdptz_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            // In-transit quantities; the same call also backs GetSetdptz_num.
            var styleColorzNums = getDepotStyleColorz_num(db, depot_id);
            // The join is only a query definition. It runs when the foreach enumerates it, so
            // declaring nullValue afterwards makes no difference.
            var result = from p in styleInfo
                         join p1 in styleColorzNums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            
            int? nullValue = null;
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "收货地在途库存");
            return ret;
        }

           //发货地在途库存定义
        public DbObject GetSetdptz_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            // Same in-transit query as GetGetdptz_num; only the label differs.
            var styleColorzNums = getDepotStyleColorz_num(db, depot_id);

            var result = from p in styleInfo
                         join p1 in styleColorzNums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };

            int? nullValue = null;
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "发货地在途库存");
            return ret;
        }

          //收货仓7天销售库存
        public DbObject GetGetdpls7_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            // Seven-day sales per size from the data-access layer. GetSetdpls7_num makes the same
            // call and differs only in its label.
            var stockDepotDataLs7_nums = getStockDepotDataLs7_nums(db, depot_id);
            var result = from p in styleInfo
                         join p1 in stockDepotDataLs7_nums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            int? nullValue = null;
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "收货地7天销售");
            return ret;
        }

            //收货仓15天销售库存
        public DbObject GetGetdpls15_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            // Fifteen-day counterpart of GetGetdpls7_num, shared with GetSetdpls15_num apart from
            // the label.
            var stockDepotDataLs15_nums = getStockDepotDataLs15_nums(db, depot_id);
            var result = from p in styleInfo
                         join p1 in stockDepotDataLs15_nums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            int? nullValue = null;
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "收货地15天销售");
            return ret;
        }

        //发货仓7天销售库存
        public DbObject GetSetdpls7_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            // Same call as GetGetdpls7_num; the caller's depot_id and the label make it the
            // sending-side row.
            var stockDepotDataLs7_nums = getStockDepotDataLs7_nums(db, depot_id);
            var result = from p in styleInfo
                         join p1 in stockDepotDataLs7_nums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            int? nullValue = null;
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "发货地7天销售");
            return ret;
        }

        //发货仓15天销售库存
        public DbObject GetSetdpls15_num(DbFactory db, string depot_id)
        {
            var ret = new DbObject();
            // Same call as GetGetdpls15_num, labelled for the sending side.
            var stockDepotDataLs15_nums = getStockDepotDataLs15_nums(db, depot_id);
            var result = from p in styleInfo
                         join p1 in stockDepotDataLs15_nums
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };
            int? nullValue = null;
            foreach (var p in result)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "发货地15天销售");
            return ret;
        }

        private DbArray getStyleInfoObject(DbFactory db)
        {
            // Loads size rows by style_id alone. It reads the field, which is why the constructor
            // must assign style_id first.
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getStyleColorObject(db, style_id);
        }

        //发货地库存
        private DbArray getDepotStyleColork_num(DbFactory db,string depot_id)
        {
            // Each helper creates a fresh DAQueryStyleColorKcRetailInfo and forwards the depot
            // with the stored style_id and color_id. No helper keeps state between calls.
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getDepotStyleColork_num(db,depot_id,style_id,color_id);
        }

        //发货地可配库存
        private DbArray getDepotStyleColorp_num(DbFactory db, string depot_id)
        {
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getDepotStyleColorp_num(db,depot_id,style_id,color_id);
        }

        //发货地在途库存
        private DbArray getDepotStyleColorz_num(DbFactory db, string depot_id)
        {
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getDepotStyleColorz_num(db, depot_id, style_id, color_id);
        }

        //收货地7天销售库存
        private DbArray getStockDepotDataLs7_nums(DbFactory db, string depot_id)
        {
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getStockDepotDataLs7_nums(db,depot_id,style_id,color_id);
        }

        //收货地15天销售库存
        private DbArray getStockDepotDataLs15_nums(DbFactory db, string depot_id)
        {
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getStockDepotDataLs15_nums(db,depot_id,style_id,color_id);
        }

        private DbArray getStyleLastindpt_nums(DbFactory db, string depot_id)
        {
            // Forwards to getStyleLastindepot with the same depot, style and colour arguments as
            // the other helpers.
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getStyleLastindepot(db,depot_id,style_id,color_id);
        }

        private DbArray getDepotStyleColorx_num(DbFactory db, string depot_id)
        {
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getDepotStyleColorx_num(db, depot_id, style_id, color_id);
        }

        //已配未发
        private DbArray getYPWF_num(DbFactory db, string depot_id)
        {
            // Passes the given depot with the stored style and colour to getYPWF_num.
            var retailsale = new DAQueryStyleColorKcRetailInfo();
            return retailsale.getYPWF_num(db, depot_id, style_id, color_id);
        }

        //收
        public DbObject GetGetdptStockTotal(DbBase db, string depot_id)
        {
            var ret = new DbObject();

            // Per-size totals from getDepotStockTotal, which adds current and in-transit stock.
            var result = getDepotStockTotal(db, depot_id);
              // Joined and keyed like every other row, so a size with no stock record has no key
              // and a total of 0 becomes null.
              var res = from p in styleInfo
                         join p1 in result
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };

            int? nullValue = null;
            foreach (var p in res)
            {
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            // The label is the only difference from GetSetdptStockTotal.
            ret.Add("d_type", "收货地总库存");

            return ret;
        }

        public DbObject GetSetdptStockTotal(DbBase db, string depot_id)
        {
            var ret = new DbObject();
            // Same total as GetGetdptStockTotal; whether it describes the sending depot depends on
            // the depot_id passed in.
            var result = getDepotStockTotal(db, depot_id);
            var res = from p in styleInfo
                         join p1 in result
                         on p.GetString("sizeid") equals p1.GetString("sizeid")
                         select new { size = "s" + p.GetString("size_order"), nums = p1.GetInt32("nums") };

            int? nullValue = null;
            foreach (var p in res)
            {                
                ret.Add(p.size, p.nums == 0 ? nullValue : p.nums);
            }

            ret.Add("d_type", "发货地总库存");
       
            return ret;
        }

        private DbArray getDepotStockTotal(DbBase db, string depot_id)
        {
          // For each size, adds k_num and zt_num across every stock row of this depot, style and
          // colour, treating NULL in either column as 0. Example: rows (k_num 4, zt_num NULL) and
          // (k_num 1, zt_num 2) for one size give 4 + 0 + 1 + 2 = 7.
          var STRSQL = @"SELECT b.sizeid,sum(isnull(a.k_num,0) + isnull(a.zt_num,0)) AS nums
FROM dbo.b_stock(NOLOCK) a,dbo.b_clothing(NOLOCK) b
WHERE a.clothing_id=b.id 
AND a.depot_id=@depot_id and b.style_id=@style_id AND b.color_id = @color_id
GROUP BY b.sizeid";
          // Runs on the DbBase passed in rather than through the data-access class, with property
          // names matching the SQL placeholders.
          var result = db.Query(STRSQL,new {depot_id,style_id,color_id});
          return result;
        }
    }
}
