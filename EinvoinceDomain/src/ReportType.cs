namespace Einvoince.Domain
{
    /// <summary>
    /// Declaration300Detail.Type, the kind of error reported on form 04/SS-HDDT. Codes 0 to 3 are
    /// adjustments, 4 a replacement, 5 a cancellation and 6 an explanation, as the PIT form writes
    /// them to TCTBao.
    /// </summary>
    public enum ReportType
    {
        HuyHoaDonDienTu = 0,
        HoaDonDienTuThayThe = 1,
        DieuChinhHoaDonDienTu = 2,
        CaHai = 3,
        MoiHuyThuCong = 4,
        HuyThongBao = 5,
        QuaCacNhamHuyXuatHoaDon = 6,
        TheoQuyetDinh2218 = 7,
        ThongBaoHoaDonGiaGiaTriGiaTang = 8
    }
}
