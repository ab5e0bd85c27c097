using Cloud.Public.Entity;
using Cloud.Public.DataAccess.form;

namespace Cloud.Public.BusinessLogic.form
{
    /// <summary>
    /// Read-only facade over DAFormSubPublic for the document views. Each method makes a new
    /// data-access instance and passes db and id through unchanged, so it holds no state between
    /// calls and adds no checks of its own. A null or blank id and a missing document are handled
    /// by the data-access method; nothing here filters or converts the result.
    /// </summary>
    public class BLFormSubPublic
    {
        #region 公共方法

        /// <summary>
        /// 获取零售金额信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Retail(DbFactory db, string id)
        {
            // Header-style readers such as this one return a single DbObject for one document. The
            // Sub and Style readers further down return a DbArray of rows.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getRetail(db, id);
        }

        /// <summary>
        /// 获取订货金额信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Indent(DbFactory db, string id)
        {
            // Same pass-through pattern as Retail. The id is the document key of the order
            // document, not a line key.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndent(db, id);
        }

        /// <summary>
        /// 获取批发金额信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Sell(DbFactory db, string id)
        {
            // Reads the header for the sell document via getSell. The Msell readers use separate
            // getMsell queries, so the two document types are not interchangeable even though
            // their summaries read alike.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getSell(db, id);
        }

        /// <summary>
        /// 获取定货通知单金额信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Quota(DbFactory db, string id)
        {
            // Pass-through to getQuota. The result depends only on the id and the connection
            // given.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getQuota(db, id);
        }

        /// <summary>
        /// 获取销售订单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Plan(DbFactory db, string id)
        {
            // Pass-through to getPlan. The caller owns db, including any open transaction, and
            // this method neither opens nor closes it.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getPlan(db, id);
        }

        /// <summary>
        /// 获取进仓单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Indepot(DbFactory db, string id)
        {
            // Indepot and Indepotplan are separate documents with separate queries. Keep them
            // distinct when adding callers.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndepot(db, id);
        }

        /// <summary>
        /// 获取出仓单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Outdepot(DbFactory db, string id)
        {
            // Outdepot header. The matching plan document is read by Outdepotplan through its own
            // query.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutdepot(db, id);
        }

        /// <summary>
        /// 获取出仓通知单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Outdepotplan(DbFactory db, string id)
        {
            // Outdepotplan header via getOutdepotplan.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutdepotplan(db, id);
        }

        /// <summary>
        /// 获取出库单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Make(DbFactory db, string id)
        {
            // Make header. Its line and colour/size readers are MakeSub and OutMakeStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMake(db, id);
        }

        /// <summary>
        /// 获取外销销货单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Plansked(DbFactory db, string id)
        {
            // Plansked header via getPlansked.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getPlansked(db, id);
        }

        /// <summary>
        /// 获取进库单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Indepotplan(DbFactory db, string id)
        {
            // Indepotplan header via getIndepotplan.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndepotplan(db, id);
        }

        /// <summary>
        /// 获取调拨通知单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Moveplan(DbFactory db, string id)
        {
            // Moveplan header. The transfer itself is read by Move.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMoveplan(db, id);
        }

        /// <summary>
        /// 获取调拨单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Move(DbFactory db, string id)
        {
            // Move header via getMove.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMove(db, id);
        }

        /// <summary>
        /// 获取批发销货单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Msell(DbFactory db, string id)
        {
            // Msell header via getMsell, which is separate from Sell.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMsell(db, id);
        }

        /// <summary>
        /// 获取发货申请单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Outindentsq(DbFactory db, string id)
        {
            // Outindentsq header. Boxes packed against this document are handled by
            // BLFormTmBoxPublic.UpdateOutindentsq.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentsq(db, id);
        }

        /// <summary>
        /// 获取发货检验单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Outindentchk(DbFactory db, string id)
        {
            // Outindentchk header via getOutindentchk.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentchk(db, id);
        }

        /// <summary>
        /// 获取加工发出单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Outindentset(DbFactory db, string id)
        {
            // Outindentset header via getOutindentset.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentset(db, id);
        }

