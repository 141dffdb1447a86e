/*
 * Configures AutoMapper in both directions between the tblIvoice entity and InvoiceModel. The
 * forward map copies most scalar members by name and cleans three company text fields. It prefers
 * values from an attached InvoiceMessage for status and tax id. It also flattens the optional
 * child rows tblInvoiceElectric, PubPropInvoice, tblInvoiceMost, tblInvoicePridaTo and
 * tblInvoiceXKKVCBN onto flat model members, each guarded so an absent child leaves those members
 * unset. The reverse map pushes the same flat members back into those child rows, but most of its
 * blocks write only when the destination entity already carries the child object.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;

namespace Einvoince.Service.Mapping
{
    /// <summary>
    /// The override below receives a forward expression (tblIvoice to InvoiceModel) named mapping
    /// and a reverse one (InvoiceModel to tblIvoice) named reserveMapping, and adds every rule of
    /// this class to one of them.
    /// </summary>
    public class InvoiceMapping : MappingBase<tblIvoice, InvoiceModel>
    {
        /// <summary>
        /// Nothing is returned; rules are appended to the two expressions. Rules on mapping affect
        /// only entity-to-model conversion, and rules on reserveMapping affect only model-to-entity
        /// conversion. So a field that needs special handling both ways appears twice, once per
        /// expression, and a change to one side does not carry over to the other.
        /// </summary>
        protected override void Map(IMappingExpression<tblIvoice, InvoiceModel> mapping, IMappingExpression<InvoiceModel, tblIvoice> reserveMapping)
        {
            // Only public instance properties are gathered, so static or non-public members of
            // tblIvoice are never touched by the ignore loop below.
            var properties = typeof(tblIvoice).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var propss = typeof(InvoiceModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            
            // This loop runs once per public instance property of tblIvoice while the map is being
            // configured, not once per mapped object.
            foreach (var property in properties)
            {
                if (TypeDescriptor.GetProperties(propss)[property.Name] == null)
                {
                    // In AutoMapper, ignoring a source member only exempts it from source-member
                    // validation. It does not stop a destination member that names it explicitly,
                    // such as the child-row paths further down, from reading it.
                    mapping.ForSourceMember(property.Name, opt => opt.Ignore());
                }
            }


            // CustomerID is mapped explicitly in both directions. The three company text fields
            // that follow are cleaned on the way to the model only. CompanyTaxcode is trimmed and
            // has every inner space removed, so " 0101 234 567 " becomes "0101234567". CompanyAdd
            // and CompanyName are only trimmed at the ends and keep their inner spaces. TaxReduct
            // is copied unchanged.
            mapping.ForMember(i => i.CustomerID, act => act.MapFrom(s => s.CustomerID))
                .ForMember(i => i.CompanyTaxcode, act => act.MapFrom(s => s.CompanyTaxcode.Trim().Replace(" ", string.Empty)))
                .ForMember(i => i.CompanyAdd, act => act.MapFrom(s => s.CompanyAdd.Trim()))
                .ForMember(i => i.CompanyName, act => act.MapFrom(s => s.CompanyName.Trim()))
                .ForMember(i => i.TaxReduct, act => act.MapFrom(s => s.TaxReduct));

            // Only CustomerID gets an explicit reverse rule here; this method adds no trimming or
            // space removal for the company fields when going from model to entity.
            reserveMapping.ForMember(i => i.CustomerID, act => act.MapFrom(s => s.CustomerID));

            // When the invoice has an InvoiceMessage, its StatusHD wins over the invoice's own
            // StatusHD, even if the invoice column holds a value. The cast to int? gives both
            // branches of the conditional one nullable result type.
            mapping.ForMember(e => e.StatusHD, act => act.MapFrom(s => s.InvoiceMessage != null ? (int?) s.InvoiceMessage.StatusHD : s.StatusHD));

            // Eighteen model members are flattened from the optional tblInvoiceElectric child.
            // There are three standalone members, then three groups of five (DauKy, CuoiKy,
            // TieuThu, DonGia, ThanhTien) with the suffixes SinhHoat, HanhChanh and DichVu. Each
            // member carries its own Condition, so a member added to this chain needs the same
            // guard to behave like the rest.
            mapping.ForMember(m => m.PhiBaoVeMoitruong, e =>
                {
                    // When the invoice has no electric row this Condition is false, and AutoMapper
                    // leaves PhiBaoVeMoitruong unassigned. The model keeps whatever value it
                    // already had, the default for a freshly created model, rather than being
                    // overwritten.
                    e.Condition(s => s.tblInvoiceElectric != null);
                    // MapFrom names the member to read through the navigation property, and the
                    // Condition above decides whether the result is assigned at all.
                    e.MapFrom(s => s.tblInvoiceElectric.PhiBaoVeMoitruong);
                })
                .ForMember(m => m.PhiDichVuMoiTruongRung, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.PhiDichVuMoiTruongRung);
                })
                .ForMember(m => m.ThueTaiNguyenNuoc, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.ThueTaiNguyenNuoc);
                })
                .ForMember(m => m.DauKySinhHoat, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    // DauKy, CuoiKy, TieuThu, DonGia and ThanhTien are copied as stored. This map
                    // computes none of them from the others, so for example TieuThuSinhHoat is not
                    // derived from CuoiKySinhHoat minus DauKySinhHoat here.
                    e.MapFrom(s => s.tblInvoiceElectric.DauKySinhHoat);
                })
                .ForMember(m => m.CuoiKySinhHoat, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.CuoiKySinhHoat);
                })
                .ForMember(m => m.TieuThuSinhHoat, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.TieuThuSinhHoat);
                })
                .ForMember(m => m.DonGiaSinhHoat, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.DonGiaSinhHoat);
                })
                .ForMember(m => m.ThanhTienSinhHoat, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.ThanhTienSinhHoat);
                })
                .ForMember(m => m.DauKyHanhChanh, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.DauKyHanhChanh);
                })
                .ForMember(m => m.CuoiKyHanhChanh, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.CuoiKyHanhChanh);
                })
                .ForMember(m => m.TieuThuHanhChanh, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.TieuThuHanhChanh);
                })
                .ForMember(m => m.DonGiaHanhChanh, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.DonGiaHanhChanh);
                })
                .ForMember(m => m.ThanhTienHanhChanh, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.ThanhTienHanhChanh);
                })
                .ForMember(m => m.DauKyDichVu, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.DauKyDichVu);
                })
                .ForMember(m => m.CuoiKyDichVu, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.CuoiKyDichVu);
                })
                .ForMember(m => m.TieuThuDichVu, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.TieuThuDichVu);
                })
                .ForMember(m => m.DonGiaDichVu, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    e.MapFrom(s => s.tblInvoiceElectric.DonGiaDichVu);
                })
                .ForMember(m => m.ThanhTienDichVu, e =>
                {
                    e.Condition(s => s.tblInvoiceElectric != null);
                    // This is the last of the eighteen forward electric members. Each ForMember
                    // call returns the same expression, which is why the whole list can be chained
                    // and why further rules can still be appended to mapping afterwards.
                    e.MapFrom(s => s.tblInvoiceElectric.ThanhTienDichVu);
                });

            // The reverse paths write into tblIvoice.tblInvoiceElectric, but each guard checks the
            // destination entity rather than the model. When the target's tblInvoiceElectric is
            // null, all eighteen values are skipped. They reach the entity only when it already
            // holds that child row, for example when mapping onto an entity loaded together with
            // it.
            reserveMapping.ForPath(m => m.tblInvoiceElectric.PhiBaoVeMoitruong, e =>
            {
                // s here is AutoMapper's condition parameters, so s.Destination is the tblIvoice
                // being filled, not the InvoiceModel being read.
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.PhiBaoVeMoitruong);
            }).ForPath(m => m.tblInvoiceElectric.PhiDichVuMoiTruongRung, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.PhiDichVuMoiTruongRung);
            }).ForPath(m => m.tblInvoiceElectric.ThueTaiNguyenNuoc, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.ThueTaiNguyenNuoc);
            }).ForPath(m => m.tblInvoiceElectric.DauKySinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DauKySinhHoat);
            }).ForPath(m => m.tblInvoiceElectric.CuoiKySinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.CuoiKySinhHoat);
            }).ForPath(m => m.tblInvoiceElectric.TieuThuSinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.TieuThuSinhHoat);
            }).ForPath(m => m.tblInvoiceElectric.DonGiaSinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DonGiaSinhHoat);
            }).ForPath(m => m.tblInvoiceElectric.ThanhTienSinhHoat, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.ThanhTienSinhHoat);
            }).ForPath(m => m.tblInvoiceElectric.DauKyHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DauKyHanhChanh);
            }).ForPath(m => m.tblInvoiceElectric.CuoiKyHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.CuoiKyHanhChanh);
            }).ForPath(m => m.tblInvoiceElectric.TieuThuHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.TieuThuHanhChanh);
            }).ForPath(m => m.tblInvoiceElectric.DonGiaHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DonGiaHanhChanh);
            }).ForPath(m => m.tblInvoiceElectric.ThanhTienHanhChanh, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.ThanhTienHanhChanh);
            }).ForPath(m => m.tblInvoiceElectric.DauKyDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DauKyDichVu);
            }).ForPath(m => m.tblInvoiceElectric.CuoiKyDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.CuoiKyDichVu);
            }).ForPath(m => m.tblInvoiceElectric.TieuThuDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.TieuThuDichVu);
            }).ForPath(m => m.tblInvoiceElectric.DonGiaDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                e.MapFrom(s => s.DonGiaDichVu);
            }).ForPath(m => m.tblInvoiceElectric.ThanhTienDichVu, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceElectric != null);
                // This is the last reverse electric path. Its member list matches the forward list
                // one for one, so a member added on one side needs a matching entry on the other
                // to survive a round trip.
                e.MapFrom(s => s.ThanhTienDichVu);
            });

            // The model's PubPropInvoice is filled from the entity's PubPropInvoice child, except
            // InvoiceId, which takes the parent invoice's own Id. For an invoice with Id 42, the
            // model's PubPropInvoice.InvoiceId is 42 whatever the child row holds. None of these
            // twelve paths apply when the entity has no PubPropInvoice.
            mapping.ForPath(i => i.PubPropInvoice.InvoiceId, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.Id);
            }).ForPath(i => i.PubPropInvoice.DocumentSeries, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.DocumentSeries);
            }).ForPath(i => i.PubPropInvoice.DocumentDate, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.DocumentDate);
            }).ForPath(i => i.PubPropInvoice.DocumentIssuer, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.DocumentIssuer);
            }).ForPath(i => i.PubPropInvoice.FormOfSale, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.FormOfSale);
            }).ForPath(i => i.PubPropInvoice.TransportAddress, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.TransportAddress);
            }).ForPath(i => i.PubPropInvoice.TransportFrom, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.TransportFrom);
            }).ForPath(i => i.PubPropInvoice.TransportTo, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.TransportTo);
            }).ForPath(i => i.PubPropInvoice.ExtendReason, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.ExtendReason);
            }).ForPath(i => i.PubPropInvoice.ExtendFrom, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.ExtendFrom);
            }).ForPath(i => i.PubPropInvoice.ExtendTo, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.ExtendTo);
            }).ForPath(i => i.PubPropInvoice.ExtendName, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.ExtendName);
            });

            // Unlike the other reverse blocks, these guards test s.Source, which in this direction
            // is the InvoiceModel. So the twelve paths apply whenever the model carries a
            // PubPropInvoice, regardless of what the destination entity currently holds.
            reserveMapping.ForPath(i => i.PubPropInvoice.InvoiceId, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                // The model's top-level Id, not its PubPropInvoice.InvoiceId, is what goes into
                // the entity's PubPropInvoice.InvoiceId, so the child's id follows the parent
                // invoice in this direction too.
                e.MapFrom(s => s.Id);
            }).ForPath(i => i.PubPropInvoice.DocumentSeries, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.DocumentSeries);
            }).ForPath(i => i.PubPropInvoice.DocumentDate, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.DocumentDate);
            }).ForPath(i => i.PubPropInvoice.DocumentIssuer, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.DocumentIssuer);
            }).ForPath(i => i.PubPropInvoice.FormOfSale, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.FormOfSale);
            }).ForPath(i => i.PubPropInvoice.TransportAddress, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.TransportAddress);
            }).ForPath(i => i.PubPropInvoice.TransportFrom, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.TransportFrom);
            }).ForPath(i => i.PubPropInvoice.TransportTo, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.TransportTo);
            }).ForPath(i => i.PubPropInvoice.ExtendReason, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.ExtendReason);
            }).ForPath(i => i.PubPropInvoice.ExtendFrom, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.ExtendFrom);
            }).ForPath(i => i.PubPropInvoice.ExtendTo, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.ExtendTo);
            }).ForPath(i => i.PubPropInvoice.ExtendName, e =>
            {
                e.Condition(s => s.Source.PubPropInvoice != null);
                e.MapFrom(s => s.PubPropInvoice.ExtendName);
            });

            // Six model members come from the optional tblInvoiceMost child: ServiceDate,
            // CheckContactName and four Surcharge members. They are copied as stored, and
            // SurchargeTotal is not recomputed from SurchargeFee and SurchargeAmountTax here.
            mapping.ForPath(i => i.ServiceDate, e =>
            {
                // With no tblInvoiceMost on the entity, this Condition is false and all six
                // members keep their existing model values instead of being cleared.
                e.Condition(s => s.Source.tblInvoiceMost != null);
                e.MapFrom(s => s.tblInvoiceMost.ServiceDate);
            }).ForPath(i => i.CheckContactName, e =>
            {
                e.Condition(s => s.Source.tblInvoiceMost != null);
                e.MapFrom(s => s.tblInvoiceMost.CheckContactName);
            }).ForPath(i => i.SurchargeFee, e =>
            {
                e.Condition(s => s.Source.tblInvoiceMost != null);
                e.MapFrom(s => s.tblInvoiceMost.SurchargeFee);
            }).ForPath(i => i.SurchargeTax, e =>
            {
                e.Condition(s => s.Source.tblInvoiceMost != null);
                e.MapFrom(s => s.tblInvoiceMost.SurchargeTax);
            }).ForPath(i => i.SurchargeAmountTax, e =>
            {
                e.Condition(s => s.Source.tblInvoiceMost != null);
                e.MapFrom(s => s.tblInvoiceMost.SurchargeAmountTax);
            }).ForPath(i => i.SurchargeTotal, e =>
            {
                e.Condition(s => s.Source.tblInvoiceMost != null);
                // SurchargeTotal is the last tblInvoiceMost member read forward; the reverse block
                // below covers the same six.
                e.MapFrom(s => s.tblInvoiceMost.SurchargeTotal);
            });

            // As with the electric block, the six values go back only when the destination entity
            // already has a tblInvoiceMost row. If the target's tblInvoiceMost is null, none of
            // them are written, even when the model has them filled.
            reserveMapping.ForPath(i => i.tblInvoiceMost.ServiceDate, e =>
             {
                 e.Condition(s => s.Destination.tblInvoiceMost != null);
                 e.MapFrom(s => s.ServiceDate);
             }).ForPath(i => i.tblInvoiceMost.CheckContactName, e =>
             {
                 e.Condition(s => s.Destination.tblInvoiceMost != null);
                 e.MapFrom(s => s.CheckContactName);
             }).ForPath(i => i.tblInvoiceMost.SurchargeFee, e =>
             {
                 e.Condition(s => s.Destination.tblInvoiceMost != null);
                 e.MapFrom(s => s.SurchargeFee);
             }).ForPath(i => i.tblInvoiceMost.SurchargeTax, e =>
             {
                 e.Condition(s => s.Destination.tblInvoiceMost != null);
                 e.MapFrom(s => s.SurchargeTax);
             }).ForPath(i => i.tblInvoiceMost.SurchargeAmountTax, e =>
             {
                 e.Condition(s => s.Destination.tblInvoiceMost != null);
                 e.MapFrom(s => s.SurchargeAmountTax);
             }).ForPath(i => i.tblInvoiceMost.SurchargeTotal, e =>
             {
                 e.Condition(s => s.Destination.tblInvoiceMost != null);
                 e.MapFrom(s => s.SurchargeTotal);
             });

            // These customer-specific fields come from the tblInvoicePridaTo add-on. They are
            // read only when that row is present.
            mapping.ForPath(i => i.DeliveryAdd, e =>
            {
                // When tblInvoicePridaTo is absent, DeliveryAdd, CustomerCode, PONo, SystemNo and
                // Duedate stay at the model's existing values rather than being set to null.
                e.Condition(s => s.Source.tblInvoicePridaTo != null);
                e.MapFrom(s => s.tblInvoicePridaTo.DeliveryAdd);
            }).ForPath(i => i.CustomerCode, e =>
            {
                e.Condition(s => s.Source.tblInvoicePridaTo != null);
                e.MapFrom(s => s.tblInvoicePridaTo.CustomerCode);
            }).ForPath(i => i.PONo, e =>
            {
                e.Condition(s => s.Source.tblInvoicePridaTo != null);
                e.MapFrom(s => s.tblInvoicePridaTo.PONo);
            }).ForPath(i => i.SystemNo, e =>
            {
                e.Condition(s => s.Source.tblInvoicePridaTo != null);
                e.MapFrom(s => s.tblInvoicePridaTo.SystemNo);
            })
            .ForPath(i => i.Duedate, e =>
            {
                e.Condition(s => s.Source.tblInvoicePridaTo != null);
                e.MapFrom(s => s.tblInvoicePridaTo.Duedate);
            });

            // Writes are made only into an existing tblInvoicePridaTo row. The order of these
            // paths does not matter, because each one is guarded by the same condition.
            reserveMapping.ForPath(i => i.tblInvoicePridaTo.Duedate, e =>
            {
                // For example, mapping a model with PONo and Duedate set onto an entity whose
                // tblInvoicePridaTo is null leaves all five child members untouched, and no error
                // is raised.
                e.Condition(s => s.Destination.tblInvoicePridaTo != null);
                e.MapFrom(s => s.Duedate);
            }).ForPath(i => i.tblInvoicePridaTo.DeliveryAdd, e =>
            {
                e.Condition(s => s.Destination.tblInvoicePridaTo != null);
                e.MapFrom(s => s.DeliveryAdd);
            }).ForPath(i => i.tblInvoicePridaTo.CustomerCode, e =>
            {
                e.Condition(s => s.Destination.tblInvoicePridaTo != null);
                e.MapFrom(s => s.CustomerCode);
            }).ForPath(i => i.tblInvoicePridaTo.PONo, e =>
            {
                e.Condition(s => s.Destination.tblInvoicePridaTo != null);
                e.MapFrom(s => s.PONo);
            }).ForPath(i => i.tblInvoicePridaTo.SystemNo, e =>
            {
                e.Condition(s => s.Destination.tblInvoicePridaTo != null);
                e.MapFrom(s => s.SystemNo);
            });

            // Sixteen model members, from ManeuverCommandNo to ContractName21, are flattened from
            // the optional tblInvoiceXKKVCBN child, each under its own guard. With no child, all
            // sixteen keep their existing model values.
            mapping.ForPath(i => i.ManeuverCommandNo, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ManeuverCommandNo);
            }).ForPath(i => i.ManeuverCommandDate, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ManeuverCommandDate);
            }).ForPath(i => i.ManeuverCommandDepartment, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ManeuverCommandDepartment);
            }).ForPath(i => i.ManeuverAbout, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ManeuverAbout);
            }).ForPath(i => i.TransporterName, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.TransporterName);
            }).ForPath(i => i.ContractNo, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ContractNo);
            }).ForPath(i => i.ModesofTransport, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ModesofTransport);
            }).ForPath(i => i.PlaceofExport, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.PlaceofExport);
            }).ForPath(i => i.PlaceofImport, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.PlaceofImport);
            }).ForPath(i => i.DateofExport, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.DateofExport);
            }).ForPath(i => i.DateofImport, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.DateofImport);
            }).ForPath(i => i.Supplier, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.Supplier);
            }).ForPath(i => i.ContractName1, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ContractName1);
            }).ForPath(i => i.ContractName2, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ContractName2);
            }).ForPath(i => i.ContractName11, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ContractName11);
            }).ForPath(i => i.ContractName21, e =>
            {
                e.Condition(s => s.Source.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.tblInvoiceXKKVCBN.ContractName21);
            });

            // The reverse transfer fields go back only into an existing tblInvoiceXKKVCBN row.
            // This list covers the same members as the forward one above.
            reserveMapping.ForPath(i => i.tblInvoiceXKKVCBN.ManeuverCommandNo, e =>
            {
                // Each of the sixteen paths is evaluated on its own. They are skipped together
                // only because every one of them uses this same destination test, so a path added
                // without it would not follow the rest.
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ManeuverCommandNo);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ManeuverCommandDate, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ManeuverCommandDate);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ManeuverCommandDepartment, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ManeuverCommandDepartment);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ManeuverAbout, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ManeuverAbout);
            }).ForPath(i => i.tblInvoiceXKKVCBN.TransporterName, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.TransporterName);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ContractNo, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ContractNo);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ModesofTransport, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ModesofTransport);
            }).ForPath(i => i.tblInvoiceXKKVCBN.PlaceofExport, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.PlaceofExport);
            }).ForPath(i => i.tblInvoiceXKKVCBN.PlaceofImport, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.PlaceofImport);
            }).ForPath(i => i.tblInvoiceXKKVCBN.DateofExport, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.DateofExport);
            }).ForPath(i => i.tblInvoiceXKKVCBN.DateofImport, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.DateofImport);
            }).ForPath(i => i.tblInvoiceXKKVCBN.Supplier, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.Supplier);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ContractName1, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ContractName1);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ContractName2, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ContractName2);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ContractName11, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ContractName11);
            }).ForPath(i => i.tblInvoiceXKKVCBN.ContractName21, e =>
            {
                e.Condition(s => s.Destination.tblInvoiceXKKVCBN != null);
                e.MapFrom(s => s.ContractName21);
            });
            // TaxID prefers the InvoiceMessage value but only when it is non-empty. A message
            // TaxID of "ABC" gives "ABC", while a message TaxID of null or "" falls back to the
            // invoice's own TaxID, as does a missing message. InvoiceMessageXML is null whenever
            // there is no message, and IsAdjusted and IsChange are copied directly. None of these
            // InvoiceMessage rules has a counterpart on reserveMapping in this method.
            mapping.ForMember(i => i.TaxID, act => act.MapFrom(e => (e.InvoiceMessage != null && !string.IsNullOrEmpty(e.InvoiceMessage.TaxID)) ? e.InvoiceMessage.TaxID : e.TaxID))
                   .ForMember(i => i.InvoiceMessageXML, act => act.MapFrom(e => e.InvoiceMessage != null ? e.InvoiceMessage.XML : null))
                   .ForMember(i => i.IsAdjusted, act => act.MapFrom(e => e.IsAdjusted))
                   .ForMember(i => i.IsChange, act => act.MapFrom(e => e.IsChange));
        }
    }
}
