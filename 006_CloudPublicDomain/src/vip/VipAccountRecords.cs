/*
 * One change to a member account, holding the deltas for one bill. VipAccount builds it with
 * positive values on Add and negated values on Del.
 */
using System;

namespace Cloud.Public.Domain.vip
{
	/// <summary>
	/// 会员账户记录
	/// </summary>
    public class VipAccountRecords
    {
		public string id { get; set; } // 会员账户记录流水号
		public VipAccountFormType formtype { get; set; } // 单据类型
		/// <summary>
		/// 对应类型的编码 
		/// [RetailMain,CloseMain,InventoryMain,TransferMain]
		/// RM0000001
		/// </summary>
		public string bill_id { get; set; }
		public DateTime sure_date { get; set; }
		public string vipuser_id { get; set; } // 会员账户的编码
		public decimal spsums { get; set; } // 累计积分金额
		public decimal sssums { get; set; }
		public decimal centum { get; set; } // 积分
		public decimal balance { get; set; } // 剩余积分
		public decimal waysums { get; set; } // 抵用金额
		public string cr_name { get; set; }
		public DateTime cr_date { get; set; }
		public VipAccountRecords(
			VipAccountFormType formtype,
			string bill_id,
			DateTime sure_date,
			string vipuser_id,
			decimal spsums,
			decimal sssums,
			decimal centum,
			decimal balance,
			decimal waysums
			)
		{
			// Each record takes a new id from CloudHelper.NewId(). cr_name and cr_date are not set
			// here and keep their defaults until a caller assigns them.
			this.id = CloudHelper.NewId();
			this.formtype = formtype;
			this.bill_id = bill_id;
			this.sure_date = sure_date;
			this.vipuser_id = vipuser_id;
			this.spsums = spsums;
			this.sssums = sssums;
			this.centum = centum;
			this.balance = balance;
			this.waysums = waysums;
		}
    }
}
