/*
 * Data access for outbound allocation set bills (u_outindentset) and the bills, boxes, quotas and
 * logistics rows tied to them. The class holds no state, and each method makes one call to the
 * DbFactory passed in. SetOutindentsetSub and SetTmboxInfo copy detail rows from a source record
 * into a new one. The check methods report whether their query matches, and the rest read or write
 * single rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Cloud.Public;

namespace Cloud.DataService.DataAccess
{
    public class DAOutindentSet
    {
        public DbObject getItem(DbFactory db, string id)
        {
            string p = "select * from u_outindentset where id = @id";
            return db.QueryItem(p, new object[]{ new { id } });
        }

        public DbObject GetOutIndentChk(DbFactory db, string id)
        {
            string p = "select * from u_outindentchk where id = @id";
            return db.QueryItem(p, new object[] { new { id } });
        }

        public DbObject GetDptInfo(DbFactory db, string depot_id)
        {
            string p = @"
select a.d_type
from b_depot a (NOLOCK)
where a.id = @depot_id";
            return db.QueryItem(p, new object[] { new { depot_id } });
        }

        public DbObject GetSetMchDptInfo(DbFactory db, string setdepot_id)
        {
            // The inner join to the parent merchant means a depot without one yields no row.
            // ISNULL puts 0 and an empty string in place of missing back-control settings.
            string p = @"
select ISNULL(b.by_back_control,0) AS by_back_control,
ISNULL(b.back_control_type,'') AS back_control_type,
a.d_type
from b_depot a (NOLOCK)
INNER JOIN b_merchant b (NOLOCK) ON a.parentid=b.id
where a.id = @setdepot_id";
            return db.QueryItem(p, new object[] { new { setdepot_id } });
        }

        /// <summary>
        /// 确认 - 是否有定金单
        /// </summary>
        public bool existsRefQuota(DbFactory db, string cz_id)
        {
            // The SQL names @cz_id, matching the property carried by the argument object.
            string p = "select * from u_quota where id = @cz_id;";
            return db.ExistsSql(p, new object[] { new { cz_id } });
        }

        /// <summary>
        /// 确认 - 更新定金单
        /// </summary>
        public void UpdateQuotaStates(DbFactory db, string ov_name, DateTime ov_date, string cz_id)
        {
            // Marks the quota as confirmed with ov_sure=1 and stamps who confirmed it and when;
            // afterwards the CheckQuotaOv query matches the same cz_id.
            db.Execute(@"UPDATE dbo.u_quota SET ov_sure=1,ov_name=@ov_name,ov_date=@ov_date 
WHERE id=@cz_id", new object[] { new { ov_name, ov_date, cz_id } });
        }

        //查询u_outindentsetsub表记录
        public int getSubCount(DbFactory db, string id)
        {

            // count(*) always produces exactly one row, so GetInt32 reads from a row that is
            // present, and a bill with no lines gives 0.
            return db.QueryItem("select count(*) as c_count from u_outindentsetsub where code = @id", new object[] { new { id } }).GetInt32("c_count");
        }

        public bool checkSelljh(DbFactory db, string id)
        {
            string p = "select id from u_selljhcode a where a.cz_id = @id";
            return db.ExistsSql(p, new object[] { new { id } });
        }

        public bool CheckQuota(DbFactory db, string cz_id)
        {
            return db.ExistsSql(@"SELECT a.* FROM dbo.u_quota a WHERE a.id=@cz_id", new object[] { new { cz_id } });
        }

        public bool CheckQuotaOv(DbFactory db, string cz_id)
        {
            return db.ExistsSql(@"SELECT a.* FROM dbo.u_quota a WHERE a.id=@cz_id AND a.ov_sure=1", new object[] { new { cz_id } });
        }

        public bool checkOutindent(DbFactory db, string id)
        {
            string p = "select id from u_outindent where cz_id = @id";
            return db.ExistsSql(p, new object[] { new { id } });
        }


        public void SetOutindentsetSub(DbFactory db, string id, string code)
        {
            // Copies set bill @id into bill @code in two steps. Style rows are cloned with fresh
            // ids first. Each quantity line is then matched through its clothing's style_id to the
            // newly inserted style row, whose id becomes style_code. The style insert must come
            // first, because the second statement joins against u_outindentstyle rows with
            // code=@code and would copy nothing without them.
            string p = @"--款式明细
INSERT INTO dbo.u_outindentstyle(id,code,boxid,style_id,nums,j_cost,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,boxid,style_id,a.nums,a.j_cost,
	a.x_price,a.discount,a.s_price,a.comment
FROM dbo.u_outindentsetstyle a
WHERE a.code=@id;

--数量明细
INSERT INTO u_outindentsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment,y_x_price,y_discount,y_s_price)
SELECT dbo.func_newid(),@code,b.id,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment,a.y_x_price,a.y_discount,a.y_s_price
FROM u_outindentsetsub a,dbo.b_clothing c,u_outindentstyle b
WHERE a.code=@id AND b.code=@code AND a.clothing_id=c.id AND c.style_id = b.style_id;";
            db.Execute(p, new object[] { new { id, code } });
        }

        //拷贝箱色明细
        public void SetTmboxInfo(DbFactory db, string id1, string id2, string code, string bill, string cz_id,int dtype)
        {
            // Clones box header id1 under the caller-chosen id2, pointing it at the given bill and
            // cz_id and resetting states, chk_sure and sure to 0 with the current time. The
            // contents are then copied with code=@id2 so they hang off the new header. Example: a
            // box with 3 lines becomes a new header plus 3 new lines, and id1 is left unchanged.
            string p = @"
--u_tmbox
INSERT INTO dbo.u_tmbox(id,states,code,bill,cz_id,sellbox,dtype,depot_id,znums,chk_sure,sure,cr_date,cr_name)
SELECT 
@id2,0,@code,@bill,@cz_id,a.sellbox,@dtype,a.depot_id,a.znums,0,0,getdate(),'0000'
FROM dbo.u_tmbox a
WHERE a.id=@id1;

--u_tmboxsub
INSERT INTO dbo.u_tmboxsub(id,code,clothing_id,nums)
SELECT 
dbo.func_newid(),@id2,a.clothing_id,a.nums
FROM dbo.u_tmboxsub a
WHERE a.code=@id1;
";
            db.Execute(p, new object[] { new { id1, id2, code, bill, cz_id, dtype } });
        }

        /// <summary>
        /// 物流
        /// </summary>
        public DbObject GetLogistics(DbFactory db,string id)
        {
            return db.QueryItem("select * from u_logistics where code = @id", new object[] { new { id } });
        }
        /// <summary>
        /// 物流
        /// </summary>
        public void AddLogisticeItem(DbFactory db,object data)
        {
            db.Insert("u_logistics", data);
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DbArray getTmbox(DbFactory db, string cz_id)
        {
            string p = "select a.id from u_tmbox a where a.cz_id = @cz_id";
            return db.Query(p, new object[] { new { cz_id } });
        }

        /// <summary>
        /// 查询明细
        /// </summary>
        public DbObject getOutindentItem(DbFactory db, string id)
        {
            string p = "select * from u_outindent where id = @id";
            return db.QueryItem(p, new object[] { new { id } });
        }

        //更新转单明细表
        public void updateOutindent(DbFactory db, object data, string id)
        {
            db.Update("u_outindent", data, new { id = id });
        }

        //删除配货单数量为0的配货单明细和款式明细
        public void DeleteOutIndentSetSubByNumsInZero(DbFactory db,string id)
        {
            // Runs two deletes in order: first the quantity lines with nums=0, then any style row
            // of the bill that no remaining line points at through style_code. Example: a style
            // whose two lines both have nums 0 loses both lines and then the style row, while a
            // style with one nonzero line is kept. In the opposite order, such emptied styles
            // would survive.
            db.Execute(@"--删除数量为0的明细
DELETE a FROM u_outindentsetsub a WHERE a.code = @id AND a.nums=0

--删除数量为0的款式明细
DELETE a FROM dbo.u_outindentsetstyle a 
WHERE NOT EXISTS (SELECT TOP 1 1 FROM u_outindentsetsub t1 WHERE t1.code=@id AND t1.style_code=a.id)
AND a.code = @id", new object[] { new { id } });
        }

        //是否已经发货
        public bool existsSellcy(DbFactory db, string id)
        {
            return db.ExistsSql("select 1 from u_sell where cybill_id is not null and cybill_id=@id", new object[] { new { id } });
        }

        //检查装箱配货单是否存在
        public bool CheckOutIndentChk(DbFactory db, string cz_id)
        {
            return db.ExistsSql(@"SELECT a.* FROM dbo.u_outindentchk a WHERE a.id=@cz_id", new object[] { new { cz_id } });
        }

        public bool CheckOutIndentSq(DbFactory db, string cz_id)
        {
            return db.ExistsSql(@"SELECT a.* FROM dbo.u_outindentsq a WHERE a.id = @cz_id", new object[] { new { cz_id } });
        }

        /// <summary>
        /// 获取部门价格参数
        /// </summary>
        public DbObject GetDptParams(DbFactory db,string depot_id)
        {
            var dptObj = db.QueryItem("SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id", new object[] { new { depot_id } });
            // The depot's paramjson text is parsed into a DbObject, so callers read the settings
            // as fields rather than raw JSON.
            return JsonHelper.JsonToDbObject(dptObj.GetString("paramjson"));
        }

        /// <summary>
        /// 检查及时表库存
        /// </summary>
        public bool ChecKpStock(DbFactory db, string id)
        {
            var p = new StringBuilder();
            // Totals the bill's quantities per depot and clothing item, then looks for any item
            // whose b_stock p_num is below that total. A missing stock row counts as 0, and items
            // totalling 0 are ignored. A match therefore means a shortage: needing 5 against p_num
            // 3, or against no stock row, matches, while needing 5 against p_num 5 does not.
            string str = string.Format(@"
WITH sub AS 
(
	SELECT a.depot_id,b.clothing_id,SUM(b.nums) AS nums
	FROM u_outindent AS a
	INNER JOIN dbo.u_outindentsub AS b ON a.id =  b.code
	WHERE a.id = @id
	GROUP BY a.depot_id,b.clothing_id
)
SELECT TOP 1 1
FROM sub AS a
LEFT JOIN dbo.b_stock b(nolock) ON b.depot_id = a.depot_id AND a.clothing_id = b.clothing_id
WHERE ISNULL(b.p_num,0) < ISNULL(a.nums,0) AND ISNULL(a.nums,0) <> 0;", id);
            return db.ExistsSql(str, new object[] { new { id } });
        }
    }
}
