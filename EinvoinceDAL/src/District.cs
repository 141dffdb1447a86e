/*
 * Plain lookup record of string codes and a name, with no numeric key and no navigation
 * properties.
 */
namespace Einvoince.DAL
{
    public partial class District
    {
        public string SHKB { get; set; }
        public string MA_DBHC_KB { get; set; }
        public string TEN { get; set; }
        public string MA_DBHC_THUE { get; set; }
        public string MA_TINH_HUYEN { get; set; }
    }
}
