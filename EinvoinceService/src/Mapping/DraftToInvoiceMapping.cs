/*
 * Sets up how an InvoiceDraft is copied onto a tblIvoice through the AutoMapper expression that
 * the base class passes to Map. A reflection pass first marks some draft properties as ignored
 * source members. Four ForPath chains then send flat draft fields into the nested objects
 * tblInvoiceElectric, tblInvoiceMost, tblInvoicePridaTo and tblInvoiceXKKVCBN. Every path has a
 * condition on the destination, so a nested group is written only when the tblIvoice being mapped
 * onto already holds that object; the caller decides which groups exist.
 */
using System;
using Einvoince.DAL;
using AutoMapper;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Reflection;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// Mapping profile for InvoiceDraft to tblIvoice; MappingBase supplies both directions and
    /// calls Map to fill in the member rules.
    /// </summary>
    public class DraftToInvoiceMapping : MappingBase<InvoiceDraft, tblIvoice>
    {               
        /// <summary>
        /// Adds rules to the forward expression only. The order of the rules below does not matter,
        /// since each one targets a different member or path, with the one exception of
        /// DauKyDichVu, which is configured twice.
        /// </summary>
        protected override void Map(IMappingExpression<InvoiceDraft, tblIvoice> mapping, IMappingExpression<tblIvoice, InvoiceDraft> reserveMapping)
        {
            // Only public instance properties are collected, so static or non-public members of
            // either type never get a rule from the loop below.
            PropertyInfo[] draft = (typeof(InvoiceDraft)).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] ivoice = typeof(tblIvoice).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            // Goes over every draft property once. The per-path rules further down are added
            // whatever this loop decides.
            foreach (var pi in draft)
            {
                // The name lookup runs on the descriptor collection built from the ivoice array; a
                // draft property whose name it does not find (result null) gets an ignore rule.
                if (TypeDescriptor.GetProperties(ivoice)[pi.Name] == null)
                {
                    // ForSourceMember with Ignore only affects source-member validation: the draft
                    // value is then not reported as unmapped. It does not stop a ForPath below
                    // from reading the same property.
                    mapping.ForSourceMember(pi.Name, opt => opt.Ignore());
                }
            }
            // Electricity group: each meter and price field of the draft is written into the
            // matching member of the nested tblInvoiceElectric, keyed by the same name on both
            // sides.
            mapping.ForPath(m => m.tblInvoiceElectric.PhiBaoVeMoitruong, e =>
            {
                // The condition reads the destination object, not the draft. For example, if a
                // tblIvoice with tblInvoiceElectric null is passed in, TieuThuSinhHoat and every
                // other field of this group are skipped, and the nested member stays null.
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.PhiBaoVeMoitruong);
            })
            .ForPath(m => m.tblInvoiceElectric.PhiDichVuMoiTruongRung, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.PhiDichVuMoiTruongRung);
            })
            .ForPath(m => m.tblInvoiceElectric.ThueTaiNguyenNuoc, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.ThueTaiNguyenNuoc);
            })
            .ForPath(m => m.tblInvoiceElectric.DauKySinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DauKySinhHoat);
            })
            .ForPath(m => m.tblInvoiceElectric.CuoiKySinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.CuoiKySinhHoat);
            })
            .ForPath(m => m.tblInvoiceElectric.TieuThuSinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.TieuThuSinhHoat);
            })
            .ForPath(m => m.tblInvoiceElectric.DonGiaSinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DonGiaSinhHoat);
            })
            .ForPath(m => m.tblInvoiceElectric.ThanhTienSinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.ThanhTienSinhHoat);
            })
            .ForPath(m => m.tblInvoiceElectric.DauKyHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DauKyHanhChanh);
            })
            .ForPath(m => m.tblInvoiceElectric.CuoiKyHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.CuoiKyHanhChanh);
            })
            .ForPath(m => m.tblInvoiceElectric.TieuThuHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.TieuThuHanhChanh);
            })
            .ForPath(m => m.tblInvoiceElectric.DonGiaHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DonGiaHanhChanh);
            })
            .ForPath(m => m.tblInvoiceElectric.ThanhTienHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.ThanhTienHanhChanh);
            })
            .ForPath(m => m.tblInvoiceElectric.DauKyDichVu, e =>
            {
                // DauKyDichVu is set up here and again by the next path with the same condition
                // and source, so both write the same value.
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DauKyDichVu);
            })
            .ForPath(m => m.tblInvoiceElectric.DauKyDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DauKyDichVu);
            })
            .ForPath(m => m.tblInvoiceElectric.TieuThuDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.TieuThuDichVu);
            })
            .ForPath(m => m.tblInvoiceElectric.DonGiaDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DonGiaDichVu);
            })
            .ForPath(m => m.tblInvoiceElectric.ThanhTienDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.ThanhTienDichVu);
            })
            .ForPath(m => m.tblInvoiceElectric.CuoiKyDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.CuoiKyDichVu);
            });
            // Surcharge and service group for tblInvoiceMost. ServiceDate and CheckContactName are
            // copied along with the four surcharge amounts.
            mapping.ForPath(i => i.tblInvoiceMost.ServiceDate, e =>
            {
                // As in the electricity group, a null tblInvoiceMost on the destination means none
                // of these six fields are copied. Values already on an existing tblInvoiceMost are
                // overwritten by the draft's values.
                e.Condition(s => s.Destination.tblInvoiceMost != null);
                e.MapFrom(s => s.ServiceDate);
            })
            .ForPath(i => i.tblInvoiceMost.CheckContactName, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceMost != null);
                e.MapFrom(s => s.CheckContactName);
            })
            .ForPath(i => i.tblInvoiceMost.SurchargeFee, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceMost != null);
                e.MapFrom(s => s.SurchargeFee);
            })
            .ForPath(i => i.tblInvoiceMost.SurchargeTax, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceMost != null);
                e.MapFrom(s => s.SurchargeTax);
            })
            .ForPath(i => i.tblInvoiceMost.SurchargeAmountTax, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceMost != null);
                e.MapFrom(s => s.SurchargeAmountTax);
            })
            .ForPath(i => i.tblInvoiceMost.SurchargeTotal, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceMost != null);
                e.MapFrom(s => s.SurchargeTotal);
            });
            // The customer delivery group is copied only into an existing tblInvoicePridaTo.
            // Each path repeats the null check because every ForPath is evaluated on its own.
            mapping.ForPath(i => i.tblInvoicePridaTo.DeliveryAdd, e =>
            {
                e.Condition(s => s.Destination.tblInvoicePridaTo != null);
                e.MapFrom(s => s.DeliveryAdd);
            })
           .ForPath(i => i.tblInvoicePridaTo.CustomerCode, e =>
           {
               e.Condition(s => s.Destination.tblInvoicePridaTo != null);
               e.MapFrom(s => s.CustomerCode);
           })
           .ForPath(i => i.tblInvoicePridaTo.PONo, e =>
           {
               e.Condition(s => s.Destination.tblInvoicePridaTo != null);
               e.MapFrom(s => s.PONo);
           })
           .ForPath(i => i.tblInvoicePridaTo.SystemNo, e =>
           {
               e.Condition(s => s.Destination.tblInvoicePridaTo != null);
               e.MapFrom(s => s.SystemNo);
           })
           .ForPath(i => i.tblInvoicePridaTo.Type, e =>
           {
               // The draft's single Type property feeds this member and also
               // tblInvoiceXKKVCBN.Type at the end of the method, so both nested objects receive
               // the same value when both are present.
               e.Condition(s => s.Destination.tblInvoicePridaTo != null);
               e.MapFrom(s => s.Type);
           })
           .ForPath(i => i.tblInvoicePridaTo.Duedate, e =>
           {
               e.Condition(s => s.Destination.tblInvoicePridaTo != null);
               e.MapFrom(s => s.Duedate);
           });
            // Transport and export group for tblInvoiceXKKVCBN: maneuver command data,
            // transporter, contract, mode of transport, and the places and dates of export and
            // import.
            mapping.ForPath(i => i.tblInvoiceXKKVCBN.ManeuverCommandNo, e =>
            {
                // The guard is the same as for the other groups: with no tblInvoiceXKKVCBN on the
                // destination, all twelve fields here are left untouched.
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ManeuverCommandNo);
            })

          .ForPath(i => i.tblInvoiceXKKVCBN.ManeuverCommandDate, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.ManeuverCommandDate);
          })
          .ForPath(i => i.tblInvoiceXKKVCBN.ManeuverCommandDepartment, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.ManeuverCommandDepartment);
          })

          .ForPath(i => i.tblInvoiceXKKVCBN.ManeuverAbout, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.ManeuverAbout);
          })


          .ForPath(i => i.tblInvoiceXKKVCBN.TransporterName, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.TransporterName);
          })

          .ForPath(i => i.tblInvoiceXKKVCBN.ContractNo, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.ContractNo);
          })


          .ForPath(i => i.tblInvoiceXKKVCBN.ModesofTransport, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.ModesofTransport);
          })

          .ForPath(i => i.tblInvoiceXKKVCBN.PlaceofExport, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.PlaceofExport);
          })

          .ForPath(i => i.tblInvoiceXKKVCBN.PlaceofImport, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.PlaceofImport);
          })

          .ForPath(i => i.tblInvoiceXKKVCBN.DateofExport, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.DateofExport);
          })

          .ForPath(i => i.tblInvoiceXKKVCBN.DateofImport, e =>
          {
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.DateofImport);
          })

          .ForPath(i => i.tblInvoiceXKKVCBN.Type, e =>
          {
              // The last rule of the method. Like the others in this chain, it writes the draft's
              // Type only when the nested object already exists, without creating one.
              e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
              e.MapFrom(s => s.Type);
          });
        }
    }
}
