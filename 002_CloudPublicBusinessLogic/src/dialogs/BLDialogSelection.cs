/*
 * Marks rows as selected in per-user permission tables, whose names are a prefix chosen by the
 * menu id plus the current user id, so menu 1000018 for user 7 works on power_dpt7. Pasted codes
 * are loaded into a temporary table and joined against such a table. Saved templates store a
 * menu's selected ids in power_user_sel (one header row) and power_user_selsub (member rows), so
 * they can later be listed, applied or deleted. InitPowerUserItem instead works on one power table
 * per menu in the base database, snapshotting its selected ids and restoring them, so a d_type
 * 1003 call needs an earlier 1001 call to have created the snapshot table.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Cloud.Public.DataAccess.dialogs;
using Cloud.Public.Entity;

/**
 * 单据选择对话框
 */
namespace Cloud.Public.BusinessLogic.dialogs
{
    [ApiAttr("公共业务-选择对话框-业务管理")]
    public class BLDialogSelection : BaseBusiness
    {
        /// <summary>
        /// Selects rows of the menu's permission table whose key matches any pasted code. The codes
        /// come from the request array and the matching rule from etype. Rows are only ever set to
        /// selection = 1, never cleared, so a paste adds to whatever was already selected.
        /// </summary>
        [ApiAttr("public.dialog.selection.pastetext.get", "粘贴文本选定对象")]
        public void PasteTextSel()
        {
            using (var db = this.self.GetDbPower())
            {
                // Menu ids other than the eight tested below leave powerTable as an empty string.
                int menuId = this.self.Get("menuid").AsInt32;
                var task = this.self.GetDbArray;
                DADialogSelection daSelection = new DADialogSelection();
                string etype = this.self.Get("etype").Value;
                string powerTable = "";

                //款式档案
                if (menuId == 1000016)
                {
                    // Each branch appends the user id to a fixed prefix, so user 42 with menu
                    // 1000016 gets power_sty42.
                    powerTable = "power_sty" + this.self.UserId;
                }
                //门店档案
                if (menuId == 1000018)
                {
                    powerTable = "power_dpt" + this.self.UserId;
                }
                //设置门店权限
                if (menuId == 1000019)
                {
                    powerTable = "power_setdpt" + this.self.UserId;
                }
                //发货门店权限
                if (menuId == 1000020)
                {
                    powerTable = "power_getdpt" + this.self.UserId;
                }
                //供应商档案
                if (menuId == 1000021)
                {
                    powerTable = "power_supp" + this.self.UserId;
                }
                //加盟商档案
                if (menuId == 1000022)
                {
                    powerTable = "power_jms" + this.self.UserId;
                }
                //仓库档案
                if (menuId == 1001010)
                {
                    powerTable = "power_user" + this.self.UserId;
                }
                if (menuId == 1000031)
                {
                    powerTable = "power_cstmer" + this.self.UserId;
                }

                //创建临时表，保存单据选中记录

                DataTable dtTemp = new System.Data.DataTable();
                // Only non-blank codes are copied, so blank pasted lines never become join keys.
                // Duplicate codes are kept, but they only set the same flag again.
                dtTemp.Columns.Add("code", typeof(string));

                SqlBuilderEntity bld = new SqlBuilderEntity(db);

                foreach (DbObject itemObj in task)
                {
                    string code = itemObj.GetString("code");
                    if (!string.IsNullOrWhiteSpace(code))
                    {
                        DataRow dr = dtTemp.NewRow();
                        dr["code"] = itemObj.GetString("code");
                        dtTemp.Rows.Add(dr);
                    }
                }

                // The session-supplied temp table is created with one varchar(100) column matching
                // dtTemp, and it has to exist before UpdateBatch is called with it.
                string tempTableName = this.self.GetTempTable;
                var sql = "create table " + tempTableName + "(code varchar(100))";
                db.Execute(sql);

                db.UpdateBatch(tempTableName, dtTemp);
                // For etype base, each enabled filter flag adds one update that matches the code
                // against a different column: name_id, name or helpid. Only rows with access = 1
                // are changed.
                if (etype == "base")
                {
                    if (this.self.Get("filter_name_id").AsBoolean)
                    {
                        bld.AppendLine("update a set selection = 1 from " + powerTable + " a," + tempTableName + " b where a.access=1 and a.name_id=b.code");
                    }
                    if (this.self.Get("filter_name").AsBoolean)
                    {
                       bld.AppendLine("update a set selection = 1 from " + powerTable + " a," + tempTableName + " b where a.access=1 and a.name=b.code");
                    }
                    if (this.self.Get("filter_help").AsBoolean)
                    {
                         bld.AppendLine("update a set selection = 1 from " + powerTable + " a," + tempTableName + " b where a.access=1 and a.helpid=b.code");
                    }

                    // With no filter flag set, all three matches are applied, so a pasted A01
                    // selects any accessible row whose name_id, helpid or name equals A01.
                    if (!this.self.Get("filter_name_id").AsBoolean && !this.self.Get("filter_name").AsBoolean && !this.self.Get("filter_help").AsBoolean)
                    {
                        bld.AppendLine("update a set selection = 1 from " + powerTable + " a," + tempTableName + " b where a.access=1 and a.name_id=b.code");
                        bld.AppendLine("update a set selection = 1 from " + powerTable + " a," + tempTableName + " b where a.access=1 and a.helpid=b.code");
                        bld.AppendLine("update a set selection = 1 from " + powerTable + " a," + tempTableName + " b where a.access=1 and a.name=b.code");
                    }


                    // Statements are run inside each etype branch. etype holds one value, so at
                    // most one branch runs, and any other etype loads the temp table but updates
                    // nothing.
                    bld.Execute();
                }

                //门店权限
                if (etype == "dpt_jms")
                {
                    // For dpt_jms the pasted codes are merchant codes. A row is selected when its
                    // depot's merchant_id leads to a b_merchant row whose merchantid equals a
                    // pasted code, so one code selects every depot of that merchant. The depot and
                    // merchant tables are read from the database named by DbNameBase().
                    bld.AppendLine("update a \r\nset a.selection = 1\r\nfrom " + powerTable + " a,"+this.self.DbNameBase()+".dbo.b_depot b,"+ this.self.DbNameBase() + ".dbo.b_merchant c," + tempTableName + " d\r\nwhere a.id = b.id and b.merchant_id = c.id and c.merchantid = d.code;");
                    bld.Execute();
                }

                //加盟商
                if (etype == "jms_area")
                {
                    // For jms_area each code is an area, and merchants whose st_area equals it are
                    // selected. A null area is compared as empty text, and blank codes were
                    // dropped earlier, so merchants with no area are never selected.
                    bld.AppendLine("update a \r\nset a.selection = 1\r\nfrom " + powerTable + " a,"+ this.self.DbNameBase() + ".dbo.b_merchant c," + tempTableName + " d\r\nwhere a.id = c.id and isnull(c.st_area,'') = d.code;");
                    bld.Execute();
                }
            }
        }

