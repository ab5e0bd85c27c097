/*
 * Builds the id/value lists that selection dialogs use for employees, member card types, bill
 * types, lookup entries, seats, price follow-ups, size groups, ticket types and style types. Every
 * list it returns is a DbArray whose rows carry at least an "id" and a display "value". Most
 * methods run one fixed SQL query. Some take filter values from the CloudParamEntity, and some
 * build their SQL with SqlBuilderEntity, adding conditions by user type or menu. GetCopyBillType
 * and GetStyleType build their rows in memory without touching the database. The class keeps no
 * state, so the methods can be called in any order.
 */
#region define.

using System.Collections.Generic;

using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;

using Cloud.Public.Entity.enums;


#endregion

namespace Cloud.Public.DataAccess.dialogs
{
	public class DADialogKeyValueSel
	{
		/// <summary>
		/// 导购列表
		/// </summary>
		public DbArray GetEmployeList(DbBase db, CloudParamEntity p)
		{
			// The display value joins code and name with a dot, so code "E01" and name "Li" give
			// "E01.Li". Under SQL Server's default null concatenation, a null code or name makes
			// the whole value null.
			string sql = @"SELECT id,code +'.'+name AS value FROM dbo.b_employe WHERE states = 1 
    AND depot_id=@depot_id
ORDER BY code,name;";
			// The depot comes from the named parameter "depot_id", not from p.Depot_Id as in
			// GetVipInvenType.
			return db.Query(sql, new { depot_id = p.Get("depot_id").Value });
		}

		/// <summary>
		/// 会员卡类型
		/// </summary>
		public DbArray GetVipType(DbBase db, CloudParamEntity p)
		{	
			// SqlBuilderEntity gathers the text through AppendLine and runs it on db when Query is
			// called, so every condition must be appended before Query.
			SqlBuilderEntity sql = new SqlBuilderEntity(db,p);
			sql.AppendLine(@"SELECT code+' '+name AS value,id,code,name,comment
FROM dbo.vip_type
WHERE states = 1");
            // Keeps only card types whose id appears with access = 1 in the table named
            // ##power@viptype. The name is passed through exactly as written here.
            sql.AppendLine(" and id in(select id from ##power@viptype t1 where t1.access = 1)");
            sql.AppendLine("ORDER BY code;");
            // Nothing is passed to Query, so this statement must not contain any @ parameters of
            // its own.
            return sql.Query();
		}

		
		/// <summary>
		/// 复制到单据类型
		/// </summary>
		public DbArray GetCopyBillType(DbBase db, CloudParamEntity p)
		{
			// The list starts empty. A user type that matches none of the three blocks below gets
			// an empty array back rather than null.
			DbArray dw = new DbArray();
			
            // Each row's value is the bill id, a space, then the bill name. Rows keep the order in
            // which they are added, so 1020115 comes before 1020107 and the 102010x ordering bills
            // come later.
            if (p.UserType == EnumUserType.供应商)
            {
                DbObject dy = new DbObject();
                dy.Add("id",1020106); dy.Add("value","1020106 商品计划单");
                dw.Add(dy);
                
                dy = new DbObject();
                dy.Add("id",1020115); dy.Add("value","1020115 生产制造单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020107); dy.Add("value","1020107 生产裁床单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020108); dy.Add("value","1020108 到货通知单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020109); dy.Add("value","1020109 商品入库单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020110); dy.Add("value","1020110 退厂通知单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020111); dy.Add("value","1020111 商品退厂单");
                dw.Add(dy);


                dy = new DbObject();
                dy.Add("id",1020101); dy.Add("value","1020101 订货单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020102); dy.Add("value","1020102 补货单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020103); dy.Add("value","1020103 铺货单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020104); dy.Add("value","1020104 代销单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020105); dy.Add("value","1020105 买断单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1021001); dy.Add("value","1021001 配货单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1021002); dy.Add("value","1021002 发货单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1022001); dy.Add("value","1022001 仓店调拨通知");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1022002); dy.Add("value","1022002 跨区调拨通知");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1022003); dy.Add("value","1022003 仓店调拨发货");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1022004); dy.Add("value","1022004 仓店调拨收货");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1022005); dy.Add("value","1022005 跨区调拨发货");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1022006); dy.Add("value","1022006 跨区调拨收货");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1023001); dy.Add("value","1023001 正常退货申请");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1023002); dy.Add("value","1023002 特殊退货申请");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1023003); dy.Add("value","1023003 退货审批单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1023004); dy.Add("value","1023004 退货发货单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1023005); dy.Add("value","1023005 退货收货单");
                dw.Add(dy);

                // The same 1021008 row is added again in the 营业员 block.
                dy = new DbObject();
                dy.Add("id",1021008); dy.Add("value","1021008 销售单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020113); dy.Add("value","1020113 盘点单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1020114); dy.Add("value","1020114 库存调整单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id", 1021028); dy.Add("value", "1021028 总部合单收货");
                dw.Add(dy);
            }


			// These are separate if statements, not else-if. Because UserType holds one value at a
			// time, at most one block adds rows.
			if (p.UserType == EnumUserType.营业员)
			{
				DbObject dy = new DbObject();
                dy.Add("id",2001005); dy.Add("value","2001005 向上级补货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",2001006); dy.Add("value","2001006 同区调拨发货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",2001008); dy.Add("value","2001008 跨区调拨发货");
                dw.Add(dy);
				
				dy = new DbObject();
                dy.Add("id",2001007); dy.Add("value","2001007 同区调拨收货");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",2001009); dy.Add("value","2001009 跨区调拨收货");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id", 2001010); dy.Add("value", "2001010 总部发货收货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",2001011); dy.Add("value","2001011 退货申请");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",2001012); dy.Add("value","2001012 退货发货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",2001013); dy.Add("value","2001013 店铺盘点单");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",2001014); dy.Add("value","2001014 库存调整单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",2001017); dy.Add("value","2001017 款式库存调整单");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id",1021008); dy.Add("value","1021008 销售单");
                dw.Add(dy);
            }


			// The 加盟商 ids fall in the 3001xxx range and are listed in insertion order, for example
			// 3001031 before 3001005.
			if (p.UserType == EnumUserType.加盟商)
			{
				DbObject dy = new DbObject();
                dy.Add("id",3001001); dy.Add("value","3001001 向总部订货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001002); dy.Add("value","3001002 向总部补货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001003); dy.Add("value","3001003 向总部退货申请");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001004); dy.Add("value","3001004 向总部退货发货");
                dw.Add(dy);
				
				dy = new DbObject();
                dy.Add("id",3001031); dy.Add("value","3001031 向总部发货收货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001005); dy.Add("value","3001005 下级店铺订货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001006); dy.Add("value","3001006 下级店铺补货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001007); dy.Add("value","3001007 下级店铺铺货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001008); dy.Add("value","3001008 下级店铺配货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001009); dy.Add("value","3001009 下级店铺发货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001012); dy.Add("value","3001012 下级店铺正常退货申请");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001013); dy.Add("value","3001013 下级店铺特殊退货申请");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001014); dy.Add("value","3001014 下级店铺退货审批");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001015); dy.Add("value","3001015 下级店铺退货发货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001017); dy.Add("value","3001017 下级店铺调拨通知");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001018); dy.Add("value","3001018 下级店铺调拨发货");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001021); dy.Add("value","3001021 下级店铺二维销售录入");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001022); dy.Add("value","3001022 下级店铺库存调整");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001023); dy.Add("value","3001023 下级店铺款式库存调整");
                dw.Add(dy);

				dy = new DbObject();
                dy.Add("id",3001024); dy.Add("value","3001024 下级店铺库存盘点");
                dw.Add(dy);
				
                dy = new DbObject();
                dy.Add("id", 3001036); dy.Add("value", "3001036 机构跨区调拨发货");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id", 3001038); dy.Add("value", "3001038 下级跨区调拨通知");
                dw.Add(dy);

                dy = new DbObject();
                dy.Add("id", 3001039); dy.Add("value", "3001039 下级跨区调拨发货");
                dw.Add(dy);

			}

