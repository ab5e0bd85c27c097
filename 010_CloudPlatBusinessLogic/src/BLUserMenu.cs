/*
 * Changes a user's screen permissions through two API operations: a full edit that rewrites every
 * permission flag and the modifier fields, and an edit of the states value only. Both read their
 * inputs from the request through self, check the id with CheckStringParams, and then pass the
 * values to a DAUserMenu inside a freshly opened DbBase.
 */
using System.Data;
using System.Text;
using Cloud.Public;

using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("用户界面权限管理")]
    public class BLUserMenu : BaseBusiness
    {
        [ApiAttr("plat.usermenu.item.edit", "用户界面权限修改")]
        /// <summary>
        /// 修改用户菜单功能权限信息
        /// </summary>
        public void Edit()
        {
            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserMenu(); 
                DbObject param = self.GetDbObject;
                // Flag values are taken from the request as they are through GetValue, except
                // byimport, which is always written as false whatever the request holds; u_code
                // and u_date record the current user and date.
                var editobj= new
                        {
                            states=param.GetValue("states"),
                            byquery=param.GetValue("byquery"),
                            byadd=param.GetValue("byadd"),
                            byedit=param.GetValue("byedit"),
                            bydel=param.GetValue("bydel"),
                            bychksure=param.GetValue("bychksure"),
                            bysure=param.GetValue("bysure"),
                            byunchk=param.GetValue("byunchk"),
                            byunsure=param.GetValue("byunsure"),
                            byprint=param.GetValue("byprint"),
                            byexport=param.GetValue("byexport"),
                            byimport=false,
                            byviewcost=param.GetValue("byviewcost"),
                            byviewprice=param.GetValue("byviewprice"),
                            byeditprice=param.GetValue("byeditprice"),
                            u_code = self.UserName,
                            u_date = self.GetDate
                        };
                var id = param.GetString("id");
                // The id is read from the same posted object as the flags and is checked before
                // da.edit is called.
                self.CheckStringParams("id", id, true, 301);
                da.edit(db, editobj, id);
            }
        }

        [ApiAttr("plat.usermenu.states.edit", "用户界面权限状态修改")]
        public void EditStates()
        {
            using (DbBase db = self.GetDbBase())
            {
                var da = new DAUserMenu();
                var id = self.Get("id").Value;
                // states is converted with ToInt32 ahead of the id check, so both parameters are
                // read before any validation runs.
                int states = self.Get("states").ToInt32();
                self.CheckStringParams("id", id, true, 301);
                da.editstates(db, states, id);
            }
        }
    }
}
