/*
 * Keeps an ordered list of FormEditInfoEnums values: SetItem appends and allows duplicates,
 * DelItem removes only the first matching entry, and InfoItems exposes the live list itself.
 */
using System.Collections.Generic;
namespace Cloud.Public.Entity
{
    public class BLFormEditInfoHelper
    {
        private List<FormEditInfoEnums> _infoItems = new List<FormEditInfoEnums>();
        public List<FormEditInfoEnums> InfoItems{
            get{
                return _infoItems;
            }
        }

        public void SetItem(FormEditInfoEnums item)
        {
            _infoItems.Add(item);
        }

        public void DelItem(FormEditInfoEnums item)
        {
            _infoItems.Remove(item);
        }

    }
}
