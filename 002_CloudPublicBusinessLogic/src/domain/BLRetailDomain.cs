using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.domain;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.domain
{
    /// <summary>
    /// 批发业务类
    /// </summary>
    public class BLRetailDomain : BaseBusiness
    {
        /// <summary>
        /// 获取批发单的main
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray Select(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);

            // Every public method first checks that the bill id is present and then hands off to
            // the data layer; no other validation is done here.
            DARetailDomain daretail = new DARetailDomain();
            DbArray ds = daretail.select(db, id);
            return ds;
        }

        /// <summary>
        /// 获取批发单的sub
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray SelectSub(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);
            DARetailDomain daretail = new DARetailDomain();
            DbArray ds = daretail.selectsub(db, id);
            return ds;

        }

        /// <summary>
        /// 获取批发单的收款方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray SelectSkfs(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);
            DARetailDomain daretail = new DARetailDomain();
            DbArray ds = daretail.selectskfs(db, id);
            return ds;
        }

        /// <summary>
        /// 获取批发单的采购员
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray SelectEmp(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);

            DARetailDomain daretail = new DARetailDomain();
            DbArray ds = daretail.selectemp(db, id);
            return ds;
        }

        /// <summary>
        /// 新增批发单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void Add(DbBase db, RetailMain data)
        {
            DARetailDomain daretail = new DARetailDomain();
            DataAccess.system.DASystemFormBill dbill = new DataAccess.system.DASystemFormBill();

            // The bill's own id, which its child rows already carry, is passed both to the header
            // row and to the bill-number generator, so the header and its form_id are tied to it.
            string ID = data.id;
            // sto_type and closed always start at 0 for a new bill; the totals are copied from the
            // caller as given and are not recomputed from the lines here.
            daretail.add(db, new { id = ID, sto_type = 0, form_id = dbill.GetID(db,
                Entity.EnumFormType.批发单, self.UserId, ID),
                closed = 0, depot_id = data.depot_id, merchant_id = data.merchant_id,
                vip_id = data.vip_id, set_date = data.set_date, znums = data.znums,
                spsums = data.spsums, xpsums = data.xpsums, jcsums = data.jcsums, jpsums = data.jpsums,
                crdate = data.crdate,
                retail_class = data.retail_class, retail_weather = data.retail_weather,
                retail_temperature = data.retail_temperature, retail_receipt = data.retail_receipt,
                retail_card = data.retail_card, comment = data.comment,
                yssums = data.yssums, xjsums = data.xjsums, shsums = data.shsums, odsums = data.odsums
            });

            // Child rows are written after the header, in the order styles, lines, payments,
            // staff; their rows are passed through unchanged, so the caller must already have set
            // their link to the bill.
            foreach (RetailStyle rs in data.RetailStyle)
            {
                daretail.addstyle(db, rs);
            }

            foreach (RetailSub rs in data.RetailSub)
            {
                daretail.addsub(db, rs);
            }

            foreach (RetailSkfs rs in data.RetailSkfs)
            {
                daretail.addskfs(db, rs);
            }

            // An empty collection simply writes nothing, but a null collection throws before any
            // later group is written, leaving the header and earlier groups in the same db
            // context.
            foreach (RetailEmploye re in data.RetailEmploye)
            {
                daretail.addemp(db, re);
            }
        }

        /// <summary>
        /// 删除销售单
        /// </summary>
        /// <param name="id"></param>
        public void Delete(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);
            DARetailDomain daretail = new DARetailDomain();
            daretail.delete(db, id);
        }

        /// <summary>
        /// 编辑单据
        /// </summary>
        public void Edit(DbBase db, RetailMain data, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);

            DARetailDomain daretail = new DARetailDomain();
            daretail.edit(db, data, id);
        }

        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Chk_Sure(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);

            DARetailDomain daretail = new DARetailDomain();
            // Review, confirm and their reversals differ only in which data-layer step is called;
            // state checks, if any, live in that layer.
            daretail.chk_sure(db, id);
        }

        /// <summary>
        /// 单据确认
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Sure(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);

            DARetailDomain daretail = new DARetailDomain();
            daretail.sure(db, id);
        }

        /// <summary>
        /// 红冲审单据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Chk_Sure_Rev(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);

            DARetailDomain daretail = new DARetailDomain();
            // Reversal review and reversal confirm are separate calls, so a caller needs both to
            // fully reverse a confirmed bill.
            daretail.chk_sure_rev(db, id);
        }

        /// <summary>
        /// 红冲确认
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Sure_Rev(DbBase db, string id)
        {
            //检查单据号是否传递过来
            self.CheckStringParams("单据编号", id, true);

            DARetailDomain daretail = new DARetailDomain();
            daretail.sure_rev(db, id);
        }
    }
}
