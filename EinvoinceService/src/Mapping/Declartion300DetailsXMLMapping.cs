/*
 * Configures the AutoMapper map from a Declaration300DetailModel row to an HDon element of the
 * TT78 TKhai300 XML. Each HDon field is set explicitly from a source member or a computed value.
 * All other members are ignored, so no field is filled by name matching.
 */
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.TKhai300;
using HDon = Einvoince.Domain.XML.TT78.TKhai300.HDon;
using TBao = Einvoince.Domain.XML.TT78.TKhai300.TBao;
using System;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    public class Declartion300DetailsXMLMapping : MappingBase<Declaration300DetailModel, HDon>
    {
        protected override void Map(IMappingExpression<Declaration300DetailModel, HDon> mapping, IMappingExpression<HDon, Declaration300DetailModel> reserveMapping)
        {
            var properties = typeof(Declaration300Model).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var properties_DataXML = typeof(TBao).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // MCQTCap is left null when CMTMTTien is 1 or the XMLVersion app setting is exactly
            // "2.0.1"; otherwise it carries TaxID.
            mapping.ForPath(d => d.STT, act => { act.Ignore(); })
              .ForPath(d => d.MCQTCap, act => { act.MapFrom(s => s.CMTMTTien == 1 || System.Configuration.ConfigurationSettings.AppSettings["XMLVersion"] == "2.0.1" ? null : s.TaxID); })
              .ForPath(d => d.MCCQT, act => { act.MapFrom(s=>s.Code); })
              .ForPath(d => d.KHMSHDon, act => { act.MapFrom(s => s.TemptCode); })
              .ForPath(d => d.KHHDon, act => { act.MapFrom(s => s.Symbol); })
              .ForPath(d => d.SHDon, act => { act.MapFrom(s => s.InvoiceNumber); })
              .ForPath(d => d.Ngay, act => { act.MapFrom(s => string.Format("{0:yyyy-MM-dd}", s.InvoiceDate)); })
              .ForPath(d => d.LADHDDT, act => { act.MapFrom(s => s.TemptCode.Length>1?3:1); })
              .ForPath(d => d.TCTBao, act => { act.MapFrom(s => s.Type == (int)ReportType.HuyThongBao ? 1 : s.Type == (int)ReportType.MoiHuyThuCong ? 3 : (s.Type == (int)ReportType.HuyHoaDonDienTu || s.Type == (int)ReportType.HoaDonDienTuThayThe || s.Type == (int)ReportType.DieuChinhHoaDonDienTu || s.Type == (int)ReportType.CaHai) ? 2 : s.Type == (int)ReportType.QuaCacNhamHuyXuatHoaDon ?4 : s.Type == (int)ReportType.TheoQuyetDinh2218 ? 2 : s.Type == (int)ReportType.ThongBaoHoaDonGiaGiaTriGiaTang?3: 0); })
              .ForPath(d => d.LDo, act => { act.MapFrom(s => s.Note); })
              .ForAllOtherMembers(act => { act.Ignore(); });
        }
    }
}
