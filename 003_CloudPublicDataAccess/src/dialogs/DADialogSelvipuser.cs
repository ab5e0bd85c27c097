/*
 * Builds SQL that queries VIP users together with their card, depot and type, filtered by optional
 * values in a CloudParamEntity. updatePageQuery writes the matching rows into a temp table and
 * returns that table's name. pageQuery builds a similar query and passes it straight to the pager.
 * getVipTempTable creates an empty table with one id column, and selPageQuery pages whatever table
 * pt.MainTempTable names. Filter clauses are appended after WHERE 1=1 so that each one can start
 * with AND, and parameter values are bound by name when the SQL runs.
 */
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
namespace Cloud.Public.DataAccess.dialogs
{
	public class DADialogSelvipuser
	{
		public string updatePageQuery(DbBase db,DbPageTable pt,CloudParamEntity p){
			SqlBuilderEntity build = new SqlBuilderEntity((DbFactory)db,p);
			// SELECT ... INTO puts the matches into the table behind @@temptable instead of
			// returning them. The inner join keeps only users whose card row exists, and the left
			// joins keep users who have no depot or type.
			build.Sql.Append(@"SELECT a.id,a.code,c.depotid,c.s_name AS depot_name,
	a.vipcode,d.code +' '+d.name AS viptype_name,
	a.name AS vip_name,a.mobtel,a.account_centum,
	a.st_birthday,b.up_date AS bindcard_date,
	a.lastbuydate
INTO @@temptable
FROM dbo.vip_user a
INNER JOIN dbo.vip_cardvip b ON a.vipcard_id=b.id
LEFT JOIN dbo.b_depot c ON a.depot_id = c.id
LEFT JOIN dbo.vip_type d ON b.viptype_id=d.id
WHERE 1=1");
			
			//日期
			if(p.CheckParameter("filter_date")){
				//绑卡时间
				if(p.Get("filter_date").ToInt32()==0){
					// filter_date 0 filters on card bind time and 1 on last purchase time. BETWEEN
					// includes both ends, and any other value adds no date condition.
					build.AppendLine(" AND b.up_date between @filter_begdate and @filter_enddate");
				}
				
				//上次购物时间
				if(p.Get("filter_date").ToInt32()==1){
					build.AppendLine(" AND a.lastbuydate between @filter_begdate and @filter_enddate");
				}
			}
			
			if(p.byCheckDepot){
				build.SetPowerDepot(p,"c.id");
			}
				
			//积分范围
			if(p.CheckParameter("filter_centum")){
				build.AppendLine(" and a.account_centum between @filter_begcentun and @filter_endcentum");
			}
				
			//类型
			if(p.CheckParameter("filter_type")){
				build.AppendLine(" and d.id=@filter_type_id");
			}
				
			//查询条件
			if(p.CheckParameter("filter_search")){
				// filter_search_type picks the column for an exact match: 0 is vipcode, 1 mobtel,
				// 2 name and 3 code. Any other value adds no search condition.
				if(p.Get("filter_search_type").ToInt32()==0){
					build.AppendLine(" and a.vipcode=@filter_search_text");
				}
				
				if(p.Get("filter_search_type").ToInt32()==1){
					build.AppendLine(" and a.mobtel=@filter_search_text");
				}
				
				if(p.Get("filter_search_type").ToInt32()==2){
					build.AppendLine(" and a.name=@filter_search_text");
				}
				
				if(p.Get("filter_search_type").ToInt32()==3){
					build.AppendLine(" and a.code=@filter_search_text");
				}
			}
			
			// Every parameter is bound whether or not its clause was appended, so the same values
			// object works for any mix of filters.
			build.Execute(new{
				filter_begdate = p.Get("filter_begdate").Value,
				filter_enddate = p.Get("filter_enddate").Value,
				filter_type_id = p.Get("filter_type_id").Value,
				filter_begcentun = p.Get("filter_begcentun").Value,
				filter_endcentum = p.Get("filter_endcentum").Value,
				filter_search_text = p.Get("filter_search_text").Value
			});
			return build.TableName;
		}
		
		public string getVipTempTable(DbBase db){
			SqlBuilderEntity build = new SqlBuilderEntity((DbFactory)db);
			// Creates an empty table with a single 36-character id column. The statement has no
			// parameters, so null is passed.
			build.AppendLine("create table @@temptable(id varchar(36));");
			build.Execute(null);
			return build.TableName;
		}
		
		public DbPageTable selPageQuery(DbBase db,DbPageTable pt,CloudParamEntity p){
			pt.Sql = @"select * from "+pt.MainTempTable;
			// id is the key the pager works on; both temp tables have it.
			pt.PrimaryKey = "id";
			return ((DbFactory)db).PageQuery(pt,null);
		}
		
		public DbPageTable pageQuery(DbFactory db,DbPageTable pt,CloudParamEntity p){
			SqlBuilderEntity build = new SqlBuilderEntity(db,p);
			// Here the points come from vip_account rather than vip_user. A user with no account
			// row gets a null account_centum, and the points filter drops that user because
			// BETWEEN on null is never true.
			build.Sql.Append(@"SELECT a.id,a.code,c.depotid,c.s_name AS depot_name,
	a.vipcode,d.code +' '+d.name AS viptype_name,
	a.name AS vip_name,a.mobtel,f1.centum AS account_centum,
	a.st_birthday,a.cr_date AS bindcard_date,
	a.lastbuydate
FROM dbo.vip_user a
INNER JOIN dbo.vip_cardvip(nolock) b ON a.vipcard_id=b.id
LEFT JOIN dbo.b_depot c ON a.depot_id = c.id
LEFT JOIN dbo.vip_type(nolock) d ON b.viptype_id=d.id
LEFT JOIN dbo.vip_account(nolock) f1 ON a.id=f1.vipuser_id
WHERE 1=1");
			
			//日期
			if(p.CheckParameter("filter_date")){
				//绑卡时间
				if(p.Get("filter_date").ToInt32()==0){
					build.AppendLine(" AND b.up_date between @filter_begdate and @filter_enddate");
				}
				
				//上次购物时间
				if(p.Get("filter_date").ToInt32()==1){
					build.AppendLine(" AND a.lastbuydate between @filter_begdate and @filter_enddate");
				}
			}
			
			//客户经理权限
			if(p.UserType==EnumUserType.Partner){
				// Partner users see only depots whose parentid equals their own Parent_Id.
				build.AppendLine(" and c.parentid=@parent_id");
			}
	
			//查看全部门数据
			if(p.byCheckDepot){
				// When byCheckDepot is off, the else branch wraps p.GetDepot(0,"c.id") in an
				// EXISTS test instead.
				build.SetPowerDepot(p,"c.id");
			}else{
				//当前操作者门店数据
				build.AppendFormat(" AND exists({0})",p.GetDepot(0,"c.id"));
			}
			
			//积分范围
			if(p.CheckParameter("filter_centum")){
				build.AppendLine(" and f1.centum between @filter_begcentum and @filter_endcentum");
			}
				
			//类型
			if(p.CheckParameter("filter_type")){
				build.AppendLine(" and d.id=@filter_type_id");
			}
				
			//查询条件
			if(p.CheckParameter("filter_search")){
				if(p.Get("filter_search").AsString!=""){
					if(p.Get("filter_search_type").ToInt32()==0){
						// This is a substring match, so the text 138 matches the mobtel
						// 13812345678. The 0 to 3 column mapping is the same as in
						// updatePageQuery.
						build.AppendLine(" and a.vipcode like '%'+@filter_search_text+'%'");
					}
					
					if(p.Get("filter_search_type").ToInt32()==1){
						build.AppendLine(" and a.mobtel like '%'+@filter_search_text+'%'");
					}
					
					if(p.Get("filter_search_type").ToInt32()==2){
						build.AppendLine(" and a.name like '%'+@filter_search_text+'%'");
					}
					
					if(p.Get("filter_search_type").ToInt32()==3){
						build.AppendLine(" and a.code like '%'+@filter_search_text+'%'");
					}
				}
			}
			
			pt.Sql = build.ToSql();
			// This pager pages by code, not by id.
			pt.PrimaryKey = "code";
			
			// parent_id is bound even for users who are not partners, where no clause uses it.
			return db.PageQuery(pt,new{
				filter_begdate = p.Get("filter_begdate").Value,
				filter_enddate = p.Get("filter_enddate").Value,
				filter_type_id = p.Get("filter_type_id").Value,
				filter_begcentum = p.Get("filter_begcentum").Value,
				filter_endcentum = p.Get("filter_endcentum").Value,
				filter_search_text = p.Get("filter_search_text").Value,
				parent_id = p.Parent_Id
			});
		}
	}
}
