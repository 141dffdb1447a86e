/*
 * Holds an invoice laid out for display: a nested InvoiceModel, its line items, and many totals.
 * All money and tax values are strings, so they hold text that is already formatted, and no
 * arithmetic is done on them here. Each rate group (0, 5, 8, 10 and the other buckets) has its own
 * properties rather than a collection. The constructor creates the nested model and an empty
 * Details list.
 */
using System.Collections.Generic;

namespace Einvoince.Domain
{
    // xau hoa don chuyen doi
    public class InvoiceCKModel
    {
        /// <summary>
        /// Lets new instances use InvoiceModel and Details without null checks. Assigning null to
        /// either later removes that guarantee.
        /// </summary>
        public InvoiceCKModel()
        {
            this.InvoiceModel = new InvoiceModel();
            Details = new List<InvoiceDetailModel>();
        }
        public string DateStatusHD { get; set; }
        public string CQThue { get; set; }
        public string TaxID { get; set; }


        public string StatusHD { get; set; }

        public string TaxPayersDateSign { get; set; }
        public string TaxPayer { get; set; }
        public string Phone { get; set; }
        public string Passport { get; set; }



        /// <summary>
        /// The string totals on this class sit beside this model. Nothing here computes them from
        /// it, so keeping them in step is up to whoever fills both.
        /// </summary>
        public InvoiceModel InvoiceModel { get; set; }

        public string InvoiceNumber { get; set; }

        public string TotalMoney { get; set; }

        public string Discount { get; set; }

        public string TotalMoneyAfterDiscount { get; set; }

        public string TotalMoneyNoTax { get; set; }

        public string MoneyTax { get; set; }

        public string Tax { get; set; }

        public string Dateofsign { get; set; }

        public string Dateofinvoice { get; set; }

        public string Status { get; set; }
        public string StatusCode { get; set; }
        public string ExchangeRate { get; set; }

        /// <summary>
        /// Held as a string like the other flags here, so any yes/no test compares text.
        /// </summary>
        public string IsConvert { get; set; }

        // Giam tru
        public string AmountNoTax { get; set; }

        /// <summary>
        /// No-tax amounts are split by rate, with one field each for the 0, 5, 8 and 10 groups and
        /// the KKKNT bucket.
        /// </summary>
        public string AmountNoTax0 { get; set; }

        public string AmountNoTax5 { get; set; }
        public string AmountNoTax8 { get; set; }

        public string AmountNoTax10 { get; set; }

        public string AmountNoTaxKKKNT { get; set; }


        // Tien thue (5,8,10,0,Tong tiên thuế)
        public string AmountTax0 { get; set; }

        public string AmountTax5 { get; set; }
        public string AmountTax8 { get; set; }

        public string AmountTax10 { get; set; }

        public string AmountTaxKCT { get; set; }

        public string AmountTaxKKKNT { get; set; }



        // Tien chua thue (5,10,0,KCT,KKKNT)
        public string AmountNo { get; set; }

        public string Amount0 { get; set; }

        public string Amount5 { get; set; }
        public string Amount8 { get; set; }
        public string Amount10 { get; set; }

        public string AmountKKKNT { get; set; }


        //// bo giam tru truoc thue 

        public string DiscountAmountNoTax { get; set; }

        /// <summary>
        /// Each discount group comes as a pair: one value and a matching After value. The pairs
        /// cover the no-tax, 0, 5 and 10 groups.
        /// </summary>
        public string DiscountAmountNoTaxAfter { get; set; }

        public string DiscountAmountTax0 { get; set; }

        public string DiscountAmountTax0After { get; set; }

        public string DiscountAmountTax5 { get; set; }
        public string DiscountAmountTax5After { get; set; }

        public string DiscountAmountTax10 { get; set; }

        public string DiscountAmountTax10After { get; set; }


        /// <summary>
        /// Line items for the invoice. The constructor creates this list empty, and it is separate
        /// from any lines the nested InvoiceModel may hold.
        /// </summary>
        public List<InvoiceDetailModel> Details { get; set; }

    }
}
