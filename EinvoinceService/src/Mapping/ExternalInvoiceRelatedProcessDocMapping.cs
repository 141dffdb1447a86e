using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// Maps the documents of an external-invoice related process to models. Only the forward
    /// direction ignores unmatched source members, and the reverse is left at its defaults.
    /// </summary>
    public class ExternalInvoiceRelatedProcessDocMapping : MappingBase<ExternalInvoiceRelatedProcessDoc, ExternalInvoiceRelatedProcessDocModel>
    {
        protected override void Map(AutoMapper.IMappingExpression<ExternalInvoiceRelatedProcessDoc, ExternalInvoiceRelatedProcessDocModel> mapping,
            AutoMapper.IMappingExpression<ExternalInvoiceRelatedProcessDocModel, ExternalInvoiceRelatedProcessDoc> reserveMapping)
        {
            var sourceProperties = typeof(ExternalInvoiceRelatedProcessDoc).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(ExternalInvoiceRelatedProcessDocModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (var sourceProperty in sourceProperties)
            {
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
