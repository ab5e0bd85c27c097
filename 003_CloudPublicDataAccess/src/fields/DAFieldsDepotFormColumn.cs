/*
 * Defines the columns for a point-of-sale retail document query as one CloudFieldList built new on
 * each call. code is grouped under 单据 (document), selltype has no group, and every other entry is
 * grouped under 明细 (detail).
 */
using Cloud.Public;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.fields
{
    public class DAFieldsDepotFormColumn
    {
        public CloudFieldList GetPosRetailQureyFields()
        {
            CloudFieldList m_FieldList = new CloudFieldList();
            // code is the only entry tagged "COUNT". The quantity, amount, points and
            // receipt-amount entries carry "SUM", while text columns such as salesperson, shift,
            // member card and remark carry no aggregate. The first argument repeats here (100006
            // five times, 100012 three times), so that number alone does not single out an entry
            // in this list.
            m_FieldList.AddFields(new CloudFieldEntity[] {
                    new CloudFieldEntity(100001,"code","单据编号",165,"单据","COUNT"),
                    new CloudFieldEntity(100012,"selltype","销售类型",77),
                    new CloudFieldEntity(100002,"employe_name","营业员",85,"明细"),
                    new CloudFieldEntity(100003,"retail_class","营业班次",80,"明细"),
                    new CloudFieldEntity(100004,"set_date","销售日期",130,"明细"),
                    new CloudFieldEntity(100005,"znums","销售数量",77,"明细","SUM"),
                    new CloudFieldEntity(100006,"xpsums","现价金额",77,"明细","SUM"),
                    new CloudFieldEntity(100006,"spsums","结算金额",77,"明细","SUM"),
                    new CloudFieldEntity(100006,"fcalcsums","实销金额",77,"明细","SUM"),
                    new CloudFieldEntity(100006,"scsums","开票金额",77,"明细","SUM"),
                    new CloudFieldEntity(100006,"zk_sums1","折扣金额",77,"明细","SUM"),
                    new CloudFieldEntity(100009,"centum","本单积分",77,"明细","SUM"),
                    new CloudFieldEntity(100010,"vipcode","会员卡号",100,"明细"),
                    new CloudFieldEntity(100101,"fac_price","小票金额",77,"明细","SUM"),
                    new CloudFieldEntity(100102,"fac_spsums","公司实销金额",95,"明细","SUM"),
                    new CloudFieldEntity(100103,"fac_calcsums","实际折扣金额",95,"明细","SUM"),
                    new CloudFieldEntity(100012,"scalpro_name","促销方案",165,"明细"),
                    new CloudFieldEntity(100012,"bill","自编单号",165,"明细"),
                    new CloudFieldEntity(100011,"comment","整单备注",200,"明细"),
            });
            return m_FieldList;
        }

    }
}
