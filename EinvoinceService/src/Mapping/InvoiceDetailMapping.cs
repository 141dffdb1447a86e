/*
 * Sets up AutoMapper conversion between the invoice-detail entity tblIvoiceDetail and
 * InvoiceDetailModel, in both directions. Going to the model, values are taken from whichever
 * linked child record is present: the PridaTo detail, the XKKVCBN detail or the pharmacy detail.
 * Those children are checked in a fixed order, falling back to the row's own fields or to null.
 * Going back to the entity, model values are written onto the row and copied into those child
 * records through ForPath. Several members are configured more than once, and the later
 * configuration is the one in effect.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
   public class InvoiceDetailMapping:MappingBase<tblIvoiceDetail,InvoiceDetailModel>
    {
        /// <summary>
        /// mapping configures entity-to-model and reverseMapping configures model-to-entity. Both
        /// directions are set up together here, so a member renamed on one side needs its
        /// counterpart changed in the other chain.
        /// </summary>
        protected override void Map(IMappingExpression<tblIvoiceDetail, InvoiceDetailModel> mapping, IMappingExpression<InvoiceDetailModel, tblIvoiceDetail> reverseMapping)
        {
            var properiesEntity = typeof(tblIvoiceDetail).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var propertiesDomain = typeof(InvoiceDetailModel).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var propInfo in properiesEntity)
            {
                if (System.ComponentModel.TypeDescriptor.GetProperties(propertiesDomain)[propInfo.Name] == null)
                {
                    mapping.ForSourceMember(propInfo.Name, opt => { opt.Ignore(); });
                }
            }

            foreach (var propInfo in propertiesDomain)
            {
                if (System.ComponentModel.TypeDescriptor.GetProperties(properiesEntity)[propInfo.Name] == null)
                {
                    reverseMapping.ForSourceMember(propInfo.Name, opt => { opt.Ignore(); });
                }
            }
            // The model's CheckProduct and the entity's ProductNameCheck differ in name, so they
            // are paired explicitly here and again in the reverse direction further down.
            mapping.ForMember(e => e.CheckProduct, act =>
            {
                act.MapFrom(detail => detail.ProductNameCheck);
            });
            // A later ExpiryDateString configuration replaces this one. That later version adds a
            // fallback to the XKKVCBN detail's expiry date.
            mapping.ForMember(e => e.ExpiryDateString, act =>
            {
                act.MapFrom(detail => detail.InvoiceDetailPharmacy != null ?
                detail.InvoiceDetailPharmacy.HanDung : detail.tblInvoicePridaToDetail != null ?
                string.Format("{0:yyyy-MM-dd}", detail.tblInvoicePridaToDetail.ExpiryDate) : null);
            });
            // ProductCode, BatchNo and ExpiryDate are configured again further down, so only
            // DetailAmountTax and DetailTotalAmount from this group of same-name mappings stay in
            // effect.
            mapping.ForMember(e => e.ProductCode, act =>
            {
                act.MapFrom(detail => detail.ProductCode);
            });
            mapping.ForMember(e => e.BatchNo, act =>
            {
                act.MapFrom(detail => detail.BatchNo);
            });
            mapping.ForMember(e => e.ExpiryDate, act =>
            {
                act.MapFrom(detail => detail.ExpiryDate);
            });
            mapping.ForMember(e => e.DetailAmountTax, act =>
            {
                act.MapFrom(detail => detail.DetailAmountTax);
            });
            mapping.ForMember(e => e.DetailTotalAmount, act =>
            {
                act.MapFrom(detail => detail.DetailTotalAmount);
            });
            // This configuration comes after the plain ProductCode and BatchNo mappings above, and
            // AutoMapper keeps the last ForMember given for a member. The source is picked in a
            // fixed order: the PridaTo detail first, then the XKKVCBN detail, then the row's own
            // ProductCode.
            mapping.ForMember(e => e.ProductCode, act =>
            {
                // A row with both PridaTo and XKKVCBN details takes the PridaTo code. A row with
                // only XKKVCBN takes that one. A row with neither keeps its own ProductCode. A
                // linked child whose ProductCode is null yields null rather than falling back to
                // the row's code.
                act.MapFrom(detail =>
                detail.tblInvoicePridaToDetail != null ?
                detail.tblInvoicePridaToDetail.ProductCode :

                 detail.tblInvoiceDetailXKKVCBN != null ?
                detail.tblInvoiceDetailXKKVCBN.ProductCode :

                detail.ProductCode != null ?
                detail.ProductCode : null);
            })
                .ForMember(e => e.BatchNo, act =>
                {
                    // BatchNo is filled only from a linked PridaTo or XKKVCBN detail. It becomes
                    // null when neither is present, even if the row carries its own BatchNo.
                    act.MapFrom(detail =>
                    detail.tblInvoicePridaToDetail != null ?
                    detail.tblInvoicePridaToDetail.BatchNo :

                     detail.tblInvoiceDetailXKKVCBN != null ?
                    detail.tblInvoiceDetailXKKVCBN.BatchNo : null); })
                .ForMember(e => e.SoLo, act =>
                {
                    // SoLo and HanDung come only from the pharmacy detail, and a row without one
                    // maps both to null.
                    act.MapFrom(detail =>
                      detail.InvoiceDetailPharmacy != null ?
                      detail.InvoiceDetailPharmacy.SoLo : null);
                })
                .ForMember(e => e.ExpiryDate, act =>
                {
                    // ExpiryDate follows the same child order as BatchNo, so the row's own
                    // ExpiryDate is never copied to the model. It becomes null when neither child
                    // is linked.
                    act.MapFrom(detail =>
                    detail.tblInvoicePridaToDetail != null ?
                    detail.tblInvoicePridaToDetail.ExpiryDate :

                     detail.tblInvoiceDetailXKKVCBN != null ?
                    detail.tblInvoiceDetailXKKVCBN.ExpiryDate : null);
                })
                .ForMember(e => e.HanDung, act =>
                {
                    act.MapFrom(detail =>
                      detail.InvoiceDetailPharmacy != null ?
                      detail.InvoiceDetailPharmacy.HanDung : null);
                })
                .ForMember(e => e.ExpiryDateString, act =>
                {
                    // The pharmacy HanDung value wins even when a PridaTo or XKKVCBN detail is
                    // also linked. Otherwise the child's date is formatted as year-month-day with
                    // dashes. Because string.Format turns a null argument into an empty string, a
                    // linked child with no expiry date gives "" here rather than null.
                    act.MapFrom(detail => detail.InvoiceDetailPharmacy != null ?
                 detail.InvoiceDetailPharmacy.HanDung :

                 detail.tblInvoicePridaToDetail != null ?
                 string.Format("{0:yyyy-MM-dd}", detail.tblInvoicePridaToDetail.ExpiryDate) :

                  detail.tblInvoiceDetailXKKVCBN != null ?
                 string.Format("{0:yyyy-MM-dd}", detail.tblInvoiceDetailXKKVCBN.ExpiryDate) : null);
                });
            // The entity's IvoiceId becomes the model's InvoiceDraftId. No reverse mapping for
            // this pair is configured below.
            mapping.ForMember(e => e.InvoiceDraftId, act =>
            {
                act.MapFrom(detail => detail.IvoiceId);
            });
            mapping.ForMember(e => e.QuantityExport, act =>
            {
                // When no XKKVCBN detail is linked, the condition fails and the destination member
                // is left with whatever value it already holds, instead of being set.
                act.Condition(detail => detail.tblInvoiceDetailXKKVCBN != null);
                act.MapFrom(detail => detail.tblInvoiceDetailXKKVCBN.QuantityExport);
            })
             .ForMember(e => e.QuantityImport, act =>
             {
                 act.Condition(detail => detail.tblInvoiceDetailXKKVCBN != null);
                 act.MapFrom(detail => detail.tblInvoiceDetailXKKVCBN.QuantityImport);
             });


            // The reverse mappings from here to DetailTotalAmount mirror the forward pairs,
            // writing the model's values straight onto the row itself.
            reverseMapping.ForMember(e => e.ProductNameCheck, act =>
            {
                act.MapFrom(detail => detail.CheckProduct);
            });
            reverseMapping.ForMember(e => e.ProductCode, act =>
            {
                act.MapFrom(detail => detail.ProductCode);
            });
            reverseMapping.ForMember(e => e.BatchNo, act =>
            {
                act.MapFrom(detail => detail.BatchNo);
            });
            reverseMapping.ForMember(e => e.ExpiryDate, act =>
            {
                act.MapFrom(detail => detail.ExpiryDate);
            });
            reverseMapping.ForMember(e => e.DetailAmountTax, act =>
            {
                act.MapFrom(detail => detail.DetailAmountTax);
            });
            reverseMapping.ForMember(e => e.DetailTotalAmount, act =>
            {
                act.MapFrom(detail => detail.DetailTotalAmount);
            });


            // These paths are written only when the destination entity already has a PridaTo
            // detail loaded. They update that child in place and never create one.
            reverseMapping.ForPath(e => e.tblInvoicePridaToDetail.ProductCode, act =>
            {
                act.Condition(detail => detail.Destination.tblInvoicePridaToDetail != null);
                act.MapFrom(detail => detail.ProductCode);
            })
                .ForPath(e => e.tblInvoicePridaToDetail.BatchNo, act =>
                {
                    act.Condition(detail => detail.Destination.tblInvoicePridaToDetail != null);
                    act.MapFrom(detail => detail.BatchNo);
                })
                .ForPath(e => e.tblInvoicePridaToDetail.ExpiryDate, act =>
                {
                    act.Condition(detail => detail.Destination.tblInvoicePridaToDetail != null);
                    act.MapFrom(detail => detail.ExpiryDate);
                })
                .ForPath(e => e.tblInvoicePridaToDetail.DetailAmountTax, act =>
                {
                    act.Condition(detail => detail.Destination.tblInvoicePridaToDetail != null);
                    // The child's tax and total are taken from the model's AmountTax and
                    // TotalMoney. They are not taken from DetailAmountTax and DetailTotalAmount,
                    // which feed the row itself.
                    act.MapFrom(detail => detail.AmountTax);
                })
                .ForPath(e => e.tblInvoicePridaToDetail.DetailTotalAmount, act =>
                {
                    act.Condition(detail => detail.Destination.tblInvoicePridaToDetail != null);
                    act.MapFrom(detail => detail.TotalMoney);
                });

            // Unlike the PridaTo paths, these have no condition, so they are applied whether or
            // not a pharmacy detail is already loaded on the destination. The null check returns
            // the same value on both branches, so a null SoLo or HanDung is written as null.
            reverseMapping.ForPath(e => e.InvoiceDetailPharmacy.SoLo, act =>
            {
                act.MapFrom(detail => detail.SoLo != null ? detail.SoLo : null);
            })
                 .ForPath(e => e.InvoiceDetailPharmacy.HanDung, act =>
                 {
                     act.MapFrom(detail => detail.HanDung != null ? detail.HanDung : null);
                 });
            // These paths are also unconditional. ProductCode, BatchNo and ExpiryDate therefore
            // end up written both onto the row and into the XKKVCBN child. A null quantity in the
            // model overwrites any quantity the child already holds.
            reverseMapping.ForPath(e => e.tblInvoiceDetailXKKVCBN.QuantityExport, act =>
            {
                act.MapFrom(detail => detail.QuantityExport != null ? detail.QuantityExport : null);
            })
                .ForPath(e => e.tblInvoiceDetailXKKVCBN.QuantityImport, act =>
                {
                    act.MapFrom(detail => detail.QuantityImport != null ? detail.QuantityImport : null);
                })
                  .ForPath(e => e.tblInvoiceDetailXKKVCBN.ExpiryDate, act =>
                  {
                      act.MapFrom(detail => detail.ExpiryDate != null ? detail.ExpiryDate : null);
                  })
                   .ForPath(e => e.tblInvoiceDetailXKKVCBN.BatchNo, act =>
                   {
                       act.MapFrom(detail => detail.BatchNo != null ? detail.BatchNo : null);
                   })
                    .ForPath(e => e.tblInvoiceDetailXKKVCBN.ProductCode, act =>
                    {
                        act.MapFrom(detail => detail.ProductCode != null ? detail.ProductCode : null);
                    });


        }
    }
}
