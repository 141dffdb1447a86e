/*
 * Plain record of a delegate declaration tied to one Declaration. It holds string fields, a
 * required int and a required date range.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class DelegateDeclaration
    {
        public int DeclarationId { get; set; }
        public string TLHDon { get; set; }
        public int KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        public string MST { get; set; }
        public string TTChuc { get; set; }
        public string MDich { get; set; }
        /// <summary>
        /// TNgay and DNgay are non-nullable, so an unset record carries DateTime.MinValue in both
        /// rather than null.
        /// </summary>
        public System.DateTime TNgay { get; set; }
        public System.DateTime DNgay { get; set; }
        public string PThuc { get; set; }
    
        public virtual Declaration Declaration { get; set; }
    }
}
