/*
 * Manages API registry entries: it checks and writes rows through DASystemApi, deletes them,
 * switches their state, and returns groups, pages and lists of them. It also inspects the
 * business-logic dlls in the library directory by reflection. That supports picking a dll, then
 * one of its classes, then a method whose ApiAttr supplies a code and name, when filling in an
 * entry. The database methods wrap a connection in a DbBase inside a using block. Results and
 * validation failures go back to the caller in a CloudDataEntity through Success and MessageInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess;

namespace Cloud.Plat.BusinessLogic
{
  [ApiAttr("BLSystemApi", "API业务管理")]
  public class BLSystemApi : BaseBusiness
  {
    public CloudDataEntity Update(SqlConnection con, CloudParamEntity p)
    {
      CloudDataEntity data = new CloudDataEntity();

      // The id comes from the request parameters, not from the JSON payload, and it decides which
      // row is rewritten.
      string api_id = p["id"].Value;

      if (String.IsNullOrEmpty(api_id))
      {
        data.Success = false;
        data.MessageInfo = "没有需要修改的接口信息！";
        return data;
      }

      DbObject pm = JsonHelper.JsonToDbObject(p.Data);

      using (DbBase db = new DbBase(con))
      {
        DASystemApi da = new DASystemApi(db);

        // AddCheck runs the same field checks as Add, and its result object becomes the return
        // value when the update goes through.
        data = da.AddCheck(pm);

        if (!data.Success)
        {
          return data;
        }

        // The duplicate check receives api_id so that the row being edited is weighed against its
        // own current api_code.
        if (da.ExistsApi(api_id, pm.GetString("api_code")))
        {
          data.Success = false;
          data.MessageInfo = "接口名称重复！";
          return data;
        }

        // cr_name and cr_date are taken from the calling user and the current time, not from the
        // payload, so each edit overwrites who last saved the row and when.
        var item = new
        {
          api_code = pm.GetValue("api_code"),
          api_name = pm.GetValue("api_name"),
          api_dllname = pm.GetValue("api_dllname"),
          api_classname = pm.GetValue("api_classname"),
          api_methodname = pm.GetValue("api_methodname"),
          api_key = pm.GetValue("api_key"),
          api_type = pm.GetValue("api_type"),
          api_grpid = pm.GetValue("api_grpid"),
          api_power = pm.GetValue("api_power"),
          isuse = pm.GetValue("isuse"),
          cr_name = p.UserName,
          cr_date = DateTime.Now,
          comment = pm.GetValue("comment"),
        };

        da.update(db, item, api_id);
      }

      return data;
    }

    public CloudDataEntity Add(SqlConnection con, CloudParamEntity p)
    {
      DASystemApi da = new DASystemApi();
      DbObject pm = JsonHelper.JsonToDbObject(p.Data);
      CloudDataEntity data = new CloudDataEntity();

      // Field validation runs before any connection wrapper is created, so a rejected payload
      // never touches the database.
      data = da.AddCheck(pm);

      if (!data.Success)
      {
        return data;
      }

      using (DbBase db = new DbBase(con))
      {
        // Exists is given only api_code, so any existing row with that code blocks the insert.
        if (da.Exists(db, pm.GetString("api_code")))
        {
          data.Success = false;
          data.MessageInfo = "API接口名称重复！";
          return data;
        }
        // Unlike Update, the id and the creator fields come straight from the payload.
        var item = new
        {
          id = pm.GetValue("id"),
          api_code = pm.GetValue("api_code"),
          api_name = pm.GetValue("api_name"),
          api_dllname = pm.GetValue("api_dllname"),
          api_classname = pm.GetValue("api_classname"),
          api_methodname = pm.GetValue("api_methodname"),
          api_key = pm.GetValue("api_key"),
          api_type = pm.GetValue("api_type"),
          api_grpid = pm.GetValue("api_grpid"),
          api_power = pm.GetValue("api_power"),
          isuse = pm.GetValue("isuse"),
          cr_name = pm.GetValue("cr_name"),
          cr_date = pm.GetValue("cr_date"),
          comment = pm.GetValue("comment"),
        };
        da.AddItem(db, item);
      }

      return new CloudDataEntity();
    }

    public CloudDataEntity Delete(SqlConnection con, CloudParamEntity p)
    {
      using (DbBase db = new DbBase(con))
      {
        DASystemApi da = new DASystemApi();
        // The anonymous object's property name serves as the key column for the delete.
        var key = new { id = p["id"].Value };
        da.delete(db, key);
      }
      return new CloudDataEntity();
    }

    [ApiAttr("system.api.group.get", "获取API分组")]
    public CloudDataEntity GetApiGroup(SqlConnection con, CloudParamEntity p)
    {
      CloudDataEntity data = new CloudDataEntity();

      DASystemApi da = new DASystemApi();

      using (DbBase db = new DbBase(con))
      {
        data.Data = da.GetApiGroup(db);
      }

      return data;
    }
    public CloudDataEntity UpdateState(SqlConnection con, CloudParamEntity p)
    {
      CloudDataEntity data = new CloudDataEntity();
      using (DbBase db = new DbBase(con))
      {
        // The table name and the state column are written here directly without DASystemApi, and
        // no validation is applied to either value.
        db.Update("sys_api", new { state = p["state"].Value }, new { id = p["id"].Value });
      }
      return data;
    }
    [ApiAttr("system.api.page.get", "分页查询API档案")]
    public CloudDataEntity PageQuery()
    {
      CloudDataEntity data = new CloudDataEntity();
      DASystemApi da = new DASystemApi();
      // Parameters and the connection come from self, not from method arguments.
      using (DbBase db = new DbBase(self.SqlConnection))
      {
        DbPageTable page = new DbPageTable();
        page.PageIndex = self.Params["pageindex"].ToInt32();

        // When api_grpid is present, it is converted to an integer and appended as an extra
        // where-clause on alias a. For example, grpid 3 gives " and a.api_grpid=3", and without
        // the parameter no filter is added.
        page = da.PageQuery(db, page, self.Params.CheckParameter("api_grpid") ? " and a.api_grpid=" + self.Params["api_grpid"].ToInt32() : "");

        data.Data = page.ToJson();
        data.RecordCount = page.RecordCount;
      }

      return data;
    }
    public CloudDataEntity GetList(SqlConnection con, CloudParamEntity p)
    {
      CloudDataEntity data = new CloudDataEntity();
      using (DbBase db = new DbBase(con))
      {
        // The group id is passed to GetList as the raw string from the request.
        string api_gpid = p["api_grpid"].Value;
        DASystemApi da = new DASystemApi();
        data.Data = JsonHelper.ModelToJson(da.GetList(db, api_gpid));
      }
      return data;
    }
    public CloudDataEntity Register(SqlConnection con, CloudParamEntity p)
    {
      DASystemApi da = new DASystemApi();

      return new CloudDataEntity();
    }
    public CloudDataEntity GetFiles(SqlConnection con, CloudParamEntity p)
    {
      CloudDataEntity data = new CloudDataEntity();

      CloudParameter pm;

      List<CloudParameter> list = new List<CloudParameter>();

      // Only files directly in the library directory whose names end in BusinessLogic.dll are
      // listed.
      string dir = CloudHelper.LibraryDirectory();

      DirectoryInfo folder = new DirectoryInfo(dir);

      FileInfo[] files = folder.GetFiles("*BusinessLogic.dll");

      foreach (var file in files)
      {
        pm = new CloudParameter();
        // Key is the bare file name, which GetAssembly and GetMethodList later expect back as
        // "filename".
        pm.Key = file.Name;
        pm.Value = file.FullName;
        list.Add(pm);
      }

      data.Data = JsonHelper.ModelToJson(list);
      return data;
    }

    public CloudDataEntity GetAssembly(SqlConnection con, CloudParamEntity p)
    {
      CloudDataEntity data = new CloudDataEntity();

      CloudParameter pm;

      List<CloudParameter> list = new List<CloudParameter>();

      // Path.GetFileName strips any directory part from the supplied name, so lookup stays inside
      // the library directory.
      string dir = CloudHelper.LibraryDirectory() + "\\" + Path.GetFileName(p["filename"].Value);

      if (!File.Exists(dir))
      {
        data.Success = false;
        data.MessageInfo = "文件不存在！";
      }
      else
      {
        // LoadFrom loads the dll into the running process before its types are read.
        Assembly ass = Assembly.LoadFrom(dir); //反射文件

        Type[] types = ass.GetTypes();

        object[] attrs;
        ApiAttr att;

        foreach (Type t in types)
        {
          pm = new CloudParameter();
          pm.Key = t.FullName;
          // Types whose full name contains "<>" are skipped, and so are non-classes.
          if (!pm.Key.Contains("<>") && t.IsClass)
          {
            attrs = t.GetCustomAttributes(typeof(ApiAttr), false);

            if (attrs.Length > 0)
            {
              att = attrs[0] as ApiAttr;
              // Classes without ApiAttr are still listed, with Value left unset.
              pm.Value = att.ApiName;
            }
            list.Add(pm);
          }
        }

      }

      data.Data = JsonHelper.ModelToJson(list);
      return data;
    }

    public CloudDataEntity GetMethodList(SqlConnection con, CloudParamEntity p)
    {
      CloudDataEntity data = new CloudDataEntity();

      // The dll is located the same way as in GetAssembly.
      string dir = CloudHelper.LibraryDirectory() + "\\" + Path.GetFileName(p["filename"].Value);
      string class_name = p["classname"].Value;

      if (File.Exists(dir))
      {
        Assembly ass = Assembly.LoadFrom(dir); //反射文件

        // class_name must be a full type name as returned by GetAssembly. If it is not found, an
        // empty list is returned.
        Type type = ass.GetType(class_name);

        object[] attrs;
        ApiAttr att;

        DbArray list = new DbArray();

        DbObject item;

        string code = "";
        string name = "";

        if (type != null)
        {
          // Only public instance methods declared on the class itself are listed, so inherited
          // BaseBusiness members are excluded.
          var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

          foreach (MethodInfo m in methods)
          {
            item = new DbObject();
            item.Add("name", m.Name);
            // Code and name are reset for each method, so a method without ApiAttr gets empty
            // strings instead of the previous method's values.
            code = "";
            name = "";
            attrs = m.GetCustomAttributes(typeof(ApiAttr), false);

            if (attrs.Length > 0)
            {
              att = attrs[0] as ApiAttr;
              code = att.ApiCode;
              name = att.ApiName;
            }
            item.Add("apicode", code);
            item.Add("apiname", name);

            list.Add(item);
          }
        }

        data.Data = JsonHelper.ModelToJson(list);
      }

      // When the file does not exist, Data is left unset and no failure message is added.
      return data;
    }
  }
}
