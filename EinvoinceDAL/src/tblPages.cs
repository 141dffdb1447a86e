/*
 * Row describing a page by name and link, with four strings Gview, GEdit, GDelete and GAppoval
 * whose format is not set here; Status is also a string.
 */
namespace Einvoince.DAL
{
    using System;
    
    public class tblPages
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Link { get; set; }
        public string Notes { get; set; }
        public string Gview { get; set; }
        public string GEdit { get; set; }
        public string GDelete { get; set; }
        public string GAppoval { get; set; }
        public string Status { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<int> CreateBy { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    
        public tblPages()
        {
        }
    }
}
