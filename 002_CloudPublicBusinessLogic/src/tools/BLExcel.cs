/*
 * Reads every row of the table named in the request's "tablename" field and returns the rows as
 * JSON in the result's Data. The name is checked against a character pattern before it is
 * formatted into the query, and a failed check returns an unsuccessful result with a message.
 */
using System.Text;
using System.Text.RegularExpressions;
using Cloud.Public;
using Cloud.Public.Entity;


namespace Cloud.Public.BusinessLogic.tools
{
    /// <summary>
    /// EXCEL 处理
    /// </summary>
    [ApiAttr("EXCEL")]
    public class BLExcel : BaseBusiness
    {
        [ApiAttr("public.excel.data.get", "获取EXCEL数据")]
        public CloudDataEntity GetData()
        {
            CloudDataEntity rest = new CloudDataEntity();

            string table_name = self.GetDbObject.GetString("tablename");

            // Only word characters, dots and square brackets pass, so "dbo.[Orders]" is accepted
            // while a name containing a space or semicolon is rejected.
            if (string.IsNullOrEmpty(table_name) || !Regex.IsMatch(table_name, @"^[\w\.\[\]]+$"))
            {
                rest.Success = false;
                rest.MessageInfo = "表名无效！";
                return rest;
            }

            using (DbBase db = self.GetDbBase())
            {
                rest.Data = JsonHelper.ModelToJson(((DbFactory)db).Query(string.Format("select * from {0}", table_name),new DbEmpty()));
            }

            return rest;
        }
    }
}
