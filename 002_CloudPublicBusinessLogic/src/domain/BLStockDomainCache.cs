/*
 * Applies quantity changes to a b_stock row keyed by depot_id and clothing_id, using its own
 * DbBaseMySql. It reads the current row first. A missing row is inserted with the given k_num and
 * p_num. An existing row has the given amounts added to its stored values.
 */
using System.Linq;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.domain;
using Cloud.Public.Entity;
using Cloud.Public.Domain;


namespace Cloud.Public.BusinessLogic.domain
{
    /// <summary>
    /// 仓款库存-本地缓冲
    /// </summary>
    public class BLStockDomainCache
    {
        
       
        /// <summary>
        /// 扣减本地库存，更新库存
        /// u仓库/h货品/X消费库存/K库存/p批发库存/ z在途库存
        /// </summary>
        /// <param name="depot_id"></param>
        /// <param name="clothing_id"></param>
        /// <param name="k_num"></param>
        /// <param name="p_num"></param>
        public void Update(string depot_id,string clothing_id, int k_num, int p_num)
        {
            // Opens its own DbBaseMySql, which is disposed at the end of the using block, instead
            // of taking a database object from the caller.
            using (DbBaseMySql db = new DbBaseMySql())
            {
                DbObject dbStock=db.QueryItem("select * from b_stock(nolock) where depot_id = @depot_id and clothing_id=@clothing_id", new { depot_id= depot_id,clothing_id= clothing_id });
                if (dbStock.IsEmpty())
                {
                    // With no existing row, the given values become the starting amounts, so
                    // negative arguments create negative stock.
                    db.Insert("b_stock",new
                    {
                        depot_id = depot_id,
                        clothing_id = clothing_id,
                        k_num = k_num,
                        p_num = p_num
                    });
                }
                else
                {
                    // Treats the arguments as deltas. For example, stored k_num 10 and p_num 4
                    // with arguments -2 and 0 become 8 and 4.
                    db.Update("b_stock",
                        new
                        {
                            k_num = k_num + dbStock.GetInt32("k_num"),
                            p_num = p_num + dbStock.GetInt32("p_num")
                        },
                        new
                        {
                                depot_id = depot_id,
                                clothing_id = clothing_id
                        });
                }
            }
        }
    }
}
