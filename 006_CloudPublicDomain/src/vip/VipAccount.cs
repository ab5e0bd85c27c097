/*
 * Member account totals with a change log. Add adds each given delta to the five totals, Del
 * subtracts it, and both append a VipAccountRecords entry for the bill. Because Del logs negated
 * values, summing a field over account_records gives the net change made through this instance.
 */
using System;
using System.Collections.Generic;

namespace Cloud.Public.Domain.vip
{
	/// <summary>
	/// 会员账号类
	/// </summary>
    public class VipAccount
    {
		public string vipuser_id { get; set; } // 会员账号的编码
		public decimal spsums { get; set; } // 累计积分金额
		public decimal sssums { get; set; }
		public decimal centum { get; set; } // 累计积分
		public decimal balance { get; set; } // 剩余积分
		public decimal waysums { get; set; } // 抵用金额
		public bool exists { get; set; }
		public List<VipAccountRecords> account_records;
		
		public VipAccount(
			string vipuser_id,
			decimal spsums,
			decimal sssums,
			decimal centum,
			decimal balance,
			decimal waysums
			)
		{
			// The list is created first so Add and Del can append from the start. exists is not
			// set here and stays false.
			this.account_records = new List<VipAccountRecords>();
			this.vipuser_id = vipuser_id;
			this.spsums = spsums;
			this.sssums = sssums;
			this.centum = centum;
			this.balance = balance;
			this.waysums = waysums;
		}
		/// <summary>
		/// Adds each argument to its total and logs the same positive values. For example, balance
		/// 100 plus Add balance 20 becomes 120 and is logged as 20.
		/// </summary>
		public void Add(
			string bill_id,
			VipAccountFormType formtype,
			DateTime sure_date,
			decimal spsums,
			decimal sssums,
			decimal centum,
			decimal balance,
			decimal waysums
			)
		{
			this.spsums += spsums;
			this.sssums += sssums;
			this.centum += centum;
			this.balance += balance;
			this.waysums += waysums;

			this.account_records.Add(new VipAccountRecords(
				formtype,
				bill_id,
				sure_date,
				vipuser_id,
				spsums,
				sssums,
				centum,
				balance,
				waysums
				));
		}
		/// <summary>
		/// Logs negated amounts. For example, balance 100 with Del balance 30 becomes 70 and is
		/// logged as -30. Nothing stops a total from going below zero.
		/// </summary>
		public void Del(
			string bill_id,
			VipAccountFormType formtype,
			DateTime sure_date,
			decimal spsums,
			decimal sssums,
			decimal centum,
			decimal balance,
			decimal waysums
			)
		{
			this.spsums -= spsums;
			this.sssums -= sssums;
			this.centum -= centum;
			this.balance -= balance;
			this.waysums -= waysums;

			this.account_records.Add(new VipAccountRecords(
				formtype,
				bill_id,
				sure_date,
				vipuser_id,
				-spsums,
				-sssums,
				-centum,
				-balance,
				-waysums
				));
		}
    }
}
