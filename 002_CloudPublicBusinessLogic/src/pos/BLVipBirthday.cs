/*
 * Works out a member's birthday discount and birthday centum value. Each method creates a
 * DAVipBirthday and passes the caller's DbFactory to each data-access call, and neither keeps
 * state between calls. Both first confirm the member has a birthday set, then check the day, week
 * and month rules in that order, reading the value from the matching row. GetBirthdayDiscount
 * takes an already loaded member record and returns -99 for no discount. GetBirthdayCentum loads
 * the member from the retail bill itself and never returns less than 1.
 */
using System.Data.SqlClient;
using System.Text;

namespace Cloud.Public.BusinessLogic.pos
{
    public class BLVipBirthday
    {
        /// <summary>
        /// 获取当前会员生日折扣,无生日或折扣为0返回-99，折扣小于0则返回1不打折
        /// </summary>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public decimal GetBirthdayDiscount(DbFactory db,string bill_id,DbObject obj_vip)
        {
            Cloud.Public.DataAccess.pos.DAVipBirthday dvb = new Cloud.Public.DataAccess.pos.DAVipBirthday();
            decimal discount=1;
            // Decides between returning discount and -99; discount keeps its initial 1 when no
            // rule matches, so the flag alone marks a hit.
            bool flag = false; //判断是否有设置生日折扣
            
                // An empty member record (Count 0) skips every lookup, leaving flag false, so the
                // result is -99.
                if (obj_vip.Count!=0)
                {
                    if (dvb.ChkeckBirthdayByNumBer(db, obj_vip.GetString("vipuser_id")))//设置了会员生日
                    {
                        if (dvb.ChkeckBirthdayByDay(db, obj_vip.GetString("vipuser_id")))//是否有当天生日
                        {
                            DbObject dy=dvb.GetBirthdayByDay(db, obj_vip.GetString("vipuser_id"));
                            discount = dy.GetDecimal("discount");
                            // A zero discount counts as not found, so the week rule is tried next;
                            // e.g. day 0 then week 0.8 returns 0.8.
                            if (discount == 0) //无优惠
                            {
                                flag = false;
                            }
                            else {
                                flag = true;
                            }
                        }
                      
                        // Reached only when the day rule was absent or zero; a non-zero day
                        // discount skips the week and month rules.
                        if (flag == false)
                        {
                            if (dvb.ChkeckBirthdayByWeek(db, obj_vip.GetString("vipuser_id")))
                            {
                                DbObject dy = dvb.GetBirthdayByWeek(db, obj_vip.GetString("vipuser_id"));
                                discount = dy.GetDecimal("discount");
                                if (discount == 0) //无优惠
                                {
                                    flag = false;
                                }
                                else
                                {
                                    flag = true;
                                }
                            }
                        }
                        if (flag == false)
                        {
                            if (dvb.ChkeckBirthdayByMonth(db, obj_vip.GetString("vipuser_id")))
                            {
                                DbObject dy = dvb.GetBirthdayByMonth(db, obj_vip.GetString("vipuser_id"));
                                discount = dy.GetDecimal("discount");
                                if (discount == 0) //无优惠
                                {
                                    flag = false;
                                }
                                else
                                {
                                    flag = true;
                                }
                            }
                        }
                    }

                }
                if (flag)
                {
                    // A negative value still counts as found and is clamped, e.g. -0.5 returns 1.
                    if (discount < 0)
                    {
                        discount = 1;
                    }
                    return discount;
                }
                else {
                    return -99;
                }
           
        }
        /// <summary>
        /// 通过零售单获取当前会员生日折扣
        /// </summary>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public decimal GetBirthdayCentum(DbFactory db, string bill_id)
        {
            Cloud.Public.DataAccess.pos.DAVipBirthday dvb = new Cloud.Public.DataAccess.pos.DAVipBirthday();
            decimal centum=1;
          // Loads the member from the retail bill, unlike GetBirthdayDiscount, which receives it
          // from the caller.
          DbObject obj_vip= dvb.GetVipCodeByRetail(db,bill_id);
           if (obj_vip.Count != 0)
            {
                if(dvb.ChkeckBirthdayByNumBer(db,obj_vip.GetString("vipuser_id"))){//设置了会员生日
                    // Unlike the discount path, the first rule whose check passes ends the search
                    // even if its centum is 0; that 0 becomes 1 below.
                    if (dvb.ChkeckBirthdayByDay(db, obj_vip.GetString("vipuser_id")))//是否有当天生日
                    {
                        DbObject dy = dvb.GetBirthdayByDay(db, obj_vip.GetString("vipuser_id"));
                        centum = dy.GetDecimal("centum");
                       
                    }
                    else {
                        if (dvb.ChkeckBirthdayByWeek(db, obj_vip.GetString("vipuser_id")))
                        {
                            DbObject dy = dvb.GetBirthdayByWeek(db, obj_vip.GetString("vipuser_id"));
                            centum = dy.GetDecimal("centum");
                          
                        }
                        else {
                            if (dvb.ChkeckBirthdayByMonth(db, obj_vip.GetString("vipuser_id")))
                            {
                                DbObject dy = dvb.GetBirthdayByMonth(db, obj_vip.GetString("vipuser_id"));
                                centum = dy.GetDecimal("centum");
                               
                            }
                        }
                    }
                   
                }
                   
            }
           else {
               centum = 1;
           }
           // Anything below 1, including 0 and negatives, comes back as 1; e.g. 0.5 gives 1, 2
           // gives 2.
           if (centum < 1)
           {
               return 1;
           }
            return centum;
        }
    }
}
