/*
 * Builds the field list for an in-memory table by calling a parameterless method of
 * DAMemTableFields, chosen at run time from the request's "method" parameter. The list is returned
 * in the Fields of a CloudDataEntity. The name is checked first, and the reflection lookup only
 * accepts methods that return a List<MemTableFieldEntity>.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Cloud.Public.DataAccess.fields;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// 内存表字段列表业务处理
    /// </summary>
    [ApiAttr("内存表字段列表业务处理")]
    public class BLMemTableFields: BaseBusiness
    {
        /// <summary>
        /// 初始化内存表字段
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.system.fields.init", "初始化内存表字段")]
        public CloudDataEntity InitFields()
        {
            CloudDataEntity data = new CloudDataEntity();
            string method=self.Get("method").Value;
            self.CheckStringParams("内存表构造方法", method, true, 301);
            DAMemTableFields filedsDA = new DAMemTableFields();
            //根据方法名获取所要构造的内存表方法名
            Type type=filedsDA.GetType();
            // Type.EmptyTypes limits the match to parameterless overloads, so the null argument
            // array passed to Invoke fits; for a static method the filedsDA instance is ignored.
            MethodInfo methodInfo = type.GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, null, Type.EmptyTypes, null);
            // The return-type check is what keeps the cast to List<MemTableFieldEntity> below from
            // failing.
            if (methodInfo == null
                || methodInfo.ContainsGenericParameters
                || !typeof(List<MemTableFieldEntity>).IsAssignableFrom(methodInfo.ReturnType))
            {
                throw new ResultException("未找到构造方法！");
            }
            else
            {
                //运行这个方法
                object methodValue = methodInfo.Invoke(filedsDA, null);
                data.Fields = (List<MemTableFieldEntity>)methodValue;
            }
            return data;
        }
    }
}
