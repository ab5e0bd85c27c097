/*
 * Exercises platform API codes against recorded SQL. Invoke runs a code through its normal lookup,
 * so the core plat.* codes come from the built-in list and need no plat_api row. Plat is also
 * given a class and method name along with the code. Each test queues the rows its queries should
 * see, calls the code, and then reads the text and bound values of the sent commands. Rows must be
 * queued before the call that reads them, and a StandIn.Reset sits between steps whose earlier
 * rows or sent commands would otherwise be seen by the next step.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

namespace Cloud.Tests
{
    /// <summary>
    /// One job a class of 010: the core plat.* codes through the built-in list of DASystemApi, the
    /// others through their plat_api rows.
    /// </summary>
    public class PlatApiTests : TestBase
    {
        [Fact]
        public void ServerTimeComesFromTheBuiltInList()
        {
            // The answer must parse as a date within one minute of now. No command touching
            // plat_api may be sent, which shows the code was served from the built-in list.
            CloudDataEntity res = Invoke("plat.server.datetime.get", Param());
            Assert.True(res.Success);
            Assert.True((DateTime.Now - DateTime.Parse(res.Data)).TotalMinutes < 1);
            Assert.Empty(StandIn.SentWith("plat_api"));
        }

        [Fact]
        public void ApiRegistryRowsAreWrittenAndCheckedForDuplicates()
        {
            // A full row succeeds, and its JSON fields are bound into the INSERT by column name.
            CloudDataEntity res = Invoke("plat.api.item.add", Param("{\"id\":\"a1\",\"api_code\":\"x.y.get\",\"api_dllname\":\"X.dll\",\"api_classname\":\"X.C\",\"api_methodname\":\"M\",\"states\":1}"));
            Assert.True(res.Success, res.MessageInfo);
            SentCommand insert = Sent("INSERT INTO plat_api");
            Assert.Equal("x.y.get", insert.Values["@api_code"]);
            Assert.Equal("X.dll", insert.Values["@api_dllname"]);

            // Once the api_code lookup returns a row, adding the same code is refused as a
            // duplicate, even though the second request carries nothing but the code.
            StandIn.Rows("from plat_api where api_code", new { one = 1 });
            Assert.Equal("接口名称已经存在！", Invoke("plat.api.item.add", Param("{\"api_code\":\"x.y.get\"}")).MessageInfo);
        }

        [Fact]
        public void ApiPageFiltersByTypeAndItemReadsById()
        {
            // The queued count of 2 becomes RecordCount. The type filter t1 is bound into the
            // ROW_NUMBER page query as @filter_id.
            StandIn.Rows("SELECT COUNT(1) AS cnt", new { cnt = 2 });
            Assert.Equal(2, Invoke("plat.api.page.get", Param("", "filter_id", "t1", "pageindex", "1")).RecordCount);
            Assert.Equal("t1", StandIn.SentWith("ROW_NUMBER()").Single().Values["@filter_id"]);

            // The item is read by id, and the api_code of the returned row comes back inside the
            // JSON answer.
            StandIn.Rows("from plat_api where id=@id", new { id = "a1", api_code = "x.y.get" });
            CloudDataEntity res = Invoke("plat.api.item.get", Param("", "id", "a1"));
            Assert.Equal("x.y.get", JsonHelper.JsonToDbObject(res.Data).GetString("api_code"));
            Assert.Equal("a1", Sent("from plat_api where id=@id").Values["@id"]);
        }

        [Fact]
        public void ApiTypeInUseCannotBeDeleted()
        {
            // With no row using the type, the delete runs keyed by @w_id. After the Reset, a
            // plat_api row that refers to the type makes the delete fail, and no DELETE is sent.
            Invoke("plat.apitype.item.del", Param("", "id", "t1"));
            Assert.Equal("t1", Sent("DELETE FROM plat_apitype").Values["@w_id"]);
            StandIn.Reset();
            StandIn.Rows("from plat_api where type_id", new { one = 1 });
            CloudDataEntity res = Invoke("plat.apitype.item.del", Param("", "id", "t1"));
            Assert.False(res.Success);
            Assert.Empty(StandIn.SentWith("DELETE FROM plat_apitype"));
        }

        [Fact]
        public void AppStoreLoginNeedsAccountAndPassword()
        {
            // With no rows queued, any non-empty account and password pass. An empty parameter set
            // is refused with the empty-account message.
            Assert.True(Plat("plat.system.weixin.operator.user.login", "BLAppStoreLogin", "User_Login", Param("", "userid", "u", "password", "p")).Success);
            Assert.Equal("登陆帐号不能为空！", Plat("plat.system.weixin.operator.user.login", "BLAppStoreLogin", "User_Login", Param()).MessageInfo);
        }

        [Fact]
        public void BookDuplicatesAreRefusedInOrder()
        {
            // Each duplicate lookup that returns a row gives its own message, checked for bookid,
            // then name, then password. The password case comes after a Reset, so only its own
            // lookup returns a row.
            const string book = "{\"id\":\"b1\",\"bookid\":\"01\",\"name\":\"总账\",\"password\":\"K1\"}";
            Assert.True(Plat("plat.book.item.add", "BLBook", "Add", Param(book)).Success);
            // The book's password field is bound into the INSERT exactly as sent.
            Assert.Equal("K1", Sent("INSERT INTO plat_book").Values["@password"]);

            StandIn.Rows("from plat_book where id<>@id and bookid=@bookid", new { one = 1 });
            Assert.Equal("编号不能重复！", Plat("plat.book.item.add", "BLBook", "Add", Param(book)).MessageInfo);
            StandIn.Rows("from plat_book where id<>@id and name=@name", new { one = 1 });
            Assert.Equal("名称不能重复！", Plat("plat.book.item.add", "BLBook", "Add", Param(book)).MessageInfo);
            StandIn.Reset();
            StandIn.Rows("from plat_book where id<>@id and password=@password", new { one = 1 });
            Assert.Equal("授权码不能重复！", Plat("plat.book.item.add", "BLBook", "Add", Param(book)).MessageInfo);
        }

        [Fact]
        public void DataHtyNamesAreUnique()
        {
            // The add succeeds with the name bound as sent. Once the name lookup returns a row,
            // the same name is refused.
            Assert.True(Plat("plat.datahty.item.add", "BLDataHty", "Add", Param("{\"code\":\"c\",\"name\":\"区域\"}")).Success);
            Assert.Equal("区域", Sent("INSERT INTO plat_datahty").Values["@name"]);
            StandIn.Rows("from plat_datahty where name", new { one = 1 });
            Assert.False(Plat("plat.datahty.item.add", "BLDataHty", "Add", Param("{\"code\":\"c\",\"name\":\"区域\"}")).Success);
        }

        [Fact]
        public void EnterpriseUsersAddAndPageTheirOwnDataHty()
        {
            // For an enterprise user, the caller's Parent_Id supplies parent_id on insert and also
            // narrows the page query. It is not taken from the JSON.
            CloudParamEntity p = Param("{\"code\":\"c\",\"name\":\"区域\"}");
            p.UserType = EnumUserType.企业用户;
            p.Parent_Id = "p7";
            Plat("plat.datahty.item.add", "BLDataHty", "Add", p);
            Assert.Equal("p7", Sent("INSERT INTO plat_datahty").Values["@parent_id"]);
            Plat("plat.datahty.page.get", "BLDataHty", "PageQuery", p);
            Assert.Equal("p7", StandIn.SentWith("and parent_id = @parent_id").Last().Values["@parent_id"]);
        }

        [Fact]
        public void MenuLevelIsCheckedBeforeItIsAdded()
        {
            // The plat_menulevel lookup is the first command on that table to be sent, and it
            // carries the new code.
            Plat("plat.menu.level.item.add", "BLMenuLevel", "Add", Param("{\"code\":\"c9\",\"level_menuid\":5}"));
            Assert.Equal("c9", StandIn.SentWith("from plat_menulevel").First().Values["@code"]);
        }

        [Fact]
        public void MenuRulesForIdAndName()
        {
            // An add carrying only id and menuname is refused with the empty menu-number message.
            // The delete removes the module rows keyed by the menu id, bound as @w_code.
            Assert.Equal("菜单编号不能为空！", Invoke("plat.menu.item.add", Param("{\"id\":\"m1\",\"menuname\":\"采购\"}")).MessageInfo);
            Invoke("plat.menu.item.del", Param("{\"id\":\"m1\"}"));
            Assert.Equal("m1", Sent("DELETE FROM plat_menusub").Values["@w_code"]);
        }

        [Fact]
        public void ParamsListAnswersThePlatformParameters()
        {
            // P1001100 must be present in the answer and must read as false. Both checks are
            // needed, because a missing key could also read as false.
            DbObject data = JsonHelper.JsonToDbObject(Plat("plat.params.list.get", "BLParams", "GetParams", Param()).Data);
            Assert.False(data.GetBoolean("P1001100"));
            Assert.True(data.ContainsKey("P1001100"));
        }

        [Fact]
        public void PageQueryRunsTheOlderMethodForm()
        {
            // The older method form takes the SQL, the primary key and the page index as
            // parameters. The JSON value states:1 is bound as the long 1L into the ROW_NUMBER
            // query, which is ordered by the primary key sizeid. The count query supplies
            // RecordCount 7.
            StandIn.Rows("SELECT COUNT(1) AS cnt", new { cnt = 7 });
            CloudParamEntity p = Param("{\"states\":1}", "sql", "select * from b_size where states=@states", "primarykey", "sizeid", "pageindex", "1");
            CloudDataEntity res = Plat("system.page.query.get", "BLPublic", "PageQuery", p);
            Assert.Equal(7, res.RecordCount);
            Assert.Equal(1L, StandIn.SentWith("ROW_NUMBER() OVER(ORDER BY sizeid)").Single().Values["@states"]);
        }

        [Fact]
        public void RoleMenuStatesAreKeyedByRoleAndModule()
        {
            // The update is keyed on both role_id and menusub_id, and each is bound with a w_
            // prefix.
            Plat("plat.rolemenu.states.update", "BLRoleMenu", "UpdateStates", Param("", "role_id", "r1", "menusub_id", "s1", "states", "1"));
            SentCommand update = Sent("UPDATE plat_rolemenu");
            Assert.Contains("role_id = @w_role_id AND menusub_id = @w_menusub_id", update.Text);
            Assert.Equal("s1", update.Values["@w_menusub_id"]);
        }

        [Fact]
        public void RoleMenuAddMergesEveryModule()
        {
            // The MERGE binds the role id taken from the id parameter.
            Plat("plat.rolemenu.item.add", "BLRoleMenu", "Add", Param("", "id", "r5"));
            Assert.Equal("r5", Sent("MERGE INTO plat_rolemenu").Values["@id"]);
        }

        [Fact]
        public void RoleRulesOnNameAndTools()
        {
            Assert.True(Plat("plat.role.item.add", "BLRoles", "Add", Param("{\"code\":\"01\",\"name\":\"店长\"}")).Success);
            Assert.Equal("店长", Sent("INSERT INTO plat_role").Values["@name"]);
            // Tools for a role that has no row are refused. Once the role row exists, each of the
            // two items sends its own MERGE, and both carry the role id as @code.
            Assert.Equal("角色不存在，不允许此操作！", Plat("plat.role.menutools.list.add", "BLRoles", "AddRoleTools", Param("[]", "id", "r1")).MessageInfo);
            StandIn.Rows("from plat_role", new { id = "r1", name = "店长" });
            Plat("plat.role.menutools.list.add", "BLRoles", "AddRoleTools", Param("[{\"itemid\":7},{\"itemid\":8}]", "id", "r1"));
            Assert.Equal(new object[] { "r1", "r1" }, StandIn.SentWith("MERGE INTO plat_roletools").Select(c => c.Values["@code"]));
        }

        [Fact]
        public void LoginChecksTheAccountAndSignsIn()
        {
            // Without an authkey the login stops at once. With an authkey but no user row, the
            // account-or-password message comes back, and the password has been bound into the
            // plat_user lookup.
            Assert.Equal("帐套授权码不能为空！", Invoke("plat.system.user.login", Param("", "userid", "U01", "password", "pw")).MessageInfo);
            CloudParamEntity p = Param("", "authkey", "K1", "userid", "U01", "password", "pw");
            Assert.Equal("登陆帐号或密码不正确！", Invoke("plat.system.user.login", p).MessageInfo);
            Assert.Equal("pw", Sent("from plat_user where userid=@userid").Values["@password"]);

            // A user row with states 0 is refused as disabled. The same row with states 1 lets the
            // login through.
            StandIn.Rows("from plat_user where userid=@userid", new { id = "u1", userid = "U01", states = 0, utype = 1 });
            Assert.Equal("帐号已停用，不允许登陆！", Invoke("plat.system.user.login", p).MessageInfo);

            StandIn.Rows("from plat_user where userid=@userid", new { id = "u1", userid = "U01", states = 1, utype = 1 });
            CloudDataEntity res = Invoke("plat.system.user.login", p);
            Assert.True(res.Success, res.MessageInfo);
            // On success, the usersign in the answer is written into plat_user by the lastlogin
            // update and is also stored as a Redis key.
            string usersign = JsonHelper.JsonToDbObject(res.Data).GetString("usersign");
            Assert.Equal(usersign, Sent("UPDATE plat_user SET lastlogin").Values["@usersign"]);
            using (RedisHelper redis = new RedisHelper())
            {
                Assert.True(redis.ExistsKey(usersign));
            }
        }

        [Fact]
        public void BookCheckNeedsOneActiveBook()
        {
            // With no book row for the authkey, the wrong-key message comes back. A book row with
            // states 0 gives the disabled-book message.
            CloudParamEntity p = Param("", "authkey", "K1", "userid", "U01");
            Assert.Equal("帐套授权码不正确！", Invoke("plat.system.book.check.login", p).MessageInfo);
            StandIn.Rows("from plat_book where password", new { id = "b1", states = 0 });
            Assert.Equal("帐套已停用，不允许登陆！", Invoke("plat.system.book.check.login", p).MessageInfo);
        }

        [Fact]
        public void RegisterVerifyStaysInForce()
        {
            // When system_date is one day before today, the call fails with the text passed in
            // system_info. When it is one day after today, the call succeeds.
            CloudParamEntity expired = Param("", "system_tag", "5555", "system_date", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), "system_info", "系统已过期！");
            Assert.Equal("系统已过期！", Invoke("plat.system.register.account.verify", expired).MessageInfo);
            CloudParamEntity valid = Param("", "system_tag", "5555", "system_date", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "system_info", "系统已过期！");
            Assert.True(Invoke("plat.system.register.account.verify", valid).Success);
        }

        [Fact]
        public void MenuFormTypeComesFromTheCatalogue()
        {
            // Known menu ids map to a form type in Tag: 1020109 gives formIndepot and 1022004
            // gives orderClothingInSale. An id with no entry, such as 4242, comes back unchanged
            // as the Tag.
            CloudDataEntity res = Plat("plat.system.menu.formtype.get", "BLSystem", "GetMenuFormType", Param("", "menuid", "1020109"));
            Assert.Equal((int)EnumFormType.formIndepot, res.Tag);
            Assert.Equal((int)EnumFormType.orderClothingInSale, Plat("plat.system.menu.formtype.get", "BLSystem", "GetMenuFormType", Param("", "menuid", "1022004")).Tag);
            Assert.Equal(4242, Plat("plat.system.menu.formtype.get", "BLSystem", "GetMenuFormType", Param("", "menuid", "4242")).Tag);
        }

        [Fact]
        public void SystemApiPageNarrowsToTheGroupGiven()
        {
            // With api_grpid 2, the group condition is appended inside the count query. Without
            // it, the query closes right after the join condition. The exact spacing is part of
            // what is asserted.
            Plat("system.api.page.get", "BLSystemApi", "PageQuery", Param("", "api_grpid", "2"));
            Assert.Contains("a.api_grpid=b.grpid  and a.api_grpid=2) AS t", Sent("SELECT COUNT(1) AS cnt").Text);
            StandIn.Reset();
            Plat("system.api.page.get", "BLSystemApi", "PageQuery", Param());
            Assert.Contains("a.api_grpid=b.grpid ) AS t", Sent("SELECT COUNT(1) AS cnt").Text);
        }

        [Fact]
        public void UserStatesCheckRefusesAnUnknownSign()
        {
            // An unknown sign is refused. A key set in Redis for 60 seconds just before the call
            // is accepted.
            Assert.Equal("用户校验失败，请重新登陆！", Invoke("plat.server.userstates.check", Param("", "usersignkey", "no-such-sign")).MessageInfo);
            using (RedisHelper redis = new RedisHelper())
            {
                redis.Set("test.usersign", "u1", 60);
            }
            Assert.True(Invoke("plat.server.userstates.check", Param("", "usersignkey", "test.usersign")).Success);
        }

        [Fact]
        public void ApiGroupsUseTheOlderMethodForm()
        {
            // The group rows come back in the older method form, with the queued short name inside
            // the data.
            StandIn.Rows("FROM sys_apigrp", new { grpid = 1, shutname = "平台" });
            Assert.Contains("平台", Plat("system.api.group.get", "BLSystemApi", "GetApiGroup", Param()).Data);
        }

        [Fact]
        public void UserRulesOnAccountAndName()
        {
            // A new user is inserted inside a transaction, and the last sent command is the
            // COMMIT. Once the userid duplicate lookup returns a row, the same account is refused.
            const string user = "{\"id\":\"u1\",\"userid\":\"U01\",\"username\":\"张三\",\"states\":1}";
            Assert.True(Plat("plat.user.item.add", "BLUser", "Add", Param(user)).Success);
            Assert.Equal("U01", Sent("INSERT INTO plat_user").Values["@userid"]);
            Assert.Equal("COMMIT TRANSACTION", StandIn.Sent.Last().Text);

            StandIn.Rows("FROM plat_user WHERE id<>@id AND userid=@userid", new { one = 1 });
            Assert.Equal("用户帐号不能重复！", Plat("plat.user.item.add", "BLUser", "Add", Param(user)).MessageInfo);
        }

        [Fact]
        public void UserMenusComeFromTheRolesUnlessPersonal()
        {
            // Without a personal plat_usermenu row, the menu item is read through the user's
            // roles. Once that lookup returns a row, the read goes to plat_usermenu instead, with
            // the same menu id bound.
            Plat("plat.user.menuitem.get", "BLUser", "GetMenuItem", Param("", "user_id", "u1", "menu_id", "m1"));
            Assert.Equal("m1", Sent("FROM plat_userrole a").Values["@menu_id"]);
            StandIn.Reset();
            StandIn.Rows("FROM plat_usermenu WHERE user_id", new { one = 1 });
            Plat("plat.user.menuitem.get", "BLUser", "GetMenuItem", Param("", "user_id", "u1", "menu_id", "m1"));
            Assert.Equal("m1", Sent("FROM plat_usermenu u").Values["@menu_id"]);
        }

        [Fact]
        public void UserRoleIsStoredUnderTheUserAndItsRemovalRebuildsTheUsersMenus()
        {
            // The link row stores the user id under @code and does not bind @user_id. Deleting
            // link1 first reads that code back, then removes the link by @w_id and deletes the
            // user's plat_usermenu rows by it.
            Plat("plat.user.role.add", "BLUser", "AddRole", Param("[{\"id\":\"r1\"}]", "user_id", "u1"));
            SentCommand insert = Sent("INSERT INTO plat_userrole");
            Assert.Equal("u1", insert.Values["@code"]);
            Assert.Equal("r1", insert.Values["@role_id"]);
            Assert.False(insert.Values.ContainsKey("@user_id"));

            StandIn.Rows("SELECT code FROM plat_userrole WHERE id", new { code = "u1" });
            Plat("plat.user.role.del", "BLUser", "DelRole", Param("", "id", "link1"));
            Assert.Equal("link1", Sent("DELETE FROM plat_userrole").Values["@w_id"]);
            Assert.Equal("u1", Sent("DELETE FROM plat_usermenu").Values["@user_id"]);
        }

        [Fact]
        public void PasswordChangeNeedsTheOldOne()
        {
            // The stored password comes from the queued row. When it is "other" the change is
            // refused. When it matches "old" the change succeeds and "new" is written.
            CloudParamEntity p = Param("", "oldpass", "old", "newpass", "new");
            p.UserInfo.Set("id", "u1");
            StandIn.Rows("SELECT password FROM plat_user", new { password = "other" });
            Assert.Equal("您录入的旧密码不正确！", Plat("plat.user.password.edit", "BLUser", "EditPassword", p).MessageInfo);
            StandIn.Rows("SELECT password FROM plat_user", new { password = "old" });
            Assert.True(Plat("plat.user.password.edit", "BLUser", "EditPassword", p).Success);
            Assert.Equal("new", Sent("UPDATE plat_user SET password").Values["@password"]);
        }

        [Fact]
        public void UserEditListReadsByCode()
        {
            // The code parameter is bound as sent into the plat_useredit read.
            Plat("plat.useredit.list.get", "BLUserEdit", "Query", Param("", "code", "c3"));
            Assert.Equal("c3", Sent("FROM plat_useredit a").Values["@code"]);
        }

        [Fact]
        public void UserMenuStatesAreUpdated()
        {
            // The states parameter arrives as the string "1" but is bound as the integer 1.
            Plat("plat.usermenu.states.edit", "BLUserMenu", "EditStates", Param("", "id", "um1", "states", "1"));
            Assert.Equal(1, Sent("UPDATE plat_usermenu").Values["@states"]);
        }

        [Fact]
        public void DepartmentInUseCannotBeDeleted()
        {
            // A plat_user row that refers to the department blocks the delete, and no DELETE is
            // sent.
            StandIn.Rows("from plat_user where depot_id", new { one = 1 });
            CloudDataEntity res = Plat("plat.userdpt.item.del", "BLUserdpt", "Del", Param("", "id", "d1"));
            Assert.Equal("已有用户关联部门，不允许删除！", res.MessageInfo);
            Assert.Empty(StandIn.SentWith("DELETE FROM plat_userdpt"));
        }

        [Fact]
        public void WeiXinOpenidLoginNeedsAnOpenid()
        {
            // With no openid, the openid login is refused.
            Assert.Contains("openid为空", Plat("plat.system.weixin.openid.login", "BLWeiXinMinCodeLogin", "Login_Open", Param()).MessageInfo);
        }

        [Fact]
        public void WeiXinLoginRefusesAWrongPassword()
        {
            // With no user row queued, the WeiXin login answers with the same account-or-password
            // message as the plain login.
            CloudDataEntity res = Plat("plat.system.weixin.user.login", "BLWeiXinMinCodeLogin", "Login", Param("", "userid", "U01", "password", "bad"));
            Assert.Equal("登陆帐号或密码不正确！", res.MessageInfo);
        }

        [Fact]
        public void MenuSubListNamesTheVersionOfEachModule()
        {
            // The module row gets a version_name of 总部 added, which the query does not return
            // itself.
            StandIn.Rows("FROM dbo.plat_menusub", new { id = "s1", itemid = 1020101, itemname = "店铺订货" });
            DbArray list = JsonHelper.JsonToDbArray(Invoke("plat.menusub.list.get", Param("{\"id\":\"m1\"}")).Data);
            Assert.Equal("总部", list.Single().GetString("version_name"));
        }

        [Fact]
        public void BranchUserMenuListHoldsItsBranchMenus()
        {
            // Two menu groups and three modules are queued. A Merchant user gets both groups, and
            // each group's menudata holds only items 3001001 and 3001018, so item 1020101 is left
            // out.
            StandIn.Rows("FROM plat_menu c", new { id = "g1", menuid = 1 }, new { id = "g2", menuid = 2 });
            StandIn.Rows("AS menusub_id", new { menusub_id = "s1", itemid = 3001001 }, new { menusub_id = "s2", itemid = 3001018 }, new { menusub_id = "s3", itemid = 1020101 });
            CloudParamEntity p = Param("", "user_id", "u1");
            p.UserType = EnumUserType.Merchant;
            DbArray groups = JsonHelper.JsonToDbArray(Plat("plat.user.menulist.get", "BLUser", "GetMenuList", p).Data);
            Assert.Equal(new[] { "g1", "g2" }, groups.Select(g => g.GetString("id")));
            foreach (DbObject group in groups)
            {
                Assert.Equal(new[] { 3001001, 3001018 }, JsonHelper.JsonToDbArray(group.GetString("menudata")).Select(m => m.GetInt32("itemid")));
            }
        }
    }
}
