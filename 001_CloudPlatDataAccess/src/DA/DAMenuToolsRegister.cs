/*
 * Builds a fixed, in-memory catalogue of custom tool menu entries for three tiers: headquarters,
 * branch and shop. Nothing is read from a database. Every call to GetMenuTools creates a new list,
 * so a caller may add to or remove from the result without affecting later calls. Each tier has
 * its own identifier range, EnumMenuType value and group label string.
 */
using System.Collections.Generic;
using Cloud.Public;
using Cloud.Public.Entity;
using System.Data.SqlClient;

namespace Cloud.Plat.DataAccess.DA
{
    /// <summary>
    /// Holds no state; the whole catalogue is built inside GetMenuTools.
    /// </summary>
    public class DAMenuToolsRegister
    {
        /// <summary>
        /// 获取自定义工具
        /// </summary>
        /// <returns></returns>
        public List<PlatMenuEntity> GetMenuTools()
        {
            // The list starts empty and is filled by one AddRange over an array literal, so the
            // result keeps the entry order written below.
            List<PlatMenuEntity> list = new List<PlatMenuEntity> ();
            // Identifiers follow the tier prefix: 100xxx entries carry a "100 …" label and
            // EnumMenuType.HEAD, 200xxx carry "200 …" and BRANCH, and 300xxx carry "300 …" and
            // SHOP. Grouping by either value gives the same sets. Only 100309 and 200309 pass "1"
            // as the third argument; all others pass an empty string. The eighth argument is not
            // unique: 300005 and 300007 both use "2001008", and the four 150/151 entries all use
            // "2.0".
            list.AddRange(new PlatMenuEntity[]{
                //总部
                new PlatMenuEntity(100150,"按目标类别汇总","",EnumFormType.List,"100 总部-商品部","","","2.0","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100151,"销售基础目标与销售金额","",EnumFormType.List,"100 总部-商品部","","","2.0","", EnumMenuType.HEAD)
                //总部
                ,new PlatMenuEntity(100301,"指定天数的待入库","",EnumFormType.List,"100 总部-仓库","","","1020109","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100302,"指定天数的待退厂","",EnumFormType.List,"100 总部-仓库","","","1020111","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100303,"指定天数的待同区调拨发货","",EnumFormType.List,"100 总部-仓库","","","1022003","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100304,"指定天数的待跨区调拨发货","",EnumFormType.List,"100 总部-仓库","","","1022005","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100305,"捡货单-所有待发货","",EnumFormType.List,"100 总部-仓库","","","1021003","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100306,"合并捡货单-所有待发货","",EnumFormType.List,"100 总部-仓库","","","1021012","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100307,"所有退货未收货","",EnumFormType.List,"100 总部-仓库","","","1023005","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100308,"所有按箱退货未收货","",EnumFormType.List,"100 总部-仓库","","","1023016","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100309,"所有同区调拨未收货","1",EnumFormType.List,"100 总部-仓库","","","1022004","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100310,"所有跨区调拨未收货","",EnumFormType.List,"100 总部-仓库","","","1022006","", EnumMenuType.HEAD)
               ,new PlatMenuEntity(100311,"所有按箱收货未收货","",EnumFormType.List,"100 总部-仓库","","","1021030","", EnumMenuType.HEAD)
                //分支
               ,new PlatMenuEntity(200303,"下级指定天数待同区调拨发货","",EnumFormType.List,"200 分支-仓库","","","3001018","", EnumMenuType.BRANCH)
               ,new PlatMenuEntity(200304,"下级指定天数待跨区调拨发货","",EnumFormType.List,"200 分支-仓库","","","3001039","", EnumMenuType.BRANCH)
               ,new PlatMenuEntity(200305,"下级捡货单-所有待发货","",EnumFormType.List,"200 分支-仓库","","","3001010","", EnumMenuType.BRANCH)
               ,new PlatMenuEntity(200306,"下级合并捡货单-所有待发货","",EnumFormType.List,"200 分支-仓库","","","3001043","", EnumMenuType.BRANCH)
               ,new PlatMenuEntity(200307,"下级所有退货未收货","",EnumFormType.List,"200 分支-仓库","","","3001016","", EnumMenuType.BRANCH)
               ,new PlatMenuEntity(200309,"下级所有同区调拨未收货","1",EnumFormType.List,"200 分支-仓库","","","3001019","", EnumMenuType.BRANCH)
               ,new PlatMenuEntity(200310,"下级所有跨区调拨未收货","",EnumFormType.List,"200 分支-仓库","","","3001040","", EnumMenuType.BRANCH)
                 //店铺
               ,new PlatMenuEntity(300001,"所有按箱未收货","",EnumFormType.List,"300 店铺","","","2001026","", EnumMenuType.SHOP)
               ,new PlatMenuEntity(300002,"所有同区调拨未收货","",EnumFormType.List,"300 店铺","","","2001007","", EnumMenuType.SHOP)
               ,new PlatMenuEntity(300003,"所有跨区调拨未收货","",EnumFormType.List,"300 店铺","","","2001009","", EnumMenuType.SHOP)
               ,new PlatMenuEntity(300004,"所有同区调拨待发货","",EnumFormType.List,"300 店铺","","","2001006","", EnumMenuType.SHOP)
               ,new PlatMenuEntity(300005,"所有跨区调拨待发货","",EnumFormType.List,"300 店铺","","","2001008","", EnumMenuType.SHOP)
               ,new PlatMenuEntity(300006,"所有待退货发货","",EnumFormType.List,"300 店铺","","","2001012","", EnumMenuType.SHOP)
               ,new PlatMenuEntity(300007,"所有跨区调拨通知单","",EnumFormType.List,"300 店铺","","","2001008","", EnumMenuType.SHOP)
               ,new PlatMenuEntity(300150,"按目标类别汇总","",EnumFormType.List,"300 店铺","","","2.0","", EnumMenuType.SHOP)
               ,new PlatMenuEntity(300151,"销售基础目标与销售金额","",EnumFormType.List,"300 店铺","","","2.0","", EnumMenuType.SHOP)
            });
            // The result always holds 29 entries with distinct identifiers: 13 HEAD, 7 BRANCH and
            // 9 SHOP.
            return list;
        }
    }
}
