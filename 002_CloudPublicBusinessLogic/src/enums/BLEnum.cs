/*
 * Serves enum-backed lookup lists as JSON through API methods tagged with ApiAttr codes. Most
 * methods turn an enum type into a list with EnumHelper.QueryEnumItemList and serialize it into
 * CloudDataEntity.Data. The methods for depot types and for look items by code instead open a
 * DbBase from the base object and read rows through DAEnum, disposing the connection when done.
 * Each method builds a new CloudDataEntity and returns it with only Data set.
 */
using System.Collections.Generic;
using Cloud.Public.Entity;
using Cloud.Public.Entity.enums;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.enums;

namespace Cloud.Public.BusinessLogic.enums
{
    [ApiAttr("枚举业务处理")]
    public class BLEnum : BaseBusiness
    {
        /// <summary>
        /// Serves the EnumLookType list; the per-type detail lists come from GetEnumLookTypeSub.
        /// </summary>
        [ApiAttr("public.enum.looktype.get", "获取常用资料类别")]
        public CloudDataEntity GetEnumLookType()
        {
            CloudDataEntity entity = new CloudDataEntity();
            entity.Data = JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumLookType>());
            return entity;
        }


        /// <summary>
        /// Returns five entries, each pairing a list with a type number: style 10, depot 20, sell
        /// type 30, cert type 40 and employee type 51. Each data value is already a JSON string, so
        /// the outer serialization yields JSON whose data fields hold JSON text that clients must
        /// parse again.
        /// </summary>
        [ApiAttr("public.enum.looktypesub.get", "获取常用资料类别明细")]
        public CloudDataEntity GetEnumLookTypeSub()
        {
            CloudDataEntity entity = new CloudDataEntity();
            DbArray array = new DbArray();
            array.Add(new DbObject()
            {
                {"data",JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumLookStyle>())},
                {"type",10}
            });
            array.Add(new DbObject()
            {
                {"data",JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumLookDepot>())},
                {"type",20}
            });
            array.Add(new DbObject()
            {
                {"data",JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumLookSelltype>())},
                {"type",30}
            });
            array.Add(new DbObject()
            {
                {"data",JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumLookCertType>())},
                {"type",40}
            });
            array.Add(new DbObject()
            {
                {"data",JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumLookEmployeeType>())},
                {"type",51}
            });
            entity.Data = JsonHelper.ModelToJson(array);
            return entity;
        }
        #region 业务单据类型
        [ApiAttr("public.enum.formtypes.get", "获取业务单据类别")]
        public CloudDataEntity GetFormTypes()
        {
            List<EnumBaseEntity> items = EnumHelper.QueryEnumItemList<EnumFormType>();
            CloudDataEntity entity = new CloudDataEntity()
            {
                Data = JsonHelper.ModelToJson(items)
            };
            return entity;
        }
        #endregion
        #region 款式属性类别
        /// <summary>
        /// Yields the same list as the type-10 entry in GetEnumLookTypeSub.
        /// </summary>
        [ApiAttr("public.enum.lookstyle.get", "获取款式属性类别")]
        public CloudDataEntity GetEnumLookStyle()
        {
            CloudDataEntity entity = new CloudDataEntity();
            entity.Data = JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumLookStyle>());
            return entity;
        }
        #endregion

        #region 店铺类别
        [ApiAttr("public.enum.depottype.get", "获取店铺类别")]
        public CloudDataEntity GetEnumDepotType()
        {
            CloudDataEntity entity = new CloudDataEntity();
            // Unlike the enum-only methods, this reads depot types from the database. The using
            // block disposes the DbBase only after serialization, so Data is filled before the
            // connection closes.
            using(DbBase db=self.GetDbBase())
            {
                DAEnum da = new DAEnum();
                entity.Data = JsonHelper.ModelToJson(da.getDptType(db));
            }
            return entity;
        }
        #endregion

        #region 结算方类别
        [ApiAttr("public.enum.merchanttype.get", "获取结算方类别")]
        public CloudDataEntity GetEnumMerchantType()
        {
            CloudDataEntity entity = new CloudDataEntity();
            entity.Data = JsonHelper.ModelToJson(EnumHelper.QueryEnumItemList<EnumMerhantType>());
            return entity;
        }
        #endregion
        #region 按code获取资料明细
        [ApiAttr("public.enum.lookvalues.get", "按code获取资料明细")]
        public CloudDataEntity GetLookItems()
        {
            CloudDataEntity entity = new CloudDataEntity();
            using (DbBase db=self.GetDbBase())
            {
                DAEnum da = new DAEnum();
                // The code is read from the request parameters and checked with flag true and code
                // 301 before getLookItems runs; the read itself happens ahead of the check.
                var code = self.Get("code").Value;
                self.CheckStringParams("类型编码", code, true, 301);
                entity.Data = JsonHelper.ModelToJson(da.getLookItems(db, code));
            }
            return entity;
        }
        #endregion

        #region 业务操作日志类型
        /// <summary>
        /// Lists EnumLogType2 values in the same way as the other enum-only methods.
        /// </summary>
        [ApiAttr("public.enum.oplogtype.get","获取业务操作日志类型")]
        public CloudDataEntity GetLogEnumList()
        {
            CloudDataEntity entity = new CloudDataEntity();
            var list=EnumHelper.QueryEnumItemList<EnumLogType2>();
            entity.Data = JsonHelper.ModelToJson(list);
            return entity;
        }
        #endregion
    }
}
