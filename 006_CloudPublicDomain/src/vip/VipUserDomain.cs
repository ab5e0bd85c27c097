/*
 * Serializable member profile with read-only identity fields, plus a settable birthday and exists
 * flag.
 */
using System;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.vip
{
	/// <summary>
	/// VIP会员领域对象
	/// </summary>
	[Serializable]
    public class VipUserDomain : BaseBusiness
    {
		public string id { get; private set; } // 流水号
		public string code { get; private set; } // 编码
		public string vipcode { get; private set; } // 会员卡号
		public string mobtel { get; private set; } // 手机号码
		public string name { get; private set; } // 姓名
		public string vipcard_id { get; private set; } // 实体卡
		public string depot_id { get; private set; } // 店铺编号
		public string viptype_id { get; private set; } // 会员卡类型
		public DateTime st_birthday { get; set; }
		public bool exists { get; set; } // 记录是否存在

		/// <summary>
		/// Leaves every field at its default: null strings and exists false.
		/// </summary>
		public VipUserDomain() { }
		public VipUserDomain(string id, string code, string vipcode, string mobtel, string name, string depot_id, string viptype_id)
		{
			// All seven arguments go through the checks on base.self, each with the flag true and
			// the code 301, before any field is set. vipcard_id and st_birthday are not set by
			// this constructor.
			base.self.CheckStringParams("id", id, true, 301);
			base.self.CheckStringParams("流水号", code, true, 301);
			base.self.CheckStringParams("VIP卡号", vipcode, true, 301);
			base.self.CheckStringParams("手机号码", mobtel, true, 301);
			base.self.CheckStringParams("姓名", name, true, 301);
			base.self.CheckStringParams("店铺编号", depot_id, true, 301);
			base.self.CheckStringParams("卡类型", viptype_id, true, 301);

			this.id = id;
			this.code = code;
			this.vipcode = vipcode;
			this.mobtel = mobtel;
			this.name = name;
			this.depot_id = depot_id;
			this.viptype_id = viptype_id;
		}
    }
}
