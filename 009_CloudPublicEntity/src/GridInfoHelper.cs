/*
 * Turns three parallel arrays of labels, names and widths into a list of CloudFieldEntity column
 * definitions.
 */
using System.Collections.Generic;

namespace Cloud.Public.Entity
{
    public static class GridInfoHelper
    {
        public static List<CloudFieldEntity> GetArray(string[] fieldlabel,string[] fieldname,int[] fieldwidth)
        {
            List<CloudFieldEntity> list = new List<CloudFieldEntity>();
            // All three lengths must agree, or a ResultException is thrown before anything is
            // built; empty arrays give an empty list.
            if (fieldlabel.Length != fieldname.Length)
            {
                throw new ResultException("字段元素个数不一致！");
            }
            if (fieldname.Length != fieldwidth.Length)
            {
                throw new ResultException("字段元素个数不一致！");
            }
            for (int i=0;i<=fieldname.Length-1;i++)
            {
                CloudFieldEntity f = new CloudFieldEntity();
                // FieldId is the zero-based position, so the second entry of labels
                // {'Code','Name'} gets id 1.
                f.FieldId = i;
                f.FieldLabel = fieldlabel[i];
                f.FieldName = fieldname[i];
                f.FieldWidth = fieldwidth[i];
                list.Add(f);                
            }
            return list;
        }
    }
}
