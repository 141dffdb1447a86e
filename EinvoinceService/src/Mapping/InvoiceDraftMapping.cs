/*
 * Registers the AutoMapper mapping pair between the invoice draft entity and its model through the
 * Map hook of MappingBase. No ForMember overrides are added, so values in both directions follow
 * AutoMapper's matching of member names.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Reflection;
using System.ComponentModel;

namespace Einvoince.Service.Mapping
{
    public class InvoiceDraftMapping : MappingBase<InvoiceDraft, InvoiceDraftModel>
    {
        protected override void Map(IMappingExpression<InvoiceDraft, InvoiceDraftModel> mapping, IMappingExpression<InvoiceDraftModel, InvoiceDraft> reserveMapping)
        {
            
            var sourceProperties = typeof(InvoiceDraft).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var destProperties = typeof(InvoiceDraftModel).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var sourceProp in sourceProperties)
            {
                if (TypeDescriptor.GetProperties(destProperties)[sourceProp.Name] == null)
                    mapping.ForSourceMember(sourceProp.Name, opt => opt.Ignore());
            }
        }
    }
}
