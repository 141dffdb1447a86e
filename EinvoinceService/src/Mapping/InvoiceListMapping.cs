/*
 * Turns an invoice entity into a row of the invoice list model with AutoMapper, through the Map
 * hook of MappingBase. Dates become day/month/year strings. When a linked InvoiceMessage exists,
 * its tax code, status, status date and error text are preferred over the invoice's own columns,
 * and the total is chosen by invoice type.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Reflection;
using System.Net.Mail;
using System.ComponentModel;

namespace Einvoince.Service.Mapping
{
    public class InvoiceListMapping : MappingBase<tblIvoice, InvoiceListModel>
    {
        protected override void Map(IMappingExpression<tblIvoice, InvoiceListModel> mapping, IMappingExpression<InvoiceListModel, tblIvoice> reserveMapping)
        {

            var sourceProperties = typeof(tblIvoice).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var destProperties = typeof(InvoiceListModel).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // DateofInvoice becomes a string, while DateOfInvoice, differing only in letter case,
            // keeps the raw value; '/' in the pattern prints the current culture's date separator.
            mapping.ForMember(e => e.DateofInvoice, act =>
            {
                act.MapFrom(e => string.Format("{0:dd/MM/yyyy}", e.DateofInvoice));
            }).ForMember(e => e.DateOfInvoice, act =>
            {
                act.MapFrom(e => e.DateofInvoice);
            }).ForMember(e => e.ConvertDate, act =>
            {
                // The null check yields null rather than the empty string that string.Format gives
                // for a null date.
                act.MapFrom(e => e.ConvertDate != null ? string.Format("{0:dd/MM/yyyy}", e.ConvertDate) : null);
            }).ForMember(e => e.AdjustedDate, act =>
            {
                act.MapFrom(e => e.AdjustedDate != null ? string.Format("{0:dd/MM/yyyy}", e.AdjustedDate) : null);
            }).ForMember(e => e.SentMailDate, act =>
            {
                act.MapFrom(e => e.SentMailDate != null ? string.Format("{0:dd/MM/yyyy}", e.SentMailDate) : null);
            }).ForMember(e => e.CancleDate, act =>
            {
                act.MapFrom(e => e.CancleDate != null ? e.CancleDate : null);
            }).ForMember(e => e.DateStatusHDString, act =>
            {
                act.MapFrom(e => e.DateStatusHD != null ? string.Format("{0:dd/MM/yyyy hh:mm:ss tt}", e.DateStatusHD) : null);
            });
            mapping.ForMember(e => e.ContractName, act =>
            {
                // Blank or whitespace-only contract names become null.
                act.MapFrom(e => !string.IsNullOrWhiteSpace(e.ContractName) ? e.ContractName : null);
            }).ForMember(e => e.TransporterName, act =>
            {
                // A name is set only for invoice types 4 and 6 that have a linked
                // tblInvoiceXKKVCBN row with a non-blank name; otherwise the result is null.
                act.MapFrom(e => ((e.InvoiceType == 4 || e.InvoiceType == 6) && e.tblInvoiceXKKVCBN != null && !string.IsNullOrWhiteSpace(e.tblInvoiceXKKVCBN.TransporterName)) == true ? e.tblInvoiceXKKVCBN.TransporterName : null);

            });
            // kiểm tra để lấy giá trị tax
            mapping.ForMember(e => e.TaxID, act =>
            {
                // An empty tax code on the message falls back to the invoice's TaxID.
                act.MapFrom(s => s.InvoiceMessage != null ? (!string.IsNullOrEmpty(s.InvoiceMessage.TaxID) ? s.InvoiceMessage.TaxID : s.TaxID) : s.TaxID);
            });
            mapping.ForMember(e => e.StatusHD, act =>
            {
                // The int? cast gives both branches one type; a message status of 0 or below falls
                // back to the invoice's status.
                act.MapFrom(s => s.InvoiceMessage != null ? (s.InvoiceMessage.StatusHD > 0 ? (int?)s.InvoiceMessage.StatusHD : s.StatusHD) : s.StatusHD);
            }).ForMember(e => e.DateStatusHDString, act =>
            {
                // A message date shows the date only, while the invoice's own date adds 12-hour
                // time with AM/PM.
                act.MapFrom(e => e.InvoiceMessage != null && e.InvoiceMessage.DateStatusHD != null ? string.Format("{0:dd/MM/yyyy}", e.InvoiceMessage.DateStatusHD) : (e.DateStatusHD != null ? string.Format("{0:dd/MM/yyyy hh:mm:ss tt}", e.DateStatusHD) : null));
            }).ForMember(e => e.MTLoi, act =>
            {
                // Angle brackets are removed, e.g. "<abc>" becomes "abc".
                act.MapFrom(s => s.InvoiceMessage != null ? s.InvoiceMessage.MTLoi.Replace("<", string.Empty).Replace(">", string.Empty) : s.MTLoi.Replace("<", string.Empty).Replace(">", string.Empty));
            }).ForMember(e => e.CapMa, act =>
            {
                act.MapFrom(s => s.InvoiceMessage != null ? 2 : 0);
            });
            //Tính tổng tiền
            mapping.ForMember(e => e.TotalMoney, act =>
            {
                // Type 1 with subtype 4 or 5 shows TotalAmount; any other invoice shows TotalMoney
                // plus AuthorisedCollection, e.g. 1000 + 200 gives 1200.
                act.MapFrom(s =>
                    ((s.InvoiceType == 1 && s.InvoiceTypeType == 4) || (s.InvoiceType == 1 && s.InvoiceTypeType == 5)) ?
                    s.TotalAmount : s.TotalMoney + s.AuthorisedCollection);
            });
            foreach (var sourceProp in sourceProperties)
            {
                if (TypeDescriptor.GetProperties(destProperties)[sourceProp.Name] == null)
                    mapping.ForSourceMember(sourceProp.Name, opt => opt.Ignore());
            }
        }

    }
}
