/*
 * Holds five string columns, SHKB, MA_DBHC_KB, TEN, MA_DBHC_THUE and MA_TINH_HUYEN, and nothing
 * else.
 */
namespace Einvoince.Domain
{
    public class DistrictModel
    {
        public string SHKB { get; set; }
        public string MA_DBHC_KB { get; set; }
        public string TEN { get; set; }
        public string MA_DBHC_THUE { get; set; }
        public string MA_TINH_HUYEN { get; set; }
    }
}
