/*
 * Builds column layouts for in-memory tables. Each public method returns a newly allocated list of
 * MemTableFieldEntity objects, one per column. Each entry pairs a column name with a
 * MemTableFieldType, and string columns (plus two FLargeint ones) also get a numeric third
 * argument. The class holds no fields, so the methods share no state and can be called in any
 * order, any number of times, and each call builds new entries. Every list is filled by one or two
 * AddRange calls on array literals, so a column's zero-based index is fixed by where it appears in
 * the literal. Several Ref layouts are near copies of one another that differ in only a few
 * columns.
 */
using System.Collections.Generic;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.fields
{
     /// <summary>
     /// Has no fields and no constructor logic, so any instance works as well as any other. Two
     /// calls to the same method on different instances yield lists with the same names, types and
     /// third arguments in the same order.
     /// </summary>
     public class DAMemTableFields
    {
         /// <summary>
         /// Returns 23 columns. It is the only Ref layout with supplierid and supplier_name at
         /// indexes 5 and 6, where the later Ref layouts have setdepot_id and setdepot_name. It is
         /// also the only one whose code column takes 50 rather than 100 as third argument.
         /// Counting from zero, id is index 0, set_date index 4, znums index 9 and wms_name index
         /// 22.
         /// </summary>
         public List<MemTableFieldEntity> GetRefProductFields()
         {
             // A new list is built on every call, so a caller that adds, removes or reorders
             // columns changes only its own copy and not the result of any later call.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // AddRange copies the array's elements into the list in initializer order, so list
             // position equals literal position. Nothing here checks for repeated names: writing a
             // name that is already present gives two entries with that name.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("supplierid", MemTableFieldType.FString, 100),new MemTableFieldEntity("supplier_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("refnums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("salestype", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("wms_name", MemTableFieldType.FString, 100)
                 });
             // The result is never null and never empty, because the literal above always supplies
             // its 23 entries.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 27 columns, the widest of the Ref layouts. Compared with
         /// GetRefSellFromQuotaFields it adds cznums, refsums, sell_nums, sell_sums, xp_cynums and
         /// pf_cynums and drops cynums. It also ends at comment, with no wms_name column.
         /// </summary>
         public List<MemTableFieldEntity> GetRefQuotaFromIndentFields()
         {
             // Starts empty; the single AddRange below supplies every column, so the count is
             // exactly the literal's 27 entries.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // Counts use FInteger and money totals use FCurrency, in pairs such as
             // sell_nums/sell_sums. Because cznums sits directly after znums, spsums moves to
             // index 11, one later than its index 10 in GetRefProductFields.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("setdepot_id", MemTableFieldType.FString, 100),new MemTableFieldEntity("setdepot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cznums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("refnums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("refsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("sell_nums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("sell_sums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("xp_cynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("pf_cynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("salestype", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300)
                 });
             // Returned as built. Callers reading by position must use this list's own indexes,
             // since they differ from the other Ref layouts after znums.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 23 columns with the same names, types, third arguments and order as
         /// GetRefOutIndentSetFromOutIndentSetFields. The two literals are separate, so editing one
         /// leaves the other unchanged.
         /// </summary>
         public List<MemTableFieldEntity> GetRefSellFromQuotaFields()
         {
             // Created fresh per call, like every list in this class.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // This literal differs from GetRefProductFields only at indexes 5 and 6
             // (setdepot_id/setdepot_name instead of the supplier pair) and in code's third
             // argument, which is 100 here. Indexes 7 through 22 hold the same columns in both.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("setdepot_id", MemTableFieldType.FString, 100),new MemTableFieldEntity("setdepot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("refnums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("salestype", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("wms_name", MemTableFieldType.FString, 100)
                 });
             // Always 23 entries, ending with wms_name at index 22.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 22 columns: the GetRefSellFromQuotaFields layout without salestype. Every
         /// column after cynums therefore sits one index earlier. For example, cr_name is index 13
         /// here and index 14 in GetRefSellFromQuotaFields, and wms_name is 21 here and 22 there.
         /// </summary>
         public List<MemTableFieldEntity> GetRefMoveFromMovePlanFields()
         {
             // The list only holds what the single AddRange below adds.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // cynums at index 12 is followed directly by cr_name, because this literal has no
             // salestype entry.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("setdepot_id", MemTableFieldType.FString, 100),new MemTableFieldEntity("setdepot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("refnums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("wms_name", MemTableFieldType.FString, 100)
                 });
             // Always 22 entries.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns the same 22-column layout as GetRefMoveFromMovePlanFields, with no salestype,
         /// identical names, types, third arguments and order. It is built from its own literal, so
         /// the two can drift apart if only one is edited.
         /// </summary>
         public List<MemTableFieldEntity> GetRefMSellFromMovePlanFields()
         {
             // A new list per call; nothing is cached between calls.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // Index 5 is setdepot_id and index 7 is depotid. Both are FString with third argument
             // 100, like the matching name columns beside them.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("setdepot_id", MemTableFieldType.FString, 100),new MemTableFieldEntity("setdepot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("refnums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("wms_name", MemTableFieldType.FString, 100)
                 });
             // Always 22 entries, ending with wms_name at index 21.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 25 columns: the GetRefSellFromQuotaFields layout with jpsums (FCurrency) and
         /// cznums (FInteger) inserted after spsums. This pushes refnums from index 11 to index 13,
         /// and wms_name ends up at index 24.
         /// </summary>
         public List<MemTableFieldEntity> GetRefOutIndentChkFromOutIndentSQFields()
         {
             // Built fresh so the 25 entries belong to this call only.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // cznums here comes after spsums and jpsums. In GetRefQuotaFromIndentFields it comes
             // right after znums, so the same name has a different index in the two lists (12
             // here, 10 there).
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("setdepot_id", MemTableFieldType.FString, 100),new MemTableFieldEntity("setdepot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("jpsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("cznums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("refnums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("salestype", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("wms_name", MemTableFieldType.FString, 100)
                 });
             // Always 25 entries.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 23 columns identical in every respect and in order to
         /// GetRefSellFromQuotaFields. It is a separate literal, so a change there is not reflected
         /// here.
         /// </summary>
         public List<MemTableFieldEntity> GetRefOutIndentSetFromOutIndentSetFields()
         {
             // The list is empty until the AddRange below runs.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // The literal runs id, states, code, selltype, set_date, then the setdepot pair at
             // 5–6 and the depot pair at 7–8, followed by the counts, amounts, audit names and
             // dates, bill, comment and wms_name.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("setdepot_id", MemTableFieldType.FString, 100),new MemTableFieldEntity("setdepot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("refnums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("salestype", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("wms_name", MemTableFieldType.FString, 100)
                 });
             // Always 23 entries.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 18 columns. It is the only Ref layout with no count or amount columns such as
         /// znums or spsums. In place of the setdepot pair it has a single d_type_name string
         /// between set_date and depotid, so depotid is index 6 here instead of 7.
         /// </summary>
         public List<MemTableFieldEntity> GetRefInventoryFromInventoryTzFields()
         {
             // Fresh list; callers may extend it freely.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // After depot_name at index 7, the list moves straight to salestype at index 8 and
             // then the creator, check and confirm name/date pairs. It ends with bill, comment and
             // wms_name at indexes 15 to 17.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("d_type_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("salestype", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100), 
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime), 
                   new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("wms_name", MemTableFieldType.FString, 100)
                 });
             // Always 18 entries.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 36 columns. The numbered p columns take no third argument and their types vary
         /// one by one: p1001–p1004 FInteger, p1005 FBoolean, p1006–p1009 FCurrency, p1010
         /// FInteger, p1011 FCurrency, p1012 FInteger, p1013 FBoolean, p1014 FCurrency, p1015
         /// FBoolean, p1016 FCurrency. Check each type before reading a value.
         /// </summary>
         public List<MemTableFieldEntity> GetVipType()
         {
             // The list starts empty and holds only the entries of the single literal below.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // The numbered names jump from p1016 to p1024, with byarea (FBoolean) between them,
             // so p1024 is index 30. The trailing comma after ticket_nums is legal in a C# array
             // initializer and adds no element.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("param_default", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("param_card", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("vipcentum", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("vipstore", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("update_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                    new MemTableFieldEntity("p1001", MemTableFieldType.FInteger),
                    new MemTableFieldEntity("p1002", MemTableFieldType.FInteger),
                    new MemTableFieldEntity("p1003", MemTableFieldType.FInteger),
                    new MemTableFieldEntity("p1004", MemTableFieldType.FInteger),
                    new MemTableFieldEntity("p1005", MemTableFieldType.FBoolean),
                    new MemTableFieldEntity("p1006", MemTableFieldType.FCurrency),
                    new MemTableFieldEntity("p1007", MemTableFieldType.FCurrency),
                    new MemTableFieldEntity("p1008", MemTableFieldType.FCurrency),
                    new MemTableFieldEntity("p1009", MemTableFieldType.FCurrency),
                    new MemTableFieldEntity("p1010", MemTableFieldType.FInteger),
                    new MemTableFieldEntity("p1011", MemTableFieldType.FCurrency),
                    new MemTableFieldEntity("p1012", MemTableFieldType.FInteger),
                    new MemTableFieldEntity("p1013", MemTableFieldType.FBoolean),
                    new MemTableFieldEntity("p1014", MemTableFieldType.FCurrency),
                    new MemTableFieldEntity("p1015", MemTableFieldType.FBoolean),
                    new MemTableFieldEntity("p1016", MemTableFieldType.FCurrency),
                    new MemTableFieldEntity("byarea", MemTableFieldType.FBoolean),
                    new MemTableFieldEntity("p1024", MemTableFieldType.FBoolean),
                    new MemTableFieldEntity("p1025", MemTableFieldType.FBoolean),
                    new MemTableFieldEntity("p1026", MemTableFieldType.FCurrency),
                    new MemTableFieldEntity("ticket_id", MemTableFieldType.FString, 100),
                    new MemTableFieldEntity("ticket_name", MemTableFieldType.FString, 200),
                    new MemTableFieldEntity("ticket_nums", MemTableFieldType.FInteger),
                   
                 });
             // Always 36 entries, ending with ticket_id, ticket_name and ticket_nums at indexes 33
             // to 35.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 12 columns from two AddRange calls: 10 from the first literal and brand_code
         /// and brand_name from the second, at indexes 10 and 11. byrate and bycentum are FBoolean,
         /// while vipcentum, the last entry of the first group, is FCurrency.
         /// </summary>
         public List<MemTableFieldEntity> GetVipBrandSet()
         {
             // One list receives both AddRange calls, so the result is their concatenation.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // viptype_id and brand_id both take 50 as third argument, the same value id uses.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("viptype_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("brand_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("byrate", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("bycentum", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("update_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("vipcentum", MemTableFieldType.FCurrency),
                 });

             // This call always runs after the first, so brand_code and brand_name always follow
             // vipcentum. Moving an entry between the two literals changes its index, not the set
             // of columns.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                    new MemTableFieldEntity("brand_code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("brand_name", MemTableFieldType.FString, 100),
                 });
             // Always 12 entries.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns the largest VIP layout, built from two AddRange calls, with brand-free person
         /// and profile columns first and account and depot columns after. Both depot_id (FString,
         /// 50) in the first group and depotid (FString, 100) in the second are present as distinct
         /// names, as are employe_id and employe_name.
         /// </summary>
         public List<MemTableFieldEntity> GetVipUser()
         {
             // A single list collects both groups in order.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // Birth data appears as separate FInteger st_birth_year, st_birth_month and
             // st_birth_day columns, a st_birthday FDate and a by_age FInteger. Nothing in this
             // layout links them. The largest third argument in this method is 1000, used by
             // st_xingquaihao, st_xiaihuati, st_pay, st_hope_gift and st_hope_service.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("vipcode", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("mobtel", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("vipcard_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("depot_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("employe_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("expvip_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_sex", MemTableFieldType.FString, 20),
                   new MemTableFieldEntity("st_weixin", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_lx_qq", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_profession", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_lx_email", MemTableFieldType.FString, 200),
                   new MemTableFieldEntity("st_idencard", MemTableFieldType.FString, 200),
                   new MemTableFieldEntity("st_address", MemTableFieldType.FString, 500),
                   new MemTableFieldEntity("st_birth_year", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("st_birth_month", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("st_birth_day", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("st_birthday", MemTableFieldType.FDate),
                   new MemTableFieldEntity("by_age", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("image_url", MemTableFieldType.FString, 200),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 500),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("update_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("lastbuydate", MemTableFieldType.FDate),

                   new MemTableFieldEntity("baby_name1", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("baby_sex1", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("baby_birth1", MemTableFieldType.FDate),
                   new MemTableFieldEntity("baby_name2", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("baby_sex2", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("baby_birth2", MemTableFieldType.FDate),

                   new MemTableFieldEntity("st_tixing", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_changhe", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_fuse", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_lianggan", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_wuguanlunkuo", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_lengnuan", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_xihuanyanse", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_xingquaihao", MemTableFieldType.FString, 1000),
                   new MemTableFieldEntity("st_xiaihuati", MemTableFieldType.FString, 1000),
                   new MemTableFieldEntity("st_jihuidian", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_dongjing", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_name1", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_guanxi1", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_birth1", MemTableFieldType.FDate),
                   new MemTableFieldEntity("st_qinyou_comment1", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("st_qinyou_name2", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_guanxi2", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_birth2", MemTableFieldType.FDate),
                   new MemTableFieldEntity("st_qinyou_comment2", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("st_qinyou_name3", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_guanxi3", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_birth3", MemTableFieldType.FDate),
                   new MemTableFieldEntity("st_qinyou_comment3", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("st_qinyou_name4", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_guanxi4", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_qinyou_birth4", MemTableFieldType.FDate),
                   new MemTableFieldEntity("st_qinyou_comment4", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("st_province", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_city", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_district", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_usertype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_tzname", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_region", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("st_likestyle", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_uppersize", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_lowersize", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_pay", MemTableFieldType.FString, 1000),
                   new MemTableFieldEntity("st_grab", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_apply", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_minprice", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("st_maxprice", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("st_recommend", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_height", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_weight", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_xiongwei", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_yaowei", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_tunwei", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("st_education", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_shoesize", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_shengfen", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_chengshi", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_xianqu", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("st_hope_gift", MemTableFieldType.FString, 1000),
                   new MemTableFieldEntity("st_hope_service", MemTableFieldType.FString, 1000),
                   new MemTableFieldEntity("sms_phone", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("pwd_lb_vipcode", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("pwd_lb_mobtel", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("pwd_lb_sms_phone", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("by_birth_lunar", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("vipuser_leve_update", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("vip_discount", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("webchat_name", MemTableFieldType.FString, 100), 
                 });

             // Appended after webchat_name, so every entry here comes after the whole first group.
             // Counts such as account_sums and balance are FCurrency, fbuy_date is FDate and
             // registtime is FDateTime. The st_qinyou columns above repeat a
             // name/guanxi/birth/comment group for suffixes 1 to 4, and a fifth would need four
             // entries in that pattern.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("employe_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("viptype_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("viptype_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("expvip_code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("account_sums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("account_centum", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("account_amount", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("account_money", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("param_way_scale", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("centum", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("balance", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("waysums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("emp_depot_name", MemTableFieldType.FString,200),
                   new MemTableFieldEntity("fbuy_code", MemTableFieldType.FString,200),
                   new MemTableFieldEntity("fbuy_date", MemTableFieldType.FDate),
                   new MemTableFieldEntity("fbuysums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("fbuy_depotid", MemTableFieldType.FString,200),
                   new MemTableFieldEntity("fbuy_d_name", MemTableFieldType.FString,200),

                   new MemTableFieldEntity("account_spsums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("account_fcalcsums", MemTableFieldType.FCurrency),

                   new MemTableFieldEntity("last_depot", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("finance_states", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cremp_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("crdepot_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("crdepotid", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("registtime", MemTableFieldType.FDateTime),
                 });

             // Never null; the two literals always contribute their entries, ending with
             // registtime.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 20 columns: 17 from the first literal and type_code, type_name and dtype_name
         /// from the second, at indexes 17 to 19. p1001–p1004 are FInteger, the same names and
         /// types used in GetVipType. The list carries both an up_date/up_name pair and an
         /// update_date/update_name pair.
         /// </summary>
         public List<MemTableFieldEntity> GetVipCard()
         {
             // Fresh list, filled by the two AddRange calls below in order.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // dtype is FInteger at index 3. viptype_id and vipuser_id take 50 as third argument.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("dtype", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("viptype_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("vipuser_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("p1001", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("p1002", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("p1003", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("p1004", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("up_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("up_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("update_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                 });

             // dtype_name takes 30 as third argument, the smallest used in this method, and is
             // always the last entry.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("type_code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("type_name", MemTableFieldType.FString, 100),
                     new MemTableFieldEntity("dtype_name", MemTableFieldType.FString, 30),
                 });
             // Always 20 entries.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 13 columns: 11 from the first literal plus type_code and type_name at indexes
         /// 11 and 12. beg_centum and end_centum are both FCurrency, and boxid is FInteger at index
         /// 2.
         /// </summary>
         public List<MemTableFieldEntity> GetVipTypeDis()
         {
             // The list is empty until the first AddRange.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // This group has no states column; it goes from id straight to brand_id and boxid.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("brand_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("boxid", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("viptype_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("beg_centum", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("end_centum", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("update_name", MemTableFieldType.FString, 100),
                 });

             // Adds only two entries. The blank line and trailing comma inside the initializer add
             // nothing.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("type_code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("type_name", MemTableFieldType.FString, 100),
                 
                 });

             // Always 13 entries.
             return RecordColulmName;
         }

         /// <summary>
         /// Returns 11 columns from a single AddRange, with no states and no viptype_id.
         /// beg_discount, end_discount and discount are FCurrency, and code takes 50 as third
         /// argument.
         /// </summary>
         public List<MemTableFieldEntity> GetVipTypeDisub()
         {
             // Filled only by the literal below.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // Audit columns follow the order cr_date, cr_name, update_date, update_name, date
             // before name, the reverse of most layouts in this class.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("boxid", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("beg_discount", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("end_discount", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("discount", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("update_name", MemTableFieldType.FString, 100),
                 });

           // Always 11 entries.
           return RecordColulmName;
         }

         /// <summary>
         /// Returns 37 columns from a single AddRange. Workflow state is held as FInteger chk_sure
         /// and sure alongside user, name and date columns for each step. Flags such as
         /// by_novip_dis and by_presell are FBoolean. price_type is FString with third argument 20,
         /// unlike pricetype in GetSalesProDepotFields, which is FInteger.
         /// </summary>
         public List<MemTableFieldEntity> GetSalesProFields()
         {
             // New per call, so flags added by one caller never leak into another.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // vdis_order is FInteger and zs_sales is FCurrency among the FBoolean flags.
             // by_nocentum is the last entry and has no trailing comma, so appending another entry
             // needs a comma after it.
             RecordColulmName.AddRange(
                 new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("runstate", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("dtype", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("sales_name", MemTableFieldType.FString,200),
                   new MemTableFieldEntity("sales_type", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("sales_run_type", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("begdate", MemTableFieldType.FDate),
                   new MemTableFieldEntity("enddate", MemTableFieldType.FDate),
                   new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("chk_sure", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("chk_user", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("sure", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("sure_user", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("update_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("by_novip_dis", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("price_type", MemTableFieldType.FString,20),
                   new MemTableFieldEntity("by_scprice", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("by_xprice_run", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("vdis_order", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("by_sprice_run", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("zs_sales", MemTableFieldType.FCurrency),

                   new MemTableFieldEntity("by_presell", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("by_presell_on", MemTableFieldType.FBoolean),

                   new MemTableFieldEntity("by_orgprice", MemTableFieldType.FBoolean),

                   new MemTableFieldEntity("by_card_run", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("by_no_ticket", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("by_nocentum", MemTableFieldType.FBoolean)
                  
                 });

             // Always 37 entries, with by_nocentum at index 36.
             return RecordColulmName;
         }

        /// <summary>
        /// Returns 9 columns: 7 from the first literal and depotid and depot_name at indexes 7 and
        /// 8. Both depot_id (third argument 50) and depotid (100) are present as separate columns.
        /// </summary>
        public List<MemTableFieldEntity> GetSalesProDepotFields()
        {
             // Starts empty; both AddRange calls add to it.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // sc_scale is FCurrency and pricetype is FInteger. This group ends with cr_name and
             // cr_date and has no update columns.
             RecordColulmName.AddRange(
                 new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("depot_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("sc_scale", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("pricetype", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                 });

             // Runs second, so the depot name pair always ends the list.
             RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100)
                 });

            // Always 9 entries.
            return RecordColulmName;
        }

        /// <summary>
        /// Returns 34 columns: 31 from the first literal plus three *_name strings at indexes 31 to
        /// 33. It is the only method here that uses FTime, for begintime and endtime, next to the
        /// FDate columns begdate and enddate.
        /// </summary>
        public List<MemTableFieldEntity> GetSalesProactFields()
        {
             // One list for both groups.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();
             // act_params takes 2000 as third argument, the largest in this method. byallvipuser,
             // byallstyle and byallassistyle are FBoolean here, and the second literal adds
             // same-named string columns with a _name suffix.
             RecordColulmName.AddRange(
                 new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("code", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("boxid", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("act_id", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("act_name", MemTableFieldType.FString,300),
                   new MemTableFieldEntity("act_params", MemTableFieldType.FString,2000),
                   new MemTableFieldEntity("bygive", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("byassist", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("byticket", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("byprice_style", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("byallstyle", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("byallassistyle", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("byallgivestyle", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("byallvipuser", MemTableFieldType.FBoolean),

                   new MemTableFieldEntity("byvipfilter", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("vipfilter_id", MemTableFieldType.FString, 50),
                   new MemTableFieldEntity("vipfilter_text", MemTableFieldType.FString,300),

                   new MemTableFieldEntity("byvip_discount", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("byvip_centum", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("bydateset", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("bytimeset", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("begdate", MemTableFieldType.FDate),
                   new MemTableFieldEntity("enddate", MemTableFieldType.FDate),
                   new MemTableFieldEntity("begintime", MemTableFieldType.FTime),
                   new MemTableFieldEntity("endtime", MemTableFieldType.FTime),
                 


                   new MemTableFieldEntity("cr_name", MemTableFieldType.FString,100),
                   new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                   new MemTableFieldEntity("selltype", MemTableFieldType.FString,100),
                   new MemTableFieldEntity("m_sums", MemTableFieldType.FCurrency),
                   new MemTableFieldEntity("bystylookst", MemTableFieldType.FBoolean),
                   new MemTableFieldEntity("bystylookgt", MemTableFieldType.FBoolean)
                 });

            // Appended after bystylookgt, so byallvipuser_name is index 31 and byallassistyle_name
            // index 33.
            RecordColulmName.AddRange(
               new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("byallvipuser_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("byallstyle_name", MemTableFieldType.FString, 100),
                   new MemTableFieldEntity("byallassistyle_name", MemTableFieldType.FString, 100),
                 });
            // Always 34 entries.
            return RecordColulmName;
        }

        /// <summary>
        /// Returns 39 columns: 37 from the first literal, then d_type_name and boxid. The five
        /// p_*_backrate columns use the prefixes dh, bh, ph, dx and md, the same as the five
        /// p_*_dis columns in GetMerchantDisSellParams. All ten are FCurrency.
        /// </summary>
        public List<MemTableFieldEntity> GetMerchantSellParams()
        {
             // Fresh list for each call.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();

             // Money columns such as p_xysums and jx_sell_sums are FCurrency, date columns such as
             // p_pfdate and p_htenddate are FDate, p_th_day is FInteger, and p_zb_set, p_wt_th and
             // p_lk_kc are FBoolean.
             RecordColulmName.AddRange(new MemTableFieldEntity[] 
             {
                 new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("merchantid", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("m_type", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("s_name", MemTableFieldType.FString, 200),
                 new MemTableFieldEntity("helpid", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_area", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("comment", MemTableFieldType.FString,300),
                 new MemTableFieldEntity("cr_name", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("update_name", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("p_xysums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_djsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_pzsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_pfsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_pfdate", MemTableFieldType.FDate),
                 new MemTableFieldEntity("p_fhsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_sphksums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_fhdate", MemTableFieldType.FDate),
                 new MemTableFieldEntity("p_htbegdate", MemTableFieldType.FDate),
                 new MemTableFieldEntity("p_htenddate", MemTableFieldType.FDate),
                 new MemTableFieldEntity("p_zb_set", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("p_wt_th", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("p_lk_kc", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("p_th_day", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("p_dh_backrate", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_bh_backrate", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_ph_backrate", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_dx_backrate", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_md_backrate", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("jx_quota_sums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("jx_sell_sums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_msell_date", MemTableFieldType.FDate),
                 new MemTableFieldEntity("p_msell_sums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("jx_msell_sums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("djkj_scale", MemTableFieldType.FCurrency),
             });

             // boxid here is FInteger with no third argument and lands at index 38, after
             // d_type_name at 37. The blank line inside the braces adds nothing.
             RecordColulmName.AddRange(new MemTableFieldEntity[] 
             {
                 new MemTableFieldEntity("d_type_name", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("boxid", MemTableFieldType.FInteger),
                
             });
            // Always 39 entries.
            return RecordColulmName;
        }

        /// <summary>
        /// Returns 14 columns: 12 from the first literal and brand_code and brand_name at indexes
        /// 12 and 13. There is no states column.
        /// </summary>
        public List<MemTableFieldEntity> GetMerchantDisSellParams()
        {
             // Both AddRange calls add to this one list.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();

             // The five discount columns sit at indexes 3 to 7, in the order dh, bh, ph, dx, md.
             RecordColulmName.AddRange(new MemTableFieldEntity[] 
             {
                 new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("code", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("brand_id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("p_dh_dis", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_bh_dis", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_ph_dis", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_dx_dis", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("p_md_dis", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("update_name", MemTableFieldType.FString, 100),

             });
            // Runs after the first call, so the brand pair always closes the list.
            RecordColulmName.AddRange(
                      new MemTableFieldEntity[] 
                 {
                 new MemTableFieldEntity("brand_code", MemTableFieldType.FString, 100),
                     new MemTableFieldEntity("brand_name", MemTableFieldType.FString, 100),
                 
                 });
            // Always 14 entries.
            return RecordColulmName;
        }

        /// <summary>
        /// Returns 23 columns from a single literal. Each workflow step has a state column
        /// (chk_sure or sure, FInteger), then user, name, date and comment. set_date is FDate here.
        /// </summary>
        public List<MemTableFieldEntity> Getu_pricefollow()
        {
             // Filled only by the AddRange below.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();

             // bill comes before states, so states is index 3 here rather than index 1 as in most
             // layouts in this class. The two blank lines after set_text add no entries.
             RecordColulmName.AddRange(new MemTableFieldEntity[] 
             {
                 new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("d_type", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("set_date", MemTableFieldType.FDate),
                 new MemTableFieldEntity("set_text", MemTableFieldType.FString, 300),


                 new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("chk_sure", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("chk_user", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("chk_comment", MemTableFieldType.FString, 300),
                 new MemTableFieldEntity("sure", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("sure_user", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("sure_comment", MemTableFieldType.FString, 300),
                 new MemTableFieldEntity("comment", MemTableFieldType.FString, 300),
                 new MemTableFieldEntity("update_name", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime)
             });

            // Always 23 entries, ending with update_date.
            return RecordColulmName;
        }

        /// <summary>
        /// Returns 45 columns: 44 from the first literal and depot_name appended at index 44.
        /// set_date is FDateTime here, not FDate as in the Ref layouts, so the same column name has
        /// a different type depending on which method built the list.
        /// </summary>
        public List<MemTableFieldEntity> Getu_retail()
        {
            // Fresh list; both AddRange calls write into it.
            List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();

            // crdate at index 16 and cr_date at index 28 are separate columns with distinct names,
            // both FDateTime. retail_temperature is FCurrency, and yssums, xjsums, shsums and
            // odsums close the group as FCurrency.
            RecordColulmName.AddRange(new MemTableFieldEntity[] 
             {
                 new MemTableFieldEntity("id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("d_type", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("depot_id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("merchant_id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("vip_id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("set_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("dnums", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("xpsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("jcsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("jpsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("crdate", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("chk_sure", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("chk_user", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("chk_comment", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("sure", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("sure_user", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("sure_comment", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("salestype", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("cr_user", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("update_name", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("retail_class", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("retail_weather", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("retail_temperature", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("retail_receipt", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("retail_card", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("comment", MemTableFieldType.FString,500),
                 new MemTableFieldEntity("wms_name", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("yssums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("xjsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("shsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("odsums", MemTableFieldType.FCurrency),
             });

            // The one-element array puts depot_name after odsums. depot_id at index 6 is still a
            // separate column.
            RecordColulmName.AddRange(
                     new MemTableFieldEntity[] {new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 100)});


            // Always 45 entries.
            return RecordColulmName;
        }


        /// <summary>
        /// Returns 78 columns: 76 from the first literal, then rptsizegrp_name and supplier_name at
        /// indexes 76 and 77. id and the foreign id columns brand_id, sizegroup_id, rptsizegrp_id
        /// and supplier_id take 36 as third argument. The other layouts use 50 for id.
        /// </summary>
        public List<MemTableFieldEntity> Getb_style_fields()
        {
             // One list for both groups.
             List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();

             // st_price is FString while j_price, x_price, pj_price, px_price, j_cost and h_cost
             // are FCurrency. st_weight is FCurrency here but FString in GetVipUser. style_label
             // takes 3000 as third argument, the largest in this class.
             RecordColulmName.AddRange(new MemTableFieldEntity[] 
             {
                 new MemTableFieldEntity("id", MemTableFieldType.FString, 36),
                 new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("styleid", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("s_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("helpid", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("brand_id", MemTableFieldType.FString, 36),
                 new MemTableFieldEntity("st_brand", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_year", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_month", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_dl", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_xl", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_cloth", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_xz", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_type", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_sex", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_pitch", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_patern", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_bd", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_selltype", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_form", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_stylist", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("st_price", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("j_price", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("x_price", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("pj_price", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("px_price", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("j_cost", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("h_cost", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("unit", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("comment", MemTableFieldType.FString,300),
                 new MemTableFieldEntity("cr_name", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("update_name", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("image_url", MemTableFieldType.FString,200),
                 new MemTableFieldEntity("style_label", MemTableFieldType.FString,3000),
                 new MemTableFieldEntity("sizegroup_id", MemTableFieldType.FString, 36),
                 new MemTableFieldEntity("rptsizegrp_id", MemTableFieldType.FString, 36),
                 new MemTableFieldEntity("st_material", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_template", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_element", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_colour", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_clothlen", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_outside", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_thickness", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_buyer", MemTableFieldType.FString, 500),

                 new MemTableFieldEntity("st_dh_month", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_dh_type", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_dh_date", MemTableFieldType.FDate),

                 new MemTableFieldEntity("st_attribute", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_color_system", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("st_color_block", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("supplier_id", MemTableFieldType.FString, 36),
                 new MemTableFieldEntity("st_wl", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("st_ages", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_mbtype", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_sell_label", MemTableFieldType.FString,500),
                 new MemTableFieldEntity("st_produces", MemTableFieldType.FString,500),

                 new MemTableFieldEntity("st_ec1", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("st_ec2", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("st_ec3", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("st_weight", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("st_htdate", MemTableFieldType.FDate),
                 new MemTableFieldEntity("st_deser", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_supplier1", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_supplier2", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_supplier3", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_supplier4", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_sup_stycode", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("st_sup_styprice", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("st_sup_stydis", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("st_sup_stycard", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("ext_sty_tuan", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("ext_sty_kxing", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("ext_sty_uxing", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("limit_nums", MemTableFieldType.FCurrency)
             });

             // Appended after limit_nums. Both added columns take 300 as third argument, unlike
             // the 100 used for most names.
             RecordColulmName.AddRange(
                     new MemTableFieldEntity[] {  new MemTableFieldEntity("rptsizegrp_name", MemTableFieldType.FString,300),
                     new MemTableFieldEntity("supplier_name", MemTableFieldType.FString,300)});


            // Always 78 entries.
            return RecordColulmName;
        }

        /// <summary>
        /// Returns 15 columns. It holds both the beg_centum/end_centum pair found in GetVipTypeDis
        /// and the beg_discount/end_discount/discount columns found in GetVipTypeDisub, plus
        /// viptype_name at index 14. id and viptype_id take 36 as third argument.
        /// </summary>
        public List<MemTableFieldEntity> Getvip_typedis_rule_fields()
        {
            // Filled by the two AddRange calls below.
            List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();

            // Column order: id, states, boxid, viptype_id, then the centum range at 4–5 and the
            // discount columns at 6–8, followed by comment and the audit pairs.
            RecordColulmName.AddRange(new MemTableFieldEntity[] 
             {
                new MemTableFieldEntity("id", MemTableFieldType.FString, 36),
                new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                new MemTableFieldEntity("boxid", MemTableFieldType.FInteger),
                new MemTableFieldEntity("viptype_id", MemTableFieldType.FString, 36),
                new MemTableFieldEntity("beg_centum", MemTableFieldType.FCurrency),
                new MemTableFieldEntity("end_centum", MemTableFieldType.FCurrency),
                new MemTableFieldEntity("beg_discount", MemTableFieldType.FCurrency),
                new MemTableFieldEntity("end_discount", MemTableFieldType.FCurrency),
                new MemTableFieldEntity("discount", MemTableFieldType.FCurrency),
                new MemTableFieldEntity("comment", MemTableFieldType.FString,300),
                new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                new MemTableFieldEntity("cr_name", MemTableFieldType.FString,100),
                new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                new MemTableFieldEntity("update_name", MemTableFieldType.FString,100),
             });

            // Adds the single viptype_name entry, always last.
            RecordColulmName.AddRange(
                    new MemTableFieldEntity[] 
                 {
                 new MemTableFieldEntity("viptype_name", MemTableFieldType.FString, 300),
                 });

            // Always 15 entries.
            return RecordColulmName;
        }


        /// <summary>
        /// Returns 66 columns: 59 from the first literal plus 7 from the second. It is the only
        /// method using FLargeint, for id, cz_id, setmerchant_id, setdepot_id, depot_id and
        /// merchant_id. The second group adds FString columns with similar names (setdepotid,
        /// depotid), so each id exists in both an FLargeint and an FString form under different
        /// names.
        /// </summary>
        public List<MemTableFieldEntity> create_u_moveplan_fields()
        {
            
            // Fresh list; the two literals are concatenated into it in order.
            List<MemTableFieldEntity> RecordColulmName = new List<MemTableFieldEntity>();

            // id and cz_id pass 100 as a third argument with FLargeint, while the other FLargeint
            // entries pass none. set_date and get_date are FDateTime, and backrate is FCurrency
            // beside backdate as FDateTime.
            RecordColulmName.AddRange(new MemTableFieldEntity[] 
             {
                 new MemTableFieldEntity("id", MemTableFieldType.FLargeint, 100),
                 new MemTableFieldEntity("states", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("code", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("bill", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("cz_id", MemTableFieldType.FLargeint, 100),
                 new MemTableFieldEntity("cz_code", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("type_id", MemTableFieldType.FString, 50),
                 new MemTableFieldEntity("d_type", MemTableFieldType.FInteger),
               
                 new MemTableFieldEntity("setmerchant_id", MemTableFieldType.FLargeint),
                 new MemTableFieldEntity("setdepot_id", MemTableFieldType.FLargeint),

                 new MemTableFieldEntity("depot_id", MemTableFieldType.FLargeint),
                 new MemTableFieldEntity("merchant_id", MemTableFieldType.FLargeint),


                 new MemTableFieldEntity("set_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("get_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("znums", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("spsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("xpsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("jcsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("jpsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("crdate", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("comment", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("chk_sure", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("chk_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("chk_user", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("chk_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("chk_comment", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("sure", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("sure_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("sure_user", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("sure_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("cr_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("cr_user", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("cr_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("sure_comment", MemTableFieldType.FString, 500),
                 new MemTableFieldEntity("update_name", MemTableFieldType.FString,100),
                 new MemTableFieldEntity("update_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("backrate", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("backdate", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("selltype", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("refnums", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("refstates", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("getselltype", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("ov_sure", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("ov_name", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("ov_date", MemTableFieldType.FDateTime),
                 new MemTableFieldEntity("getspsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("getxpsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("getjpsums", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("get_x_price", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("get_discount", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("get_s_price", MemTableFieldType.FCurrency),
                 new MemTableFieldEntity("byref", MemTableFieldType.FBoolean),
                 new MemTableFieldEntity("wms_states", MemTableFieldType.FInteger),
                 new MemTableFieldEntity("salestype", MemTableFieldType.FString, 300),
                 new MemTableFieldEntity("get_address", MemTableFieldType.FString, 300),
                 new MemTableFieldEntity("get_name", MemTableFieldType.FString, 10),
                 new MemTableFieldEntity("get_phone", MemTableFieldType.FString, 100),
                 new MemTableFieldEntity("exp_name", MemTableFieldType.FString, 10),
                 new MemTableFieldEntity("exp_number", MemTableFieldType.FString, 10),
             });


            // Runs after exp_number, so dfnums is index 59, wms_name 61 and depot_name 65. Every
            // string here takes 300 as third argument.
            RecordColulmName.AddRange(
                    new MemTableFieldEntity[] 
                 {
                   new MemTableFieldEntity("dfnums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("dfcynums", MemTableFieldType.FInteger),
                   new MemTableFieldEntity("wms_name", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("setdepotid", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("setdepot_name", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("depotid", MemTableFieldType.FString, 300),
                   new MemTableFieldEntity("depot_name", MemTableFieldType.FString, 300),
                 });


            // Always 66 entries, ending with depot_name.
            return RecordColulmName;
        }



    }
}
