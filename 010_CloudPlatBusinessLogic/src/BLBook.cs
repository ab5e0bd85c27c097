/*
 * Manages system account sets on the master database, and every method here opens self.GetDbMaster
 * rather than GetDbBase. Add and Edit read the request object into an anonymous record and require
 * id, bookid, name and password to be non-empty. They pass those four values to DABook.checkdata
 * and only then write. EditStates reuses DABook.edit with a record carrying only states. Query
 * serializes the DbArray that DABook.query builds from the request parameters.
 */
using System.Text;
using Cloud.Public;
using Cloud.Plat.DataAccess;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;
using System.Data;

namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("系统帐套管理")]
    public class BLBook : BaseBusiness
    {
        #region 增加系统帐套
        [ApiAttr("plat.book.item.add", "增加系统帐套")]
        public void Add()
        {
            using (var db = self.GetDbMaster())
            {
                DABook da = new DABook();
                var dc = new
                {
                    //雪花算法ID转换为字符串，避免JavaScript 精度丢失
                    id = self.GetDbObject.GetString("id"),
                    states = 0,
                    bookid = self.GetDbObject.GetString("bookid"),
                    name = self.GetDbObject.GetString("name"),
                    password = self.GetDbObject.GetString("password"),
                    api_url = self.GetDbObject.GetValue("api_url"),
                    api_dpt_url = self.GetDbObject.GetValue("api_dpt_url"),
                    api_mch_url = self.GetDbObject.GetValue("api_mch_url"),
                    data_url = self.GetDbObject.GetValue("data_url"),
                    comment = self.GetDbObject.GetValue("comment"),
                    last_time = self.GetDate,
                    last_userid = self.UserName,
                    db_base = self.GetDbObject.GetValue("db_base"),
                    db_master = self.GetDbObject.GetValue("db_master"),
                    db_report = self.GetDbObject.GetValue("db_report"),
                    db_temp = self.GetDbObject.GetValue("db_temp"),
                    db_power = self.GetDbObject.GetValue("db_power"),
                    db_stock = self.GetDbObject.GetValue("db_stock"),
                    db_vip = self.GetDbObject.GetValue("db_vip"),
                    db_log = self.GetDbObject.GetValue("db_log"),
                    db_label = self.GetDbObject.GetValue("db_label"),
                    report_server = self.GetDbObject.GetValue("report_server"),
                    report_database = self.GetDbObject.GetValue("report_database"),
                    report_username = self.GetDbObject.GetValue("report_username"),
                    report_password = self.GetDbObject.GetValue("report_password"),
                    byreport_server = self.GetDbObject.GetValue("byreport_server"),
                    local_setup_url = self.GetDbObject.GetValue("local_setup_url"),
                };

                // The checks run in the order id, 编号, 名称, 授权码, all with code 301. The first
                // argument names the field. They run after dc is built but before checkdata, so if
                // one throws, no database call follows.
                this.self.CheckStringParams("id", dc.id, true, 301);
                this.self.CheckStringParams("编号", dc.bookid, true, 301);
                this.self.CheckStringParams("名称", dc.name, true, 301);
                this.self.CheckStringParams("授权码", dc.password, true, 301);

                // Only the four key fields are sent to checkdata, not the whole record. dc itself
                // is written afterwards by add.
                da.checkdata(db,new
                {
                    id=dc.id,
                    bookid=dc.bookid,
                    name=dc.name,
                    password=dc.password,
                });
                da.add(db, dc);
            }
        }
        #endregion

        #region 删除系统帐套
        [ApiAttr("plat.book.item.del", "删除系统帐套")]
        public void Del()
        {
            using (var db = self.GetDbMaster())
            {
                // Del reads id through self.Get, checks only that it is non-empty, and calls del
                // with no checkdata step.
                string id = self.Get("id").Value;

                this.self.CheckStringParams("id", id, true, 301);
                
                DABook da = new DABook();
                da.del(db,id);
            }
        }
        #endregion

        #region 修改系统帐套
        [ApiAttr("plat.book.item.edit", "修改系统帐套")]
        public void Edit()
        {
            using (var db = self.GetDbMaster())
            {

                // The edit record has no id or states member, so neither is among the values
                // passed to edit, and states changes only through EditStates.
                var dc = new
                {
                    bookid = self.GetDbObject.GetString("bookid"),
                    name = self.GetDbObject.GetString("name"),
                    password = self.GetDbObject.GetString("password"),
                    api_url = self.GetDbObject.GetValue("api_url"),
                    api_dpt_url = self.GetDbObject.GetValue("api_dpt_url"),
                    api_mch_url = self.GetDbObject.GetValue("api_mch_url"),
                    data_url = self.GetDbObject.GetValue("data_url"),
                    comment = self.GetDbObject.GetValue("comment"),
                    last_time = this.self.GetDate,
                    last_userid = this.self.UserName,
                    db_base = self.GetDbObject.GetValue("db_base"),
                    db_master = self.GetDbObject.GetValue("db_master"),
                    db_report = self.GetDbObject.GetValue("db_report"),
                    db_temp = self.GetDbObject.GetValue("db_temp"),
                    db_power = self.GetDbObject.GetValue("db_power"),
                    db_stock = self.GetDbObject.GetValue("db_stock"),
                    db_vip = self.GetDbObject.GetValue("db_vip"),
                    db_log = self.GetDbObject.GetValue("db_log"),
                    db_label = self.GetDbObject.GetValue("db_label"),
                    report_server = self.GetDbObject.GetValue("report_server"),
                    report_database = self.GetDbObject.GetValue("report_database"),
                    report_username = self.GetDbObject.GetValue("report_username"),
                    report_password = self.GetDbObject.GetValue("report_password"),
                    byreport_server = self.GetDbObject.GetValue("byreport_server"),
                    local_setup_url=self.GetDbObject.GetValue("local_setup_url"),
                };
                // id is read from the request object separately. It is used both in checkdata and
                // as the key for edit.
                string id = self.GetDbObject.GetString("id");

                this.self.CheckStringParams("id", id, true, 301);
                this.self.CheckStringParams("编号", dc.bookid, true, 301);
                this.self.CheckStringParams("名称", dc.name, true, 301);
                this.self.CheckStringParams("授权码", dc.password, true, 301);

                DABook da = new DABook();
                da.checkdata(db, new
                {
                    id = id,
                    bookid = dc.bookid,
                    name = dc.name,
                    password = dc.password,
                });

                // Every other column in dc, including last_time and last_userid from the session,
                // is passed to edit for the row with this id.
                da.edit(db, dc, id);
                
            }
        }
        #endregion

        #region 修改系统状态
        [ApiAttr("plat.book.states.edit", "修改系统状态")]
        public void EditStates()
        {
            using (var db = self.GetDbMaster())
            {
                DABook da = new DABook();
                string id = self.Get("id").Value;
                // states comes from self.Get converted with ToInt32, while id is checked below
                // only for being non-empty.
                int states = self.Get("states").ToInt32();

                this.self.CheckStringParams("id", id, true, 301);
                // The same edit method as Edit is reused with a one-field record, so only states
                // is passed as a value.
                da.edit(db, new { states = states }, id);
            }
        }
        #endregion

        #region 获取系统帐套
        [ApiAttr("plat.book.list.get", "获取系统帐套")]
        public CloudDataEntity Query()
        {
            CloudDataEntity cDataEntity = new CloudDataEntity();
            using (var db = self.GetDbMaster())
            {
                DABook da = new DABook();
                // The whole parameter collection goes to query, and the resulting DbArray is
                // serialized with ModelToJson.
                DbArray dt = da.query(db,this.self.Params);
                cDataEntity.Data = JsonHelper.ModelToJson(dt);
            }
            return cDataEntity;
        }
        #endregion 

    }
}
