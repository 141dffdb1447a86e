using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Draft invoice line, saved before the invoice is issued.
    /// </summary>
    public class InvoiceDetailDraftModel
    {
        public long Id { get; set; }
        public long? InvoiceDraftId { get; set; }

        public string ProductName { get; set; }

        public string Unit { get; set; }

        /// <summary>
        /// Quantity is a nullable double while the money fields are decimal, so a product of the
        /// two needs a conversion.
        /// </summary>
        public double? Number { get; set; }

        public decimal? Price { get; set; }

        public decimal TotalMoney { get; set; }

        // type(12/2019): khong dung
        public bool Discount { get; set; }

        public int Status { get; set; }

        public int? CreateBy { get; set; }

        public DateTime? CreateDate { get; set; }

        public int? ModifiedBy { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public int Tax { get; set; }

        public decimal AmountTax { get; set; }

        public decimal TotalMoneyAfterTax { get; set; }

        public string ProductCode { get; set; }

        // So luong xuat
        public double? QuantityExport { get; set; }

        // so luong nhap
        public double? QuantityImport { get; set; }



        // Sô lô
        public string BatchNo { get; set; }

        // Han tu dung
        public DateTime? ExpiryDate { get; set; }



        /// <summary>
        /// SoLo and HanDung are string twins of BatchNo and ExpiryDate, and nothing here keeps the
        /// pairs in sync.
        /// </summary>
        public string SoLo { get; set; }

        public string HanDung { get; set; }


        //Tien thue
        public decimal? DetailAmountTax { get; set; }

        //Tong Tien
        public decimal? DetailTotalAmount { get; set; }
        public bool NoIndex { get; set; }

        // cờ check tồn tai ten hàng hóa voi hàng hóa HDDT
        public string ProductNameCheck { get; set; }

        public string ExpiryDateString { get; set; }

        // giam gia %
        public int DiscountRate { get; set; }

        // giam gia tien
        public decimal DiscountAmount { get; set; }

        // don gia sau khi giam gia (10,000 - 10%)
        public decimal PriceAfterDiscount { get; set; }

        public string CheckProduct { get; set; }

        // cờ check gia tri thuế (0%, 5%, 10%)
        public decimal? TaxValue { get; set; }

        // Cờ check tạm
        public int Type { get; set; }

        /// <summary>
        /// Nullable, unlike TotalMoney, so unset means no discount was applied.
        /// </summary>
        public decimal? TotalMoneyAfterDiscount { get; set; }
    }
}
