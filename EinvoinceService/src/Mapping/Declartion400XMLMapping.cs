/*
 * Fills the DLBTHop.TTChung header of a TT78 TKhai400 BTHDLieu summary from a Declaration400Model
 * through AutoMapper. Most header fields copy the source member of the same name. A few fields are
 * constants or come from configuration, and the remaining members are ignored.
 */
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.TKhai400;
using System.Reflection;
using System.Configuration;

namespace Einvoince.Service.Mapping
{
    public class Declartion400XMLMapping : MappingBase<Declaration400Model, BTHDLieu>
    {
        protected override void Map(IMappingExpression<Declaration400Model, BTHDLieu> mapping, IMappingExpression<BTHDLieu, Declaration400Model> reserveMapping)
        {
            var properties = typeof(Declaration400Model).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var properties_DataXML = typeof(BTHDLieu).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // PBan is read from the XMLVersion app setting each time a map runs. This is the same
            // key the 300 detail map compares with "2.0.1". A missing key yields null.
            mapping.ForPath(d => d.DLBTHop.TTChung.PBan, act => { act.MapFrom(s => ConfigurationSettings.AppSettings["XMLVersion"]); })
            .ForPath(d => d.DLBTHop.TTChung.MSo, act => { act.MapFrom(s => "01/TH-HĐĐT"); })
            .ForPath(d => d.DLBTHop.TTChung.Ten, act => { act.MapFrom(s => "BẢNG TỔNG HỢP DỮ LIỆU HOÁ ĐƠN ĐIỆN TỬ GỬI CƠ QUAN THUẾ"); })
            .ForPath(d => d.DLBTHop.TTChung.SBTHDLieu, act => { act.MapFrom(s => s.SBTHDLieu); })
            .ForPath(d => d.DLBTHop.TTChung.LKDLieu, act => { act.MapFrom(s => s.LKDLieu); })
            .ForPath(d => d.DLBTHop.TTChung.KDLieu, act => { act.MapFrom(s => s.KDLieu); })
            .ForPath(d => d.DLBTHop.TTChung.LDau, act => { act.MapFrom(s => s.LDau); })
            .ForPath(d => d.DLBTHop.TTChung.BSLThu, act => { act.MapFrom(s => s.BSLThu); })
            .ForPath(d => d.DLBTHop.TTChung.NLap, act => { act.MapFrom(s => string.Format("{0:yyyy-MM-dd}", s.NLap)); })
            .ForPath(d => d.DLBTHop.TTChung.TNNT, act => { act.MapFrom(s => s.TNNT); })
            .ForPath(d => d.DLBTHop.TTChung.MST, act => { act.MapFrom(s => s.MST); })
            .ForPath(d => d.DLBTHop.TTChung.DVTTe, act => { act.MapFrom(s => s.MoneyCode); })
            .ForPath(d => d.DLBTHop.TTChung.HDDIn, act => { act.MapFrom(s => s.HDDIn); })
            .ForPath(d => d.DLBTHop.TTChung.LHHoa, act => { act.MapFrom(s => s.LHHoa); })
              .ForAllOtherMembers(act => { act.Ignore(); });
        }
    }
}
