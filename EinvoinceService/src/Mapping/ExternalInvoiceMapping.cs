/*
 * Configures only the forward ExternalInvoice-to-ExternalInvoiceModel map, marking source members
 * ignored by a name lookup; the reverse expression is received but left untouched.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    public class ExternalInvoiceMapping : MappingBase<ExternalInvoice, ExternalInvoiceModel>
    {
        protected override void Map(AutoMapper.IMappingExpression<ExternalInvoice, ExternalInvoiceModel> mapping,
            AutoMapper.IMappingExpression<ExternalInvoiceModel, ExternalInvoice> reserveMapping)
        {

            var sourceProperties = typeof(ExternalInvoice).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(ExternalInvoiceModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var sourceProperty in sourceProperties)
            {
                // The name is looked up in TypeDescriptor's descriptors for the destProperties
                // array object, and a null result ignores that ExternalInvoice member.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
            
        }
    }
}
