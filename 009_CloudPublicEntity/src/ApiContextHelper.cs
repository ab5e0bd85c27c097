/*
 * Resolves an API code to an assembly descriptor and runs that assembly's default method with the
 * given parameters, returning a CloudDataEntity in every case instead of throwing. The descriptor
 * comes from Redis when cached, otherwise from ApiHelper.GetApi; the DLL is then located in the
 * library directory and handed to DllHelper.InvokeDefaultMethod. Dispose does nothing, so a using
 * block around this class releases nothing.
 */
using System;
using System.IO;
namespace Cloud.Public.Entity
{
    public class ApiContextHelper:IDisposable
    {
        public ApiContextHelper()
        {

        }
        /// <summary>
        /// 收银接口API
        /// </summary>
        /// <param name="apicode"></param>
        /// <param name="paramEntity"></param>
        /// <returns></returns>
        public CloudDataEntity Invoke(string apiCode, CloudParamEntity paramEntity)
        {
            CloudDataEntity res = new CloudDataEntity();
            using (RedisHelper redis = new RedisHelper())
            {
                try
                {
                    CloudAssemblyEntity assemblyModel = new CloudAssemblyEntity();
                    // The cache key is the fixed prefix plus the raw code, e.g. code 'pay' reads
                    // 'cloudstore.system.apicode:pay'; this method only reads the cache and never
                    // writes to it.
                    var apiKey = "cloudstore.system.apicode:" + apiCode;
                    if (redis.ExistsKey(apiKey))
                    {
                        assemblyModel = redis.GetObject<CloudAssemblyEntity>(apiKey);
                    }
                    else
                    {
                        assemblyModel = ApiHelper.GetApi(apiCode);
                    }

                    if (assemblyModel.Success)
                    {
                        string fileName = Path.Combine(CloudHelper.LibraryDirectory(), assemblyModel.DllName);
                        if (!File.Exists(fileName))
                        {
                            // Thrown inside the try, so it is caught below and turned into a
                            // failed result; the 901 code is not copied into the result, only the
                            // message.
                            throw new ResultException(901, string.Format("文件{0}不存在！", fileName));
                        }
                        assemblyModel.DllName = fileName;
                        res = DllHelper.InvokeDefaultMethod(assemblyModel, paramEntity);
                    }
                    else
                    {
                        res.Success = false;
                        res.MessageInfo = assemblyModel.MessageInfo;
                    }
                }
                catch (Exception ex)
                {
                    res.Success = false;
                    res.Data = "";
                    // The messages of the exception and its first inner exception are concatenated
                    // with no separator; deeper inner exceptions are dropped.
                    if (ex.InnerException == null)
                    {
                        res.MessageInfo = ex.Message;
                    }
                    else
                    {
                        res.MessageInfo = ex.Message + ex.InnerException.Message;
                    }
                }
                return res;
            }

        }

        public void Dispose()
        {

        }
    }
}
