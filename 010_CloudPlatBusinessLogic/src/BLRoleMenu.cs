/*
 * Manages a role's menu permissions through DARoleMenu. It provides a reset that rebuilds the
 * role's rows from the request and a query that keeps only menu items registered for the current
 * app version. It also offers a batch update of per-row permission flags in one transaction and a
 * state change keyed by role and module. Each method opens its own DbBase from self and reads
 * values from self.Params or the posted array.
 */
using System.Linq;
using System.Text;
using Cloud.Plat.DataAccess.DA;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Plat.BusinessLogic
{
    /// <summary>
    /// 系统角色菜单
    /// </summary>
    [ApiAttr("系统角色菜单业务处理")]
    public class BLRoleMenu : BaseBusiness
    {

        /// <summary>
        /// 添加角色菜单（重置功能，直接覆盖重置所有菜单选项）
        /// </summary>
        [ApiAttr("plat.rolemenu.item.add", "添加角色菜单")]
        public void Add()
        {
            using (DbBase db = this.self.GetDbBase())
            { 
                //获取参数
                string role_id = self.Params["id"].Value;
                 
                DARoleMenu da = new DARoleMenu();
                da.Add(db, role_id, this.self.UserName, this.self.Params);
            }
        }

        /// <summary>
        /// 查询角色菜单列表
        /// </summary>
        [ApiAttr("plat.rolemenu.list.get", "查询角色菜单列表")]
        public CloudDataEntity Query()
        {
            CloudDataEntity response = new CloudDataEntity();

            using (DbBase db = this.self.GetDbBase())
            {
                //获取参数
                string role_id = this.self.Params["id"].Value;
                 DARoleMenu da = new DARoleMenu();
                // The role's rows come from PageQuery2 with all request parameters. The register
                // list below is selected by app_ver and the AppVersion setting and used without
                // projection.
                DbArray list = da.PageQuery2(db, role_id, this.self.Params);

                //补充版本信息
                //1.根据appConfig配置的appCode从admin sql 筛选出(itemid,versionType)
                DAMenuRegister da_cf = new DAMenuRegister();
                string appVer = CloudHelper.GetAppConfig("AppVersion");
                var xList = da_cf.GetMenuList(this.Self.Get("app_ver").AsInt32, appVer);

                //已排序（以sql中的顺序为准）
                var joinlist = list.Join(xList, p => p.GetInt32("itemid"), t1 => t1.itemid, (p, t1) => p);
                // The join keeps the role rows' order and drops rows whose itemid is not
                // registered; an itemid registered twice duplicates its row. Unlike
                // GetMenuSubList, no version label is added.
                response.Data = JsonHelper.ModelToJson(joinlist);
            }

            return response;
        }

        /// <summary>
        /// 更新角色业务权限
        /// </summary>
        [ApiAttr("plat.rolemenu.list.update", "更新角色业务权限")]
        public void Update()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                //获取参数
                DbArray list = this.self.GetDbArray;

                DARoleMenu da = new DARoleMenu();
                // All rows are updated in one transaction that commits only after every Update
                // returns. Each row is addressed by its own posted id, and every permission flag
                // is written as posted.
                db.BeginTransaction();
                foreach (DbObject obj in list)
                {
                    var model = new
                    {
                        states = obj.GetValue("states"),
                        byquery = obj.GetValue("byquery"),
                        byadd = obj.GetValue("byadd"),
                        byedit = obj.GetValue("byedit"),
                        bydel = obj.GetValue("bydel"),
                        bychksure = obj.GetValue("bychksure"),
                        bysure = obj.GetValue("bysure"),
                        byunchk = obj.GetValue("byunchk"),
                        byunsure = obj.GetValue("byunsure"),
                        byprint = obj.GetValue("byprint"),
                        byexport = obj.GetValue("byexport"),
                        byviewcost = obj.GetValue("byviewcost"),
                        byviewprice = obj.GetValue("byviewprice"),
                        byeditprice = obj.GetValue("byeditprice"),
                        modify_user = this.self.UserName,
                        modify_time = this.self.GetDate
                    };
                    var xid = new { id = obj.GetString("id") };
                    da.Update(db, model, xid);
                }

                db.Commit();
            }
        }

        /// <summary>
        /// 更新角色业务状态
        /// </summary>
        [ApiAttr("plat.rolemenu.states.update", "更新角色业务状态")]
        public void UpdateStates()
        {
            using (DbBase db = this.self.GetDbBase())
            {
                DARoleMenu da = new DARoleMenu();

                string role_id = this.self.Params["role_id"].Value;
                string menu_sub_id = this.self.Params["menusub_id"].Value;
                int states = this.self.Params["states"].ToInt32();

                var model = new { states = states };
                // Unlike Update, the row is found by the role_id and menusub_id pair rather than
                // by its id, and only states changes.
                var xid = new { role_id = role_id, menusub_id = menu_sub_id };

                da.UpdateStates(db, model, xid);
            }
        }
    }
}
