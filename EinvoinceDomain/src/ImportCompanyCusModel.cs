/*
 * Declares a schema named EIV_ImportCusCompany with an empty PrimaryKey and no identity; its eight
 * string properties carry no DataField, so each one holds a single text value exactly as given.
 */
namespace Einvoince.Domain
{
    using Einvoince.Domain.EO;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Schema(Name = "EIV_ImportCusCompany", PrimaryKey = "", IsIdentity = false, AutoIDColumnName = "", Comment = "")]
    public partial class ImportCompanyCusModel
    {
        public string Ma_so_thue { get; set; }

        public string Ten_khach_hang { get; set; }

        public string Ten_cong_ty { get; set; }

        public string Dia_chi { get; set; }

        public string So_dien_thoai { get; set; }

        public string Email { get; set; }

        public string Ten_ngan_hang { get; set; }

        public string TK_ngan_hang { get; set; }
    }
}
