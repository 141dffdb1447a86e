/*
 * Gives a customer's invoice counts and notice totals, looks invoices up by guide id, and records
 * a seller's signature on an invoice, all through the DAL fields, mapper and Now that the class
 * shares. GetIntroInfos filters invoices to the current quarter, month and week, and sums
 * notice-issued ranges to report registered, used and remaining invoice numbers.
 * GetInvoiceByGuideId loads one invoice with the related tables that fit its kind.
 * GetListInvoiceByGuideId fetches many invoices and their detail rows in batches of 500 through
 * raw SQL. SellerSignInvoice validates an invoice and its number order, sets its status from the
 * model's process type, copies signing data and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.DAL.Infrastructure;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Einvoince.Service;
using Newtonsoft.Json;
using System.Data.Entity;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        //#region Members
        //#endregion

        public IntroInfosModel GetIntroInfos(int customerId, int branchId = 0)
        {
            var rs = new IntroInfosModel();

            // The query is deferred: the branch and date filters below compose onto it, and
            // nothing runs until the Count calls.
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId);
            if (branchId > 0)
            {
                invoices = invoices.Where(e => e.BranchId == branchId);
            }
            var currentDate = Now;
            // The month divided by 3 picks the quarter start; for example May gives 5/3 = 1.67,
            // which falls in the second branch, and March gives exactly 1.0, which takes the
            // first.
            var quarter = Convert.ToDouble(currentDate.Month) / 3;
            var startOfPeriod = quarter <= 1
                ? Convert.ToDateTime("01/01/" + currentDate.Year)
                : (1 < quarter && quarter <= 2 ? Convert.ToDateTime("01/04/" + currentDate.Year) : 3 >= quarter && quarter > 2 ? Convert.ToDateTime("01/07/" + currentDate.Year) : Convert.ToDateTime("01/10/" + currentDate.Year));
            // Three months after the start, minus one tick, is the last instant of the quarter, so
            // the inclusive upper bound below takes in the whole final day.
            var endOfPeriod = startOfPeriod.AddMonths(3).AddTicks(-1);

            // Maps Sunday (0) to 6 and Monday (1) to 0; for example Wednesday (3) gives (3+6)%7 =
            // 2, going back two days to Monday. This is based on DateTime.Today, not Now.
            DateTime Monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            DateTime Sunday = Monday.AddDays(7).AddTicks(-1);

            DateTime firstDayOfMonth = new DateTime(currentDate.Year, currentDate.Month, 1);
            DateTime lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddTicks(-1);

            var licenseType = new[] { (int?)Domain.Common.EnumLicenseType.ProtectionLicenceType,
                (int?) Domain.Common.EnumLicenseType.BuyLicenceType,(int?) Domain.Common.EnumLicenseType.ExpansionLicensing,(int?) Domain.Common.EnumLicenseType.AddTaxLicense};

            // The month and week counts below narrow this quarter-filtered query, so a week that
            // reaches into the previous quarter counts only its days inside the current one.
            invoices = invoices.Where(e => (e.DateofInvoice >= startOfPeriod) && (e.DateofInvoice <= endOfPeriod));
            rs.TotalInPeriod = invoices.Count();

            rs.TotalInMonth = invoices.Where(e => (e.DateofInvoice >= firstDayOfMonth) && (e.DateofInvoice <= lastDayOfMonth)).Count();

            rs.TotalInWeek = invoices.Where(e => (e.DateofInvoice >= Monday) && (e.DateofInvoice <= Sunday)).Count();

            rs.IsExistedPersonalIncomeTax = personIncomeTaxNoticeIssuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Status == (int)Domain.Common.EnumStatusNoticeIssue.Using).Any();

            // True only when an in-use license of one of the four listed license types exists, and
            // it ignores branchId.
            rs.IsExistedLicenses = customerLicenseDAL.GetAll().Where(e => e.CustomerId == customerId && e.Status == (int)Domain.Common.EnumStatusNoticeIssue.Using && licenseType.Contains(e.LicenseType)).Any();
            // In-use notices are split by whether CustomerLicenseId is set: a null or non-positive
            // id means the notice carries its own range, and a positive id ties it to a license.
            var noticeList = noticeissuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.Status == (int)Domain.Common.EnumStatusNoticeIssue.Using);
            if (branchId > 0)
            {
                noticeList = noticeList.Where(e => e.BranchId == branchId);
            }
            var noticeListNoLicense = noticeList.Where(e => (e.CustomerLicenseId ?? 0) < 1);
            var noticeListHasLicense = noticeList.Where(e => (e.CustomerLicenseId ?? 0) > 0);
            // Distinct stops a license that several notices refer to from adding its Quantity more
            // than once in the sum below.
            int[] customerLicenseIds = noticeListHasLicense.Select(e => e.CustomerLicenseId ?? 0).Distinct().ToArray();
            var customerLicenseAvaliableList = customerLicenseDAL.GetAll().Where(e => customerLicenseIds.Contains(e.Id) && e.Status == (int)Domain.Common.EnumStatusNoticeIssue.Using);
            // DefaultIfEmpty(0) makes each sum 0 instead of failing when the database finds no
            // rows.
            var totalNoticeRegisterNoLicense = noticeListNoLicense.Select(e => e.ToNumber).DefaultIfEmpty(0).Sum();
            var totalNoticeRegisterHasLicense = customerLicenseAvaliableList.Select(e => e.Quantity ?? 0).DefaultIfEmpty(0).Sum();
            var totalNoticeRegister = totalNoticeRegisterNoLicense + totalNoticeRegisterHasLicense;
            rs.TotalNoticeRegister = totalNoticeRegister;
            // Used numbers are summed over every in-use notice of either kind, within the branch
            // filter.
            var totalNoticeUsing = noticeList.Select(e => e.CurrentNumber).DefaultIfEmpty(0).Sum();
            rs.TotalNoticeUsing = totalNoticeUsing;
            // The remaining count for unlicensed notices is their total ToNumber minus their total
            // CurrentNumber; for example ranges up to 100 with 40 used leave 60.
            var totalNoticeRemainNoLicense = noticeListNoLicense.Any() ? noticeListNoLicense.Select(e => e.ToNumber).DefaultIfEmpty(0).Sum() - noticeListNoLicense.Select(e => e.CurrentNumber).DefaultIfEmpty(0).Sum() : 0;
            var noticeHasLicenseStatus = new int[] { (int)Domain.Common.EnumStatusNoticeIssue.Using, (int)Domain.Common.EnumStatusNoticeIssue.StopUsing, (int)Domain.Common.EnumStatusNoticeIssue.Destruction };
            // Licensed usage also counts notices that have stopped or been destroyed, and it is
            // filtered neither by branch nor by the license ids above.
            var totalNoticeUsingHasLicense = noticeissuedDAL.GetAll().Where(e => (e.CustomerLicenseId ?? 0) > 0 && e.CustomerId == customerId && noticeHasLicenseStatus.Contains(e.Status)).Select(e => e.CurrentNumber).DefaultIfEmpty(0);
            // For example a license quantity of 500 with 120 used across those notices leaves 380;
            // with no licensed quantity the result is 0.
            var totalNoticeRemainHasLicense = totalNoticeRegisterHasLicense > 0 ? totalNoticeRegisterHasLicense - totalNoticeUsingHasLicense.Sum() : 0;
            var totalNoticeRemain = totalNoticeRemainNoLicense + totalNoticeRemainHasLicense;
            // When no in-use notice matches, remaining is reported as 0 whatever the sums gave.
            rs.TotalNoticeRemain = noticeList.Any() ? totalNoticeRemain : 0;

            return rs;
        }

        public InvoiceModel GetInvoiceByGuideId(int CustomerId, string GuideId, string GuideCode, int status = 0)
        {
            // An empty GuideCode skips the code filter and a status of 0 skips the status filter.
            var invoices = invoiceDAL.GetAll()
                             .Where(e => e.CustomerID == CustomerId && e.GuideId == GuideId);

            if (!string.IsNullOrWhiteSpace(GuideCode))
            {
                invoices = invoices.Where(e => e.GuideCode == GuideCode);
            }
            if (status > 0)
                invoices = invoices.Where(e => e.Status == status);

            // Returns null rather than an empty model when nothing matches.
            if (!invoices.Any())
                return null;

            // Each Any is its own database query; the first check that holds in the chain below
            // decides which extension table is eager-loaded, so the order of that chain sets
            // precedence.
            var checkInvoiceMostExist = invoices.Any(e => e.tblInvoiceMost != null);
            var checkInvoicePridaToExist = invoices.Any(e => e.tblInvoicePridaTo != null);
            var checkInvoiceElectricExist = invoices.Any(e => e.tblInvoiceElectric != null);
            var checkInvoiceXKKVCBNExist = invoices.Any(e => e.tblInvoiceXKKVCBN != null);
            // The message collection is included for every invoice kind.
            invoices = invoices.Include(e => e.InvoiceMessage);
            tblIvoice invoice = new tblIvoice();
            if (checkInvoiceMostExist)
            {
                invoices = invoices.Include(e => e.tblInvoiceMost);
                invoices = invoices.Include(e => e.tblIvoiceDetail);
                invoice = invoices.FirstOrDefault();
            }
            else if (checkInvoicePridaToExist)
            {
                invoices = invoices.Include(e => e.tblInvoicePridaTo);
                invoices = invoices.Include(e => e.tblIvoiceDetail.Select(d => d.tblInvoicePridaToDetail));
                invoice = invoices.FirstOrDefault();
            }
            else if (checkInvoiceElectricExist)
            {
                invoices = invoices.Include(e => e.tblInvoiceElectric);
                invoices = invoices.Include(e => e.tblIvoiceDetail);
                invoice = invoices.FirstOrDefault();
            }
            else if (checkInvoiceXKKVCBNExist)
            {
                invoices = invoices.Include(e => e.tblInvoiceXKKVCBN);
                invoices = invoices.Include(e => e.tblIvoiceDetail.Select(d => d.tblInvoiceDetailXKKVCBN));
                invoice = invoices.FirstOrDefault();
            }
            else
            {
                // The first load here has no detail include and serves only to read the type
                // fields that choose which includes to add before loading again.
                invoice = invoices.FirstOrDefault() ?? invoice;
                if (invoice.InvoiceType == (int)Domain.Common.EnumInvoiceType.Phamaceut && invoice.InvoiceTypeType == (int)Domain.Common.EnumInvoiceTypeTypeExtension.SaleInvoice)
                {
                    invoices = invoices.Include(e => e.tblIvoiceDetail.Select(d => d.InvoiceDetailPharmacy));
                    invoice = invoices.FirstOrDefault();
                }
                else if (invoice.InvoiceType == (int)Domain.Common.EnumInvoiceType.TravelTicket && invoice.InvoiceTypeType == (int)Domain.Common.EnumInvoiceTypeTypeExtension.GiltCardInvoice)
                {
                    invoices = invoices.Include(e => e.PubPropInvoice);
                    invoices = invoices.Include(e => e.tblIvoiceDetail);
                    invoice = invoices.FirstOrDefault();
                }
                else
                {
                    invoices = invoices.Include(e => e.tblIvoiceDetail);
                    invoice = invoices.FirstOrDefault();
                }
            }

            // The detail rows are mapped separately and ordered by Id, so the list order no longer
            // depends on the database.
            var result = mapper.Map<tblIvoice, InvoiceModel>(invoice);
            result.Details = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(invoice.tblIvoiceDetail.ToList()).OrderBy(e => e.Id).ToList();
            // Tax fees are mapped only when the invoice has at least one; otherwise the model
            // keeps whatever the mapper gave it.
            if (invoice.InvoiceTaxFee != null && invoice.InvoiceTaxFee.Count > 0)
            {
                result.InvoiceTaxFee = mapper.Map<List<InvoiceTaxFee>, List<InvoiceTaxFeeModel>>(invoice.InvoiceTaxFee.ToList()).OrderBy(e => e.Id).ToList();
            }

            var paymentTerms = paymentTermsDAL.GetAll();
            // The term code is resolved to its XML name in the database, and a code with no
            // matching term gets the fixed fallback text.
            if (!string.IsNullOrEmpty(result.PaymentTerm))
            {
                var paymentTerm = paymentTerms.FirstOrDefault(term => term.PaymentTermCode == result.PaymentTerm);
                if (paymentTerm != null)
                {
                    result.PaymentTermXMLName = paymentTerm.PaymentTermXMLName;
                }
                else
                {
                    result.PaymentTermXMLName = "Khác";
                }
            }
            return result;
        }

        public List<InvoiceModel> GetListInvoiceByGuideId(int CustomerId, string[] GuideId, out List<InvoiceDetailModel> details, int status = 0)
        {
            List<InvoiceModel> result = new List<InvoiceModel>();
            List<string> splitGuideIds = GuideId.Select(e => e).ToList();
            // The batch count is rounded up; for example 1201 ids give 1201/500 = 2 plus one for
            // the remainder, so three batches of 500, 500 and 201.
            int number = splitGuideIds.Count / 500;
            if (splitGuideIds.Count % 500 > 0)
            {
                number++;
            }
            for (int i = 0; i < number; i++)
            {
                int skip = i * 500;
                int take = 500;
                // Ids are sorted before paging so Skip and Take walk one stable order, and each
                // batch gets parameter names @p0 up to @p499.
                var params2 = splitGuideIds.OrderBy(e => e).Skip(skip).Take(take).Select(e => e.ToString()).ToArray();
                var joint = string.Join(",", params2.Select((e, index) => "@p" + index));
                // The SQL text is the ToString of the DAL query with a WHERE clause appended; a
                // status of 0 turns the status test into "0 = 0" so every status matches.
                string sql = $"{invoiceDAL.GetAll().ToString()}";
                sql += $"Where CustomerId = {CustomerId} and (Status = {status} or {status} = 0) and guideid in (" + joint + ")";
                // Database.SqlQuery returns plain entities that the context does not track, so
                // mapping them reads only the columns of the invoice table.
                List<tblIvoice> invoiceTemp = DatabaseFactory.Get().Database.SqlQuery<tblIvoice>(sql, params2.Cast<object>().ToArray()).ToList();
                List<InvoiceModel> invoice = mapper.Map<List<tblIvoice>, List<InvoiceModel>>(invoiceTemp);
                result.AddRange(invoice);
            }

            // The ids of all invoices found drive the detail batches, so an input guide id with no
            // invoice adds no detail query.
            var ids = result.Select(e => e.Id).ToArray();
            details = new List<InvoiceDetailModel>();
            // The detail batches run until every invoice id is covered, and empty batches are
            // skipped.
            for (int i = 0; i * 500 < ids.Length; i++)
            {
                int skip = i * 500;
                int take = 500;
                var params2 = ids.OrderBy(e => e).Skip(skip).Take(take).Select(e => e.ToString()).ToArray();
                if (params2.Length == 0)
                {
                    continue;
                }
                // Invoice ids are integers and go into the IN list as literal text, unlike the
                // guide ids, which are passed as parameters.
                var joint = string.Join(",", params2);
                string sql = $"{invoiceDetailDAL.GetAll().ToString()}";
                sql = $"{sql}" + " where ivoiceid in (" + joint + ")";
                List<tblIvoiceDetail> tblInvoiceDetail = DatabaseFactory.Get().Database.SqlQuery<tblIvoiceDetail>(sql).ToList();
                List<InvoiceDetailModel> detail = mapper.Map<List<tblIvoiceDetail>, List<InvoiceDetailModel>>(tblInvoiceDetail);
                // Details come back as one flat list through the out parameter; callers match them
                // to invoices by invoice id.
                details.AddRange(detail);
            }
            return result;
        }
        public void SellerSignInvoice(InvoiceModel model, int CustomerId, int UserId, bool IsKeepInvoice = false)
        {
            // Both id and customer must match, so another customer's invoice id gives the same
            // not-found error.
            var invoice = invoiceDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerID == CustomerId).FirstOrDefault();
            if (invoice == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn cần ký");
            }

            // The detail query stays deferred until Count runs in the check below.
            var invoiceDetails = invoiceDetailDAL.GetAll().Where(e => e.IvoiceId == invoice.Id);
            
            // Kiểm tra số dòng sản phẩm trong chi tiết hóa đơn
            if ((invoice.InvoiceType == null || invoice.InvoiceType != (int)Domain.Common.EnumInvoiceType.Standard)
                && (invoice.InvoiceTypeType == null || invoice.InvoiceTypeType != (int)Domain.Common.EnumInvoiceTypeTypeExtension.AuthenticateChanging)
                && invoiceDetails.Count() < 1)
            {
                // Standard invoices and AuthenticateChanging invoices may have no detail rows;
                // other kinds fail here, with the number padded to seven digits, for example 42
                // becomes 0000042.
                throw new BusinessException("Không tìm thấy chi tiết hóa đơn số" + invoice.InvoiceNumber.ToString().PadLeft(7, '0'));
            }
            /// Kiểm tra tính hợp lệ của hóa đơn
            ValidateInvoice(model, CustomerId, false, true, false);

            /// Kiểm tra giấy phép vượt mức sử dụng
            ValidateLicense(CustomerId, model.CMTMTTien);

            // Unless IsKeepInvoice is set, signing must follow number order: an earlier positive
            // number from the same notice that is still NewInvoice blocks it. The check uses the
            // model's notice id and number, not the stored invoice's.
            if (!IsKeepInvoice)
            {
                var isExistInvoiceIsNotSign = invoiceDAL.GetAll().Any(e => e.NoticeissuedId == model.NoticeissuedId && e.Status == (int)Domain.Common.EnumInvoiceStatus.NewInvoice && e.InvoiceNumber < model.InvoiceNumber && e.InvoiceNumber > 0);
                if (isExistInvoiceIsNotSign)
                {
                    throw new BusinessException("Hóa đơn trước chưa ký");
                }
            }
            // StatusHD is reset to NewInvoice on every signing, whatever the process type.
            invoice.StatusHD = (int)Domain.Common.EnumInvoiceStatus.NewInvoice; //1-Mới tạo; 2- Đã kí; 3- Đã gửi; 4- Bị từ chối; 5- Huỷ; 6- Đã gửi(Thay thế);7- Đã gửi(Điều chỉnh);
            
            // Status follows the process type: Cancel gives Sent, Replace gives
            // ChangingForWarning, and any other type or a null Process gives Signed.
            if (model.Process != null && model.Process.Type == (int)Domain.Common.EnumProcess.Cancel)
            {
                // Hoá đơn huỷ
                invoice.Status = (int)Domain.Common.EnumInvoiceStatus.Sent;
            }
            else if (model.Process != null && model.Process.Type == (int)Domain.Common.EnumProcess.Replace)
            {
                // Hoá đơn thay thế
                invoice.Status = (int)Domain.Common.EnumInvoiceStatus.ChangingForWarning;
            }
            else
            {
                invoice.Status = (int)Domain.Common.EnumInvoiceStatus.Signed;
            }

            // The signed XML, dates and URL are taken from the model as given, without further
            // checks here.
            string xmlFile = model.SignXmlFile;
            invoice.SignXmlFile = xmlFile;
            invoice.DateofInvoice = model.DateofInvoice;

            invoice.DateofSign = model.DateofSign;

            invoice.IvoiceUrl = model.IvoiceUrl;

            // A code is assigned only when the stored invoice has none; the model is updated too,
            // so the caller sees a generated code.
            if (string.IsNullOrWhiteSpace(invoice.IvoiceCode))
            {
                if (string.IsNullOrWhiteSpace(model.IvoiceCode))
                {
                    model.IvoiceCode = GetInvoiceCode(CustomerId);
                }
                invoice.IvoiceCode = model.IvoiceCode;
            }

            invoice.TaxID = model.TaxID;

            // Every check above throws before this point, so a rejected signing saves no change.
            invoiceDAL.Update(invoice);
            SaveChanges();
            return;
        }
    }
}
