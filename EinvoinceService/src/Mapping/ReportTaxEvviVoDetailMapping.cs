/*
 * Maps a tblIvoiceDetail row onto an HHDVu by naming each filled field explicitly. Numbers become
 * four-decimal strings, and the TSuat value is chosen from Type and Tax. All other HHDVu members
 * are ignored.
 */
using Einvoince.DAL;
using Einvoince.Domain.PT;

namespace Einvoince.Service.Mapping
{
    public class ReportTaxEvviVoDetailMapping : MappingBase<tblIvoiceDetail, HHDVu>
    {
        protected override void Map(AutoMapper.IMappingExpression<tblIvoiceDetail, HHDVu> mapping,
            AutoMapper.IMappingExpression<HHDVu, tblIvoiceDetail> reserveMapping)
        {
            // STTu gets no value from this map and is left for the caller to set.
            mapping.ForMember(e => e.STTu, act =>
            {
                act.Ignore();
            }).ForMember(e => e.THHDVu, act =>
            {
                act.MapFrom(detail => detail.ProductName);
            }).ForMember(e => e.DVTinh, act =>
            {
                act.MapFrom(detail => detail.Unit);
            }).ForMember(e => e.DGia, act =>
            {
                // "0.0000" always writes four decimals with the current culture's separator, so
                // 12.5 becomes "12.5000"; the same format is used for SLuong and ThTien.
                act.MapFrom(detail => string.Format("{0:0.0000}", detail.Price));
            }).ForMember(e => e.SLuong, act =>
            {
                act.MapFrom(detail => string.Format("{0:0.0000}", detail.Number));
            }).ForMember(e => e.ThTien, act =>
            {
                act.MapFrom(detail => string.Format("{0:0.0000}", detail.TotalMoney));
            }).ForMember(e => e.TSuat, act =>
            {
                // When Type is 4 or Tax is -1, TSuat is "KCT". Otherwise it is Tax's own ToString,
                // so a Tax of 10 gives "10".
                act.MapFrom(detail => detail.Type == 4 || detail.Tax == -1 ? "KCT" : detail.Tax.ToString());
            }).ForAllOtherMembers(e =>
            {
                // Every HHDVu member not named above is left unset, so a new HHDVu property stays
                // empty until it gets its own ForMember.
                e.Ignore();
            });
        }
    }
}
