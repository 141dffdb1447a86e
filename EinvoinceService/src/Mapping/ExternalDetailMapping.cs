/*
 * Configures the ExternalInvoiceDetail/ExternalInvoiceDetailModel mapping in both directions. Each
 * side's public instance properties are looked up by name, and a null lookup adds a source-member
 * ignore to the map that reads from that side.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    public class ExternalDetailMapping : MappingBase<ExternalInvoiceDetail, ExternalInvoiceDetailModel>
    {
        protected override void Map(AutoMapper.IMappingExpression<ExternalInvoiceDetail, ExternalInvoiceDetailModel> mapping,
            AutoMapper.IMappingExpression<ExternalInvoiceDetailModel, ExternalInvoiceDetail> reverseMapping)
        {
            var sourceProperties = typeof(ExternalInvoiceDetail).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(ExternalInvoiceDetailModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            //source to dest
            foreach (var sourceProperty in sourceProperties)
            {
                // The lookup runs against the descriptors TypeDescriptor reports for the
                // destProperties array object; a null result ignores that ExternalInvoiceDetail
                // member on the forward map.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }

            //dest to source
            foreach (var sourceProperty in destProperties)
            {
                // The loop variable holds a model property despite its name, and a null lookup on
                // the sourceProperties array object adds the ignore to reverseMapping.
                if (System.ComponentModel.TypeDescriptor.GetProperties(sourceProperties)[sourceProperty.Name] == null)
                {
                    reverseMapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
