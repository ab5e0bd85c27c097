/*
 * Manages the item detail lines of an indent bill through DAIndent. One method removes every line
 * under a bill code; the other adds a single item line after looking up its style code.
 */
using Cloud.Public;
using Cloud.DataService.DataAccess;
using Cloud.Public.Entity;
namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 进销存采购单 业务类
    /// </summary>
    public class DSIndent : BaseBusiness
    {
        /// <summary>
        /// 传入系统参数
        /// </summary>
        public DSIndent(CloudParamEntity p)
        {
            this.self.Params = p;
        }
        /// <summary>
        /// 删除配码单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        public void DeleteSub(DbFactory db, string code)
        {
            // Rejects an empty bill code, reported under the bill-number label, before any delete
            // runs.
            this.self.VarIsEmpty("单据编号", code);
            DAIndent query = new DAIndent();
            query.deleteSub(db, code);
        }
        /// <summary>
        /// 配码单导入
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void AddSub(DbFactory db, string code, string clothing_id, int nums)
        {
            // A blank code or item, or a zero quantity, is skipped silently rather than raising an
            // error; negative quantities pass through to the lookup and insert.
            if (string.IsNullOrWhiteSpace(code)) { return; }
            if (string.IsNullOrWhiteSpace(clothing_id)) { return; }
            if (nums == 0) { return; }
            DAIndent da = new DAIndent();
            string style_code = da.getSubClothStyleCode(db, new { code, clothing_id, nums });
            da.addSubCloth(db, new { code, style_code, clothing_id, nums });
        }
    }
}
