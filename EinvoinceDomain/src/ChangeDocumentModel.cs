/*
 * Defines two wrappers, and each one owns a nested record of seller, buyer and invoice fields,
 * with before and after text and reasons for a change. Each wrapper's constructor creates its
 * nested record, so a newly built wrapper never starts with a null BBan. BBan and BBanPITDoc share
 * most fields. BBan differs in making the invoice date and the changed invoice number and date
 * nullable, and it adds email, address and contract name fields.
 */
using System;

namespace Einvoince.Domain
{
    public class ChangeDocumentModel
    {
        public BBan BBan { get; set; }
        /// <summary>
        /// Because BBan is created here, callers can set fields such as model.BBan.Title right
        /// after construction without a null check.
        /// </summary>
        public ChangeDocumentModel()
        {
            BBan = new BBan();
        }
    }
    public class BBan
    {

        public string Title { get; set; }

        public string DocumentNo { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so an unset Date reads DateTime.MinValue.
        /// </summary>
        public DateTime Date { get; set; }

        public string CompanyName { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyTaxcode { get; set; }

        public string CompanyPhone { get; set; }

        public string CompanyRep { get; set; }

        public string RepPosition { get; set; }

        public string CusCompanyName { get; set; }

        public string CusCompanyAddress { get; set; }

        public string CusCompanyTaxcode { get; set; }

        public string CusCompanyPhone { get; set; }

        public string CusCompanyRep { get; set; }

        public string CusRepPosition { get; set; }

        public string TemptCode { get; set; }

        public string Symbol { get; set; }

        public int InvoiceNo { get; set; }

        /// <summary>
        /// Nullable, unlike its BBanPITDoc counterpart, so a missing date stays null instead of
        /// reading DateTime.MinValue.
        /// </summary>
        public DateTime? DateofInvoice { get; set; }

        public string ChangedTemptCode { get; set; }

        public string ChangedSymbol { get; set; }

        /// <summary>
        /// Nullable, so null marks an unset changed number, where BBanPITDoc would read 0.
        /// </summary>
        public int? ChangedInvoiceNo { get; set; }

        public DateTime? ChangedDateofInvoice { get; set; }

        public string Period { get; set; }

        public string Reasons { get; set; }

        public string Before { get; set; }

        public string After { get; set; }

        public string SignBy { get; set; }

        public string SignByBuy { get; set; }

        public string CompanyEmail { get; set; }


        public string CusCompanyAdd { get; set; }

        public string ContractName { get; set; }

        public string CusEmail { get; set; }
    }
}

namespace Einvoince.Domain
{
    public class ChangePITDocumentModel
    {
        public BBanPITDoc BBan { get; set; }
        /// <summary>
        /// As in ChangeDocumentModel, the constructor creates the nested record. The property is
        /// still named BBan but holds a BBanPITDoc.
        /// </summary>
        public ChangePITDocumentModel()
        {
            BBan = new BBanPITDoc();
        }
    }
    public class BBanPITDoc
    {
        public string Title { get; set; }

        public string DocumentNo { get; set; }

        public DateTime Date { get; set; }

        public string CompanyName { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyTaxcode { get; set; }

        public string CompanyPhone { get; set; }

        public string CompanyRep { get; set; }

        public string RepPosition { get; set; }

        public string CusCompanyName { get; set; }

        public string CusCompanyAddress { get; set; }

        public string CusCompanyTaxcode { get; set; }

        public string CusCompanyPhone { get; set; }

        public string CusCompanyRep { get; set; }

        public string CusRepPosition { get; set; }

        public string TemptCode { get; set; }

        public string Symbol { get; set; }

        public int InvoiceNo { get; set; }

        /// <summary>
        /// Non-nullable here, so DateofInvoice, ChangedInvoiceNo and ChangedDateofInvoice read
        /// DateTime.MinValue or 0 when unset.
        /// </summary>
        public DateTime DateofInvoice { get; set; }

        public string ChangedTemptCode { get; set; }

        public string ChangedSymbol { get; set; }

        public int ChangedInvoiceNo { get; set; }

        public DateTime ChangedDateofInvoice { get; set; }

        public string Period { get; set; }

        public string Reasons { get; set; }

        public string Before { get; set; }

        public string After { get; set; }

        public string SignBy { get; set; }

        public string SignByBuy { get; set; }
    }
}
