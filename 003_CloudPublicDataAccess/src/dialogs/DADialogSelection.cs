/*
 * Resets or sets the selection flag in per-user power tables, whose names are a fixed prefix
 * followed by the caller's UserId. initUserPower clears every row of the style table. updateStyle
 * then marks only rows with access 1 and the name_id carried by data, which must supply a name_id
 * member for the parameter. Each Clear method zeroes the flag in one other table kind for that
 * user.
 */
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.dialogs
{
    public class DADialogSelection
    {
        public void initUserPower(DbPower db, CloudParamEntity p)
        {
            string Sql = @"update power_sty" + p.UserId + @" set selection = 0;";
            ((DbFactory)db).Execute(Sql, null);
        }

        public void updateStyle(DbPower db, object data, CloudParamEntity p)
        {
            // Calling initUserPower first leaves only the rows matched here selected; without it,
            // earlier selections stay set.
            string Sql = @"update power_sty" + p.UserId + @" set selection = 1 where access = 1 and name_id = @name_id;";
            ((DbFactory)db).Execute(Sql, data);
        }

        // 清除某一个用户的power_dpt数据
        public void ClearUserdpt(DbFactory db, CloudParamEntity p)
        {
            string Sql = @"update power_dpt" + p.UserId + @" set selection=0;";
            db.Execute(Sql, null);
        }

        // 清除某一个用户的setdpt_dpt数据
        public void ClearUsersetdpt(DbPower db, CloudParamEntity p)
        {
            string Sql = @"update power_setdpt" + p.UserId + @" set selection=0;";
            ((DbFactory)db).Execute(Sql, null);
        }

        // 清除某一个用户的getdpt数据
        public void ClearUsergetdpt(DbPower db, CloudParamEntity p)
        {
            string Sql = @"update power_getdpt" + p.UserId + @" set selection=0;";
            ((DbFactory)db).Execute(Sql, null);
        }
        // 清除某一个用户的supp数据
        public void ClearUsersupp(DbPower db, CloudParamEntity p)
        {
            string Sql = @"update power_supp" + p.UserId + @" set selection=0;";
            ((DbFactory)db).Execute(Sql, null);
        }
        // 清除某一个用户的jms数据
        public void ClearUserjms(DbPower db, CloudParamEntity p)
        {
            string Sql = @"update power_jms" + p.UserId + @" set selection=0;";
            ((DbFactory)db).Execute(Sql, null);
        }
        // 清除某一个用户的cstmer数据
        public void ClearUsercstmer(DbPower db, CloudParamEntity p)
        {
            string Sql = @"update power_cstmer" + p.UserId + @" set selection=0;";
            ((DbFactory)db).Execute(Sql, null);
        }
    }
}
