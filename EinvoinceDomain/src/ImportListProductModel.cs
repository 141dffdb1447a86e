/*
 * Holds a product row whose Don_gia is nullable, so a missing value stays null instead of reading
 * as 0.
 */
namespace Einvoince.Domain
{
    public class ImportListProductModel
    {
        public string Ten_san_pham { get; set; }
        public string Don_vi_tinh { get; set; }
        public decimal? Don_gia { get; set; }
    }
}
