/*
 * Updates stored external invoices from incoming models. UpdateExternalInvoice finds an invoice by
 * Id and CustomerID and copies the header fields from the model onto it. It then swaps out all of
 * the invoice's detail lines for new ones built from the model and saves.
 * UpdateExternalInvoiceStastus changes only the Status of an invoice found by Id. Both methods
 * rely on the shared externalInvoiceDAL and SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Library;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Data;
using System.Data.OleDb;
using System.Data.Entity;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        #region phần tính năng HDDT

        /// <summary>
        /// Update thông tin hóa đơn 
        /// </summary>
        public void UpdateExternalInvoice(ExternalInvoiceModel modal)
        {
            // A model with Id 0 or below is not an existing record, so the method returns without
            // doing anything.
            if (modal.Id > 0)
            {
                // A CustomerID is required. The lookup matches on both Id and CustomerID, so an Id
                // that belongs to another customer finds no invoice.
                if (modal.CustomerID != null && modal.CustomerID > 0)
                {
                    var entity = externalInvoiceDAL.GetAll().Where(e => e.Id == modal.Id && e.CustomerID == modal.CustomerID).FirstOrDefault();
                    entity.TemptCode = modal.TemptCode;
                    entity.Symbol = modal.Symbol;
                    entity.InvoiceNumber = modal.InvoiceNumber;
                    entity.DateofInvoice = modal.DateofInvoice;
                    entity.SellerCompanyName = modal.SellerCompanyName;
                    entity.SellerTaxCode = modal.SellerTaxCode;
                    entity.SellerCompanyAddress = modal.SellerCompanyAddress;
                    entity.ContractName = modal.ContractName;
                    entity.CompanyName = modal.CompanyName;
                    entity.CompanyTaxcode = modal.CompanyTaxcode;
                    entity.CompanyAdd = modal.CompanyAdd;
                    entity.PaymentTerm = modal.PaymentTerm;
                    entity.MoneyCode = modal.MoneyCode;
                    entity.ExchangeRate = modal.ExchangeRate;
                    entity.TotalMoneyNoTax = modal.TotalMoneyNoTax;
                    entity.MoneyTax = modal.MoneyTax;
                    entity.TotalMoneyDiscount = modal.TotalMoneyDiscount;
                    entity.TotalMoneyAfterDiscount = modal.TotalMoneyAfterDiscount;
                    entity.TotalMoney = modal.TotalMoney;
                    entity.TextTotalMoney = modal.TextTotalMoney;
                    entity.CustomerID = modal.CustomerID;
                    entity.FileName = modal.FileName;
                    entity.SignedDate = modal.SignedDate;

                    entity.Signature = modal.Signature;
                    entity.InvoiceUrl = modal.InvoiceUrl;
                    entity.InvoiceCode = modal.InvoiceCode;
                    entity.Note = modal.Note;
                    entity.InvoiceType = modal.InvoiceType;
                    entity.StatusHD = modal.StatusHD;
                    entity.Status = modal.Status;
                    entity.TotalServiceAmount = modal.TotalServiceAmount;
                    entity.RelatedInvoiceId = modal.RelatedInvoiceId;
                    // DateImport is taken from the model only while the stored record is still a
                    // draft. This check must come before IsDraft is overwritten below. For
                    // example, a stored IsDraft of 1 and a model IsDraft of 0 copies DateImport
                    // once; after that, the date is kept on later updates.
                    if (entity.IsDraft == 1)
                    {
                        entity.DateImport = modal.DateImport;
                    }
                    entity.IsDraft = modal.IsDraft;
                    entity.SignXmlFile = modal.SignXmlFile;
                    entity.SyncActionId = modal.SyncActionId;
                    var invoice = new List<ExternalInvoiceDetail>();

                    // Details are replaced, not merged. The old rows for this invoice are deleted,
                    // and each model detail becomes a new row. Detail Id and ExternalInvoiceId are
                    // not set here; they are left to the ExternalInvoiceDetail collection assigned
                    // below.
                    externalInvoiceDetailDAL.Delete(e => e.ExternalInvoiceId == modal.Id);
                    foreach (var s in modal.Details)
                    {
                        var detail = new ExternalInvoiceDetail();
                        detail.ProductCode = s.ProductCode;
                        detail.ProductName = s.ProductName;
                        detail.Unit = s.Unit;
                        detail.Number = s.Number;
                        detail.Price = s.Price;
                        detail.Discount = s.Discount;
                        detail.TotalMoney = s.TotalMoney;
                        detail.Tax = s.Tax;
                        detail.AmountTax = s.AmountTax;
                        detail.TotalMoneyAfterTax = s.TotalMoneyAfterTax;
                        detail.Type = s.Type;
                        invoice.Add(detail);
                    }
                    // The new list becomes the invoice's detail collection, so the Update and
                    // SaveChanges that follow store the header together with the rebuilt lines.
                    entity.ExternalInvoiceDetail = invoice;

                    externalInvoiceDAL.Update(entity);
                    this.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Only Status is written, and other fields stay as they are. A null Status is stored as
        /// null.
        /// </summary>
        public void UpdateExternalInvoiceStastus(int ExternalInvoiceId, int? Status)
        {
            var item = externalInvoiceDAL.GetAll().Where(e => e.Id == ExternalInvoiceId).FirstOrDefault();
            item.Status = Status;
            externalInvoiceDAL.Update(item);
            this.SaveChanges();
        }
        #endregion
    }

}
