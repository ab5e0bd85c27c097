/*
 * Replaces sample (kit) styles on a saved document with generated header and detail rows. The menu
 * id selects the header table and detail table. The document's styles, detail rows, last box
 * number and sample configuration are loaded through DAStyleMatching. For each sample style it
 * builds DELETE and INSERT statements and expands component quantities against the document's
 * detail quantities. The SQL is then run in batches of up to 100 styles, each batch in its own
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.stylematching
{
    public class BLStyleMatching:BaseBusiness
    {
        public BLStyleMatching()
        {
        }

        /// <summary>
        /// Turns the value into a string and doubles every single quote so it can sit inside a
        /// quoted SQL literal in the statements built below.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        //页面切换保存
        public void dpSaveSub(DbBase db,int menuid, string code)
        {
            DataAccess.stylematching.DAStyleMatching da = new DataAccess.stylematching.DAStyleMatching(); 

            this.self.CheckStringParams("单据编号", code, true, 301);         
            string tabelname = "",tabelnamesub="";
            // Each menu id maps to a header table and its matching detail table; several menu ids
            // can share one pair of tables.
            switch (menuid)
            {
                case 1020101:               
               case 1020102:
               case 1020103:
               case 1020104:
               case 1020105:
                case 2001005:
                case 3001001:
                case 3001002:
                case 3001005:
                case 3001006:
                case 3001007:
                    tabelname = "u_indentstyle";
                    tabelnamesub = "u_indentsub";
                    break;
                case 1021001:
                case 3001008:
                    tabelname = "u_quotastyle";
                    tabelnamesub = "u_quotasub";
                    break;
                case 1021002:
                case 3001009:
                    tabelname = "u_sellstyle";
                    tabelnamesub = "u_sellsub";
                    break;
                case 1023001:
                case 1023002:
                case 2001011:
                case 3001003:
                case 3001012:
                case 3001013:
                    tabelname = "u_outindentsqstyle";
                    tabelnamesub = "u_outindentsqsub";
                    break;
                case 1023004:
                case 2001012:
                case 3001004:
                case 3001015:
                    tabelname = "u_outindentsetstyle";
                    tabelnamesub = "u_outindentsetsub";
                    break;
                case 1022001:
                case 1022002:
                case 3001017:
                case 3001038:
                    tabelname = "u_moveplanstyle";
                    tabelnamesub = "u_moveplansub";
                    break;
                case 1022003:
                case 2001006:
                case 3001018:
                    tabelname = "u_movestyle";
                    tabelnamesub = "u_movesub";
                    break;
                case 1022005:
                case 2001008:
                case 3001039:
                    tabelname = "u_msellstyle";
                    tabelnamesub = "u_msellsub";
                    break;
                case 1020106://铭牌计划单
                    tabelname = "u_planstyle";
                    tabelnamesub = "u_plansub";
                    break;
                case 1020108://入库计划单
                    tabelname = "u_indepotplanstyle";
                    tabelnamesub = "u_indepotplansub";
                    break;
                case 1020109://入库单
                    tabelname = "u_indepotstyle";
                    tabelnamesub = "u_indepotsub";
                    break;
                case 1020110://出库计划单
                    tabelname = "u_outdepotplanstyle";
                    tabelnamesub = "u_outdepotplansub";
                    break;
                case 1020111://出库单
                    tabelname = "u_outdepotstyle";
                    tabelnamesub = "u_outdepotsub";
                    break;
            }
            // A menu id not listed above leaves both names empty, so the method returns without
            // touching the database.
            if (tabelname == "" || tabelnamesub == "")
                return;
            // The method stops quietly when the document has no header rows or no detail rows,
            // because there is nothing to expand.
            DbArray data_style = da.Getindent(db, code, menuid, tabelname);
            if (data_style.Count() == 0)
                return;
            DbArray data_stylesub = da.Getindentsub(db, code, menuid, tabelnamesub);
            if (data_stylesub.Count() == 0)
                return;
            DbObject data_boxid = da.GetindentBoxid(db, code, menuid, tabelname);
            // PadRight(1) makes an empty boxid one character long, so Substring(0, 1) still works
            // and the check simply fails.
            string check=data_boxid.GetString("boxid").PadRight(1).Substring(0, 1);        
            int boxidmax = 0;
            // Only a boxid starting with "L" seeds the counter from the digits after it; otherwise
            // numbering restarts from 0, so the first new box is "L00001".
            if (check=="L")
                boxidmax = Convert.ToInt32(data_boxid.GetString("boxid").Split('L')[1]);
            
            // Nothing happens unless the sample configuration returns rows and its first row's
            // "sure" is not "False".
            DbArray datadpc = da.Getquotadpzk(db);//查询是否配置菜单样品模块            
            if(datadpc.Count()==0 || datadpc[0].GetString("sure")=="False")
                return;

            DbArray styledp= da.Getquotadpdp(db,code,tabelname);//查询该单据有没有样品
            if (styledp.Count() == 0 || datadpc[0].GetString("sure") == "False")
                return;
            // Builds a quoted, comma-separated list of style ids that appear in both the document
            // and the sample configuration, for example "'A1','B2'", which Getquotadpsub uses as a
            // filter.
            string styledpc = "";
            data_style.ForEach(objsty =>
            {
                datadpc.ForEach(j =>
                {
                    if (j.GetString("style_id") == objsty.GetString("style_id") )
                    {
                        styledpc = styledpc + "'" + SqlText(j.GetString("style_id")) + "',";
                    }
                });
            });                
            // Drops the trailing comma left by the loop above.
            styledpc = styledpc.Remove(styledpc.Length - 1, 1);

            StringBuilder stb = new StringBuilder();
            int iCnt = 0;
            // Each sample style on the document yields one new header row plus detail rows built
            // from its components.
            styledp.ForEach(m =>
            {
                DbArray styledpsub = da.Getquotadpsub(db, m.GetString("style_id"), styledpc);

                // This id becomes the new header row's id and the style_code of every detail row
                // inserted for this style, which links the two tables.
                string id = self.NewId;
                string boxid = "";
                int snum = 0;
                // Increments the counter and left-pads it to five digits after "L", for example 41
                // becomes 42 and gives "L00042"; at 9999 or above no branch matches and boxid
                // stays empty.
                if (boxidmax >= 0 && boxidmax < 9)
                {
                    boxidmax += 1;
                    boxid = "L0000" + boxidmax.ToString();
                }
                if (boxidmax >= 9 && boxidmax < 99)
                {
                    boxidmax += 1;
                    boxid = "L000" + boxidmax.ToString();
                }
                if (boxidmax >= 99 && boxidmax < 999)
                {
                    boxidmax += 1;
                    boxid = "L00" + boxidmax.ToString();

                }
                if (boxidmax >= 999 && boxidmax < 9999)
                {
                    boxidmax += 1;
                    boxid = "L0" + boxidmax.ToString();

                }

                // Components that share a dp_clothing_id with at least one other component are
                // merged into a single detail row per dp_clothing_id.
                List<IGrouping<string, DbObject>> grouplist= styledpsub.GroupBy(x => x.GetString("dp_clothing_id")).Where(x => x.Count() > 1).ToList();
                grouplist.ForEach(y =>
                {
                    System.Collections.Generic.List<DbObject> Typelist = new System.Collections.Generic.List<DbObject>();
                    int summuns = 0;
                    styledpsub.ForEach(g => {
                        if (g.GetString("dp_clothing_id") == y.Key)
                        {
                            Typelist.Add(g);
                        }
                    });
                    // Merged components are taken out of styledpsub so the single-component loop
                    // below does not write them again.
                    styledpsub.RemoveAll(u => u.GetString("dp_clothing_id").Contains(y.Key));
                    Typelist.ForEach(obj =>
                    {
                        data_stylesub.ForEach(i =>
                        {
                            if (i.GetString("clothing_id") == obj.GetString("clothing_id"))
                            {
                                // The quantity is the document row's nums times the component's
                                // nums, for example 3 × 2 = 6, summed over every matching pair in
                                // the group.
                                int tempnums = Convert.ToInt32(i.GetString("nums")) * Convert.ToInt32(obj.GetString("nums"));
                                summuns += tempnums;
                            }
                        });
                    });

                    // Existing detail rows for this code and clothing id are removed before the
                    // aggregated row is inserted, so a rerun replaces them instead of duplicating
                    // them.
                    stb.AppendLine(string.Format("DELETE {2} WHERE code='{0}' AND clothing_id='{1}';", SqlText(code), SqlText(y.Key),tabelnamesub));
                    stb.AppendLine(string.Format(@"insert into {9}(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,
discount,comment)values(
'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',1,'{8}');", self.NewId,
                             SqlText(code),
                             id,
                             SqlText(y.Key),
                             summuns,
                             m.GetValue("j_cost"),
                             m.GetValue("j_price"),
                             m.GetValue("x_price"),
                             SqlText(m.GetString("comment")),
                             tabelnamesub));
                    // snum accumulates every quantity written for this style and becomes the nums
                    // of its header row.
                    snum += summuns;
                });


                // The remaining components map one-to-one to a dp_clothing_id, and each matching
                // document detail row yields its own INSERT.
                styledpsub.ForEach(obj =>
                {
                    bool deleted = false;
                    data_stylesub.ForEach(i =>
                    {
                        if (i.GetString("clothing_id") == obj.GetString("clothing_id"))
                        {
                            int tempnums = Convert.ToInt32(obj.GetString("nums")) * Convert.ToInt32(i.GetString("nums"));
                            snum += tempnums;
                            // The existing rows are deleted once, then an INSERT is appended for
                            // each document row that matches the clothing_id.
                            if (!deleted)
                                stb.AppendLine(string.Format("DELETE {2} WHERE code='{0}' AND clothing_id='{1}';", SqlText(code), SqlText(obj.GetString("dp_clothing_id")),tabelnamesub));
                            deleted = true;
                            stb.AppendLine(string.Format(@"insert into {9}(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,
discount,comment)values(
'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',1,'{8}');", self.NewId,
                            SqlText(code),
                            id,
                            SqlText(obj.GetString("dp_clothing_id")),
                            tempnums,
                            m.GetValue("j_cost"),
                            m.GetValue("j_price"),
                            m.GetValue("x_price"),
                            SqlText(m.GetString("comment")),
                            tabelnamesub));
                        }
                    });
                });
                // The old header row for this style is replaced by one carrying the new id, box
                // number and total quantity snum.
                stb.AppendLine(string.Format("DELETE dbo.{2} WHERE code='{0}' AND style_id='{1}';", SqlText(code), SqlText(m.GetString("style_id")),tabelname));
                stb.AppendLine(string.Format(@"insert into {9}(id,code,boxid,style_id,x_price,discount,nums,j_price,j_cost,comment)
values('{0}','{1}','{2}','{3}','{4}',1,'{5}','{6}','{7}','{8}');",
         id,
         SqlText(code),
         boxid,
         SqlText(m.GetString("style_id")),
         m.GetValue("x_price"),
         snum,
         m.GetValue("j_price"),
         m.GetValue("j_cost"),
         SqlText(m.GetString("comment")),tabelname));
                // After every 100 styles the accumulated SQL runs in its own transaction, and the
                // buffer and counter are reset.
                iCnt++;
                if (iCnt == 100)
                {
                    db.BeginTransaction();
                    db.Execute(stb.ToString());
                    db.Commit();
                    stb.Clear();
                    iCnt = 0;
                }
            });
            // Any statements left from a final batch of fewer than 100 styles are executed here.
            if (stb.ToString() != "")
            {
                db.BeginTransaction();
                db.Execute(stb.ToString());
                db.Commit();
            }
        }
    }
}
