/*
 * Admin-side queries and updates for invoices, replacement records, invoice templates and
 * per-customer messaging-topic settings. Each query method starts from a DAL's GetAll, adds one
 * Where clause per supplied filter (zero or empty meaning "no filter"), and projects the rows into
 * a model. The query is returned as IQueryable, so the filters compose into one query that runs
 * only when the caller enumerates it. Update methods load one entity, change it, pass it to the
 * DAL's Update and then call SaveChanges, so every update is committed before the method returns.
 * Most methods always filter by customer id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using AutoMapper;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Lấy hóa đơn admin, trang PHP
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="status"></param>
        /// <param name="symbol"></param>
        /// <param name="invoiceNumber"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <param name="searchVoidExplanation">Tìm hóa đơn hủy bỏ, giải trình</param>
        /// <param name="searchAdjustedReplaced">Tìm hóa đơn điều chỉnh, thay thế</param>
        /// <param name="searchAll">Tìm hết mọi hóa đơn PXK/XK</param>
        /// <returns></returns>
        public IQueryable<InvoiceModel> GetInvoicesByInfo(long customerId = 0, int branchId = 0, int status = 0, string symbol = "", string temptCode = "",
            int invoiceNumber = 0, DateTime? fromDate = null, DateTime? toDate = null, 
            bool searchVoidExplanation = false, bool searchAdjustedReplaced = false, bool searchAll = false,
            bool canViewPXK = false, bool canViewInvoices = false)
        {
            // The customer filter is applied unconditionally, so the default customerId of 0
            // matches only rows stored with CustomerID 0 rather than every customer.
            var AllInvoices = this.invoiceDAL.GetAll()
                .Where(e=>e.CustomerID == customerId);

            // Each optional filter below is ANDed onto the previous ones, so adding filters can
            // only shrink the result.
            if (branchId > 0)
            {
                AllInvoices = AllInvoices.Where(e => e.BranchId == branchId);
            }

            // This explicit status filter also combines with the status sets chosen by the search
            // flags below; for example status 8 together with searchVoidExplanation asks for 8 and
            // for 5 or 10 at once, which yields no rows.
            if (status > 0)
            {
                AllInvoices = AllInvoices.Where(e => e.Status == status);
            }

            if (!string.IsNullOrEmpty(symbol))
            {
                AllInvoices = AllInvoices.Where(e => e.Symbol == symbol);
            }

            if (invoiceNumber > 0)
            {
                AllInvoices = AllInvoices.Where(e => e.InvoiceNumber == invoiceNumber);
            }

            // Both date bounds are inclusive and are compared as full date-time values against
            // DateofInvoice.
            if (fromDate.HasValue)
            {
                AllInvoices = AllInvoices.Where(e => e.DateofInvoice >= fromDate);
            }

            if (toDate.HasValue)
            {
                AllInvoices = AllInvoices.Where(e => e.DateofInvoice <= toDate);
            }

            // Only the first true flag in this chain takes effect: searchAdjustedReplaced is
            // ignored when searchVoidExplanation is set, and searchAll applies only when both of
            // the others are false.
            if (searchVoidExplanation)
            {
                AllInvoices = AllInvoices.Where(e => e.Status == 5 || e.Status == 10);
            }
            else if (searchAdjustedReplaced)
            {
                AllInvoices = AllInvoices.Where(e => e.Status == 8 || e.Status == 9);
            }
            else if (searchAll)
            {
                // searchAll is the union of the two sets above, statuses 5, 10, 8 and 9.
                AllInvoices = AllInvoices.Where(e => e.Status == 5 || e.Status == 10 || e.Status == 8 || e.Status == 9);
            }

            // Without canViewPXK, invoices whose TemptCode is "6" are removed.
            if (!canViewPXK)
            {
                AllInvoices = AllInvoices.Where(e => e.TemptCode != "6");
            }

            // These codes are kept in a local array so the Contains call below can be translated
            // into the query rather than evaluated row by row in memory.
            string[] invoicesTemptCode = new string[] { "1", "2", "3", "4", "5" };
            // The two permission flags act independently; with both false, only rows whose
            // TemptCode is neither "6" nor one of "1" to "5" remain.
            if (!canViewInvoices)
            {
                AllInvoices = AllInvoices.Where(e => !invoicesTemptCode.Contains(e.TemptCode));
            }

            // Projecting straight into InvoiceModel inside the query means only the listed columns
            // are read. ConvertDate is the current time rather than a stored value, and IsConvert
            // is always 0. TaxID, StatusHD and DateStatusHD come from the related InvoiceMessage
            // when one exists and fall back to the invoice's own columns otherwise, while MTLoi
            // and InvoiceMessageXML are null when there is no message.
            var Result = AllInvoices.Select(e => new InvoiceModel
            {
                Id = e.Id,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,

                ModifiedDate = e.ModifiedDate,
                Status = e.Status,
                Tax = e.Tax,
                TaxValue = e.TaxValue,
                TotalMoney = e.TotalMoney,
                CustomerID = e.CustomerID,
                AccBank = e.AccBank,
                AdjustedDate = e.AdjustedDate,
                Amount0 = e.Amount0,
                Amount10 = e.Amount10,
                Amount8 = e.Amount8,
                Amount5 = e.Amount5,
                AmountNo = e.AmountNo,
                AmountNoTax = e.AmountNoTax,
                AmountNoTax0 = e.AmountNoTax0,
                AmountNoTax10 = e.AmountNoTax10,
                AmountNoTax8 = e.AmountNoTax8,
                AmountNoTax5 = e.AmountNoTax5,
                AmountTax10 = e.AmountTax10,
                AmountTax8 = e.AmountTax8,
                AmountTax5 = e.AmountTax5,
                AuthorisedCollection = e.AuthorisedCollection,
                Bank = e.Bank,
                BranchId = e.BranchId,
                ChangeDate = e.ChangeDate,
                CompanyAdd = e.CompanyAdd,
                CompanyName = e.CompanyName,
                CompanyTaxcode = e.CompanyTaxcode,
                ContentInvoiceDelete = e.ContentInvoiceDelete,
                ContractName = e.ContractName,
                ConvertDate = DateTime.Now,
                DateofInvoice = e.DateofInvoice,
                DateofSign = e.DateofSign,
                Email = e.Email,
                ExchangeRate = e.ExchangeRate,
                Fax = e.Fax,
                GuideCode = e.GuideCode,
                GuideId = e.GuideId,
                InvoiceNumber = e.InvoiceNumber,
                IsAdjusted = e.IsAdjusted,
                IsChange = e.IsChange,
                IsConvert = 0,
                IvoiceAdjustedId = e.IvoiceAdjustedId,
                IvoiceChangeId = e.IvoiceChangeId,
                IvoiceCode = e.IvoiceCode,
                IvoiceUrl = e.IvoiceUrl,
                MoneyCode = e.MoneyCode,
                MoneyTax = e.MoneyTax,
                Notes = e.Notes,
                NoticeissuedId = e.NoticeissuedId,
                OtherCharges = e.OtherCharges,
                OtherTax = e.OtherTax,
                PaymentTerm = e.PaymentTerm,
                Phone = e.Phone,
                ServiceAmountTax = e.ServiceAmountTax,
                ServiceCharge = e.ServiceCharge,
                ServiceTax = e.ServiceTax,
                SignBuyBy = e.SignBuyBy,
                SignBuyDate = e.SignBuyDate,
                SignXmlFile = e.SignXmlFile,
                SignXmlFileBuy = e.SignXmlFileBuy,
                TextTotalMoney = e.TextTotalMoney,
                TotalAmount = e.TotalAmount,
                TotalMoneyNoTax = e.TotalMoneyNoTax,
                TotalServiceAmount = e.TotalServiceAmount,
                UrlAdjustedInvoice = e.UrlAdjustedInvoice,
                UrlInvoiceDelete = e.UrlInvoiceDelete,
                CompanyId = e.CompanyId,
                Duration = e.Duration,
                ReferenceNumber = e.ReferenceNumber,
                Warehouse = e.Warehouse,
                TextTotalMoneyEn = e.TextTotalMoneyEn,
                Discount = e.Discount,
                TotalMoneyAfterDiscount = e.TotalMoneyAfterDiscount,
                SentMailDate = e.SentMailDate,
                Type = e.Type,
                IsSent = e.IsSent,

                TaxID = e.InvoiceMessage != null ? e.InvoiceMessage.TaxID : e.TaxID,
                StatusHD = e.InvoiceMessage != null ? e.InvoiceMessage.StatusHD : e.StatusHD,
                DateStatusHD = e.InvoiceMessage != null ? e.InvoiceMessage.DateStatusHD : e.DateStatusHD,
                MTLoi = e.InvoiceMessage != null ? e.InvoiceMessage.MTLoi : null,
                InvoiceMessageXML = e.InvoiceMessage != null ? e.InvoiceMessage.XML : null,
                SellerTaxCode = e.SellerTaxCode,
                TemptCode = e.TemptCode,
                Symbol = e.Symbol,
                CancleDate = e.CancleDate,
                CQT = e.CQT,
                InvoiceType = e.InvoiceType,
                InvoiceTypeType = e.InvoiceTypeType,
                ContentInvoiceExplanation = e.ContentInvoiceExplanation,
                CMTMTTien = e.CMTMTTien,
                RelatedExternalInvoiceId = e.RelatedExternalInvoiceId,
            });

            // Nothing has executed yet; the caller can still add sorting or paging, and these are
            // applied in the store.
            return Result;
        }

        /// <summary>
        /// Lấy thông tin tin hóa đơn thay thế
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="invoiceId"></param>
        /// <param name="replaceInvoiceId"></param>
        /// <returns></returns>
        public IQueryable<ReplacedInvoiceModel> GetReplacedInvoice(int customerId = 0,
            long invoiceId = 0, long replaceInvoiceId = 0)
        {
            // As with invoices, the customer filter always applies, so customerId 0 only matches
            // records stored with customer 0.
            var AllReplacedInvoices = this.replaceInvoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerId);

            // A positive invoiceId finds records keyed by that InvoiceId, and a positive
            // replaceInvoiceId finds records keyed by that ReplaceInvoiceId; supplying both
            // requires a record to match both.
            if (invoiceId > 0)
            {
                AllReplacedInvoices = AllReplacedInvoices.Where(e => e.InvoiceId == invoiceId);
            }

            if (replaceInvoiceId > 0)
            {
                AllReplacedInvoices = AllReplacedInvoices.Where(e => e.ReplaceInvoiceId == replaceInvoiceId);
            }

            // The projection copies the stored columns one to one, with no derived values.
            var Result = AllReplacedInvoices.Select(e => new ReplacedInvoiceModel
            {
                Id = e.Id,
                InvoiceId = e.InvoiceId,
                NoticeissuedId = e.NoticeissuedId,
                InvoiceNumber = e.InvoiceNumber,
                ReplaceInvoiceId = e.ReplaceInvoiceId,
                ReplaceNoticeissuedId = e.ReplaceNoticeissuedId,
                ReplaceInvoiceNumber = e.ReplaceInvoiceNumber,
                ReplaceContent = e.ReplaceContent,
                ReplaceUrl = e.ReplaceUrl,
                ReplaceDate = e.ReplaceDate,
                CustomerID = e.CustomerID,
                Status = e.Status,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                DocumentNo = e.DocumentNo
            });

            return Result;
        }

        /// <summary>
        /// Lấy Topic của doanh nghiệp/chi nhánh 
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public List<KafkaTopicsModel> GetTopic(int customerId = 0, int branchId = 0)
        {
            // Unlike the invoice queries, the customer filter here is skipped when customerId is
            // 0, so that call spans all customers.
            var ListData = this.kafkaTopicsDAL.GetAll();
            if (customerId != 0)
            {
                ListData = ListData.Where(e => e.CustomerID == customerId);
            }
            // With no positive branchId, only rows whose BranchId is exactly 0 are returned, so
            // branch-level rows never appear in a company-level lookup.
            if (branchId > 0)
            {
                ListData = ListData.Where(e => e.BranchId == branchId);
            }
            else
            {
                ListData = ListData.Where(e => e.BranchId == 0);
            }

            // ToList runs the query here, so callers receive an in-memory list rather than a
            // composable query.
            return ListData.Select(e => new KafkaTopicsModel
            {
                CustomerID = e.CustomerID,
                BranchId = e.BranchId,
                KafkaServer = e.KafkaServer,
                KafkaUser = e.KafkaUser,
                KafkaPassword = e.KafkaPassword,
                Taxcode = e.Taxcode,
                TopicIn = e.TopicIn,
                TopicOut = e.TopicOut,
                IPFilter = e.IPFilter,
                Status = e.Status,
                IsUseKafka = e.IsUseKafka,
                GroupId = e.GroupId,
            }).ToList();
            
        }

        /// <summary>
        /// cập nhật thông tin Topic doanh nghiệp: có sử dụng Kafka/API hay không?
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="isUseKafka"></param>
        public void UpdateTopicUseKafkaOrAPI(int customerId = 0, int branchId = 0, int isUseKafka = 0)
        {
            // Only rows with Status 1 are candidates for the update.
            var ListData = this.kafkaTopicsDAL.GetAll().Where(e => e.Status == 1);
            if (customerId != 0)
            {
                ListData = ListData.Where(e => e.CustomerID == customerId);
            }
            if (branchId > 0)
            {
                ListData = ListData.Where(e => e.BranchId == branchId);
            }
            else
            {
                // When no positive branchId is given, rows with BranchId 0 or null are both
                // accepted as the company-level entry.
                ListData = ListData.Where(e => e.BranchId == 0 || e.BranchId == null);
            }

            // Throwing here gives the caller a BusinessException instead of a null dereference on
            // the assignment below.
            if (!ListData.Any())
            {
                throw new BusinessException("Không tìm thấy thông Kafka để cập nhật");
            }
            // If several rows match, only the first one returned by the store is changed; the
            // others keep their old IsUseKafka value.
            KafkaTopics kafkaTopics = ListData.FirstOrDefault();
            kafkaTopics.IsUseKafka = isUseKafka;
            this.kafkaTopicsDAL.Update(kafkaTopics);
            // SaveChanges commits this change at once, together with anything else pending in the
            // same context.
            this.SaveChanges();
        }

        /// <summary>
        /// Lưu hóa đơn không ký được lên HSM
        /// </summary>
        protected void InsertSignHSMFail(SignHSMFailModel model)
        {
            // Every field, including CreateDate, ModifiedDate and FailTimes, is copied from the
            // caller's model; none is computed here, so the caller must fill them in.
            var invoicesignhsm = new SignHSMFail()
            {
                ObjType = model.ObjType,
                ObjID = model.ObjID,
                NoticeissuedId = model.NoticeissuedId,
                InvoiceNumber = model.InvoiceNumber,
                CustomerID = model.CustomerID,
                BranchId = model.BranchId,
                IsAdjusted = model.IsAdjusted,
                IsChange = model.IsChange,
                OldInvoiceID = model.OldInvoiceID,
                FailTimes = model.FailTimes,
                ErrorContent = model.ErrorContent,
                CreateDate = model.CreateDate,
                ModifiedDate = model.ModifiedDate,
            };
            // The record is added and saved in one step, so each call writes one row immediately.
            this.signHSMFailDAL.Add(invoicesignhsm);
            this.SaveChanges();
        }

        #region Invoice temp

        /// <summary>
        /// Lấy mẫu hóa đơn theo điều kiện
        /// </summary>
        /// <param name="ivoiceTemptId"></param>
        /// <param name="customerId"></param>
        /// <param name="branchId"></param>
        /// <param name="symbol"></param>
        /// <param name="temptCode"></param>
        /// <returns></returns>
        public IQueryable<InvoiceTemptModel> GetInvoiceTemptByInfo(
            int ivoiceTemptId = 0, int customerId = 0, int branchId = 0,
            string symbol = "", string temptCode = "")
        {
            // The customer filter is always applied; id, branch, symbol and template code narrow
            // it only when they are positive or non-empty.
            var AllInvoicesTempt = this.invoiceTemptDAL.GetAll()
                .Where(e => e.CustomerID == customerId);

            if (ivoiceTemptId > 0)
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.Id == ivoiceTemptId);
            }
            if (branchId > 0)
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.BranchId == branchId);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.Symbol == symbol);
            }
            if (!string.IsNullOrEmpty(temptCode))
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.TemptCode == temptCode);
            }

            // The projection is returned unsorted and unpaged; callers that need an order must add
            // one.
            var Result = AllInvoicesTempt.Select(e => new InvoiceTemptModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CusivoiceTemptId = e.CusivoiceTemptId,
                Email = e.Email,
                Fax = e.Fax,
                Img = e.Img,
                img2 = e.img2,
                img3 = e.img3,
                InvoiceIdChange = e.InvoiceIdChange,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Status = e.Status,
                Symbol = e.Symbol,
                Taxcode = e.Taxcode,
                TemptCode = e.TemptCode,
                type = e.type,
                Website = e.Website,
                BranchId = e.BranchId,
                LayoutName = e.LayoutName,
                CQT = e.CQT,
                CMTMTTien = e.CMTMTTien,
            });

            return Result;
        }

        #endregion

        /// <summary>
        /// Lấy danh sách mẫu hóa đơn có phân trang
        /// </summary>
        /// <param name="id">Nếu lớn hơn 0 thì lọc theo Id</param>
        /// <param name="customerId"></param>
        /// <param name="branchId">Nếu bằng 0 là dùng chung</param>
        /// <param name="symbol"></param>
        /// <param name="temptCode"></param>
        /// <returns></returns>
        public IQueryable<InvoiceTemptModel> GetInvoiceTemptWithPaging(out int total, int skip = 0, int take = 0, 
            int id = 0, int customerId = 0, int branchId = 0, 
            string symbol = "", string temptCode = "", bool masterSeeAll = true, int status=0)
        {
            // Templates with the Delete status are left out of every result.
            var AllInvoicesTempt = this.invoiceTemptDAL.GetAll()
                .Where(e => e.CustomerID == customerId && e.Status != (int)InvoiceSampleStatus.Delete);

            if (id > 0)
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.Id == id);
            }
            if (branchId > 0)
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.BranchId == branchId);
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.Symbol == symbol);
            }
            if (!string.IsNullOrEmpty(temptCode))
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.TemptCode == temptCode);
            }

            #region lọc theo chi nhánh người tạo hay toàn hệ thống do master tạo
            // A positive branchId restricts to that branch. With branchId 0, masterSeeAll true
            // keeps every branch's templates, while false keeps only shared templates whose
            // BranchId is 0 or null.
            if (branchId > 0)
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.BranchId == branchId);
            }
            else if (!masterSeeAll)
            {
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.BranchId == 0 || e.BranchId == null);
            }
            // The status filter applies only for positive values, and Delete rows are already
            // gone, so asking for the Delete status returns nothing.
            if (status > 0)
                AllInvoicesTempt = AllInvoicesTempt.Where(e => e.Status == status);
            #endregion

            #region Sort
            // A fixed order is needed so Skip and Take return consistent pages: rows are sorted by
            // Status ascending, and within a status the newest Id comes first.
            AllInvoicesTempt = AllInvoicesTempt
                .OrderBy(e => e.Status)
                .ThenByDescending(e => e.Id);
            #endregion

            #region Paging
            // total is counted after all filters but before paging, so it is the full match count;
            // for example 45 matches with skip 20 and take 10 gives total 45 and returns rows 21
            // to 30.
            total = AllInvoicesTempt.Select(e => e.Id).Count();
            if (skip > 0)
            {
                AllInvoicesTempt = AllInvoicesTempt.Skip(skip);
            }
            // A take of 0 applies no limit, so every row after the skipped ones is returned.
            if (take > 0)
            {
                AllInvoicesTempt = AllInvoicesTempt.Take(take);
            }
            #endregion

            // IdSample is the Id of the template's history entry whose Status is Actived, or 0
            // when the template has none.
            var Result = AllInvoicesTempt.Select(e => new InvoiceTemptModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                CusivoiceTemptId = e.CusivoiceTemptId,
                Email = e.Email,
                Fax = e.Fax,
                Img = e.Img,
                img2 = e.img2,
                img3 = e.img3,
                InvoiceIdChange = e.InvoiceIdChange,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Status = e.Status,
                Symbol = e.Symbol,
                Taxcode = e.Taxcode,
                TemptCode = e.TemptCode,
                type = e.type,
                Website = e.Website,
                BranchId = e.BranchId,
                LayoutName = e.LayoutName,
                CQT = e.CQT,
                CMTMTTien = e.CMTMTTien,
                IdSample = e.InvoiceSampleHistory.FirstOrDefault(ee => ee.Invoice_Sample_Id == e.Id && ee.Status == (int)InvoiceSampleHistoryStatus.Actived) != null ? e.InvoiceSampleHistory.FirstOrDefault(ee => ee.Invoice_Sample_Id == e.Id && ee.Status == (int)InvoiceSampleHistoryStatus.Actived).Id : 0,
            });

            return Result;
        }

        

        /// <summary>
        /// Cập nhật thông tin email
        /// </summary>
        /// <param name="id"></param>
        /// <param name="customerId"></param>
        public void UpdateInvoiceInfo(long id, int customerId, string email, int userId)
        {
            // Matching on both id and customerId means an invoice belonging to another customer is
            // reported as not found.
            var Data = this.invoiceDAL.GetAll().FirstOrDefault(e => e.Id == id && e.CustomerID == customerId);
            if (Data == null)
            {
                throw new BusinessException("Không tìm thấy hóa đơn");
            }
            Data.Email = email;
            // Now is the class member, not DateTime.Now, so the timestamp comes from whatever that
            // member supplies.
            Data.ModifiedDate = Now;
            Data.ModifiedBy = userId;
            this.invoiceDAL.Update(Data);
            // Only Email and the modification audit fields change; the save commits at once.
            this.SaveChanges();
        }

        /// <summary>
        /// Lất hóa đơn đã ký lớn nhất
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="noticeId"></param>
        /// <returns></returns>
        public int GetMaxInvoiceNumberSigned(int customerId = 0, int noticeId = 0)
        {
            // This takes the highest InvoiceNumber among the customer's invoices for this notice
            // whose Status is not 1. DefaultIfEmpty(0) makes an empty set return 0 instead of
            // throwing; for example numbers 3 and 7 give 7, and none gives 0.
            return this.invoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerId && e.NoticeissuedId == noticeId && e.Status != 1)
                .Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Lất tổng số hóa đơn chưa ký
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="noticeId"></param>
        /// <returns></returns>
        public int GetMaxInvoiceNumberNoSigned(int customerId = 0, int noticeId = 0)
        {
            // This returns a count rather than a maximum: the number of the customer's invoices
            // for this notice with Status 1. For example three such rows give 3.
            return this.invoiceDAL.GetAll()
                .Where(e => e.CustomerID == customerId && e.NoticeissuedId == noticeId && e.Status == 1)
                .Count();
        }
    }
}
