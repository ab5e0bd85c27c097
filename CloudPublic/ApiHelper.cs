/*
 * Turns an API code into a callable target and runs it. GetApi first asks the built-in API list in
 * Cloud.Plat.DataAccess.dll, loaded by reflection, and falls back to the enabled plat_api rows in
 * the master database. DllHelper then loads the named DLL, creates the class, passes in the call's
 * parameters and invokes the method, turning any return value into a CloudDataEntity.
 */
using System;
using System.IO;
using System.Reflection;

namespace Cloud.Public
{
    /// <summary>
    /// 接口编号到 DLL、类、方法：先查平台内置接口列表，再查接口注册表 plat_api
    /// </summary>
    public static class ApiHelper
    {
        public static CloudAssemblyEntity GetApi(string apiCode)
        {
            // The built-in list is consulted only when this DLL exists in the library directory.
            string platDll = Path.Combine(CloudHelper.LibraryDirectory(), "Cloud.Plat.DataAccess.dll");
            if (File.Exists(platDll))
            {
                // The type is created and its GetApi is called by reflection on every lookup; a
                // successful built-in entry wins over plat_api.
                object systemApi = Assembly.LoadFrom(platDll).CreateInstance("Cloud.Plat.DataAccess.DASystemApi");
                CloudAssemblyEntity builtIn = (CloudAssemblyEntity)systemApi.GetType().GetMethod("GetApi").Invoke(systemApi, new object[] { apiCode });
                if (builtIn.Success)
                {
                    return builtIn;
                }
            }

            CloudAssemblyEntity re = new CloudAssemblyEntity();
            using (DbMaster db = new DbMaster())
            {
                // Only rows with states = 1 count, so a disabled API is reported as not found.
                DbObject api = db.QueryItem("SELECT api_dllname, api_classname, api_methodname, no_log FROM plat_api WHERE api_code = @api_code AND states = 1", new { api_code = apiCode });
                if (api.IsEmpty())
                {
                    re.Success = false;
                    re.MessageInfo = "没有找到接口" + apiCode + "！";
                    return re;
                }
                re.Success = true;
                re.DllName = api.GetString("api_dllname");
                re.ClassName = api.GetString("api_classname");
                re.MethodName = api.GetString("api_methodname");
                re.No_Log = api.GetBoolean("no_log");
            }
            return re;
        }
    }

    /// <summary>
    /// 载入接口 DLL，建类，交给它本次调用的参数并调用方法
    /// </summary>
    public static class DllHelper
    {
        /// <summary>
        /// 方法可无参数（读取 Params），或为旧式 (SqlConnection con, CloudParamEntity p)；无返回值时应答空的成功结果
        /// </summary>
        public static CloudDataEntity InvokeDefaultMethod(CloudAssemblyEntity entity, CloudParamEntity param)
        {
            // GetType with throwOnError true throws when the class is absent instead of returning
            // null.
            Type type = Assembly.LoadFrom(entity.DllName).GetType(entity.ClassName, true);
            object instance = Activator.CreateInstance(type);
            // Params is set only when the class has a writable public Params property of type
            // CloudParamEntity, as BaseBusiness does; otherwise the instance runs without it.
            PropertyInfo paramsProperty = type.GetProperty("Params", typeof(CloudParamEntity));
            if (paramsProperty != null && paramsProperty.CanWrite)
            {
                paramsProperty.SetValue(instance, param);
            }
            // The method is looked up by name alone among public instance methods, so overloads
            // sharing that name make GetMethod throw AmbiguousMatchException.
            MethodInfo method = type.GetMethod(entity.MethodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
            {
                throw new ResultException(902, string.Format("方法{0}.{1}不存在！", entity.ClassName, entity.MethodName));
            }
            try
            {
                object result;
                // Any two-parameter method is treated as the (SqlConnection, CloudParamEntity)
                // form. The connection is created unopened and disposed as soon as the method
                // returns.
                if (method.GetParameters().Length == 2)
                {
                    System.Data.SqlClient.SqlConnectionStringBuilder builder = new System.Data.SqlClient.SqlConnectionStringBuilder(ConfigHelper.GetValue("DbBase"));
                    // BaseDb_name replaces the database name only when set; otherwise the catalog
                    // from the DbBase setting is kept.
                    if (!string.IsNullOrEmpty(param.BaseDb_name))
                    {
                        builder.InitialCatalog = param.BaseDb_name;
                    }
                    using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(builder.ConnectionString))
                    {
                        result = method.Invoke(instance, new object[] { con, param });
                    }
                }
                else
                {
                    result = method.Invoke(instance, null);
                }
                // A void method yields null and any non-CloudDataEntity result is discarded; both
                // cases return a new CloudDataEntity.
                return result as CloudDataEntity ?? new CloudDataEntity();
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the method's own exception with its original stack, so callers see, for
                // example, a ResultException rather than the reflection wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
