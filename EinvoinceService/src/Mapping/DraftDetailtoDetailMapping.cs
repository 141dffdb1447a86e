/*
 * Sets up the AutoMapper mapping from a draft invoice detail to a stored invoice detail row.
 * Reflection first finds draft properties that have no same-named property on the destination and
 * marks them ignored as source members. Draft fields are then routed by ForPath into three nested
 * detail objects. Finally, the draft id is written to the row's invoice id.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// ánh xạ chi tiết hóa đơn nháp sang chi tiết hóa đơn
    /// </summary>
    public class DraftDetailtoDetailMapping : MappingBase<InvoiceDetailDraft, tblIvoiceDetail>
    {
        protected override void Map(IMappingExpression<InvoiceDetailDraft, tblIvoiceDetail> mapping, IMappingExpression<tblIvoiceDetail, InvoiceDetailDraft> reserveMapping)
        {
            PropertyInfo[] propRoom = typeof(InvoiceDetailDraft).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] propRoomModels = typeof(tblIvoiceDetail).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo p in propRoom)
            {
                // The name indexer returns null when tblIvoiceDetail has no property of exactly
                // that name. Only the name is compared, not the type, so a same-named property
                // with a different type still counts as a match.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(tblIvoiceDetail))[p.Name];
                if (pd == null)
                {
                    // Marks this draft property as deliberately unmapped, so AutoMapper's
                    // source-member validation does not report it.
                    mapping.ForSourceMember(p.Name, opt => opt.Ignore());
                }
            }
            // ForPath writes into the nested detail object, so AutoMapper creates
            // tblInvoicePridaToDetail when it is null. A null draft value stays null.
            mapping.ForPath(e => e.tblInvoicePridaToDetail.ProductCode, act => act.MapFrom(detail => detail.ProductCode != null ? detail.ProductCode : null))
                .ForPath(e => e.tblInvoicePridaToDetail.BatchNo, act => act.MapFrom(detail => detail.BatchNo != null ? detail.BatchNo : null))
                .ForPath(e => e.tblInvoicePridaToDetail.ExpiryDate, act => act.MapFrom(detail => detail.ExpiryDate != null ? detail.ExpiryDate : null))
                .ForPath(e => e.tblInvoicePridaToDetail.DetailAmountTax, act => act.MapFrom(detail => detail.DetailAmountTax))
                .ForPath(e => e.tblInvoicePridaToDetail.DetailTotalAmount, act => act.MapFrom(detail => detail.DetailTotalAmount));

            // BatchNo, ExpiryDate and ProductCode also feed the first nested object, so each of
            // these draft values ends up in two places. The `x != null ? x : null` form gives the
            // same result as x.
            mapping.ForPath(e => e.tblInvoiceDetailXKKVCBN.QuantityExport, act => act.MapFrom(detail => detail.QuantityExport != null ? detail.QuantityExport : null))
            .ForPath(e => e.tblInvoiceDetailXKKVCBN.QuantityImport, act => act.MapFrom(detail => detail.QuantityImport != null ? detail.QuantityImport : null))
            .ForPath(e => e.tblInvoiceDetailXKKVCBN.ExpiryDate, act => act.MapFrom(detail => detail.ExpiryDate != null ? detail.ExpiryDate : null))
            .ForPath(e => e.tblInvoiceDetailXKKVCBN.BatchNo, act => act.MapFrom(detail => detail.BatchNo != null ? detail.BatchNo : null))
            .ForPath(e => e.tblInvoiceDetailXKKVCBN.ProductCode, act => act.MapFrom(detail => detail.ProductCode != null ? detail.ProductCode : null));

            // SoLo and HanDung go only to the pharmacy detail object.
            mapping.ForPath(e => e.InvoiceDetailPharmacy.SoLo, act => act.MapFrom(detail => detail.SoLo != null ? detail.SoLo : null))
            .ForPath(e => e.InvoiceDetailPharmacy.HanDung, act => act.MapFrom(detail => detail.HanDung != null ? detail.HanDung : null));
            // The names differ, so matching by name alone would not fill IvoiceId. Each detail row
            // therefore takes its invoice id from the draft's id.
            mapping.ForMember(e => e.IvoiceId, act => act.MapFrom(detail => detail.InvoiceDraftId));
        }
    }
}
