/*
 * Validates request parameters held in three shapes (a DbObject, a list of CloudParameter, and
 * each row of a DbArray) against a list of required keys. Each method returns normally on success
 * and throws a plain Exception whose message names the first offending key, so callers rely on the
 * exception to stop processing.
 */
using System;
using System.Collections.Generic;

namespace Cloud.Public.Entity
{
    public class QmCloudCheck
    {

        /// <summary>
        /// 检查DbObject是否包含某个列表值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="array"></param>
        public static void CheckDbObjectContainsKey(DbObject item, string[] array)
        {
            // A null or empty object fails before any key is checked, even when no keys are
            // required; a null key array throws NullReferenceException at array.Length.
            if (item == null || item.Count == 0)
            {
                throw new Exception("参数列表不能为空!");
            }
            for (int i = 0; i < array.Length; i++)
            {
                if (!item.ContainsKey(array[i]))
                {
                    throw new Exception("参数" + array[i] + "为必填项!");
                }

                // A value that is present but whitespace, such as "  ", fails the same way as a
                // null one.
                if (item.GetValue(array[i]) == null || string.IsNullOrWhiteSpace(item.GetValue(array[i]).ToString()))
                {
                    throw new Exception("参数" + array[i] + "的值不能为空!");
                }
            }


        }


        /// <summary>
        /// 检查CloundParameter是否包含某个列表值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="array"></param>
        public static void CheckContainsKey(List<CloudParameter> item, string[] array)
        {
            if (item == null || item.Count == 0)
            {
                throw new Exception("参数列表不能为空!");
            }
            // All required keys are checked before any value, so a missing key is reported ahead
            // of a blank value.
            for (int i = 0; i < array.Length; i++)
            {
                if (!item.Exists(x => x.Key == array[i]))
                {
                    throw new Exception("参数" + array[i] + "为必填项");
                }
            }
            // This pass covers every parameter in the list, not only the required ones, so a blank
            // optional value also throws.
            for (int i = 0; i < item.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(item[i].Value))
                {
                    throw new Exception("参数" + item[i].Key + "的值不能为空");
                }
            }

        }

        /// <summary>
        /// 检查DbArray数据集件是否包含某个列表值
        /// </summary>
        /// <param name="dar"></param>
        /// <param name="array"></param>
        public static void CheckContainsPram(DbArray dar, string[] array)
        {
            if (dar == null || dar.Count == 0)
            {
                throw new Exception("参数列表不能为空!");
            }
            foreach (var item in dar)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    bool isExists = false;
                    var keys = array[i];
                    // Keys match by exact string equality, so "Id" does not satisfy a required
                    // "id".
                    foreach (KeyValuePair<string, object> pair in item)
                    {
                        if (pair.Key.Equals(keys))
                        {
                            if (string.IsNullOrWhiteSpace(pair.Value.ToString()))
                            {
                                throw new Exception("参数" + pair.Key + "的值不能为空");
                            }
                            isExists = true;
                            break;
                        }
                    }
                    // Every row must carry every required key, and the first failing row stops the
                    // loop.
                    if (!isExists)
                    {
                        throw new Exception("参数" + keys + "为必填项");
                    }
                }
            }

        }

    }
}