        /// <summary>
        /// Lists the active templates (states = 1) saved for the current menu, split by creator and
        /// newest first. Data holds the current user's own templates and MessageInfo holds everyone
        /// else's. A null or empty comment is replaced by a fixed placeholder text.
        /// </summary>
        [ApiAttr("public.dialog.selection.usersel.get", "获取用户选择对象为模板")]
        public CloudDataEntity power_user_sel_get()
        {

            CloudDataEntity res = new CloudDataEntity();

            using (var db = this.self.GetDbPower())
            {
                int menuid = this.self.Get("menuid").AsInt32;
                string Sql = @"select id,states,dtype,code,cr_date,cr_name,case isnull(comment,'') when '' then '无描述' else comment end as comment  
from power_user_sel where states = 1 and dtype = @dtype and cr_name=@username order by cr_date desc;";
                res.Data = JsonHelper.ModelToJson<DbArray>(
                    db.Query(Sql, new { dtype = menuid, username = this.self.UserName })
                    );
                // The creator is wrapped in isnull, so templates with a null cr_name are compared
                // as empty text and still appear in this second list.
                string sql2 = @"select id,states,dtype,code,cr_date,cr_name,case isnull(comment,'') when '' then '无描述' else comment end as comment  
from power_user_sel where states = 1 and dtype = @dtype and isnull(cr_name,'') <> @username order by cr_date desc;";
                res.MessageInfo = JsonHelper.ModelToJson<DbArray>(
                    db.Query(sql2, new { dtype = menuid, username = this.self.UserName })
                    );


            }
            return res;
        }