            return dw;
		}

		/// <summary>
		///付款账户
		/// </summary>
		public DbArray GetVipInvenType(DbBase db, CloudParamEntity p)
		{
			SqlBuilderEntity sql = new SqlBuilderEntity(db,p);
			sql.AppendLine(@"SELECT code+' '+name AS value,id
FROM dbo.vip_type aa
WHERE states = 1 ");

            // The empty branch means that only menu 1090021 lists card types without the
            // param_card = 1 condition. Every other MenuId adds that condition.
            if (p.MenuId == 1090021) { }
            else
            {
                sql.AppendLine("and param_card = 1");
            }

			// A 营业员 gets two extra conditions: the card type must be returned for the depot by
			// func_get_depot_viptype_area, and it must pass the ##power@viptype access check.
			if (p.UserType == EnumUserType.营业员)
			{
				// @depot_id here is bound from p.Depot_Id in the Query call below.
				sql.AppendLine(" and exists(select 1 from dbo.func_get_depot_viptype_area(@depot_id,0,1) as t1 where t1.viptype_id = aa.id)");
			    sql.AppendLine(" and aa.id in(select id from ##power@viptype t1 where t1.access = 1)");
            }

            // A 加盟商 gets only the access check, with no depot area restriction. Other user types
            // get neither condition.
            if (p.UserType == EnumUserType.加盟商)
            {
                sql.AppendLine(" and aa.id in(select id from ##power@viptype t1 where t1.access = 1)");
            }

            sql.AppendLine("order by code;");
			// depot_id is passed even when no appended condition uses it, as happens for user
			// types other than 营业员.
			return sql.Query(new { depot_id = p.Depot_Id });
		}


		/// <summary>
		/// 获得合作品牌
		/// </summary>
		public DbArray GetValidBrand(DbBase db, CloudParamEntity p)
		{
			// Reads lookup group '1000' with no states filter, so inactive entries are listed too.
			// The value is lookid, a space, then the name.
			string sql = @"SELECT lookid+' '+name AS value,id FROM dbo.b_looksub
WHERE code='1000'
ORDER BY showorder,lookid";
			return db.Query(sql, null);
		}


        /// <summary>
        /// 子级资料
        /// </summary>
        public DbArray GetLookSub(DbBase db, CloudParamEntity p)
        {
            // Unlike the other lookup queries, value here is the bare name and lookid is returned
            // as its own column. The lookup group comes from the "code" parameter.
            string sql = @"SELECT id,lookid,name AS value 
FROM dbo.b_looksub WHERE code=@code
ORDER BY showorder,lookid;";
            return db.Query(sql, new { code = p.Get("code").Value });
        }

        
		/// <summary>
		/// 波段统计取得
		/// </summary>
		public DbArray GetSeatList(DbBase db, CloudParamEntity p)
		{
			// Lists active seats from every depot. GetDptSeatList below limits the same query to
			// one depot.
			string sql = @"SELECT id,seatid AS value 
FROM b_seat 
WHERE states = 1
ORDER BY seatid;";
			return db.Query(sql, null);
		}


        /// <summary>
        /// 波段统计取得
        /// </summary>
        public DbArray GetDptSeatList(DbBase db, CloudParamEntity p)
        {
            string sql  = @"SELECT id,seatid AS value 
FROM b_seat 
WHERE states = 1 AND depot_id = @depot_id
ORDER BY seatid;";
            return db.Query(sql, new { depot_id = p.Get("depot_id").Value });
        }

		/// <summary>
		/// 款式配售价格
		/// </summary>
		public DbArray GetStyleSellfollow(DbBase db, CloudParamEntity p)
		{
			// d_type 1 selects the sell price follow-ups; GetStyleRetailfollow uses d_type 0. Only
			// rows with sure > 0 appear, newest sure_date first.
			string sql = @"SELECT id,set_text AS value
FROM dbo.u_pricefollow
WHERE d_type=1 AND sure>0
ORDER BY sure_date DESC;";
			return db.Query(sql, null);
		}

		/// <summary>
		/// 证书科目取得
		/// </summary>
		public DbArray GetCertSubobject(DbBase db, CloudParamEntity p)
		{	
			// Active entries of lookup group '4004', shown as lookid and name joined by a dot and
			// ordered by showorder alone.
			string sql = @"SELECT id,lookid+'.'+name AS value,lookid,name
FROM dbo.b_looksub 
WHERE code='4004' AND states = 1
ORDER BY showorder;";
			return db.Query(sql, null);
		}
		
		
		/// <summary>
		/// 款式零售价格
		/// </summary>
		public DbArray GetStyleRetailfollow(DbBase db, CloudParamEntity p)
		{
			string sql = @"SELECT id,set_text AS value
FROM dbo.u_pricefollow
WHERE d_type=0 AND sure>0
ORDER BY sure_date DESC;";
			return db.Query(sql, null);
		}

        /// <summary>
        /// 尺码组下拉框
        /// </summary>
        public DbArray GetSizeGroupList(DbFactory db, CloudParamEntity p)
        {
            // Takes a DbFactory instead of a DbBase and passes no parameters to the query.
            string sql = @"SELECT id,states,name as value,comment 
FROM dbo.b_sizegroup WHERE states = 1 
ORDER BY name;";
            return db.Query(sql, null);
        }

		
		/// <summary>
		/// 小票收款类型
		/// </summary>
		public DbArray GetVipTickType(DbFactory db, CloudParamEntity p)
		{	
			// Code "01" with name "Cash" displays as "[01] Cash". A null or empty comment is
			// replaced with the text 无描述.
			string sql = @"select id,states,'['+code+'] '+name as value,
    case when isnull(comment,'') ='' then '无描述' else comment end as comment,
    dtype,tick_shut
from vip_ticktype where states = 1
order by code;";
			return db.Query(sql, null);
		}

		/// <summary>
		/// 销售系列取得
		/// </summary>
		public DbArray GetSalesLooksub(DbFactory db, CloudParamEntity p)
		{
			// states is the constant 0 in every row. It is not the table's column, which is
			// filtered to 1.
			string sql = @"SELECT id,0 as states,lookid+' '+name AS value 
FROM dbo.b_looksub
WHERE states = 1 AND code = '1013'
ORDER BY showorder;";
			return db.Query(sql, null);
		}

        public DbArray GetStyleType(DbFactory db, CloudParamEntity p)
        {
            DbArray dw = new DbArray();
            // The rows come from the items of EnumLookStyle, not from the database, so changing
            // that enum changes this list.
            List<EnumBaseEntity> lst = EnumHelper.QueryEnumItemList<EnumLookStyle>();
            foreach (var item in lst)
            {
                DbObject dy = new DbObject();
                dy.Add("id", item.value);
                // An item with value 3 and text "T" gives id 3 and the display text "3.T".
                dy.Add("value",item.value + "." + item.text);
                // states is set to 0 for every row, matching the constant column in
                // GetSalesLooksub.
                dy.Add("states",0);
                dw.Add(dy);
            }

            return dw;
         }

	}
}