        /// <summary>
        /// 获取协议发货单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Outindent(DbFactory db, string id)
        {
            // Outindent header via getOutindent.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindent(db, id);
        }

        /// <summary>
        /// 获取盘点单台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject Inventory(DbFactory db, string id)
        {
            // Inventory header via getInventory.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getInventory(db, id);
        }

        /// <summary>
        /// 获取会员余额台头信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject VipBalance(DbFactory db, string id)
        {
            // VipBalance, VipBalanceRecord and VipRefBalanceRecord each read a different account
            // view for the same kind of id. They are not variants of one query.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getVipBalance(db, id);
        }

        /// <summary>
        /// 获取会员帐户明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject VipBalanceRecord(DbFactory db, string id)
        {
            // Account detail rows via getVipBalanceRecord. They come back as a single DbObject,
            // not a DbArray.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getVipBalanceRecord(db, id);
        }

        /// <summary>
        /// 获取挂失补偿帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject VipRefBalanceRecord(DbFactory db, string id)
        {
            // Reads the account view used for lost-card compensation via getVipRefBalanceRecord.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getVipRefBalanceRecord(db, id);
        }
        
        /// <summary>
        /// 获取批发销货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray SellSub(DbFactory db, string id)
        {
            // Line readers return a DbArray. When a document has no lines, the result is whatever
            // the data-access method gives for no rows.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getSellSub(db, id);
        }

        /// <summary>
        /// 获取批发销货单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray SellStyle(DbFactory db, string id)
        {
            // Style readers return the colour/size breakdown rows for the document's lines. They
            // are a separate query from the Sub readers, so the two results are not joined here.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getSellStyle(db, id);
        }

        /// <summary>
        /// 获取零售销货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray RetailSub(DbFactory db, string id)
        {
            // Retail line rows via getRetailSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getRetailSub(db, id);
        }

        /// <summary>
        /// 获取零售销货单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray RetailStyle(DbFactory db, string id)
        {
            // Retail colour/size rows via getRetailStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getRetailStyle(db, id);
        }

        /// <summary>
        /// 获取销售订单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray PlanSub(DbFactory db, string id)
        {
            // Plan line rows via getPlanSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getPlanSub(db, id);
        }

        /// <summary>
        /// 获取销售订单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray PlanStyle(DbFactory db, string id)
        {
            // Plan colour/size rows via getPlanStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getPlanStyle(db, id);
        }

        /// <summary>
        /// 获取出库单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray MakeSub(DbFactory db, string id)
        {
            // Make line rows via getMakeSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMakeSub(db, id);
        }

        /// <summary>
        /// 获取出库单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutMakeStyle(DbFactory db, string id)
        {
            // The public name is OutMakeStyle, but it reads getMakeStyle. Callers look it up by
            // the public name.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMakeStyle(db, id);
        }

        /// <summary>
        /// 获取外销销货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray PlanskedSub(DbFactory db, string id)
        {
            // Plansked line rows via getPlanskedSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getPlanskedSub(db, id);
        }

        /// <summary>
        /// 获取外销销货单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray PlanskedStyle(DbFactory db, string id)
        {
            // Plansked colour/size rows via getPlanskedStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getPlanskedStyle(db, id);
        }

        /// <summary>
        /// 获取进库单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray IndepotplanSub(DbFactory db, string id)
        {
            // Indepotplan line rows via getIndepotplanSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndepotplanSub(db, id);
        }

        /// <summary>
        /// 获取进库单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray IndepotplanStyle(DbFactory db, string id)
        {
            // Indepotplan colour/size rows via getIndepotplanStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndepotplanStyle(db, id);
        }

        /// <summary>
        /// 获取进仓单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray IndepotSub(DbFactory db, string id)
        {
            // Indepot line rows. UpdateIndepot in BLFormTmBoxPublic rewrites the quantities on
            // these lines from the packed boxes.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndepotSub(db, id);
        }

