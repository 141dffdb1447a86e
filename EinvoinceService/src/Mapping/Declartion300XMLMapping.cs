/*
 * Sets up an AutoMapper mapping from a Declaration300Model to a TBao notice, filling only the
 * nested DLTBao fields and ignoring every other destination member. The notice version string
 * comes from app settings and depends on the first detail line, the form number and title are
 * fixed text, and both dates become yyyy-MM-dd strings.
 */
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.TKhai300;
using TBao = Einvoince.Domain.XML.TT78.TKhai300.TBao;
using System.Configuration;

namespace Einvoince.Service.Mapping
{
    public class Declartion300XMLMapping : MappingBase<Declaration300Model, TBao>
    {
        /// <summary>
        /// PBan reads the first element of Details: if its CMTMTTien equals 1, the XMLVersionMTT
        /// setting is used, and for any other value, such as 0, the XMLVersion setting is used.
        /// ForAllOtherMembers must stay last so that only the paths configured above it are mapped.
        /// </summary>
        protected override void Map(IMappingExpression<Declaration300Model, TBao> mapping, IMappingExpression<TBao, Declaration300Model> reserveMapping)
        {
            var sourceProps = typeof(Declaration300Model).GetProperties();
            var destinationProps = typeof(TBao).GetProperties();
            mapping
               .ForPath(d => d.DLTBao.PBan, act => act.MapFrom(s => s.Details[0].CMTMTTien == 1
               ? ConfigurationSettings.AppSettings["XMLVersionMTT"] :
               ConfigurationSettings.AppSettings["XMLVersion"]))
                .ForPath(d => d.DLTBao.MSo, act => act.MapFrom(s => "04/SS-HĐĐT"))
                .ForPath(d => d.DLTBao.Ten, act => act.MapFrom(s => "THÔNG BÁO HÓA ĐƠN ĐIỆN TỬ CÓ SAI SÓT"))
                .ForPath(d => d.DLTBao.Loai, act => act.MapFrom(s => s.Loai))
                .ForPath(d => d.DLTBao.So, act => act.MapFrom(s => s.So))
                .ForPath(d => d.DLTBao.NTBCCQT, act => act.MapFrom(s => $"{s.NTBCCQT:yyyy-MM-dd}"))
                .ForPath(d => d.DLTBao.MCQT, act => act.MapFrom(s => s.MCQT))
                .ForPath(d => d.DLTBao.TCQT, act => act.MapFrom(s => s.TCQT))
                .ForPath(d => d.DLTBao.TNNT, act => act.MapFrom(s => s.TNNT))
                .ForPath(d => d.DLTBao.MST, act => act.MapFrom(s => s.MST))
                .ForPath(d => d.DLTBao.MDVQHNSach, act => act.MapFrom(s => s.MDVQHNSach))
                .ForPath(d => d.DLTBao.DDanh, act => act.MapFrom(s => s.DDanh))
                .ForPath(d => d.DLTBao.NTBao, act => act.MapFrom(s => $"{s.NTBao:yyyy-MM-dd}"))
                .ForAllOtherMembers(act => act.Ignore());
        }
    }
}