        /// <summary>
        /// Deletes one template and its member rows. Member rows are linked through their code
        /// column, which holds the template's id rather than its name.
        /// </summary>
        [ApiAttr("public.dialog.selection.usersel.del", "按模板删除对象")]
        public void power_user_sel_del()
        {
            using (var db = this.self.GetDbPower())
            {
                string id = this.self.Get("id").Value;
                string sql = @"delete from power_user_sel where id = @id;
delete from power_user_selsub where code = @id;";
                db.Execute(sql, new { id = id });
            }
        }

        /// <summary>
        /// Applies stored templates to the menu's permission table. First the matching
        /// DADialogSelection method is called. Then, for each template id in the request array,
        /// every accessible row listed in power_user_selsub for that template is selected. Several
        /// ids combine as a union. Menu ids without a branch, including 1001010, do nothing.
        /// </summary>
        [ApiAttr("public.dialog.selection.usersel.set", "按模板选择对象")]
        public void power_user_sel_set()
        {
            using (var db = this.self.GetDbPower())
            {
                int menuid = this.self.Get("menuid").AsInt32;

                DADialogSelection daSelection = new DADialogSelection();

                var task = this.self.GetDbArray;

                //款式
                if (menuid == 1000016)
                {
                    // Runs before the loop because the updates only set flags to 1, so template
                    // selections are added to whatever state this call leaves. The style branch
                    // calls initUserPower, where the other branches call a Clear method.
                    daSelection.initUserPower(db, this.self.Params);

                    foreach (DbObject itemObj in task)
                    {
                        string strSql = @"update a
set a.selection = 1
from power_sty" + this.self.UserId + @" a,power_user_selsub b
where a.id = b.data_id
    and b.code = @id
    and a.access = 1;";
                        // One update runs per template id. An id with no member rows, or whose
                        // rows have access other than 1, changes nothing.
                        db.Execute(strSql, new { id = itemObj.GetString("id") });
                    }

                }


                //门店档案
                if (menuid == 1000018)
                {
                    // Same pattern as the style branch, on power_dpt plus the user id.
                    daSelection.ClearUserdpt(db, this.self.Params);

                    foreach (DbObject itemObj in task)
                    {
                        string strSql = @"update a
set a.selection = 1
from power_dpt" + this.self.UserId + @" a,power_user_selsub b
where a.id = b.data_id
    and b.code = @id
    and a.access = 1;";
                        db.Execute(strSql, new { id = itemObj.GetString("id") });
                    }

                }


                //设置门店
                if (menuid == 1000019)
                {
                    daSelection.ClearUsersetdpt(db, this.self.Params);

                    foreach (DbObject itemObj in task)
                    {
                        string strSql = @"update a
set a.selection = 1
from power_setdpt" + this.self.UserId + @" a,power_user_selsub b
where a.id = b.data_id
    and b.code = @id
    and a.access = 1;";
                        db.Execute(strSql, new { id = itemObj.GetString("id") });
                    }
                }

                //发货门店
                if (menuid == 1000020)
                {
                    daSelection.ClearUsergetdpt(db, this.self.Params);

                    foreach (DbObject itemObj in task)
                    {
                        string strSql = @"update a
set a.selection = 1
from power_getdpt" + this.self.UserId + @" a,power_user_selsub b
where a.id = b.data_id
    and b.code = @id
    and a.access = 1;";
                        db.Execute(strSql, new { id = itemObj.GetString("id") });
                    }
                }

                //供应商档案
                if (menuid == 1000021)
                {
                    daSelection.ClearUsersupp(db, this.self.Params);

                    foreach (DbObject itemObj in task)
                    {
                        string strSql = @"update a
set a.selection = 1
from power_supp" + this.self.UserId + @" a,power_user_selsub b
where a.id = b.data_id
    and b.code = @id
    and a.access = 1;";
                        db.Execute(strSql, new { id = itemObj.GetString("id") });
                    }

                }


                //加盟店档案
                if (menuid == 1000022)
                {
                    daSelection.ClearUserjms(db, this.self.Params);

                    foreach (DbObject itemObj in task)
                    {
                        string strSql = @"update a
set a.selection = 1
from power_jms" + this.self.UserId + @" a,power_user_selsub b
where a.id = b.data_id
    and b.code = @id
    and a.access = 1;";
                        db.Execute(strSql, new { id = itemObj.GetString("id") });
                    }

                }
                //客户档案
                if (menuid == 1000031)
                {
                    // Same pattern, on power_cstmer plus the user id.
                    daSelection.ClearUsercstmer(db, this.self.Params);

                    foreach (DbObject itemObj in task)
                    {
                        string strSql = @"update a
set a.selection = 1
from power_cstmer" + this.self.UserId + @" a,power_user_selsub b
where a.id = b.data_id
    and b.code = @id
    and a.access = 1;";
                        db.Execute(strSql, new { id = itemObj.GetString("id") });
                    }

                }
            }
        }

