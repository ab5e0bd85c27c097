using System;
using System.Collections.Generic;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 促销活动实体
    /// </summary>
    [Serializable]
    public class SalesPromotionEntity
    {
        /// <summary>
        /// The list is private, so callers add entries only through AddParam or AddParams and read
        /// them back only as JSON through Params.
        /// </summary>
        private List<BusinessParamEntity> _params { get; set; }
        /// <summary>
        /// 促销活动类型
        /// </summary>
        public EnumSalePromotionType Id { get; set; }
        /// <summary>
        /// 促销活动名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 活动说明
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 参数Json
        /// </summary>
        public string Params
        {
            get
            {
                // Serialised again on every read, so the text includes parameters added after
                // earlier reads. There is no setter, so parameters cannot be loaded back through
                // this property.
                return JsonHelper.ModelToJson(this._params);
            }
        }
        /// <summary>
        /// 促销逻辑类型
        /// </summary>
        public EnumSalesPromotionCalcType CalcType { get; set; }
        /// <summary>
        /// 赠送类型
        /// </summary>
        public bool ByGive { get; set; }
        /// <summary>
        /// 购物券类型
        /// </summary>
        public bool ByTicket { get; set; }
        /// <summary>
        /// 辅助券类型
        /// </summary>
        public bool ByAssist { get; set; }
        /// <summary>
        /// 参数类型
        /// </summary>
        public bool ByParam { get; set; }
        /// <summary>
        /// 可改价标识
        /// </summary>
        public bool ByChangePrice { get; set; }
        /// <summary>
        /// 促销逻辑实体
        /// </summary>
        public SalesPromotionEntity()
        {
            ByAssist = false;
            ByGive = false;
            ByTicket = false;
            ByChangePrice = false;
            // ByParam starts true while every other flag starts false.
            ByParam = true;            
            _params = new List<BusinessParamEntity>();
        }
        /// <summary>
        /// 增加业务参数
        /// </summary>
        /// <param name="value"></param>
        public void AddParam(BusinessParamEntity value)
        {
            _params.Add(value);
        }

        /// <summary>
        /// 增加业务参数
        /// </summary>
        /// <param name="values"></param>
        public void AddParams(params BusinessParamEntity[] values)
        {
            // Calling AddParams() with no arguments passes an empty array and adds nothing.
            _params.AddRange(values);
        }
    }
}
