/*
 * Configures the forward ExternalInvoiceRelatedProcess-to-ExternalInvoiceRelatedProcessModel map
 * by marking source members ignored through a name lookup. The reverse expression passed in gets
 * no extra configuration here.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    public class ExternalInvoiceRelatedProcessMapping : MappingBase<ExternalInvoiceRelatedProcess, ExternalInvoiceRelatedProcessModel>
    {
        protected override void Map(AutoMapper.IMappingExpression<ExternalInvoiceRelatedProcess, ExternalInvoiceRelatedProcessModel> mapping,
            AutoMapper.IMappingExpression<ExternalInvoiceRelatedProcessModel, ExternalInvoiceRelatedProcess> reserveMapping)
        {
            var sourceProperties = typeof(ExternalInvoiceRelatedProcess).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(ExternalInvoiceRelatedProcessModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (var sourceProperty in sourceProperties)
            {
                // The name is looked up in the descriptors TypeDescriptor builds for the
                // destProperties array object; when that returns null, the entity member is
                // ignored on the forward map only.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
