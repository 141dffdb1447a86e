/*
 * Holds one incoming invoice as flat header fields plus its line items in Details. Most scalars
 * are nullable, so an absent value stays null rather than reading as zero or the minimum date. The
 * constructor creates Details as an empty list, so callers can add or loop over lines at once.
 * Money fields are decimal, while Tax is a whole-number int.
 */
using System;
using System.Collections.Generic;

namespace Einvoince.Domain
{
    public class InputInvoiceModel
    {

   public int Id { get; set; }
      public string TemptCode { get; set; }
      public string Symbol { get; set; }
      /// <summary>
      /// Nullable, so an invoice with no number is told apart from one numbered 0.
      /// </summary>
      public int? InvoiceNumber { get; set; }
      public DateTime? DateofInvoice{ get; set; }

      /// <summary>
      /// Text form of DateofInvoice, set separately. Nothing here derives one from the other, so
      /// the two can disagree if only one is filled. strSignedDate pairs with SignedDate in the
      /// same way.
      /// </summary>
      public string strDateofInvoice { get; set; }

      public string SellerCompanyName { get; set; }

      public string SellerTaxCode { get; set; }

      public string SellerCompanyAddress { get; set; }

      public string SellerCompanyPhone { get; set; }

      public string SellerAccBank { get; set; }

      public string SellerBank { get; set; }
      public string BuyerContractName { get; set; }

      public string BuyerAccBank { get; set; }

      public string BuyerBank { get; set; }

      public string SBKe { get; set; }

      public DateTime? NBKe { get; set; }

      public string CompanyName { get; set; }

      public string CompanyTaxcode { get; set; }

      public string CompanyAdd { get; set; }

      public string PaymentTerm { get; set; }

      public string MoneyCode { get; set; }

      public decimal? ExchangeRate { get; set; }

      public decimal? TotalMoneyNoTax { get; set; }

      /// <summary>
      /// An int, so a fractional rate cannot be held here, unlike the decimal money fields around
      /// it.
      /// </summary>
      public int? Tax { get; set; }

      public decimal? MoneyTax { get; set; }

      public decimal? TotalMoney { get; set; }

      public string TextTotalMoney { get; set; }

      public int? CustomerID { get; set; }

      public string FileName { get; set; }

      public DateTime? SignedDate { get; set; }

      public string strSignedDate { get; set; }

      public string Signature { get; set; }

      public string InvoiceUrl { get; set; }

      public string InvoiceCode { get; set; }

      public string Note { get; set; }

      public string InvoiceType { get; set; }

      public int? StatusHD { get; set; }

      public int? Status { get; set; }

      public decimal? TotalServiceAmount { get; set; }

      /// <summary>
      /// A long, while Id on this model is an int.
      /// </summary>
      public long? RelatedInvoiceId { get; set; }

      public int? IsDraft { get; set; }

      public string SignXmlFile { get; set; }

      public decimal? TotalMoneyDiscount { get; set; }

      public decimal? TotalMoneyAfterDiscount { get; set; }

      public DateTime? DateImport { get; set; }

      public int? SyncActionId { get; set; }

      public string LookupPath { get; set; }

      public string SupplierTaxcode { get; set; }

      public int? OldId { get; set; }

      /// <summary>
      /// Starts as an empty list from the constructor. If a caller sets it to null later, that
      /// guarantee is lost and loops over it will throw.
      /// </summary>
      public List<InputInvoiceDetailModel> Details { get; set; }
      public InputInvoiceModel()
        {
            Details = new List<InputInvoiceDetailModel>();
        }

    }
}
