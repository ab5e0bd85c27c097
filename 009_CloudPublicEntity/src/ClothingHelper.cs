/*
 * Parses a garment tag code against barcode rules cached in Redis. ApplyRule loads every row of
 * b_clothtm_set ordered by code and stores the rows as JSON under a key derived from the base
 * database. Input reads that cache and tries the rules in order, stopping at the first whose total
 * length, start position and code prefix all match. Results are left in tmid, clothingid and
 * success for the caller to read.
 */
using System;
using System.Text;

namespace Cloud.Public.Entity
{
    public class ClothingHelper
    {
        public ClothingHelper()
        {
            success = false;
            clothing = "";
            clothingid = "";
            tmid = "";            
        }
        /// <summary>
        /// The field initializer runs before the constructor, so the key already includes
        /// CloudHelper.BaseDB() when ApplyRule or Input first use it.
        /// </summary>
        private string key = "cloudstore.system.params:database."+CloudHelper.BaseDB()+".clothing.regular";
        public void ApplyRule(DbBase db)
        {
            var sql = @"SELECT code,tm_len,tm_beg,tm_cloth_len,tm_cloth_code,tm_cloth_cat
FROM b_clothtm_set 
ORDER BY code;";
            var arr = db.Query(sql, null);            
            using (RedisHelper redis = new RedisHelper())
            {
                // The expiry argument 1314000 is passed to RedisHelper.Set as given; Input finds
                // no rules until this cache entry exists.
                redis.Set(key, JsonHelper.AsJson(arr),1314000);
            }
        }
        /// <summary>
        /// 外部吊牌编码输入
        /// 从各个载体读取吊牌编码
        /// </summary>
        /// <param name="clothing"></param>
        public void Input(string _clothing)
        {
            // success and clothingid are not reset here, so a call that parses nothing leaves
            // values from an earlier call in place.
            clothing = _clothing;
            if(string.IsNullOrWhiteSpace(clothing))
            {
                return;
            }
            DbArray arr = new DbArray();
            using (RedisHelper redis = new RedisHelper())
            {
                if (redis.ExistsKey(key))
                {
                    arr = JsonHelper.JsonToDbArray(redis.GetString(key));
                }
            }
            if (arr == null)
            {
                return;
            }
            if(arr.Count==0)
            {
                return;
            }
            var len = clothing.Length;
            foreach (DbObject obj in arr)
            {
                var tm_len = obj.GetInt32("tm_len");
                var tm_beg = obj.GetInt32("tm_beg");
                var tm_cloth_len = obj.GetInt32("tm_cloth_len");
                var tm_cloth_code = obj.GetString("tm_cloth_code");
                var tm_cloth_cat = obj.GetInt32("tm_cloth_cat");
                if (len != tm_len)
                {
                    continue;
                }
                if (tm_beg < 1 || tm_beg > len)
                {
                    continue;
                }
                if (tm_cloth_len <= 0 || tm_cloth_len != tm_cloth_code.Length)
                {
                    continue;
                }
                // An out-of-range suffix length is treated as 0, which makes the whole remaining
                // code the item number.
                if (tm_cloth_cat < 0 || tm_cloth_cat > len)
                {
                    tm_cloth_cat = 0;
                }

                //验证
                tmid = clothing.Substring(tm_beg - 1);
                // tmid is assigned before the code check, so after a failed parse it can hold the
                // suffix from the last rule tried.
                string cloth_code = tmid.Substring(0, tm_cloth_len);
                // The comparison ignores case because both sides go through ToUpper.
                if (cloth_code.ToUpper() != tm_cloth_code.ToUpper())
                {
                    continue;
                }
                //吊牌编码
                if (tm_cloth_cat > 0)
                {
                    success = true;
                    // Example: clothing 'AB12345678' with tm_len 10, tm_beg 3, tm_cloth_len 2,
                    // tm_cloth_code '12' and tm_cloth_cat 3 gives tmid '12345678', whose prefix
                    // '12' matches, and clothingid '12345'.
                    clothingid = tmid.Substring(0, tmid.Length - tm_cloth_cat);
                    return;
                }
                else
                {
                    success = true;
                    clothingid = tmid;
                    return;
                }

            }
        }
        public string clothing
        {
            get; set;
        }
        /// <summary>
        /// 货号
        /// </summary>
        public string clothingid
        {
            get; set;
        }
        /// <summary>
        /// 条码
        /// </summary>
        public string tmid
        {
            get; set;
        }
        /// <summary>
        /// 解析成功
        /// </summary>
        public bool success
        {
            get; set;
        }
    }
}
