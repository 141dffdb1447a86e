/*
 * Configures the InvoiceTaxFeeDraft/InvoiceTaxFee mapping in both directions with the same name
 * lookup used twice. The first pass walks the draft's properties and adds ignores to the forward
 * map. The second walks InvoiceTaxFee's properties and adds ignores to the reverse map.
 */
using Einvoince.DAL;

namespace Einvoince.Service.Mapping
{
    public class DraftToInvoiceTaxFeeMapping : MappingBase<InvoiceTaxFeeDraft, InvoiceTaxFee>
    {
        protected override void Map(AutoMapper.IMappingExpression<InvoiceTaxFeeDraft, InvoiceTaxFee> mapping,
            AutoMapper.IMappingExpression<InvoiceTaxFee, InvoiceTaxFeeDraft> reserveMapping)
        {
            var sourceProperties = typeof(InvoiceTaxFeeDraft).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(InvoiceTaxFee).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            //source to dest
            foreach (var sourceProperty in sourceProperties)
            {
                // A null lookup in TypeDescriptor's descriptors for the destProperties array
                // object marks the draft member ignored.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
            //dest to source
            foreach (var sourceProperty in destProperties)
            {
                // Here the roles swap: the loop variable holds an InvoiceTaxFee property, the
                // lookup runs on the sourceProperties array object, and the ignores go onto the
                // reverse map.
                if (System.ComponentModel.TypeDescriptor.GetProperties(sourceProperties)[sourceProperty.Name] == null)
                {
                    reserveMapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
