/*
 * Single-statement queries and updates used around platform login: finding an account book by its
 * key, reading system settings by numeric id, finding a user by account and password, and reading
 * merchant, depot and menu rows. Each method runs on the DbFactory passed in and returns the
 * result directly.
 */
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.system
{
    /// <summary>
    /// 平台登陆与系统参数：帐套 plat_book（授权码为 password），用户 plat_user，系统设置 plat_system
    /// </summary>
    public partial class DASystem
    {
        public DbArray GetBook(DbFactory db, string authkey)
        {
            // The key is compared with plat_book.password. The result is a list, empty when no
            // book matches.
            return db.Query("select * from plat_book where password=@authkey", new { authkey = authkey });
        }

        /// <summary>
        /// 要求的客户端版本（plat_system 1001），未设置时为 -1
        /// </summary>
        public string getClientVer(DbFactory db)
        {
            DbObject row = getValue(db, 1001);
            // Example: with no 1001 row the result is "-1"; with system_value "3.2" it is "3.2".
            return row.IsEmpty() ? "-1" : row.GetString("system_value");
        }

        public DbObject getValue(DbFactory db, int system_id)
        {
            return db.QueryItem("select * from plat_system where system_id=@system_id", new { system_id = system_id });
        }

        public DbObject GetUserItem(DbFactory db, string userid, string password)
        {
            // Both the account and the password must match the stored values exactly, and the
            // password is compared as given.
            return db.QueryItem("select * from plat_user where userid=@userid and password=@password", new { userid = userid, password = password });
        }

        public void updateItem(DbFactory db, object data, object where)
        {
            db.Update("plat_user", data, where);
        }

        public void editUserLoginTime(DbFactory db, object data, string id)
        {
            db.Update("plat_user", data, new { id = id });
        }

        /// <summary>
        /// 结算方有上级（是二级结算方）
        /// </summary>
        public bool existsMerchantUserParent(DbFactory db, string merchant_id)
        {
            // isnull(parentid,'') treats a null and an empty parentid alike as having no parent.
            // An unknown merchant id also returns false.
            return db.ExistsSql("select 1 from b_merchant where id=@merchant_id and isnull(parentid,'')<>''", new { merchant_id = merchant_id });
        }

        public DbObject getDepotItem(DbFactory db, string depot_id)
        {
            return db.QueryItem("select * from b_depot where id=@depot_id", new { depot_id = depot_id });
        }

        public DbObject getMerchantItem(DbFactory db, string merchant_id)
        {
            return db.QueryItem("select * from b_merchant where id=@merchant_id", new { merchant_id = merchant_id });
        }

        public DbArray getRoleMenuTools(DbFactory db, string role_id)
        {
            return db.Query("select * from plat_roletools where code=@role_id", new { role_id = role_id });
        }

        public DbArray getMenuItemList(DbFactory db, string menu_id)
        {
            return db.Query("select * from plat_menusub where code=@menu_id", new { menu_id = menu_id });
        }

        public void addItem(DbFactory db, object data)
        {
            db.Insert("plat_menusub", data);
        }
    }
}
