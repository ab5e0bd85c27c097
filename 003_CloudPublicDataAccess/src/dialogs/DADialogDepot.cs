/*
 * Looks up depot rows (b_depot joined to their merchant and parent merchant) for selection lists.
 * Each query is filtered by the user's depot rights and, in most queries, by the calling menu and
 * user type. Every query starts from a base column list and appends SQL text in order: a
 * permission fragment from CloudParamEntity wrapped in exists(...), then optional d_type and
 * merchant conditions, then ORDER BY last. It then runs through DbBase with named parameters taken
 * from the user context. powerPDA runs a series of such queries and flattens the results into
 * depot_id/power_flag pairs, with supplier_id rows at the end. The methods share no state.
 */
using System;
using System.Data;
using System.Text;

using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.dialogs
{
    /// <summary>
    /// 库存机构
    /// </summary>
    public class DADialogDepot
    {
        #region 资产分摊，查询
        /// <summary>
        /// 资产分摊，查询
        /// </summary>
        public DataTable GetzbSingle(DbBase db, CloudParamEntity p)
        {
            // The permission fragment sits inside exists(...) and is correlated on a.id, so only
            // depots the fragment accepts remain. The INNER JOIN to b_merchant drops depots
            // without a matching merchant. The LEFT JOIN keeps depots whose merchant has no
            // parent, leaving parent_id and parent_name null. Rows are ordered by merchant code,
            // then depot code.
            string str = string.Format(@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE exists({0}) and a.states=1
ORDER BY b.merchantid,a.depotid;", p.GetSetdpt(0, "a.id"));
            // The query runs without a parameter object, so any value the fragment needs must
            // already be embedded in its text.
            return db.QueryTable(str);
        }
        #endregion

        #region 单张表
        /// <summary>
        /// 所有机构单个机构
        /// </summary>
        public object queryDepotSingle(DbBase db, CloudParamEntity p)
        {
            // SqlBuilderEntity wraps db and p. The base query goes into its Sql buffer, later
            // clauses are added with AppendLine, and ToSql produces the final text. This method
            // uses the GetGetdpt fragment.
            SqlBuilderEntity builder = new SqlBuilderEntity(db, p);
            builder.Sql.AppendFormat(
@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE exists({0}) and a.states=1", p.GetGetdpt(0, "a.id"));

            // 平台用户
            if (p.UserType == EnumUserType.Plat)
            {
                // Platform users are narrowed only when the request carries a merchant_id, as
                // checked by CheckParameter. Without one, they see every depot the permission
                // fragment allows.
                if (p.CheckParameter("merchant_id"))
                { // 有过滤条件,动态管理机构 过滤条件 
                    // The value comes from the request (@filter_merchant_id), not from the
                    // logged-in user, so a platform user can choose whose depots to list. A depot
                    // matches if it belongs to that merchant or its parentid equals it.
                    builder.AppendLine(" and (a.parentid=@filter_merchant_id or a.merchant_id = @filter_merchant_id)");
                }
            }
            // 客户用户
            if (p.UserType == EnumUserType.Client)
            {
                // Client users are limited to their own merchant, read from UserInfo, matching
                // either a.merchant_id or a.parentid.
                builder.AppendLine(" and (a.parentid=@merchant_id or a.merchant_id = @merchant_id)");

            }

            // ORDER BY must stay the last clause; any filter appended after it would produce
            // invalid SQL.
            builder.AppendLine("order by a.depotid");

            // @merchant_id comes from the user info and @filter_merchant_id from the request. Both
            // are sent on every call, whichever clause was appended.
            return db.QueryTable(builder.ToSql(),
                    new
                    {
                        merchant_id = p.UserInfo.GetString("merchant_id"),
                        depot_id = p.Depot_Id,
                        filter_merchant_id = p.Get("merchant_id").AsString,
                    });
        }
        /// <summary>
        /// 所有机构单个机构
        /// </summary>
        public object querySetdptSingle(DbBase db, CloudParamEntity p)
        {
            // The base query ends in WHERE 1=1 so every later condition can be appended the same
            // way, with a leading and.
            StringBuilder builder =
                new StringBuilder(
@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE 1=1 and a.states = 1");

            // A missing or zero menuid falls back to p.MenuId, so callers may pass the screen id
            // either way; the later Plat checks use this resolved value.
            int menuid = p.Get("menuid").ToInt32();

            if (menuid == 0)
            {
                menuid = p.MenuId;
            }

            string whereStr = "";

            // 处理机构是否有新建权限
            switch (menuid)
            {
                // For these menus the fragment must also satisfy selcreate > 0. For example,
                // orderd002 yields " and exists(<fragment> and selcreate > 0)", while a menu not
                // listed gets the bare exists(<fragment>). The fragment therefore has to end in a
                // WHERE clause for the appended and to attach.
                case (int)EnumMenuId.orderd001:
                case (int)EnumMenuId.orderd002:
                case (int)EnumMenuId.orderd003:
                case (int)EnumMenuId.stock001:
                case (int)EnumMenuId.stock002:
                case (int)EnumMenuId.orderd007:
                case (int)EnumMenuId.orderd008:
                case (int)EnumMenuId.orderd009:
                case (int)EnumMenuId.orderd011:

                    builder.AppendFormat(" and exists({0} and selcreate > 0)", p.GetSetdpt(0, "a.id"));

                    break;

                default:
                    builder.AppendFormat(" and exists({0})", p.GetSetdpt(0, "a.id"));
                    break;
            }

            //出货查询 and 发布商审核查询 过滤库存发布方机构
            if (menuid == (int)EnumMenuId.orderd008 || menuid == (int)EnumMenuId.orderd011 || menuid == (int)EnumMenuId.shopRetailList
                || menuid == (int)EnumMenuId.report015)
            {
                // When system parameter P1007007 is true, these four menus exclude depots with
                // d_type 0 or 1; when it is false they get no type filter here.
                if (p.SystemParams.GetBoolean(EnumParam.P1007007.ToString()))
                {
                    builder.AppendLine("AND a.d_type NOT IN (0, 1)");

                }
            }

            //供应商汇总表
            if (menuid == (int)EnumMenuId.report017 || menuid == (int)EnumMenuId.report018)
            {
                // The depot is checked against the b_depot table of the database named by
                // p.BaseDb_name. It must have parentid equal to the user's merchant and a
                // merchant_id different from that parentid. The database name is joined into the
                // SQL text, not passed as a parameter.
                builder.AppendLine("AND EXISTS(SELECT TOP 1 1 FROM " + p.BaseDb_name + ".dbo.b_depot AS t1 " +
                                   "WHERE t1.parentid = @merchant_id AND t1.id = a.id AND t1.merchant_id != t1.parentid)");
            }

            if (menuid == (int)EnumMenuId.report015)
            {
                // Keeps depots whose merchant's parent equals the merchant of the plat_user row
                // with id @user_id.
                builder.AppendLine(" AND EXISTS(SELECT 1 FROM plat_user t1 WHERE t1.id = @user_id AND b.parentid = t1.merchant_id)");
            }

            // Each user-type block below compares p.UserType with a different enum value, so at
            // most one of them runs per request.
            if (p.UserType == EnumUserType.Plat)
            {
                // 调拨发起查询机构过滤答应方上级机构
                if (menuid == (int)EnumMenuId.orderd008)
                {
                    // For orderd008 and orderd011, the GetMerchant fragment is correlated on
                    // a.merchant_id and must also have power.bymove=1. That fragment therefore has
                    // to expose a power alias.
                    builder.AppendFormat(" and exists({0} AND power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));
                }
                // 平台 库存锁定
                if (menuid == (int)EnumMenuId.orderd011)
                {
                    builder.AppendFormat(" and exists({0} AND power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));
                }
                // 平台 直接入库
                switch (menuid)
                {
                    case (int)EnumMenuId.orderd001:
                    case (int)EnumMenuId.orderd002:
                    case (int)EnumMenuId.orderd003:
                        // Platform menus orderd001 to orderd003 are restricted to d_type 0 or 1,
                        // on top of the selcreate check added earlier.
                        builder.AppendLine(" and a.d_type in(0,1)");
                        break;
                    default: break;
                }

                // 平台 调拨代管
                if (menuid == (int)EnumMenuId.stock001)
                {
                    // For stock001, the same d_type restriction applies only when system parameter
                    // P1005004 is true.
                    if (p.SystemParams.GetBoolean(EnumParam.P1005004.ToString()))
                    { // 过滤 进销存和零售两类机构
                        builder.AppendLine(" and a.d_type in(0,1)");
                    }
                }

                // 危废管理-协议签署
                menuid = p.Get("system_menu_id").ToInt32();
                // menuid now holds system_menu_id instead of the screen id resolved above, so only
                // this DangerousProtocols test reads the new value. Any check added after the
                // reassignment would compare against the system menu id.
                if (menuid == (int)EnumMenuId.DangerousProtocols)
                {
                    builder.AppendLine(" and a.d_type in (0,1)");
                }
            }

            // 客户用户
            if (p.UserType == EnumUserType.Client)
            {
                // Client users on these info menus are limited to depots whose parentid equals
                // p.Parent_Id.
                switch (menuid)
                {
                    case (int)EnumMenuId.info008:
                    case (int)EnumMenuId.info009:
                    case (int)EnumMenuId.info012:
                    case (int)EnumMenuId.info013:
                    case (int)EnumMenuId.info015:
                    case (int)EnumMenuId.info017:
                    case (int)EnumMenuId.inof018:
                    case (int)EnumMenuId.info005:
                    case (int)EnumMenuId.info006:
                    case (int)EnumMenuId.info007:
                        builder.AppendLine(" and a.parentid = @parent_id");
                        break;
                    default: break;
                }

                // whereStr is reassigned three times in this block, so each AppendLine must run
                // before the next assignment. This first value admits type 0 or 1 depots from any
                // merchant, plus the client's own depots of the listed types.
                whereStr = " and (a.d_type in(0,1) or (a.merchant_id=@merchant_id and a.d_type in(10,80,81,90,91)))";
                // Range tests depend on the numeric order of EnumMenuId: every value from
                // orderd001 to orderd005 inclusive qualifies. Inserting or renumbering enum
                // members changes which menus get this filter.
                if (menuid >= (int)EnumMenuId.orderd001 && menuid <= (int)EnumMenuId.orderd005)
                {
                    builder.AppendLine(whereStr);
                }

                // stock001, stock002 and stock003 see only the client's own depots of the listed
                // types, with no type 0 or 1 exception.
                whereStr = " and (a.merchant_id=@merchant_id and a.d_type in(10,80,81,90,91))";
                if (menuid == (int)EnumMenuId.stock001)
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.stock002)
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.stock003)
                {
                    builder.AppendLine(whereStr);
                }
                // Menus in the range orderd007 to orderd012, and in the range health001 to
                // health005, see only depots of the client's own merchant, whatever their type.
                whereStr = " and a.merchant_id=@merchant_id";
                // 出货查询
                if (menuid >= (int)EnumMenuId.orderd007 && menuid <= (int)EnumMenuId.orderd012)
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid >= (int)EnumMenuId.health001 && menuid <= (int)EnumMenuId.health005)
                {
                    builder.AppendLine(whereStr);
                }
            }
            // 管理用户
            if (p.UserType == EnumUserType.Objects)
            {
                // The embedded "--" SQL comment is closed by the following \r\n, so the rest of
                // the condition still runs; removing that line break would comment out the
                // remainder and break the statement. The condition admits type 0 or 1 depots, or
                // depots of the listed types whose parentid matches that of the user's current
                // depot @depot_id.
                whereStr = "and (a.d_type in(0,1) or \r\n --控制不能跨机构\r\n(EXISTS(SELECT TOP 1 1 FROM dbo.b_depot t1 WHERE t1.id =@depot_id\r\n\t\tAND t1.parentid = a.parentid) AND a.d_type IN(10,80,81,90,91)))";
                // Sale menus from SaleFront to SaleCashierNew, by enum value, and
                // procurementWarehouse get this cross-organisation limit.
                if (menuid >= (int)EnumMenuId.SaleFront && menuid <= (int)EnumMenuId.SaleCashierNew)///只查询自己的，其它只能调拨
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.procurementWarehouse)
                {
                    builder.AppendLine(whereStr);
                }
                // 菜单ID
                menuid = p.Get("system_menu_id").ToInt32();

                // 危废管理-协议签署
                if (menuid == (int)EnumMenuId.DangerousProtocols)
                {
                    // As in the platform block, menuid was just replaced by system_menu_id, so
                    // this test uses that value.
                    builder.AppendLine("and a.d_type in (0,1)");
                }
            }
            builder.AppendLine(" order by a.depotid");

            // Supplies every named parameter that an optional clause here can reference: the
            // merchant from user info, the current depot, the user id and the parent id.
            return db.QueryTable(builder.ToString(), new { merchant_id = p.UserInfo.GetString("merchant_id"), depot_id = p.Depot_Id, user_id = p.User_Id, parent_id = p.Parent_Id });
        }
        #endregion


        #region 多张表

        /// <summary>
        /// PDA机构权限查询
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p">p.UserId</param>
        /// <returns>DbArray->depot_id,power_flag</returns>
        public DbArray powerPDA(DbBase db, CloudParamEntity p)
        {
            // results collects one flat row per depot and flag. A depot appears once for each flag
            // it earns, so the same depot_id can repeat.
            DbArray results = new DbArray();

            int utype = 0;

            string merchant_id = "";

            // The user is reloaded from plat_user by p.UserId, and every branch below is driven by
            // that row's utype and merchant_id, not by p.UserType or UserInfo. An unknown user
            // returns an empty array before any depot query runs.
            DbObject user = db.Single("select * from plat_user where userid=@userid", new { userid = p.UserId });
            if (user == null)
            {
                return results;
            }

            utype = user.GetInt32("utype");

            merchant_id = user.GetString("merchant_id");

            // base_sql is the _03 base query. The user-type branches copy it before adding their
            // own conditions. ORDER BY is appended to base_sql only after all copies are taken,
            // because text appended after ORDER BY would not be valid SQL.
            StringBuilder base_sql = new StringBuilder(@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE 1=1 and a.states = 1");
            base_sql.AppendFormat(" and exists({0})", p.GetSetdpt(0, "a.id"));
            string whereStr = "";

            // 平台用户
            if (utype == (int)EnumUserType.Plat)
            {
                // 平台 库存锁定
                StringBuilder wsql_jyc_kqdbfh = new StringBuilder(base_sql.ToString());
                // Platform users get kqdbfh_03 for each permitted depot whose merchant passes the
                // GetMerchant fragment with power.bymove=1.
                wsql_jyc_kqdbfh.AppendFormat(" and exists({0} AND power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));
                DbArray dt_jyc_kqdbfh = db.Query(wsql_jyc_kqdbfh.ToString(), new { merchant_id });
                foreach (DbObject dr_jyc in dt_jyc_kqdbfh)
                {
                    DbObject dr1 = new DbObject();
                    dr1.Set("depot_id", dr_jyc.GetString("id"));
                    dr1.Set("power_flag", "kqdbfh_03");

                    results.Add(dr1);
                    
                }
            }

            // 客户用户
            if (utype == (int)EnumUserType.Client)
            {
                // 调拨发起 这是发出方的机构权限
                whereStr = " and (a.merchant_id=@merchant_id and a.d_type in(10,80,81,90,91))";
                // For a client, each own depot of type 10, 80, 81, 90 or 91 earns two rows, ph_03
                // and fh_03; two such depots add four rows.
                StringBuilder wsql_khyh_tqdbfh = new StringBuilder(base_sql.ToString());
                wsql_khyh_tqdbfh.AppendLine(whereStr);
                DbArray dt_khyh_tqdbfh = db.Query(wsql_khyh_tqdbfh.ToString(), new { merchant_id });
                foreach (DbObject dr_khyh in dt_khyh_tqdbfh)
                {
                    DbObject dr1 = new DbObject();
                    dr1.Set("depot_id", dr_khyh.GetString("id"));
                    dr1.Set("power_flag", "ph_03");

                    DbObject dr2 = new DbObject();
                    dr2.Set("depot_id", dr_khyh.GetString("id"));
                    dr2.Set("power_flag", "fh_03");

                    results.Add(dr1);
                    results.Add(dr2);
                }
                // Without the type condition, a client with two own depots of any type adds six
                // rows in the loop below, three per depot.
                whereStr = " and a.merchant_id=@merchant_id";
                StringBuilder wsql_khyh_kqdbfh = new StringBuilder(base_sql.ToString());
                wsql_khyh_kqdbfh.AppendLine(whereStr);
                DbArray dt_khyh_kqdbfh = db.Query(wsql_khyh_kqdbfh.ToString(), new { merchant_id });
                // This loop walks dt_khyh_kqdbfh, the merchant_id-only result, so the tqdbfh_03,
                // kqdbfh_03 and thfh_03 flags cover all of the client's own depots.
                foreach (DbObject dr_khyh in dt_khyh_kqdbfh)
                {
                    DbObject dr1 = new DbObject();
                    dr1.Set("depot_id", dr_khyh.GetString("id"));
                    dr1.Set("power_flag", "tqdbfh_03");

                    DbObject dr2 = new DbObject();
                    dr2.Set("depot_id", dr_khyh.GetString("id"));
                    dr2.Set("power_flag", "kqdbfh_03");

                    DbObject dr3 = new DbObject();
                    dr3.Set("depot_id", dr_khyh.GetString("id"));
                    dr3.Set("power_flag", "thfh_03");

                    results.Add(dr1);
                    results.Add(dr2);
                    results.Add(dr3);
                }

            }

            base_sql.AppendLine(" order by a.depotid");
            DbArray dt = db.Query(base_sql.ToString(), new { merchant_id });

            // Every depot returned by the base query also gets other_03, whatever the user type.
            // An Objects user, who has no _03 branch, receives only these rows here.
            foreach (DbObject dr_other in dt)
            {
                DbObject dr = new DbObject();
                dr.Set("depot_id", dr_other.GetString("id"));
                dr.Set("power_flag", "other_03");
                results.Add(dr);
                
            }

            //----------------------------------------04
            StringBuilder wsql_4 = new StringBuilder(
@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name,
	ISNULL(d.yssums,0)-ISNULL(d.yfsums,0)-(ISNULL(d.tzsums,0)-ISNULL(d.fcsums,0))+ISNULL(b.p_xysums,0) AS ky_sums,
	ISNULL(d.yfsums,0)-ISNULL(d.yssums,0) AS mq_sums,
	b.p_xysums,
	Case when a.p_dh_backrate>0 then a.p_dh_backrate else b.p_dh_backrate end as p_dh_backrate,
                    Case when a.p_bh_backrate>0 then a.p_bh_backrate else b.p_bh_backrate end as p_bh_backrate,
                    Case when a.p_ph_backrate>0 then a.p_ph_backrate else b.p_ph_backrate end as p_ph_backrate,
                    Case when a.p_dx_backrate>0 then a.p_dx_backrate else b.p_dx_backrate end as p_dx_backrate,
                    Case when a.p_md_backrate>0 then a.p_md_backrate else b.p_md_backrate end as p_md_backrate,
	b.p_th_day
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
LEFT JOIN dbo.s_merchant_account d ON b.id=d.merchant_id
WHERE a.states = 1");
            // ky_sums is yssums - yfsums - (tzsums - fcsums) + p_xysums, with missing account
            // values read as 0. For example, 500, 200, 100, 30 and 50 give 500 - 200 - 70 + 50 =
            // 280, and mq_sums is 200 - 500 = -300. Each backrate takes the depot's own rate when
            // it is above 0, otherwise the merchant's, so a null or 0 depot rate falls back to b.
            // These _04 queries use the GetGetdpt fragment, not GetSetdpt.
            wsql_4.AppendFormat(" and exists({0})", p.GetGetdpt(0, "a.id"));
            // 平台用户
            if (utype == (int)EnumUserType.Plat)
            {
                // 平台 库存锁定
                StringBuilder wsql_jyc_kqdbfh = new StringBuilder(wsql_4.ToString());
                // As in the _03 part, each branch filters a copy, so wsql_4 stays free of ORDER BY
                // until all branches are done.
                wsql_jyc_kqdbfh.AppendFormat(" and exists({0} AND power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));
                DbArray dt_jyc_kqdbfh = db.Query(wsql_jyc_kqdbfh.ToString(), new { merchant_id });
                foreach (DbObject dr_jyc in dt_jyc_kqdbfh)
                {
                    DbObject dr1 = new DbObject();
                    dr1.Set("depot_id", dr_jyc.GetString("id"));
                    dr1.Set("power_flag", "kqdbfh_04");
                    
                    results.Add(dr1);
                    
                }
            }

                        // 客户用户
                        if (utype == (int)EnumUserType.Client)
                        {
                            // 调拨发起 这是发出方的机构权限
                            whereStr = " and a.merchant_id=@merchant_id";
                            // Client users earn ph_04, fh_04 and tqdbfh_04 for each own depot
                            // regardless of type, three rows per depot.
                            StringBuilder wsql_khyh_tqdbfh = new StringBuilder(wsql_4.ToString());
                            wsql_khyh_tqdbfh.AppendLine(whereStr);
                            DbArray dt_khyh_tqdbfh = db.Query(wsql_khyh_tqdbfh.ToString(), new { merchant_id });
                            foreach (DbObject dr_khyh in dt_khyh_tqdbfh)
                            {
                                DbObject dr1 = new DbObject();
                                dr1.Set("depot_id", dr_khyh.GetString("id"));
                                dr1.Set("power_flag", "ph_04");

                                DbObject dr2 = new DbObject();
                                dr2.Set("depot_id", dr_khyh.GetString("id"));
                                dr2.Set("power_flag", "fh_04");


                                DbObject dr3 = new DbObject();
                                dr3.Set("depot_id", dr_khyh.GetString("id"));
                                dr3.Set("power_flag", "tqdbfh_04");

                                results.Add(dr1);
                                results.Add(dr2);
                                results.Add(dr3);
                            }

                            // 客户用户只有查询发出方本机构
                            whereStr = string.Format(" and a.merchant_id<>@merchant_id and exists({0} and power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));
                            // kqdbfh_04 goes to depots of other merchants that pass GetMerchant
                            // with power.bymove=1. The <> excludes the client's own depots, which
                            // earned their flags above.
                            StringBuilder wsql_khyh_kqdbfh = new StringBuilder(wsql_4.ToString());
                            wsql_khyh_kqdbfh.AppendLine(whereStr);
                            DbArray dt_khyh_kqdbfh = db.Query(wsql_khyh_kqdbfh.ToString(), new { merchant_id });
                            foreach (DbObject dr_khyh in dt_khyh_kqdbfh)
                            {
                                DbObject dr1 = new DbObject();
                                dr1.Set("depot_id", dr_khyh.GetString("id"));
                                dr1.Set("power_flag", "kqdbfh_04");
                                results.Add(dr1);
                                
                            }
                        }
                        // 管理用户
                        if (utype == (int)EnumUserType.Objects)
                        {
                            // 调拨发起 这是发出方的机构权限
                            whereStr = " and a.merchant_id=@merchant_id";
                            // Objects users get tqdbfh_04 for their own merchant's depots, and
                            // below, kqdbfh_04 for other merchants' depots with bymove. This is
                            // the same split as for clients, without the ph and fh flags.
                            StringBuilder wsql_khyh_tqdbfh = new StringBuilder(wsql_4.ToString());
                            wsql_khyh_tqdbfh.AppendLine(whereStr);
                            DbArray dt_khyh_tqdbfh = db.Query(wsql_khyh_tqdbfh.ToString(), new { merchant_id });
                            foreach (DbObject dr_khyh in dt_khyh_tqdbfh)
                            {
                                DbObject dr1 = new DbObject();
                                dr1.Set("depot_id", dr_khyh.GetString("id"));
                                dr1.Set("power_flag", "tqdbfh_04");

                                results.Add(dr1);
                            }

                            whereStr = string.Format(" and a.merchant_id<>@merchant_id and exists({0} and power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));
                            StringBuilder wsql_khyh_kqdbfh = new StringBuilder(wsql_4.ToString());
                            wsql_khyh_kqdbfh.AppendLine(whereStr);
                            DbArray dt_khyh_kqdbfh = db.Query(wsql_khyh_kqdbfh.ToString(), new { merchant_id });
                            foreach (DbObject dr_khyh in dt_khyh_kqdbfh)
                            {
                                DbObject dr1 = new DbObject();
                                dr1.Set("depot_id", dr_khyh.GetString("id"));
                                dr1.Set("power_flag", "kqdbfh_04");
                                results.Add(dr1);
                            }
                        }

                        // After both branches, every depot in the base _04 query earns other_04.
                        wsql_4.AppendLine(" order by a.depotid");
                        DbArray dt_4 = db.Query(wsql_4.ToString(), new { merchant_id });

                        foreach (DbObject dr_other in dt_4)
                        {
                            DbObject dr = new DbObject();
                            dr.Set("depot_id", dr_other.GetString("id"));
                            dr.Set("power_flag", "other_04");
                            results.Add(dr);
                           
                        }
                        //------------------db------------
                        StringBuilder wsql_db = new StringBuilder(@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE a.states = 1");
                        // The thfh_04 list starts from the GetOutdpt fragment. Platform users get
                        // no d_type filter here; clients and Objects users get type 0 or 1 depots
                        // plus their own depots of the listed types.
                        wsql_db.AppendFormat(" and exists({0})", p.GetOutdpt(0, "a.id"));
                        string whereStr2 = "";

                        // 客户用户
                        if (utype == (int)EnumUserType.Client)
                        {
                            // The \r\n inside the string is only a line break in the SQL text and
                            // does not change the condition.
                            whereStr2 = "and (a.d_type in(0,1) \r\nor (a.merchant_id=@merchant_id and a.d_type in(10,80,81,90,91)))";
                            wsql_db.AppendLine(whereStr2);
                        }
                        // 管理用户
                        if (utype == (int)EnumUserType.Objects)
                        {
                            whereStr2 = "and (a.d_type in(0,1) or (a.merchant_id=@merchant_id and a.d_type in(10,80,81,90,91)))";
                            wsql_db.AppendLine(whereStr2);
                        }
                        wsql_db.AppendLine("order by a.depotid");
                        DbArray dt2 = db.Query(wsql_db.ToString(), new { merchant_id });

                        foreach (DbObject dr_other in dt2)
                        {
                            DbObject dr = new DbObject();
                            dr.Set("depot_id", dr_other.GetString("id"));
                            dr.Set("power_flag", "thfh_04");
                            results.Add(dr);
                            
                        }
                        //------------------rk.seldepot
                        string seldepot = string.Format(@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE a.d_type IN (0,1)
    AND exists({0})
ORDER BY a.depotid;",p.GetGetdpt(0, "a.id"));
                        // rk_04 covers depots of type 0 or 1 that pass the GetGetdpt fragment, for
                        // every user type. ToString on a string returns the same text, and no
                        // parameters are sent, so the fragment must embed its own values.
                        DbArray dt_seldepot = db.Query(seldepot.ToString());

                        foreach (DbObject dr_other in dt_seldepot)
                        {
                            DbObject dr = new DbObject();
                            dr.Set("depot_id", dr_other.GetString("id"));
                            dr.Set("power_flag", "rk_04");

                            results.Add(dr);
                            
                        }


                        //------------------rk.tc_seldepot
                        string tc_seldepot = string.Format(@"SELECT a.id,a.states,a.supplierid,a.s_name,
	a.helpid,a.st_area,a.st_lx_name,a.st_phone,a.comment
FROM dbo.b_supplier a
WHERE a.states = 1 and exists({0})
ORDER BY A.supplierid",p.GetSupplier(0, "a.id"));
                        // Supplier rows come from b_supplier, filtered by the GetSupplier
                        // fragment, and are queried without parameters.
                        DbArray tc_dt_seldepot = db.Query(tc_seldepot);

                        foreach (DbObject dr_other in tc_dt_seldepot)
                        {
                            // These rows carry supplier_id instead of depot_id, so a consumer
                            // reading results must check which key a row has before using it.
                            DbObject dr = new DbObject();
                            dr.Set("supplier_id", dr_other.GetString("id"));
                            dr.Set("power_flag", "rktc_supplier_00");

                            results.Add(dr);
                            
                        }


                        // Rows come back in query order: _03 branch flags, other_03, _04 branch
                        // flags, other_04, thfh_04, rk_04, then supplier rows.
                        return results;

        }

        #endregion


        /// <summary>
        /// 根据机构类型查询机构
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="d_type"></param>
        /// <returns></returns>
        public object queryGetdptSingle(DbBase db, CloudParamEntity p, int d_type = -1)
        {
            // Uses the same balance and backrate columns as the _04 query in powerPDA, with the
            // GetGetdpt permission fragment. The default d_type of -1 means no type filter.
            StringBuilder builder =
                new StringBuilder(
@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name,
	ISNULL(d.yssums,0)-ISNULL(d.yfsums,0)-(ISNULL(d.tzsums,0)-ISNULL(d.fcsums,0))+ISNULL(b.p_xysums,0) AS ky_sums,
	ISNULL(d.yfsums,0)-ISNULL(d.yssums,0) AS mq_sums,
	b.p_xysums,
	case when a.p_dh_backrate>0 then a.p_dh_backrate else b.p_dh_backrate end as p_dh_backrate,
                    Case when a.p_bh_backrate>0 then a.p_bh_backrate else b.p_bh_backrate end as p_bh_backrate,
                    Case when a.p_ph_backrate>0 then a.p_ph_backrate else b.p_ph_backrate end as p_ph_backrate,
                    Case when a.p_dx_backrate>0 then a.p_dx_backrate else b.p_dx_backrate end as p_dx_backrate,
                    Case when a.p_md_backrate>0 then a.p_md_backrate else b.p_md_backrate end as p_md_backrate,
	b.p_th_day
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
LEFT JOIN dbo.s_merchant_account d ON b.id=d.merchant_id
WHERE a.states = 1");

            // A d_type other than -1 is formatted into the text as an integer; for example, 1
            // appends " and a.d_type=1 ".
            if (d_type != -1)
            {
                builder.AppendFormat(" and a.d_type={0} ", d_type);
            }

            // Unlike querySetdptSingle, a missing menuid stays 0 with no fallback to p.MenuId, so
            // such calls are matched against 0.
            int menuid = p.Get("menuid").ToInt32();

            string whereStr = "";

            // 处理机构是否有新建权限
            switch (menuid)
            {
                // Applies the same selcreate > 0 rule as querySetdptSingle, but on the GetGetdpt
                // fragment.
                case (int)EnumMenuId.orderd001:
                case (int)EnumMenuId.orderd002:
                case (int)EnumMenuId.orderd003:
                case (int)EnumMenuId.stock001:
                case (int)EnumMenuId.stock002:
                case (int)EnumMenuId.orderd007:
                case (int)EnumMenuId.orderd008:
                case (int)EnumMenuId.orderd009:
                case (int)EnumMenuId.orderd011:

                    builder.AppendFormat(" and exists({0} and selcreate > 0)", p.GetGetdpt(0, "a.id"));

                    break;

                default:
                    builder.AppendFormat(" and exists({0})", p.GetGetdpt(0, "a.id"));
                    break;
            }

            //出货查询 and 发布商审核查询 过滤库存发布方机构
            if (menuid == (int)EnumMenuId.orderd008 || menuid == (int)EnumMenuId.orderd011 || menuid == (int)EnumMenuId.shopRetailList
                || menuid == (int)EnumMenuId.report015)
            {
                if (p.SystemParams.GetBoolean(EnumParam.P1007007.ToString()))
                {
                    builder.AppendLine("AND a.d_type NOT IN (0, 1)");

                }
            }

            //供应商汇总表
            if (menuid == (int)EnumMenuId.report017 || menuid == (int)EnumMenuId.report018)
            {
                builder.AppendLine("AND EXISTS(SELECT TOP 1 1 FROM " + p.BaseDb_name + ".dbo.b_depot AS t1 " +
                                   "WHERE t1.parentid = @merchant_id AND t1.id = a.id AND t1.merchant_id != t1.parentid)");
            }
            if (menuid == (int)EnumMenuId.report015)
            {
                // For report015, this method applies the merchant fragment to b.parentid with
                // power.bymove = 1, instead of the plat_user lookup used in querySetdptSingle.
                builder.AppendLine(" and exists(" + p.GetMerchant(0, "b.parentid") + " and power.bymove = 1)");
            }

            // These platform checks re-read menuid from the request, which yields the same value
            // as the local menuid.
            if (p.UserType == EnumUserType.Plat)
            {
                // 调拨发起，机构过滤答应方上级机构
                if (p.Get("menuid").ToInt32() == (int)EnumMenuId.orderd008)
                {
                    builder.AppendFormat(" and exists({0} AND power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));
                }

                // 平台 库存锁定
                if (p.Get("menuid").ToInt32() == (int)EnumMenuId.orderd011)
                {
                    builder.AppendFormat(" and exists({0} AND power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));
                }
            }

            // 客户用户
            if (p.UserType == EnumUserType.Client)
            {
                // Compared with querySetdptSingle, info001 and info002 also get the parent filter
                // for clients here.
                switch (menuid)
                {
                    case (int)EnumMenuId.info008:
                    case (int)EnumMenuId.info009:
                    case (int)EnumMenuId.info005:
                    case (int)EnumMenuId.info006:
                    case (int)EnumMenuId.info012:
                    case (int)EnumMenuId.info013:
                    case (int)EnumMenuId.info015:
                    case (int)EnumMenuId.info017:
                    case (int)EnumMenuId.inof018:
                    case (int)EnumMenuId.info007:
                    case (int)EnumMenuId.info001:
                    case (int)EnumMenuId.info002:
                        builder.AppendLine(" and a.parentid=@parent_id");
                        break;
                    default: break;
                }

                // The client own-merchant filter, for any type, applies to orderd001 to orderd005
                // by enum range, stock001 to stock003, orderd007, orderd009 and orderd010.
                whereStr = " and a.merchant_id=@merchant_id";
                if (menuid >= (int)EnumMenuId.orderd001 && menuid <= (int)EnumMenuId.orderd005)
                {
                    builder.AppendLine(whereStr);
                }

                if (menuid == (int)EnumMenuId.stock001)
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.stock002)
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.stock003)
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.orderd007)
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.orderd009)
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.orderd010)
                {
                    builder.AppendLine(whereStr);
                }


                // orderd008 and the range orderd011 to orderd012 list only other merchants' depots
                // that pass GetMerchant with power.bymove=1.
                whereStr = string.Format(" and a.merchant_id<>@merchant_id and exists({0} and power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));

                // 客户用户只有查询发出方本机构
                if (menuid == (int)EnumMenuId.orderd008)
                {
                    builder.AppendLine(whereStr);
                }
                // 出货查询
                if (menuid >= (int)EnumMenuId.orderd011 && menuid <= (int)EnumMenuId.orderd012)
                {
                    builder.AppendLine(whereStr);
                }
            }
            // 管理用户
            if (p.UserType == EnumUserType.Objects)
            {
                // Objects users get the own-merchant filter for orderd007, orderd009, orderd010
                // and bussinessShift. They get the other-merchant bymove filter for orderd008, the
                // range orderd011 to orderd012, and shopRetailList.
                whereStr = " and a.merchant_id=@merchant_id";
                if (menuid == (int)EnumMenuId.orderd007)///只查询自己的，其它只能调拨
                {
                    builder.AppendLine(whereStr);
                }
                if (menuid == (int)EnumMenuId.orderd009)///只查询自己的，其它只能调拨
                {
                    builder.AppendLine(whereStr);
                }

                if (menuid == (int)EnumMenuId.orderd010)///只查询自己的，其它只能调拨
                {
                    builder.AppendLine(whereStr);
                }

                if (menuid == (int)EnumMenuId.bussinessShift)///只查询自己的，其它只能调拨
                {
                    builder.AppendLine(whereStr);
                }

                whereStr = string.Format(" and a.merchant_id<>@merchant_id and exists({0} and power.bymove=1)", p.GetMerchant(0, "a.merchant_id"));

                if (menuid == (int)EnumMenuId.orderd008)
                {
                    builder.AppendLine(whereStr);
                }
                // 出货查询
                if (menuid >= (int)EnumMenuId.orderd011 && menuid <= (int)EnumMenuId.orderd012)
                {
                    builder.AppendLine(whereStr);
                }

                if (menuid == (int)EnumMenuId.shopRetailList)
                {
                    builder.AppendLine(whereStr);
                }


            }
            builder.AppendLine("order by a.depotid");
            // Only merchant_id and parent_id are supplied, which covers every clause this method
            // appends. A new clause using @depot_id or @user_id would need that parameter added
            // here.
            return db.QueryTable(builder.ToString(), new { merchant_id = p.UserInfo.GetString("merchant_id"), parent_id = p.Parent_Id });
        }

        /// <summary>
        /// 查询出库机构
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public object queryOutdepot(DbBase db, CloudParamEntity p)
        {
            // Lists depots allowed by the GetOutdpt fragment, with the same client and Objects
            // type rules used elsewhere; platform users get no extra filter.
            StringBuilder builder =
                new StringBuilder(
@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE a.states = 1");

            builder.AppendFormat(" and exists({0})", p.GetOutdpt(0, "a.id"));

            string whereStr = "";
            // 客户用户
            if (p.UserType == EnumUserType.Client)
            {
                whereStr = "and (a.d_type in(0,1) \r\nor (a.merchant_id=@merchant_id and a.d_type in(10,80,81,90,91)))";
                builder.AppendLine(whereStr);
            }
            // 管理用户
            if (p.UserType == EnumUserType.Objects)
            {
                // Uses the same line-break-closed SQL comment as querySetdptSingle. The condition
                // limits typed depots to those sharing parentid with the current depot @depot_id.
                whereStr = "and (a.d_type in(0,1) or \r\n --控制不能跨机构\r\n(EXISTS(SELECT TOP 1 1 FROM dbo.b_depot t1 WHERE t1.id =@depot_id\r\n\t\tAND t1.parentid = a.parentid) AND a.d_type IN(10,80,81,90,91)))";
                builder.AppendLine(whereStr);
            }
            builder.AppendLine("order by a.depotid");
            // merchant_id and depot_id cover both user-type conditions.
            return db.QueryTable(builder.ToString(), new { merchant_id = p.UserInfo.GetString("merchant_id"), depot_id = p.Depot_Id });
        }

        //查询机构下的卖场
        public DataTable GetShopSingle(DbBase db, CloudParamEntity cloudParamEntity)
        {
            // Returns active depots allowed by the GetDepot fragment, ordered by depot code,
            // queried without parameters.
            string str = string.Format(@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE a.states=1 and exists({0})
ORDER BY a.depotid;", cloudParamEntity.GetDepot(0, "a.id"));
            return db.QueryTable(str);
        }

        //查询机构下的店仓   
        public DataTable GetHouseSingle(DbBase db, CloudParamEntity cloudParamEntity)
        {
            // Returns depots of type 0 or 1 whose GetGetdpt fragment row has power.selcreate
            // exactly 1, ordered by depot code, queried without parameters.
            string str = string.Format(@"SELECT a.id,a.merchant_id,a.depotid,a.s_name,a.helpid,a.st_area,
	b.merchantid,b.s_name AS merchant_name,
	c.merchantid AS parent_id,c.s_name AS parent_name
FROM dbo.b_depot a
INNER JOIN dbo.b_merchant b ON a.merchant_id=b.id
LEFT JOIN dbo.b_merchant c ON b.parentid=c.id
WHERE a.d_type IN (0,1)
    AND exists({0} and power.selcreate = 1)
ORDER BY a.depotid;",cloudParamEntity.GetGetdpt(0,"a.id"));
            return db.QueryTable(str);
        }
    }
}