        /// <summary>
        /// Saves the current selection as a named template. The name must be non-blank and must not
        /// already exist for the menu id. Then a header row with a new id is inserted, plus one
        /// member row for each selected, accessible id in the user's permission table. Menu ids
        /// without a branch pass the blank-name check but save nothing.
        /// </summary>
        [ApiAttr("public.dialog.selection.usersel.add", "添加用户选择对象为模板")]
        public void power_user_sel_add()
        {
            using (var db = this.self.GetDbPower())
            {
                DbObject itemObj = this.self.GetDbObject;

                if (String.IsNullOrWhiteSpace(itemObj.GetString("code")))
                {
                    throw new ResultException("模板名称不能为空！");
                }

                int menuid = this.self.Get("menuid").AsInt32;

                var code = itemObj.GetString("code");
                var cmmt = itemObj.GetString("comment");

                if (menuid == 1000016)
                {
                    // The name check covers every user's templates, and the dtype is fixed to the
                    // branch's menu id, so the same name can still be used under another menu.
                    if (db.ExistsSql("select 1 from power_user_sel where code = @code and dtype = 1000016", new { code = code }))
                    {
                        throw new ResultException("模板名称已经存在，不允许此操作！");
                    }
                    // The header is inserted first with this id, and the member rows store the
                    // same id in their code column, which is how later calls find them.
                    string id = this.self.NewId;
                    db.Insert("power_user_sel", new { id = id, states = 1, dtype = menuid, code = code, cr_date = this.self.GetDate, cr_name = this.self.UserName, comment = cmmt });

                    // Copies every row that is both selected and accessible. If nothing is
                    // selected, the template is saved with no members.
                    string strSql = @"insert into power_user_selsub(code,data_id)select @id,id from power_sty" + this.self.UserId + " where selection = 1 and access = 1;";
                    db.Execute(strSql, new { id = id });

                }

                if (menuid == 1000018)
                {

                    if (db.ExistsSql("select 1 from power_user_sel where code = @code and dtype = 1000018", new { code = code }))
                    {
                        throw new ResultException("模板名称已经存在，不允许此操作！");
                    }
                    string id = this.self.NewId;
                    db.Insert("power_user_sel", new { id = id, states = 1, dtype = menuid, code = code, cr_date = this.self.GetDate, cr_name = this.self.UserName, comment = cmmt });

                    // Same copy as the style branch, from power_dpt plus the user id.
                    string strSql = @"insert into power_user_selsub(code,data_id)select @id,id from power_dpt" + this.self.UserId + " where selection = 1 and access = 1;";
                    db.Execute(strSql, new { id = id });

                }

                if (menuid == 1000019)
                {

                    if (db.ExistsSql("select 1 from power_user_sel where code = @code and dtype = 1000019", new { code = code }))
                    {
                        throw new ResultException("模板名称已经存在，不允许此操作！");
                    }
                    string id = this.self.NewId;
                    db.Insert("power_user_sel", new { id = id, states = 1, dtype = menuid, code = code, cr_date = this.self.GetDate, cr_name = this.self.UserName, comment = cmmt });

                    string strSql = @"insert into power_user_selsub(code,data_id)select @id,id from power_setdpt" + this.self.UserId + " where selection = 1 and access = 1;";
                    db.Execute(strSql, new { id = id });

                }


                if (menuid == 1000020)
                {

                    if (db.ExistsSql("select 1 from power_user_sel where code = @code and dtype = 1000020", new { code = code }))
                    {
                        throw new ResultException("模板名称已经存在，不允许此操作！");
                    }
                    string id = this.self.NewId;
                    db.Insert("power_user_sel", new { id = id, states = 1, dtype = menuid, code = code, cr_date = this.self.GetDate, cr_name = this.self.UserName, comment = cmmt });

                    string strSql = @"insert into power_user_selsub(code,data_id)select @id,id from power_getdpt" + this.self.UserId + " where selection = 1 and access = 1;";
                    db.Execute(strSql, new { id = id });

                }


                if (menuid == 1000021)
                {

                    if (db.ExistsSql("select 1 from power_user_sel where code = @code and dtype = 1000021", new { code = code }))
                    {
                        throw new ResultException("模板名称已经存在，不允许此操作！");
                    }
                    string id = this.self.NewId;
                    db.Insert("power_user_sel", new { id = id, states = 1, dtype = menuid, code = code, cr_date = this.self.GetDate, cr_name = this.self.UserName, comment = cmmt });

                    string strSql = @"insert into power_user_selsub(code,data_id)select @id,id from power_supp" + this.self.UserId + " where selection = 1 and access = 1;";
                    db.Execute(strSql, new { id = id });

                }


                if (menuid == 1000022)
                {

                    if (db.ExistsSql("select 1 from power_user_sel where code = @code and dtype = 1000022", new { code = code }))
                    {
                        throw new ResultException("模板名称已经存在，不允许此操作！");
                    }
                    string id = this.self.NewId;
                    db.Insert("power_user_sel", new { id = id, states = 1, dtype = menuid, code = code, cr_date = this.self.GetDate, cr_name = this.self.UserName, comment = cmmt });

                    string strSql = @"insert into power_user_selsub(code,data_id)select @id,id from power_jms" + this.self.UserId + " where selection = 1 and access = 1;";
                    db.Execute(strSql, new { id = id });

                }

                if (menuid == 1000031)
                {

                    if (db.ExistsSql("select 1 from power_user_sel where code = @code and dtype = 1000031", new { code = code }))
                    {
                        throw new ResultException("模板名称已经存在，不允许此操作！");
                    }
                    string id = this.self.NewId;
                    db.Insert("power_user_sel", new { id = id, states = 1, dtype = menuid, code = code, cr_date = this.self.GetDate, cr_name = this.self.UserName, comment = cmmt });

                    // Same copy, from power_cstmer plus the user id.
                    string strSql = @"insert into power_user_selsub(code,data_id)select @id,id from power_cstmer" + this.self.UserId + " where selection = 1 and access = 1;";
                    db.Execute(strSql, new { id = id });

                }
            }
        }

