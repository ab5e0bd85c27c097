/*
 * Manages the file-version records held in the master database. GetVerSql reads every record and
 * returns, as text, a T-SQL script that empties plat_update and inserts the records again; the
 * script is not executed here. Add replaces posted records by filename and then returns the
 * current version list. GetVersion returns the same list together with the base URL and a version
 * string. Add and GetVersion take the list from getVersion with FileServerUrl when the "UpdateUrl"
 * setting is blank, and from getVersion2 with UpdateUrl otherwise.
 */
using Cloud.Public.DataAccess.system;
using System;
using System.Text;

namespace Cloud.Public.BusinessLogic.system
{
    [ApiAttr("版本更新业务管理")]
    public class BLSystemUpdate : Entity.BaseBusiness
    {
        [ApiAttr("public.system.version.sql.get", "获取版本更新脚本")]
        public CloudDataEntity GetVerSql()
        {
            CloudDataEntity _retModel = new CloudDataEntity();
            using (DbMaster db = self.GetDbMaster())
            {
                var da = new DASystemUpdate();
                var list = da.getList(db);
                var sql = new StringBuilder();
                sql.AppendLine("USE F100Master;");
                sql.AppendLine("TRUNCATE TABLE dbo.plat_update;");
                // GO is a batch separator understood by SQL Server tools such as sqlcmd and SSMS.
                // It separates USE and TRUNCATE from the inserts that follow.
                sql.AppendLine("GO");

                foreach (DbObject item in list)
                {
                    // Boolean columns become the numeric literals 1 or 0 because they are written
                    // straight into the SQL text.
                    var by1 = item.GetBoolean("by1") ? 1 : 0;
                    var by2 = item.GetBoolean("by2") ? 1 : 0;
                    var by3 = item.GetBoolean("by3") ? 1 : 0;
                    var by4 = item.GetBoolean("by4") ? 1 : 0;

                    // id is trimmed before quoting, and states is inserted unquoted as a number.
                    // dtype is fixed at 0, and update_date becomes GETDATE() when the script runs,
                    // not the stored value.
                    sql.AppendLine($@"INSERT INTO plat_update(id,states,dtype,filename,version,fileurl,update_date,by1,by2,by3,by4)
VALUES('{SqlText(item.GetString("id").Trim())}',{item.GetInt32("states")},0,'{SqlText(item.GetString("filename"))}','{SqlText(item.GetString("version"))}','{SqlText(item.GetString("fileurl"))}',GETDATE(),{by1},{by2},{by3},{by4});");
                }

                _retModel.Data = sql.ToString();
            }
            return _retModel;
        }

        /// <summary>
        /// Single quotes are doubled so that values stay inside their SQL string literals. For
        /// example, O'Neil becomes O''Neil. A null value stays null and interpolates as an empty
        /// string, which gives ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        [ApiAttr("public.system.version.add", "新增文件版本")]
        public CloudDataEntity Add()
        {
            CloudDataEntity _retModel = new CloudDataEntity();
            using (DbMaster db = self.GetDbMaster())
            {
                var da = new DASystemUpdate();
                DbArray otemp = self.GetDbArray;

                foreach (DbObject oitem in otemp)
                {
                    // Any existing rows with the posted filename are deleted first. If the same
                    // filename is posted twice, the later item removes the earlier one, so only
                    // the last one remains.
                    da.delete(db, new { filename = oitem.GetString("filename") });

                    da.add(db, new
                    {
                        id = self.NewId,
                        states = 1,
                        dtype = 0,
                        filename = oitem.GetString("filename"),
                        version = oitem.GetString("version"),
                        fileurl = oitem.GetString("fileurl"),
                        create_user = self.UserName,
                        create_date = self.GetDate,
                        update_user = self.UserName,
                        update_date = self.GetDate,
                        filter_ver = self.Get("filter_ver").AsInt32,
                        comment = oitem.GetString("comment")
                    });
                }

                string weburl = ConfigHelper.GetValue("UpdateUrl");
                DbArray arrone = new DbArray();
                //更新文件发布到文件服务器
                if (string.IsNullOrWhiteSpace(weburl))
                {
                    weburl = ConfigHelper.GetValue("FileServerUrl");
                    arrone = da.getVersion(db, 0, weburl);
                }
                else //更新文件发布到CDN
                {
                    arrone = da.getVersion2(db, weburl);
                }

                _retModel.Data = JsonHelper.ModelToJson(arrone);
            }
            return _retModel;
        }

        [ApiAttr("public.system.version.get", "获取程序版本")]
        public CloudDataEntity GetVersion()
        {
            CloudDataEntity _retModel = new CloudDataEntity();
            using (DbMaster db = self.GetDbMaster())
            {
                var da = new DASystemUpdate();

                string weburl = ConfigHelper.GetValue("UpdateUrl");
                DbArray arrone = new DbArray();
                //更新文件发布到文件服务器
                if (string.IsNullOrWhiteSpace(weburl))
                {
                    weburl = ConfigHelper.GetValue("FileServerUrl");
                    arrone = da.getVersion(db, 0, weburl);                    
                }
                else  //更新文件发布到CDN
                {                   
                    arrone = da.getVersion2(db, weburl);
                }

                _retModel.Data = JsonHelper.ModelToJson(arrone);
                // MessageInfo holds the base URL that was actually used, which is FileServerUrl
                // when UpdateUrl is blank.
                _retModel.MessageInfo = weburl;
                _retModel.Value = da.getVerStr(db);
            }
            return _retModel;
        }
    }
}
