/*
 * Configures the CertificateModel/tblSignCer maps handed to Map. On the forward map it marks
 * source members as ignored through a name lookup. On the reverse map it builds the two
 * date-string fields by formatting the entity's date values.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    public class CertificateMapping : MappingBase<CertificateModel, tblSignCer>
    {
        protected override void Map(AutoMapper.IMappingExpression<CertificateModel, tblSignCer> mapping,
            AutoMapper.IMappingExpression<tblSignCer, CertificateModel> reserveMapping)
        {
            var sourceProperties = typeof(CertificateModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(tblSignCer).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (var sourceProperty in sourceProperties)
            {
                // The name is looked up in the descriptors that TypeDescriptor builds for the
                // destProperties array object, and a null result marks that source member ignored.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }

            // hh is a 12-hour hour with no AM/PM marker, so 14:05:09 renders as 02:05:09. The "/"
            // characters become the current culture's date separator.
            reserveMapping.ForMember(e => e.ExpireDateString, s => s.MapFrom(t => string.Format("{0:dd/MM/yyyy hh:mm:ss}", t.ExpireDate)));
            reserveMapping.ForMember(e => e.IssuedDateString, s => s.MapFrom(t => string.Format("{0:dd/MM/yyyy hh:mm:ss}", t.IssuedDate)));
        }
    }
}
