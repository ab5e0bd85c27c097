/*
 * Serializable report band descriptor holding an id, name and caption, plus a list type for
 * several bands.
 */
namespace Cloud.Public.Entity
{
    using System;
    using System.Collections.Generic;
    [Serializable]
    public class CustomReportBand
    {
        public CustomReportBand()
        { }
        public CustomReportBand(int id, string name, string caption)
        {
            this.Id = id;
            this.Name = name;
            this.Caption = caption;
        }
        public int Id
        {
            get; set;
        }
        public string Caption
        {
            get; set;
        }
        public string Name
        {
            get; set;
        }
    }

    [Serializable]
    public class CustomReportBandArray : List<CustomReportBand>
    {
        public CustomReportBandArray()
        {
        }
        /// <summary>
        /// Copies the given items into the new list; a null sequence makes List&lt;T&gt; throw
        /// ArgumentNullException.
        /// </summary>
        public CustomReportBandArray(IEnumerable<CustomReportBand> items) :
            base(items)
        {

        }
    }
}