        [ApiAttr("public.dialog.selection.userpower.init.get", "初始化用户选择对象")]
        public CloudDataEntity InitPowerUserItem()
        {
            CloudDataEntity cde = new CloudDataEntity();

            int d_type = this.self.Get("d_type").AsInt32;
            string userid = this.self.Get("userid").Value;
            string user_id = this.self.Get("user_id").Value;
            string powerTable = this.self.Get("powertable").Value;

            int menuid = this.self.Get("menuid").AsInt32;

            // The menu id picks both the power table and the base table whose states column the
            // 1002 branch checks. 1000030 is handled here but by no other method in this class,
            // and unknown ids return at once.
            string power_table = "power_";
            string base_table = "";
            switch (menuid)
            {
                case 1000016:
                    power_table = "##power@sty";
                    base_table = "b_style";
                    break;
                case 1000018:
                    power_table = "##power@dpt";
                    base_table = "b_depot";
                    break;
                case 1000019:
                    power_table = "##power@setdpt";
                    base_table = "b_depot";
                    break;
                case 1000020:
                    power_table = "##power@getdpt";
                    base_table = "b_depot";
                    break;
                case 1000021:
                    power_table = "##power@supp";
                    base_table = "b_supplier";
                    break;
                case 1000022:
                    power_table = "##power@jms";
                    base_table = "b_merchant";
                    break;
                case 1000030:
                    power_table = "##power@viptype";
                    base_table = "vip_type";
                    break;
                case 1000031:
                    power_table = "##power@cstmer";
                    base_table = "h_customer";
                    break;
                default: return cde;

            }

            // powertable is concatenated into the SQL, so it must consist only of word characters,
            // # or @. For example, sel_tmp1 passes, while sel.tmp or a name with a space returns
            // the empty result before any database work.
            if (powerTable == null || !Regex.IsMatch(powerTable, @"^[\w#@]+$"))
            {
                return cde;
            }

            using (var db = this.self.GetDbBase())
            { 
                //获取用户自定义模板信息 --数据加载本地
                if (d_type == 1001)
                {
                    SqlBuilderEntity bld = new SqlBuilderEntity(db, this.self.Params);
                    // select into creates the snapshot table, so that table must not already
                    // exist. A second 1001 call with no 1002 or 1003 in between would fail on the
                    // existing table.
                    bld.AppendLine("select id into @@dbtemp.dbo." + powerTable + " from " + power_table + " where selection = 1 and access = 1;");
                    bld.Execute();
                }


                //获取用户自定义模板信息 --数据清空本地 应用启动时
                if (d_type == 1002)
                {
                    // d_type holds one value, so 1001, 1002 and 1003 never run in the same call.
                    SqlBuilderEntity bld = new SqlBuilderEntity(db, this.self.Params);
                    bld.AppendLine("drop table @@dbtemp.dbo." + powerTable + ";");
                    // With filter_notuse set, rows whose base record has states = -1 are
                    // deselected after the snapshot is dropped. Without it, the flags are left
                    // unchanged.
                    if (this.self.Get("filter_notuse").AsBoolean)
                    {
                        bld.AppendLine(@"update a set selection = 0 from " + power_table + @" a," + base_table +
                                    @" as b
where a.id = b.id and b.states = -1;");
                    }
                    bld.Execute();
                    

                }

                //获取用户自定义模板信息 -- 回还本地数据
                if (d_type == 1003)
                {
                    SqlBuilderEntity bld = new SqlBuilderEntity(db, this.self.Params);
                    // Every flag is cleared first, so rows selected after the snapshot lose their
                    // selection. Then exactly the snapshot ids are re-selected. For example, a
                    // snapshot of ids 3 and 5 leaves only rows 3 and 5 selected.
                    bld.AppendLine(@"update a  set selection = 0 from " + power_table + @" a;
update a  set selection = 1 from " + power_table + @" a,@@dbtemp.dbo." + powerTable + @" b where a.id = b.id;");
                    // The snapshot is dropped in the same batch as the restore, so each 1001
                    // snapshot can be consumed by only one 1002 or 1003 call.
                    bld.AppendLine(@"drop table @@dbtemp.dbo." + powerTable + ";");
              
                    bld.Execute();
                    

                }
            }

            return cde;

        }

    }
}
