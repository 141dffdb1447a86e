/*
 * Configures the forward tblIvoice-to-tblInvoiceDeleted map by marking tblIvoice members ignored
 * through a name lookup, and leaves the reverse map unchanged.
 */
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    public class InvoiceDeletedMapping : MappingBase<tblIvoice, tblInvoiceDeleted>
    {
        protected override void Map(AutoMapper.IMappingExpression<tblIvoice, tblInvoiceDeleted> mapping,
            AutoMapper.IMappingExpression<tblInvoiceDeleted, tblIvoice> reserveMapping)
        {
            var sourceProperties = typeof(tblIvoice).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var destProperties = typeof(InvoiceModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var sourceProperty in sourceProperties)
            {
                // The name is looked up in TypeDescriptor's descriptors for the destProperties
                // array object, and a null result ignores that tblIvoice member.
                if (System.ComponentModel.TypeDescriptor.GetProperties(destProperties)[sourceProperty.Name] == null)
                {
                    mapping.ForSourceMember(sourceProperty.Name, opt => opt.Ignore());
                }
            }
        }
    }
}
