/*
 * Holds the inputs and the outcome of one business-form check: the form header, the temp table
 * name, depot and merchant ids, quantity totals and an integer tag that records which rule stopped
 * the form. The two-argument constructor takes the form id from the header. The parameterless
 * constructor leaves header, temp table and id unset, so the caller has to fill those properties.
 * tagMsg turns the tag into display text.
 */
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.business
{
    /// <summary>
    /// 业务对象检测
    /// </summary>
    public class FormCheckCommon
    {
        /// <summary>
        /// 配货临时表名
        /// </summary>
        public string temptable { get; set; }
        
        /// <summary>
        /// 仓店编号
        /// </summary>
        public string depot_id { get; set; }

        /// <summary>
        /// 单据商品数量
        /// </summary>
        public decimal spsums { get; set; }

        /// <summary>
        /// 单据贷均数量
        /// </summary>
        public decimal djsums { get; set; }

        /// <summary>
        /// 贷均转换系数
        /// </summary>
        public decimal djkj_rate { get; set; }

        /// <summary>
        /// 检测库存
        /// </summary>
        public bool check_djkj { get; set; }

        /// <summary>
        /// 是否被参照
        /// </summary>
        public bool byref { get; set; }
        
        /// <summary>
        /// 明细商号编号
        /// </summary>
        public string merchant_id { get; set; }

        /// <summary>
        /// 父商号编号
        /// </summary>
        public string parentid { get; set; }

        /// <summary>
        /// 配发商号编号
        /// </summary>
        public string setmerchant_id { get; set; }

        /// <summary>
        /// 检测主键
        /// </summary>
        public DbObject result { get; set; }

        public int m_type { get; set; }
        
        /// <summary>
        /// 检测标准
        /// </summary>
        /// 0 通过 1、配库 2、超数 3、混装 4、余额
        /// 5 入库 6、余额 7、锁帐 8、目标库存
        public int tag;
        /// <summary>
        /// Maps tag to its message text, prefixed with the code in brackets, so tag 4 gives
        /// "[4]可用余额不足". Codes 2 and 22 share the same text and differ only in the prefix. Tag 0
        /// gives "[0]通过".
        /// </summary>
        public string tagMsg 
        {
            get
            {
                // Default for codes the switch does not list, such as 9 or 10001. These return the
                // bare "通过" with no bracketed code, so they read as a pass.
                string _rvstring = "通过";
                switch (this.tag)
                {
                    case 0:
                        _rvstring = "[0]通过";
                        break;
                    case 1:
                        _rvstring = "[1]可配库存不足";
                        break;
                    case 2:
                        _rvstring = "[2]参照数量超出";
                        break;
                    case 3:
                        _rvstring = "[3]装箱数量超出";
                        break;
                    case 4:
                        _rvstring = "[4]可用余额不足";
                        break;
                    case 5:
                        _rvstring = "[5]目前库存不足";
                        break;
                    case 6:
                        _rvstring = "[6]目前余额不足";
                        break;
                    case 7:
                        _rvstring = "[7]店铺已锁帐";
                        break;
                    case 8:
                        _rvstring = "[8]超出目标库存";
                        break;
                    case 22:
                        _rvstring = "[22]参照数量超出";
                        break;
                    case 9996:
                        _rvstring = "[9996]插件扩展检查";
                        break;
                    case 10002:
                        _rvstring = "[10002]二级可分不足";
                        break;
                }
                return _rvstring;
            }
        }

        /// <summary>
        /// 业务单据头
        /// </summary>
        public DbObject tbheader { get; set; }

        /// <summary>
        /// 之前对象数据是否存在
        /// </summary>
        public bool exists { get; set; }

        /// <summary>
        /// 业务对象编号
        /// </summary>
        public string id { get; set; }
        public decimal p_pfsums { get; set; }
        public decimal p_fhsums { get; set; }
        public string data { get; set; }
        public System.Collections.Generic.List<CloudFieldEntity> datafieldslist { get; set; }

        /// <summary>
        /// 订货业务检测
        /// </summary>
        /// <param name="tbheader"></param>
        /// <param name="temptable"></param>
        public FormCheckCommon(DbObject tbheader, string temptable)
        {
            // Every flag starts cleared and tag starts at 0, meaning passed. The checks only need
            // to change tag when a rule fails.
            this.tbheader = tbheader;
            this.temptable = temptable;
            this.tag = 0;
            this.exists = false;
            this.byref = false;
            // The form id comes straight from the header's "id" field. The header is dereferenced
            // here, so a header object has to be passed in.
            this.id = tbheader.GetString("id");
        }

        /// <summary>
        ///积分业务检测
        /// </summary>
        public FormCheckCommon()
        {
            // Only the flags are initialised here. tbheader, temptable and id keep their defaults
            // until the caller assigns them.
            this.tag = 0;
            this.exists = false;
            this.byref = false;
        }
    }
}
