/*
 * Configures how a stored InvoiceDraft becomes a row model for a draft list. It formats the
 * invoice date for display, computes the displayed total, and leaves paging and detail members for
 * other code to fill. It then runs a name check over the source properties and marks some of them
 * as ignored source members.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using AutoMapper;
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;

namespace Einvoince.Service.Mapping
{
    public class InvoiceDraftListMapping : MappingBase<InvoiceDraft, InvoiceListDraftModel>
    {
        protected override void Map(IMappingExpression<InvoiceDraft, InvoiceListDraftModel> mapping, IMappingExpression<InvoiceListDraftModel, InvoiceDraft> reserveMapping)
        {
            PropertyInfo[] rgInfo = typeof(InvoiceDraft).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo[] reInfo = typeof(InvoiceListDraftModel).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            mapping.ForMember(e => e.DateofInvoice, act =>
            {
                // In a custom date format, / is the current culture's date separator, so the
                // output can differ between cultures.
                act.MapFrom(e => String.Format("{0:dd/MM/yyyy}", e.DateofInvoice));
            }).ForMember(e => e.TotalInvoices, act =>
            {
                // Ignored members keep their default values after mapping.
                act.Ignore();
            }).ForMember(e => e.TotalPages, act => {
                act.Ignore();
            }).ForMember(e => e.Details, act => {
                act.Ignore();
            }).ForMember(e => e.DetailJson, act => {
                act.Ignore();
            }).ForMember(e => e.TotalMoney, act =>
            {
                // For InvoiceType 1 with InvoiceTypeType 4 or 5, TotalAmount is used as is;
                // otherwise a TotalMoney of 100 with an AuthorisedCollection of 20 shows 120.
                act.MapFrom(s => (s.InvoiceType == 1 && s.InvoiceTypeType == 4) || (s.InvoiceType == 1 && s.InvoiceTypeType == 5) ? s.TotalAmount : s.TotalMoney + s.AuthorisedCollection);
            });
            // Each InvoiceDraft property that the name lookup below does not find is excluded from
            // source-member validation.
            foreach (PropertyInfo rg in rgInfo)
            {
                if (TypeDescriptor.GetProperties(reInfo)[rg.Name] == null)
                {
                    mapping.ForSourceMember(rg.Name, opt =>
                    {
                        opt.Ignore();
                    });
                }
            }
        }
    }
}
