using System;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cloud.Tests
{
    /// <summary>
    /// Each test starts with an empty SQL Server stand-in and dispatches as the start does.
    /// </summary>
    public abstract class TestBase
    {
        protected TestBase()
        {
            StandIn.Reset();
        }

        /// <summary>
        /// Registers code in plat_api, as BLApi writes it, and forgets any cached resolution.
        /// </summary>
        protected static void Register(string code, string dll, string className, string method)
        {
            StandIn.Rows("FROM plat_api WHERE api_code", new { api_dllname = dll, api_classname = className, api_methodname = method, no_log = false });
            using (RedisHelper redis = new RedisHelper())
            {
                redis.Remove("cloudstore.system.apicode:" + code);
            }
        }

        /// <summary>
        /// Dispatches a code of 002 (Cloud.Public.BusinessLogic) through its registry row.
        /// </summary>
        protected static CloudDataEntity Public(string code, string className, string method, CloudParamEntity param)
        {
            Register(code, "Cloud.Public.BusinessLogic.dll", "Cloud.Public.BusinessLogic." + className, method);
            return Invoke(code, param);
        }

        /// <summary>
        /// Dispatches a code of 010 (Cloud.Plat.BusinessLogic) through its registry row.
        /// </summary>
        protected static CloudDataEntity Plat(string code, string className, string method, CloudParamEntity param)
        {
            Register(code, "Cloud.Plat.BusinessLogic.dll", "Cloud.Plat.BusinessLogic." + className, method);
            return Invoke(code, param);
        }

        /// <summary>
        /// The one command whose text holds the fragment.
        /// </summary>
        protected static SentCommand Sent(string fragment)
        {
            return StandIn.SentWith(fragment).Single();
        }

        protected static CloudDataEntity Invoke(string code, CloudParamEntity param)
        {
            using (ApiContextHelper api = new ApiContextHelper())
            {
                return api.Invoke(code, param);
            }
        }

        protected static CloudParamEntity Param(string data = "", params string[] items)
        {
            CloudParamEntity param = new CloudParamEntity { UserId = "0001", UserName = "tester", Data = data };
            for (int i = 0; i + 1 < items.Length; i += 2)
            {
                param.Set(items[i], items[i + 1]);
            }
            return param;
        }
    }
}
