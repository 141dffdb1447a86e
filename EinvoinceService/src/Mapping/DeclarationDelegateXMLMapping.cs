/*
 * Configures the one-way rules from a delegate declaration model to the DKUNhiem XML element. The
 * two date members become text, and the remaining members are copied from same-named source
 * members. The reverse mapping passed in by MappingBase is left without rules.
 */
using Einvoince.Domain;
using AutoMapper;
using System.Reflection;
using Einvoince.Domain.XML.TT78.TKhai;
using static Einvoince.Domain.XML.EnumXML;

namespace Einvoince.Service.Mapping
{
    public class DeclarationDelegateXMLMapping : MappingBase<DelegateDeclarationModel, DKUNhiem>
    {
        protected override void Map(IMappingExpression<DelegateDeclarationModel, DKUNhiem> mapping, IMappingExpression<DKUNhiem, DelegateDeclarationModel> reserveMapping)
        {
            PropertyInfo[] deCls = typeof(DeclarationModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] decXML = typeof(TKhai).GetProperties(BindingFlags.Instance | BindingFlags.Public);

            // The same-named members below are mapped explicitly, so they do not depend on
            // AutoMapper's name matching.
            mapping.ForMember(e => e.TNgay, act =>
            {
                // Both TNgay and DNgay use the same sortable pattern, for example year first, then
                // a literal T and hours in 24-hour form.
                act.MapFrom(s => string.Format("{0:yyyy-MM-ddTHH:mm:ss}", s.TNgay));
            }).ForMember(e => e.DNgay, act =>
            {
                act.MapFrom(s => string.Format("{0:yyyy-MM-ddTHH:mm:ss}", s.DNgay));
            }).ForMember(e => e.TTChuc, act => act.MapFrom(s => s.TTChuc))
              .ForMember(e => e.TLHDon, act => act.MapFrom(s => s.TLHDon))
              .ForMember(e => e.KHMSHDon, act => act.MapFrom(s => s.KHMSHDon))
              .ForMember(e => e.KHHDon, act => act.MapFrom(s => s.KHHDon))
              .ForMember(e => e.MST, act => act.MapFrom(s => s.MST))
              .ForMember(e => e.PThuc, act => act.MapFrom(s => s.PThuc));
        }
    }
}
