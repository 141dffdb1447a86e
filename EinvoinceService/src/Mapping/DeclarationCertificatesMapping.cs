/*
 * Configures the mapping from a certificate model to the CTS XML element. It renames certificate
 * fields to the element's short member names and turns the issue and expiry dates into ISO-style
 * text, while the reverse mapping gets no rules here.
 */
using Einvoince.Domain;
using Einvoince.Domain.XML;
using Einvoince.Domain.XML.TT78.TKhai;

using AutoMapper;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    public class DeclarationCertificatesMapping : MappingBase<CertificateModel, CTS>
    {
        protected override void Map(IMappingExpression<CertificateModel, CTS> mapping, IMappingExpression<CTS, CertificateModel> reserveMapping)
        {
            PropertyInfo[] deCls = typeof(DeclarationModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] decXML = typeof(TKhai).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            // The custom format copies T literally, giving text like year-month-day, T, then a
            // 24-hour time to whole seconds, with no offset; a null argument would be formatted as
            // an empty string.
            mapping.ForMember(e => e.TNgay, act => { act.MapFrom(s => string.Format("{0:yyyy-MM-ddTHH:mm:ss}", s.IssuedDate)); }).ForMember(e => e.DNgay, act => { act.MapFrom(s => string.Format("{0:yyyy-MM-ddTHH:mm:ss}", s.ExpireDate)); }).ForMember(e => e.TTChuc, act => act.MapFrom(s => s.IssuerName)).ForMember(e => e.Seri, act => act.MapFrom(s => s.SerialNumber)).ForMember(e => e.HThuc, act => act.MapFrom(s => s.IssuedType));
        }
    }
}
