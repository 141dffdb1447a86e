/*
 * Record of three strings, MTDiep, MLoi and Mta, linked to one MsgError.
 */
namespace Einvoince.DAL
{
    public partial class Errors
    {
        public string MTDiep { get; set; }
        public string MLoi { get; set; }
        public string Mta { get; set; }
    
        public virtual MsgError MsgError { get; set; }
    }
}