        /// <summary>
        /// 获取进仓单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray IndepotStyle(DbFactory db, string id)
        {
            // Indepot colour/size rows via getIndepotStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndepotStyle(db, id);
        }

        /// <summary>
        /// 获取出库通知单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutdepotplanSub(DbFactory db, string id)
        {
            // Outdepotplan line rows via getOutdepotplanSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutdepotplanSub(db, id);
        }

        /// <summary>
        /// 获取出库通知单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutdepotplanStyle(DbFactory db, string id)
        {
            // Outdepotplan colour/size rows via getOutdepotplanStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutdepotplanStyle(db, id);
        }

        /// <summary>
        /// 获取出仓单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutdepotSub(DbFactory db, string id)
        {
            // Outdepot line rows. UpdateOutdepot rewrites their quantities from the boxes.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutdepotSub(db, id);
        }

        /// <summary>
        /// 获取出仓单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutdepotStyle(DbFactory db, string id)
        {
            // Outdepot colour/size rows via getOutdepotStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutdepotStyle(db, id);
        }

        /// <summary>
        /// 获取发货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray IndentSub(DbFactory db, string id)
        {
            // Indent line rows via getIndentSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndentSub(db, id);
        }

        /// <summary>
        /// 获取发货单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray IndentStyle(DbFactory db, string id)
        {
            // Indent colour/size rows via getIndentStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndentStyle(db, id);
        }

        /// <summary>
        /// 获取定货通知单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QuotaSub(DbFactory db, string id)
        {
            // Quota line rows via getQuotaSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getQuotaSub(db, id);
        }

        /// <summary>
        /// 获取定货通知单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QuotaStyle(DbFactory db, string id)
        {
            // Quota colour/size rows via getQuotaStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getQuotaStyle(db, id);
        }

        /// <summary>
        /// 获取调拨通知单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray MoveplanSub(DbFactory db, string id)
        {
            // Moveplan line rows via getMoveplanSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMoveplanSub(db, id);
        }

        /// <summary>
        /// 获取调拨通知单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray MoveplanStyle(DbFactory db, string id)
        {
            // Moveplan colour/size rows via getMoveplanStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMoveplanStyle(db, id);
        }

        /// <summary>
        /// 获取调拨单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray MoveSub(DbFactory db, string id)
        {
            // Move line rows. UpdateMoveset rewrites their quantities from the boxes.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMoveSub(db, id);
        }

        /// <summary>
        /// 获取调拨单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray MoveStyle(DbFactory db, string id)
        {
            // Move colour/size rows via getMoveStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMoveStyle(db, id);
        }

        /// <summary>
        /// 获取批发销货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray MsellSub(DbFactory db, string id)
        {
            // The doc text matches SellSub, but this reads getMsellSub, a different query.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMsellSub(db, id);
        }

        /// <summary>
        /// 获取批发销货单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray MsellStyle(DbFactory db, string id)
        {
            // Msell colour/size rows via getMsellStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMsellStyle(db, id);
        }

        /// <summary>
        /// 获取发货申请单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutindentsqSub(DbFactory db, string id)
        {
            // Outindentsq line rows via getOutindentsqSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentsqSub(db, id);
        }

        /// <summary>
        /// 获取发货申请单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutindentsqStyle(DbFactory db, string id)
        {
            // Outindentsq colour/size rows via getOutindentsqStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentsqStyle(db, id);
        }

        /// <summary>
        /// 获取发货检验单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutindentchkSub(DbFactory db, string id)
        {
            // Outindentchk line rows via getOutindentchkSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentchkSub(db, id);
        }

        /// <summary>
        /// 获取发货检验单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutindentchkStyle(DbFactory db, string id)
        {
            // Outindentchk colour/size rows via getOutindentchkStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentchkStyle(db, id);
        }

        /// <summary>
        /// 获取加工发出单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutindentsetSub(DbFactory db, string id)
        {
            // Outindentset line rows via getOutindentsetSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentsetSub(db, id);
        }

