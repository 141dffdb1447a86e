/*
 * Reads and writes a customer's invoice records through the invoiceDAL, inputInvoiceDAL and
 * inputInvoiceDetailDAL members. GetBuyerInvoices builds a deferred query over tblIvoice rows by
 * adding filters one at a time. It runs that query once and maps the rows with AutoMapper into
 * list models. The insert and update methods copy InputInvoiceModel fields one by one into
 * InputInvoice entities and rebuild their detail lines from the model's Details. They then persist
 * everything with a single SaveChanges call. The status method changes one field of a stored input
 * invoice the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.DAL.Infrastructure;
using System.Transactions;
using AutoMapper;
using Library;
using Newtonsoft.Json;
using StackExchange.Redis;
using System.Data.Entity;


namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Returns the customer's tblIvoice rows whose CompanyTaxcode contains Taxcode, narrowed by
        /// optional filters. A zero InvoiceNumber or Status skips that filter, and so does a null
        /// date bound.
        /// </summary>
        public List<InvoiceListModel> GetBuyerInvoices(string Taxcode, int CustomerId, int InvoiceNumber = 0, DateTime? Fd = null, DateTime? Td = null, int Status = 0)
        {
            // Rows with Status 1 are always left out, so a call with Status = 1 combines with the
            // status filter below into an empty result.
            var kq = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Status != 1);
            // This is a substring match, not equality: a Taxcode of 0101 also matches 0101234567.
            kq = kq.Where(e => e.CompanyTaxcode.Contains(Taxcode));

            // Both bounds must be given; with only one of them the dates are not filtered at all.
            if (Fd != null && Td != null)
            {
                // Both comparisons are strict, so an invoice dated exactly at Fd or exactly at Td
                // is excluded; only rows strictly between the two instants are kept.
                kq = kq.Where(e => e.DateofInvoice > Fd && e.DateofInvoice < Td);
            }

            if (InvoiceNumber > 0)
            {
                kq = kq.Where(e => e.InvoiceNumber == InvoiceNumber);
            }

            if (Status > 0)
            {
                kq = kq.Where(e => e.Status == Status);
            }

            // Eager-loads each invoice's InvoiceMessage in the same query, so it is populated when
            // the rows are mapped below.
            kq = kq.Include(k => k.InvoiceMessage);

            // Nothing is sent to the database until this call; every Where above only composed the
            // query.
            var lstIvoice = kq.ToList();

            // AutoMapper needs a configured map from tblIvoice to InvoiceListModel, or this call
            // throws.
            return mapper.Map<List<tblIvoice>, List<InvoiceListModel>>(lstIvoice);
        }
         

        /// <summary>
        /// Creates one input invoice with its detail lines and returns its database Id. CustomerID
        /// comes from the model here, unlike the batch method.
        /// </summary>
        public int InsertInputInvoice(InputInvoiceModel modal)
        {
            InputInvoice input = new InputInvoice();

            input.TemptCode = modal.TemptCode;
            input.Symbol = modal.Symbol;
            input.InvoiceNumber = modal.InvoiceNumber;
            input.DateofInvoice = modal.DateofInvoice;

            input.SellerCompanyName = modal.SellerCompanyName;
            input.SellerTaxCode = modal.SellerTaxCode;
            input.SellerCompanyAddress = modal.SellerCompanyAddress;

            input.CompanyName = modal.CompanyName;
            input.CompanyTaxcode = modal.CompanyTaxcode;
            input.CompanyAdd = modal.CompanyAdd;

            input.PaymentTerm = modal.PaymentTerm;
            input.MoneyCode = modal.MoneyCode;
            input.ExchangeRate = modal.ExchangeRate;

            input.TotalMoneyNoTax = modal.TotalMoneyNoTax;
            input.MoneyTax = modal.MoneyTax;
            input.TotalMoneyDiscount = modal.TotalMoneyDiscount;
            input.TotalMoneyAfterDiscount = modal.TotalMoneyAfterDiscount;
            input.TotalMoney = modal.TotalMoney;
            input.TextTotalMoney = modal.TextTotalMoney;
            input.CustomerID = modal.CustomerID;
            input.FileName = modal.FileName;
            input.SignedDate = modal.SignedDate;
            input.Signature = modal.Signature;
            input.InvoiceUrl = modal.InvoiceUrl;
            input.InvoiceCode = modal.InvoiceCode;

            input.Note = modal.Note;
            input.InvoiceType = modal.InvoiceType;
            input.DateImport = modal.DateImport;
            input.StatusHD = modal.StatusHD;
            input.Status = modal.Status;
            input.TotalServiceAmount = modal.TotalServiceAmount;
            input.RelatedInvoiceId = modal.RelatedInvoiceId;
            input.IsDraft = modal.IsDraft;
            input.SignXmlFile = modal.SignXmlFile;
            input.SyncActionId = modal.SyncActionId;
            input.OldId = modal.OldId;

            List<InputInvoiceDetail> lstDetails = new List<InputInvoiceDetail>();

            // Details is iterated without a null check, so a null list throws
            // NullReferenceException before anything is added. An empty list stores an invoice
            // with no detail rows.
            foreach (InputInvoiceDetailModel detail in modal.Details)
            {
                InputInvoiceDetail invoiceDetail = new InputInvoiceDetail();

                invoiceDetail.ProductCode = detail.ProductCode;
                invoiceDetail.ProductName = detail.ProductName;
                invoiceDetail.Unit = detail.Unit;
                invoiceDetail.Number = detail.Number;
                invoiceDetail.Price = detail.Price;
                invoiceDetail.Discount = detail.Discount;
                invoiceDetail.TotalMoney = detail.TotalMoney;
                invoiceDetail.Tax = detail.Tax;
                invoiceDetail.AmountTax = detail.AmountTax;
                invoiceDetail.TotalMoneyAfterTax = detail.TotalMoneyAfterTax;

                lstDetails.Add(invoiceDetail);

            }

            // No InputInvoiceId is set on the detail rows; they are tied to the parent only
            // through this collection.
            input.InputInvoiceDetail = lstDetails;

            input.SupplierTaxcode = modal.SupplierTaxcode;
            input.LookupPath = modal.LookupPath;

            input.SellerCompanyPhone = modal.SellerCompanyPhone;
            input.SellerAccBank = modal.SellerAccBank;
            input.SellerBank = modal.SellerBank;

            input.BuyerContractName = modal.BuyerContractName;
            input.BuyerAccBank = modal.BuyerAccBank;
            input.BuyerBank = modal.BuyerBank;

            input.SBKe = modal.SBKe;
            input.NBKe = modal.NBKe;

            inputInvoiceDAL.Add(input);

            this.SaveChanges();
            // Id is read after SaveChanges, which is when a store-generated key is written back to
            // the entity.
            return input.Id;
        }

        /// <summary>
        /// Batch version of InsertInputInvoice with the same field copying. Every invoice gets
        /// CusomterId instead of the model's own CustomerID, and no Ids are returned.
        /// </summary>
        public void InsertListInputInvoice(List<InputInvoiceModel> modals, int CusomterId)
        {
            foreach (InputInvoiceModel modal in modals)
            {
                InputInvoice input = new InputInvoice();

                input.TemptCode = modal.TemptCode;
                input.Symbol = modal.Symbol;
                input.InvoiceNumber = modal.InvoiceNumber;
                input.DateofInvoice = modal.DateofInvoice;

                input.SellerCompanyName = modal.SellerCompanyName;
                input.SellerTaxCode = modal.SellerTaxCode;
                input.SellerCompanyAddress = modal.SellerCompanyAddress;

                input.CompanyName = modal.CompanyName;
                input.CompanyTaxcode = modal.CompanyTaxcode;
                input.CompanyAdd = modal.CompanyAdd;

                input.PaymentTerm = modal.PaymentTerm;
                input.MoneyCode = modal.MoneyCode;
                input.ExchangeRate = modal.ExchangeRate;

                input.TotalMoneyNoTax = modal.TotalMoneyNoTax;
                input.TotalMoneyDiscount = modal.TotalMoneyDiscount;
                input.TotalMoneyAfterDiscount = modal.TotalMoneyAfterDiscount;
                input.MoneyTax = modal.MoneyTax;

                input.TotalMoney = modal.TotalMoney;
                input.TextTotalMoney = modal.TextTotalMoney;
                // The parameter overrides any CustomerID carried in the models, so the whole batch
                // belongs to one customer.
                input.CustomerID = CusomterId;
                input.FileName = modal.FileName;
                input.SignedDate = modal.SignedDate;
                input.Signature = modal.Signature;
                input.DateImport = modal.DateImport;

                input.Note = modal.Note;
                input.InvoiceCode = modal.InvoiceCode;
                input.InvoiceType = modal.InvoiceType;
                input.InvoiceUrl = modal.InvoiceUrl;
                input.StatusHD = modal.StatusHD;
                input.Status = modal.Status;
                input.TotalServiceAmount = modal.TotalServiceAmount;
                input.RelatedInvoiceId = modal.RelatedInvoiceId;
                input.IsDraft = modal.IsDraft;
                input.SignXmlFile = modal.SignXmlFile;
                input.SyncActionId = modal.SyncActionId;
                input.OldId = modal.OldId;

                List<InputInvoiceDetail> lstDetails = new List<InputInvoiceDetail>();

                foreach (InputInvoiceDetailModel detail in modal.Details)
                {
                    InputInvoiceDetail invoiceDetail = new InputInvoiceDetail();

                    invoiceDetail.ProductName = detail.ProductName;
                    invoiceDetail.ProductCode = detail.ProductCode;
                    invoiceDetail.Unit = detail.Unit;
                    invoiceDetail.Number = detail.Number;
                    invoiceDetail.Price = detail.Price;
                    invoiceDetail.Discount = detail.Discount;
                    invoiceDetail.TotalMoney = detail.TotalMoney;
                    invoiceDetail.Tax = detail.Tax;
                    invoiceDetail.AmountTax = detail.AmountTax;
                    invoiceDetail.TotalMoneyAfterTax = detail.TotalMoneyAfterTax;

                    lstDetails.Add(invoiceDetail);

                }
                input.InputInvoiceDetail = lstDetails;
                input.SupplierTaxcode = modal.SupplierTaxcode;
                input.LookupPath = modal.LookupPath;

                input.SellerCompanyPhone = modal.SellerCompanyPhone;
                input.SellerAccBank = modal.SellerAccBank;
                input.SellerBank = modal.SellerBank;

                input.BuyerContractName = modal.BuyerContractName;
                input.BuyerAccBank = modal.BuyerAccBank;
                input.BuyerBank = modal.BuyerBank;

                input.SBKe = modal.SBKe;
                input.NBKe = modal.NBKe;

                // Entities are only registered inside the loop. An exception while mapping any
                // model, for example a null Details, stops the method before SaveChanges is
                // reached.
                inputInvoiceDAL.Add(input);
            }

            // One SaveChanges writes the whole batch; an empty modals list reaches it with nothing
            // new to save.
            this.SaveChanges();


        }

        /// <summary>
        /// Overwrites a stored input invoice with the model's values and replaces its detail lines;
        /// the model must carry both Id and CustomerID.
        /// </summary>
        public void UpdateInputInvoice(InputInvoiceModel modal)
        {
            // When either value is zero or negative, the method returns without doing or reporting
            // anything.
            if (modal.Id > 0 && modal.CustomerID > 0)
            {
                // Matching on both Id and CustomerID means an Id belonging to another customer
                // finds no row. FirstOrDefault then yields null, and the next assignment throws
                // NullReferenceException.
                var input = inputInvoiceDAL.GetAll().Where(e => e.Id == modal.Id && e.CustomerID == modal.CustomerID).FirstOrDefault();

                input.TemptCode = modal.TemptCode;
                input.Symbol = modal.Symbol;
                input.InvoiceNumber = modal.InvoiceNumber;
                input.DateofInvoice = modal.DateofInvoice;

                input.SellerCompanyName = modal.SellerCompanyName;
                input.SellerTaxCode = modal.SellerTaxCode;
                input.SellerCompanyAddress = modal.SellerCompanyAddress;

                input.CompanyName = modal.CompanyName;
                input.CompanyTaxcode = modal.CompanyTaxcode;
                input.CompanyAdd = modal.CompanyAdd;
                input.PaymentTerm = modal.PaymentTerm;

                input.MoneyCode = modal.MoneyCode;
                input.ExchangeRate = modal.ExchangeRate;

                input.TotalMoneyNoTax = modal.TotalMoneyNoTax;
                input.MoneyTax = modal.MoneyTax;
                input.TotalMoneyDiscount = modal.TotalMoneyDiscount;
                input.TotalMoneyAfterDiscount = modal.TotalMoneyAfterDiscount;
                input.TotalMoney = modal.TotalMoney;
                input.TextTotalMoney = modal.TextTotalMoney;
                input.CustomerID = modal.CustomerID;
                input.FileName = modal.FileName;
                input.SignedDate = modal.SignedDate;
                input.Signature = modal.Signature;

                input.InvoiceUrl = modal.InvoiceUrl;
                input.InvoiceCode = modal.InvoiceCode;
                input.Note = modal.Note;
                input.InvoiceType = modal.InvoiceType;

                input.StatusHD = modal.StatusHD;
                input.Status = modal.Status;
                input.TotalServiceAmount = modal.TotalServiceAmount;
                input.RelatedInvoiceId = modal.RelatedInvoiceId;
                input.OldId = modal.OldId;
                // This checks the stored draft flag, read before it is overwritten a few lines
                // down. With stored IsDraft 1 and model IsDraft 0, DateImport is updated once and
                // later updates keep it. Moving the IsDraft assignment above this check would
                // change which update may set DateImport.
                if (input.IsDraft == 1)
                {
                    input.DateImport = modal.DateImport;
                }
                input.IsDraft = modal.IsDraft;
                input.SignXmlFile = modal.SignXmlFile;
                input.SyncActionId = modal.SyncActionId;

                List<InputInvoiceDetail> lstDetails = new List<InputInvoiceDetail>();


                // Old detail rows are removed first, so the lines built below replace them instead
                // of being appended; the model's Details must hold the complete set of lines.
                inputInvoiceDetailDAL.Delete(e => e.InputInvoiceId == modal.Id);

                // A null Details throws here after the delete has been requested but before
                // SaveChanges runs.
                foreach (InputInvoiceDetailModel detail in modal.Details)
                {
                    InputInvoiceDetail invoiceDetail = new InputInvoiceDetail();

                    invoiceDetail.ProductCode = detail.ProductCode;
                    invoiceDetail.ProductName = detail.ProductName;
                    invoiceDetail.Unit = detail.Unit;
                    invoiceDetail.Number = detail.Number;
                    invoiceDetail.Price = detail.Price;
                    invoiceDetail.Discount = detail.Discount;
                    invoiceDetail.TotalMoney = detail.TotalMoney;
                    invoiceDetail.Tax = detail.Tax;
                    invoiceDetail.AmountTax = detail.AmountTax;
                    invoiceDetail.TotalMoneyAfterTax = detail.TotalMoneyAfterTax;

                    lstDetails.Add(invoiceDetail);

                }

                input.InputInvoiceDetail = lstDetails;
                input.LookupPath = modal.LookupPath;
                input.SupplierTaxcode = modal.SupplierTaxcode;

                input.SellerCompanyPhone = modal.SellerCompanyPhone;
                input.SellerAccBank = modal.SellerAccBank;
                input.SellerBank = modal.SellerBank;

                input.BuyerContractName = modal.BuyerContractName;
                input.BuyerAccBank = modal.BuyerAccBank;
                input.BuyerBank = modal.BuyerBank;

                input.SBKe = modal.SBKe;
                input.NBKe = modal.NBKe;

                // Update and SaveChanges come last, so the field changes, the detail deletion and
                // the new detail lines are all saved by one call.
                inputInvoiceDAL.Update(input);
                this.SaveChanges();
            }


        }

        /// <summary>
        /// Thay đổi trạng thái hóa đơn đầu vào
        /// </summary>
        /// <param name="InputInvoiceId"></param>
        /// <param name="Status"></param>
        public void UpdateInputInvoiceStastus(int InputInvoiceId, int? Status)
        {
            // The lookup is by Id alone, without the customer match used in UpdateInputInvoice. An
            // unknown Id gives null, and the next line throws NullReferenceException.
            var input = inputInvoiceDAL.GetAll().Where(e => e.Id == InputInvoiceId).FirstOrDefault();
            // Status is nullable, so passing null clears the stored status.
            input.Status = Status;
            inputInvoiceDAL.Update(input);
            this.SaveChanges();
        }

    }
}
