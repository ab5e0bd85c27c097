/*
 * Returns a key/value dataset chosen by name at request time: the "name" parameter selects a
 * public instance method declared on DADialogKeyValueSel. That method is invoked with the open
 * database and the request parameters, and its result is serialized to JSON.
 */
using System;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.dialogs;
namespace Cloud.Public.BusinessLogic.dialogs
{
	[ApiAttr("KeyValue对话框选择公共业务处理")]
	public class BLDialogKeyValueSel : BaseBusiness
	{
		/// <summary>
		/// 按业务方法获取keyValue数据集
		/// </summary>
		[ApiAttr("public.dialog.keyvalue.get", "按业务方法获取keyValue数据集")]
		public CloudDataEntity Query()
		{ 
			CloudDataEntity result = new CloudDataEntity ();
			string methoddName = this.self.Get ("name").Value;
			this.self.CheckStringParams ("构造方法名称", methoddName, true, 301);

			using (var da = this.self.GetDbBase()) {
				DADialogKeyValueSel kv = new DADialogKeyValueSel ();
				Type type = kv.GetType ();
				System.Reflection.MethodInfo method = type.GetMethod (methoddName,
					System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
				// Only methods declared on that class itself are found. Accessors and any method
				// not taking exactly the two arguments passed below are rejected.
				if (method == null || method.IsSpecialName || method.GetParameters ().Length != 2) {
					throw new ResultException ("构造方法不存在！");
				}
				object[] parameters = new object[]{da,this.self.Params};
				object rst = method.Invoke (kv, parameters);



				result.Data = JsonHelper.ModelToJson (rst);
			}
			return result;
		}

	}
}