        /// <summary>
        /// 获取加工发出单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutindentsetStyle(DbFactory db, string id)
        {
            // Outindentset colour/size rows via getOutindentsetStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentsetStyle(db, id);
        }

        /// <summary>
        /// 获取协议发货单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutindentSub(DbFactory db, string id)
        {
            // Outindent line rows via getOutindentSub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentSub(db, id);
        }

        /// <summary>
        /// 获取协议发货单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray OutindentStyle(DbFactory db, string id)
        {
            // Outindent colour/size rows via getOutindentStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getOutindentStyle(db, id);
        }
        
        /// <summary>
        /// 获取盘点单明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray InventorySub(DbFactory db, string id)
        {
            // Inventory line rows via getInventorySub.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getInventorySub(db, id);
        }
        
        /// <summary>
        /// 获取盘点单颜色码数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray InventoryStyle(DbFactory db, string id)
        {
            // Inventory colour/size rows via getInventoryStyle.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getInventoryStyle(db, id);
        }

        /// <summary>
        /// 获取批发套码分检明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray SellJhSub(DbFactory db, string id)
        {
            // Sell document rows by size-set sorting, via getSellJhSub. This reader has no
            // matching header or Style method here.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getSellJhSub(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询销售订单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject PlanSummary(DbFactory db, string id)
        {
            // Summary readers return one DbObject of totals for the document id. The names from
            // outdepotplanSummary onward start in lower case and callers must match that casing
            // exactly.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getPlanSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询出库单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject MakeSummary(DbFactory db, string id)
        {
            // Make totals via getMakeSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getMakeSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询外销销货单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject PlanskedSummary(DbFactory db, string id)
        {
            // Plansked totals via getPlanskedSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getPlanskedSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询进库单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject IndepotplanSummary(DbFactory db, string id)
        {
            // Indepotplan totals via getIndepotplanSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndepotplanSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询进仓单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject IndepotSummary(DbFactory db, string id)
        {
            // Indepot totals. These reflect box-driven quantities only after UpdateIndepot has run
            // its refresh.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getIndepotSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询出库通知单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject outdepotplanSummary(DbFactory db, string id)
        {
            // Lower-case name. It forwards to getoutdepotplanSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getoutdepotplanSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询出仓单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject outdepotSummary(DbFactory db, string id)
        {
            // Outdepot totals via getoutdepotSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getoutdepotSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询发货单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject indentSummary(DbFactory db, string id)
        {
            // Indent totals via getindentSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getindentSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询定货通知单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject quotaSummary(DbFactory db, string id)
        {
            // Quota totals via getquotaSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getquotaSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询销售的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject sellSummary(DbFactory db, string id)
        {
            // Sell totals via getsellSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getsellSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询调拨通知单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject moveplanSummary(DbFactory db, string id)
        {
            // Moveplan totals via getmoveplanSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getmoveplanSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询调拨单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject moveSummary(DbFactory db, string id)
        {
            // Move totals via getmoveSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getmoveSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询批发销货的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject msellSummary(DbFactory db, string id)
        {
            // Msell totals via getmsellSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getmsellSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询发货申请单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject outindentsqSummary(DbFactory db, string id)
        {
            // Outindentsq totals via getoutindentsqSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getoutindentsqSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询发货检验单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject outindentchkSummary(DbFactory db, string id)
        {
            // Outindentchk totals via getoutindentchkSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getoutindentchkSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询加工发出单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject outindentsetSummary(DbFactory db, string id)
        {
            // Outindentset totals via getoutindentsetSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getoutindentsetSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询协议发货单的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject outindentSummary(DbFactory db, string id)
        {
            // Outindent totals via getoutindentSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getoutindentSummary(db, id);
        }

        /// <summary>
        /// 根据订单、ID关联查询零售销货的汇总信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject retailSummary(DbFactory db, string id)
        {
            // Retail totals via getretailSummary.
            DAFormSubPublic _DAFormSubPublic = new DAFormSubPublic();
            return _DAFormSubPublic.getretailSummary(db, id);
        }

        #endregion


    }
}
