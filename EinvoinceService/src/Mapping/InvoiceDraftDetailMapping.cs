/*
 * Configures AutoMapper's mapping between the invoice detail draft entity and its model in both
 * directions, through the Map hook of MappingBase, which receives the forward and reverse
 * expressions together. The entity's ProductNameCheck is exposed on the model as CheckProduct and
 * written back on the reverse trip.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Reflection;
using System.Net.Mail;
using System.ComponentModel;

namespace Einvoince.Service.Mapping
{
    public class InvoiceDraftDetailMapping : MappingBase<InvoiceDetailDraft, InvoiceDetailDraftModel>
    {
        protected override void Map(IMappingExpression<InvoiceDetailDraft, InvoiceDetailDraftModel> mapping, IMappingExpression<InvoiceDetailDraftModel, InvoiceDetailDraft> reserveMapping)
        {
            var sourceProperties = typeof(InvoiceDetailDraft).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var destProperties = typeof(InvoiceDetailDraftModel).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var sourceProp in sourceProperties)
            {
                if (TypeDescriptor.GetProperties(destProperties)[sourceProp.Name] == null)
                    mapping.ForSourceMember(sourceProp.Name, opt => opt.Ignore());
            }

            mapping.ForMember(e => e.CheckProduct, act =>
            {
                act.MapFrom(detail => detail.ProductNameCheck);
            });

            // A non-null CheckProduct wins on the way back; when it is null, the model's own
            // ProductNameCheck is kept, e.g. null and "x" give "x".
            reserveMapping.ForMember(e => e.ProductNameCheck, act =>
            {
                act.MapFrom(detail => detail.CheckProduct != null ? detail.CheckProduct : detail.ProductNameCheck);
            });
        }
    }
}
