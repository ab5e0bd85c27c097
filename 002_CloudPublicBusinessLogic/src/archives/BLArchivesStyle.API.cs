/*
 * Provides style archive lookups and the step that adds matching styles to a document. The three
 * API methods read and check request ids, open one connection, call DAArchivesStyle and serialise
 * the result to JSON. GetStyleQuotadp takes an open connection, a document code and a menu id. The
 * menu picks a header and detail table pair, and the document's styles, details and box number are
 * loaded. For each configured matching style not already on the document, it writes detail rows
 * and a header row as batched SQL inserts, with SqlEscape doubling quotes in text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cloud.Public;
using Cloud.Public.DataAccess.archives;

namespace Cloud.Public.BusinessLogic.archives
{
    public partial class BLArchivesStyle
    {
       /// <summary>
       /// 取得可用尺码组
       /// </summary>
       /// <returns></returns>
        [ApiAttr("public.archives.sizegrop.get", "获取有效尺码组")]
        public CloudDataEntity GetSizeGroup()
        {
            CloudDataEntity clouddata = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                DAArchivesStyle da = new DAArchivesStyle();
                clouddata.Data = JsonHelper.ModelToJson(da.GetSizeGroup(db));
            }
            return clouddata;
        }

        [ApiAttr("public.archives.stylelook.get", "按款式id获取常用资料")]
        public CloudDataEntity GetStyleLook()
        {
            CloudDataEntity clouddata = new CloudDataEntity();
            string id = self.Get("id").Value;
            //检查相关参数
            self.CheckStringParams("款式id", id, true, 301);
            //
            using (DbBase db = self.GetDbBase())
            {
                DAArchivesStyle da = new DAArchivesStyle();
                clouddata.Data = JsonHelper.ModelToJson(da.getStyleLook(db, id));
            }
            return clouddata;
        }
        /// <summary>
        /// 按款色获取搭配款色
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.archives.dpstylecolor.get", "按款色获取搭配款色")]
        public CloudDataEntity GetdpStyleColor()
        {
            CloudDataEntity clouddata = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                string id = self.Get("style_id").Value;
                string colorid =self.Get("color_id").Value;
                //检查相关参数
                self.CheckStringParams("款式id", id, true, 301);
                // Both ids are checked with the same code 301 before being passed together to
                // getdpStyleColor.
                self.CheckStringParams("颜色id", colorid, true, 301);
                DAArchivesStyle da = new DAArchivesStyle();
                clouddata.Data = JsonHelper.ModelToJson(da.getdpStyleColor(db, id,colorid));
            }
            return clouddata;
        }

        #region 款搭款处理
        /// <summary>
        /// Returns without writing when the menu id is unlisted, the document has no styles or no
        /// details, the setting rows are empty or the first one's sure is "False", or no matching
        /// styles remain. Inserts are flushed through db.Execute every 100 matching styles and once
        /// at the end.
        /// </summary>
        public void GetStyleQuotadp(DbBase db,string code,int menuid)
        {
            DAArchivesStyle da = new DAArchivesStyle();

            // Both names stay empty for any menu id missing from the switch, so the method returns
            // before querying.
            string tabelname = "";
            string tabelnamesub = "";
            // Each case group maps menu ids to a header table (…style) and its detail table
            // (…sub). Several menus share a pair; for example, 1021001 and 3001008 both use
            // u_quotastyle and u_quotasub.
            switch (menuid)
            {
                case 1020101:
                case 1020102:
                case 1020103:
                case 1020104:
                case 1020105:
                case 2001005:    //信息管理批发订货新增
                case 3001001:    //应用开发现金销售单新增
                case 3001002:    //应用开发销售订货单新增
                case 3001005:    //应用开发销售订货单编辑
                case 3001006:    //应用开发经销存转入
                case 3001007:    //应用开发经销存转出
                    tabelname = "u_indentstyle";
                    tabelnamesub = "u_indentsub";
                    break;
                case 1021001:    //销售报价单
                case 3001008:    //应用开发销售报价单新增
                    tabelname = "u_quotastyle";
                    tabelnamesub = "u_quotasub";
                    break;
                case 1021002:    //销售订单
                case 3001009:    //销售订单
                    tabelname = "u_sellstyle";
                    tabelnamesub = "u_sellsub";
                    break;
                case 1023001:    //发货申请单
                case 1023002:    //销售发货通知单
                case 2001011:    //信息管理销售订货直接发货
                case 3001003:    //应用开发发货申请单
                case 3001012:    //应用开发销售订货发货通知单
                case 3001013:    //信息管理销售订货直接发货
                    tabelname = "u_outindentsqstyle";
                    tabelnamesub = "u_outindentsqsub";
                    break;
                case 1023004:    //发货通知单
                case 2001012:    //信息管理销售订货直接发货
                case 3001004:    //应用开发销售订货发货通知单
                case 3001015:    //应用开发现金销售单直接发货
                    tabelname = "u_outindentsetstyle";
                    tabelnamesub = "u_outindentsetsub";
                    break;
                case 1022001:    //调拨发货申请单
                case 1022002:    //调拨发货申请单审核
                case 3001017:    //应用开发调拨发货申请单
                case 3001038:    //应用开发调拨发货申请单审核
                    tabelname = "u_moveplanstyle";
                    tabelnamesub = "u_moveplansub";
                    break;
                case 1022003:    //调拨发货通知单
                case 2001006:    //信息管理批发无订货发货
                case 3001018:    //应用开发调拨发货通知单
                    tabelname = "u_movestyle";
                    tabelnamesub = "u_movesub";
                    break;
                case 1022005:    //现场销售单
                case 2001008:    //信息管理现场销售直接发货
                case 3001039:    //应用开发现场销售直接发货
                    tabelname = "u_msellstyle";
                    tabelnamesub = "u_msellsub";
                    break;
                case 1020106:
                    tabelname = "u_planstyle";
                    tabelnamesub = "u_plansub";
                    break;
                case 1020108:
                    tabelname = "u_indepotplanstyle";
                    tabelnamesub = "u_indepotplansub";
                    break;
                case 1020109:
                    tabelname = "u_indepotstyle";
                    tabelnamesub = "u_indepotsub";
                    break;
                case 1020110:
                    tabelname = "u_outdepotplanstyle";
                    tabelnamesub = "u_outdepotplansub";
                    break;
                case 1020111:
                    tabelname = "u_outdepotstyle";
                    tabelnamesub = "u_outdepotsub";
                    break;
            }
            if (tabelname == "" || tabelnamesub == "")
                return;

            //查询款式
            DbArray data_style = da.Getindent(db, code, menuid, tabelname);
            //没有则跳出
            if (data_style.Count() == 0)
                return;
            // Details are loaded only once styles exist, and both lists must be non-empty to
            // continue.
            DbArray data_stylesub = da.Getindentsub(db, code, menuid, tabelnamesub);
            if (data_stylesub.Count() == 0)
                return;

            //取得条码的盒装数
            DbObject minboxid = da.GetindentBoxid(db, code, menuid, tabelname);
            // Only a boxid starting with L is treated as numbered, and the part after L becomes
            // the counter; for example, L00012 splits to 00012 and gives 12. An empty or other
            // boxid leaves the counter at 0.
            string subs = string.IsNullOrEmpty(minboxid.GetString("boxid")) ? "" : minboxid.GetString("boxid").Substring(0, 1);
            int boxidmax = 0;
            if (subs == "L")
                boxidmax = Convert.ToInt32(minboxid.GetString("boxid").Split('L')[1]);

            //确认是否进行款搭款
            DbArray qsetting = da.Getquotadpzk(db);
            // Matching runs only when setting rows exist and the first row's sure text is not
            // "False".
            if (qsetting.Count() == 0 || qsetting[0].GetString("sure") == "False")
                return;
            //查询款搭款是否存在	
            DbArray styledp = da.Getquotadpdp(db, code, tabelname);
            if (styledp.Count() == 0 || qsetting[0].GetString("sure") == "False")
                return;
            //处理款搭款

            string styledpc="";
            // For each document style, setting rows with the same style_id add a quoted id to
            // styledpc. That style is also dropped from styledp, so a style already on the
            // document is never added again.
            foreach( DbObject objsty in data_style)
            {
                qsetting.ForEach(j =>
                {
                    if (j.GetString("style_id") == objsty.GetString("style_id"))
                    {
                        styledpc += "'" + j.GetString("style_id") + "',";
                    }

                });
                styledp.RemoveAll(n => n.GetString("style_id") == objsty.GetString("style_id"));
            }
            // Trims the trailing comma, so 'a','b', becomes 'a','b'; an empty list stays empty and
            // is passed as is.
            if (styledpc.Length > 0)
                styledpc = styledpc.Remove(styledpc.Length - 1, 1);

            StringBuilder stb = new StringBuilder();
            // Counts matching styles in the current batch; stb is executed and cleared each time
            // this reaches 100.
            int iCnt = 0;
            styledp.ForEach(m => {
                DbArray styledpsub =da.Getquotadpsub(db, m.GetString("style_id"),styledpc);

                //处理款搭款
                string id = self.NewId;
                string boxid="";
                int snum = 0;
                // Each matching style takes the next box number, zero-padded to five digits after
                // L; for example, 12 becomes 13, giving L00013. Because the checks are separate
                // ifs, a boundary value also passes the next check: 8 goes to 9, then to 10,
                // giving L00010. A counter of 0 or of 9999 and above leaves boxid empty.
                if (boxidmax > 0 && boxidmax < 9)
                {
                    boxidmax++;
                    boxid = "L0000" + boxidmax;
                }
                if (boxidmax >= 9 && boxidmax < 99)
                {
                    boxidmax++;
                    boxid = "L000" + boxidmax;
                }
                if (boxidmax >= 99 && boxidmax < 999)
                {
                    boxidmax++;
                    boxid = "L00" + boxidmax;
                }
                if (boxidmax >= 999 && boxidmax < 9999)
                {
                    boxidmax++;
                    boxid = "L0" + boxidmax;
                }
                //通过条件获得数据
                var query = from r in styledpsub
                            group r by r.GetString("dp_clothing_id") into y
                            where y.Count() > 1
                            select y;
                //筛选出来需要合并的数据后再删除
                query.ToList().ForEach(y =>
                {
                    // Rows sharing one dp_clothing_id are merged into one insert. Each row's nums
                    // is multiplied by the nums of every document detail with the same
                    // clothing_id, and the products are summed. For example, details A×2 and B×3
                    // with rows (A,1) and (B,2) give 2×1+3×2=8. The group's rows are then removed
                    // from styledpsub so the loop below does not insert them again.
                    List<DbObject> Typelist = new List<DbObject>();
                    int summuns = 0;
                    //取得分组数据
                    styledpsub.Where(g => g.GetString("dp_clothing_id") == y.Key).ToList().ForEach(g => { Typelist.Add(g); });
                    //删除
                    styledpsub.Where(u => u.GetString("dp_clothing_id") == y.Key).ToList().ForEach(u => {styledpsub.Remove(u); });
                    //处理重复的颜色搭配
                    Typelist.ForEach(obj =>
                    {
                        data_stylesub.ToList().ForEach(i =>
                        {
                            if (i.GetString("clothing_id") == obj.GetString("clothing_id"))
                            {
                                int n = Convert.ToInt32(i.GetString("nums")) * Convert.ToInt32(obj.GetString("nums"));
                                summuns += n;
                            }
                        });
                    });
                    //判断是否有重复的搭款
                    stb.AppendLine(string.Format(@"insert into {9}(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,
discount,comment)values(
'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',1,'{8}');", this.self.NewId, SqlEscape(code), id, y.Key, summuns, m.GetValue("j_cost"), m.GetValue("j_price"), m.GetValue("x_price"), SqlEscape(m.GetString("comment")), tabelnamesub));
                    // The merged quantity also counts toward the header row's total.
                    snum += summuns;
                });
                //循环组装
                styledpsub.ToList().ForEach(obj =>
                {
                    // Each remaining row yields one insert per document detail with the same
                    // clothing_id, using the product of both quantities; a row with no matching
                    // detail writes nothing.
                    data_stylesub.ToList().ForEach(i =>
                    {
                        if (i.GetString("clothing_id") == obj.GetString("clothing_id"))
                        {
                            int n = Convert.ToInt32(i.GetString("nums")) * Convert.ToInt32(obj.GetString("nums"));
                            snum += n;
                            stb.AppendLine(String.Format(@"insert into {9}(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,
discount,comment)values(
'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',1,'{8}');", this.self.NewId, SqlEscape(code), id, obj.GetString("dp_clothing_id"), n, m.GetValue("j_cost"), m.GetValue("j_price"), m.GetValue("x_price"), SqlEscape(m.GetString("comment")), tabelnamesub));
                        }
                    });
                });
                // The header row follows its details, with nums equal to the sum of all detail
                // quantities for this matching style and discount fixed at 1.
                stb.AppendLine(String.Format(@"insert into {9}(id,code,boxid,style_id,x_price,discount,nums,j_price,j_cost,comment)
values('{0}','{1}','{2}','{3}','{4}',1,'{5}','{6}','{7}','{8}');", id, SqlEscape(code), boxid, m.GetString("style_id"), m.GetValue("x_price"), snum, m.GetValue("j_price"), m.GetValue("j_cost"), SqlEscape(m.GetString("comment")), tabelname));
                iCnt++;
                if (iCnt == 100)
                {
                    db.Execute(stb.ToString());
                    stb.Clear();
                    iCnt = 0;
                }
            });
            //提交
            if (stb.ToString() != "")
            {
                // Runs the last batch of fewer than 100 styles, if any.
                db.Execute(stb.ToString());
            }
        }

        /// <summary>
        /// Doubles single quotes so text fits inside a quoted SQL literal; null returns null, which
        /// string.Format writes as empty.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
