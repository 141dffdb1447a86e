/*
 * Handles corrections to an existing XKKVCBN invoice for a customer: adjusting it, replacing it,
 * deleting or cancelling it, approving an adjustment, and reading or rewriting its detail lines.
 * Adjust and replace find the original by customer, GuideId and status 2 or 4. They build the new
 * invoice through UpdateXKKVCBNInvoice, then record the old/new pair in an adjustment or
 * replacement link row. An adjustment link is written with status 1 and moves to status 2 only
 * through ApporveAdjustInvoice, which also sets both invoices to status 3. Each path that writes
 * stages its changes on the DAL objects and ends with a SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.Domain;
using Einvoince.DAL;
using System.Transactions;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        //Bảng kê hóa đơn xuất kho kiêm VCNB, xuất hàng gửi bán đại lý(dành cho tổ chức có nhu cầu kiêm bảng kê)
        public InvoiceXKKVCBNModel AdjustXKKVCBNInvoice(InvoiceXKKVCBNModel model, int customerId, int userId, string GuideId)
        {
            //tìm hóa đơn cần chỉnh sửa
            var oldInvoice = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId
                && e.GuideId == GuideId
                && (e.Status == 2 || e.Status == 4)).FirstOrDefault();
            // An invoice in any other status, or with a different GuideId or customer, gives a
            // null here and falls to the "not found" message; if several match, only the first one
            // returned is used.
            if (oldInvoice != null)
            {
                // The response carries only APIResult back to the caller; the invoice fields of
                // the new model stay unset on every path of this method.
                var response = new InvoiceXKKVCBNModel();
                //kiểm tra hóa đơn điều chỉnh đã tồn tại hay chưa
                var adjustInvoice = adjustedInvoiceDAL.GetAll()
                    .Where(e => e.AdjustedInvoiceId == oldInvoice.Id && e.CustomerID == customerId)
                    .FirstOrDefault();
                //nếu đã tồn tại
                if (adjustInvoice != null)
                {
                    //kiểm tra guid của hóa đơn bị điều chỉnh đã bị thay đổi chưa
                    var check = invoiceDAL.GetAll().Where(e => e.GuideId == model.GuideId && e.CustomerID == customerId);
                    //vẫn giữ nguyên số guid
                    if (check == null)
                    {
                        // The existing link is rewritten in place rather than duplicated, so one
                        // original keeps one adjustment link row; the link's AdjustedInvoiceId is
                        // repointed to whatever invoice UpdateXKKVCBNInvoice returns.
                        var u = UpdateXKKVCBNInvoice(model, customerId, userId);
                        adjustInvoice.InvoiceId = oldInvoice.Id;
                        adjustInvoice.InvoiceNumber = oldInvoice.InvoiceNumber;
                        adjustInvoice.NoticeissuedId = oldInvoice.NoticeissuedId;
                        adjustInvoice.ModifiedDate = Now;
                        adjustInvoice.ModifiedBy = userId;
                        adjustInvoice.AdjustedContent = u.AdjustedContent;
                        adjustInvoice.AdjustedUrl = model.UrlAdjustedInvoice;
                        adjustInvoice.AdjustedInvoiceId = u.Id;
                        adjustInvoice.AdjustedInvoiceNumber = u.InvoiceNumber;
                        adjustInvoice.AdjustedNoticeissuedId = u.NoticeissuedId;
                        // Status 1 is the value ApporveAdjustInvoice later moves to 2, so
                        // re-editing an adjustment puts the link back in the pending value.
                        adjustInvoice.Status = 1;
                        adjustInvoice.CustomerID = customerId;
                        adjustedInvoiceDAL.Update(adjustInvoice);
                        SaveChanges();
                        response.APIResult = "Chỉnh sửa điều chỉnh thành công";
                        return response;
                    }
                    //thay đổi guid
                    else
                    {
                        // This branch performs the same update and link rewrite as the one above,
                        // so either branch gives the same stored result and message.
                        var u = UpdateXKKVCBNInvoice(model, customerId, userId);
                        adjustInvoice.InvoiceId = oldInvoice.Id;
                        adjustInvoice.InvoiceNumber = oldInvoice.InvoiceNumber;
                        adjustInvoice.NoticeissuedId = oldInvoice.NoticeissuedId;
                        adjustInvoice.ModifiedDate = Now;
                        adjustInvoice.ModifiedBy = userId;
                        adjustInvoice.AdjustedContent = u.AdjustedContent;
                        adjustInvoice.AdjustedUrl = model.UrlAdjustedInvoice;
                        adjustInvoice.AdjustedInvoiceId = u.Id;
                        adjustInvoice.AdjustedInvoiceNumber = u.InvoiceNumber;
                        adjustInvoice.AdjustedNoticeissuedId = u.NoticeissuedId;
                        adjustInvoice.Status = 1;
                        adjustInvoice.CustomerID = customerId;
                        adjustedInvoiceDAL.Update(adjustInvoice);
                        SaveChanges();
                        response.APIResult = "Chỉnh sửa điều chỉnh thành công";
                        return response;
                    }

                }
                //nếu hóa đơn điều chỉnh chưa tồn tại
                else
                {
                    //kiểm tra các trường cần thiết để đảm bảo hóa đơn điều chỉnh hợp lệ
                    if (!string.IsNullOrEmpty(model.AdjustedContent) && model.AdjustedFile != null && model.AdjustedFile.Length > 0)
                    {
                        //tạo hóa đơn điều chỉnh
                        var re = UpdateXKKVCBNInvoice(model, customerId, userId);

                        // A non-positive Id from UpdateXKKVCBNInvoice is treated as failure, and
                        // its own APIResult is passed back unchanged.
                        if (re.Id > 0)
                        {
                            //tạo và lưu lại quan hệ giữa 2 hóa đơn
                            var adjustedInvoice = new tblAdjustedInvoice();
                            // The link stores both sides: InvoiceId, InvoiceNumber and
                            // NoticeissuedId from the original, and the Adjusted* fields from the
                            // newly created invoice.
                            adjustedInvoice.InvoiceId = oldInvoice.Id;
                            adjustedInvoice.InvoiceNumber = oldInvoice.InvoiceNumber;
                            adjustedInvoice.NoticeissuedId = oldInvoice.NoticeissuedId;
                            adjustedInvoice.CreateBy = userId;
                            adjustedInvoice.CreateDate = Now;
                            adjustedInvoice.AdjustedContent = re.AdjustedContent;
                            // The URL comes from the incoming model, while the adjustment content
                            // is taken from the invoice UpdateXKKVCBNInvoice returned.
                            adjustedInvoice.AdjustedUrl = model.UrlAdjustedInvoice;
                            adjustedInvoice.AdjustedInvoiceId = re.Id;
                            adjustedInvoice.AdjustedInvoiceNumber = re.InvoiceNumber;
                            adjustedInvoice.AdjustedNoticeissuedId = re.NoticeissuedId;
                            adjustedInvoice.Status = 1;
                            adjustedInvoice.CustomerID = customerId;
                            adjustedInvoiceDAL.Add(adjustedInvoice);
                            SaveChanges();
                            // The Id is checked only after SaveChanges, so a link row still
                            // showing 0 at this point is reported as a failed creation.
                            if (adjustedInvoice.Id > 0)
                            {
                                response.APIResult = "Đã tạo hóa đơn điều chỉnh thành công";
                                return response;
                            }
                            else
                            {
                                response.APIResult = "Tạo hóa đơn điều chỉnh thất bại";
                                return response;
                            }
                        }
                        else
                        {
                            response.APIResult = re.APIResult;
                        }
                    }
                    // When AdjustedContent is empty or AdjustedFile is null or zero-length,
                    // nothing is written and the response returns with no APIResult set.
                    return response;
                }
            }
            else
            {
                var response = new InvoiceXKKVCBNModel();
                if (oldInvoice == null)
                {
                    response.APIResult = "Không tìm thấy hóa đơn cần điều chỉnh";
                }
                return response;
            }
        }

        /// <summary>
        /// Replaces an issued invoice in one call: it creates the new invoice, writes a replacement
        /// link that is already at status 2, and retires the original, with no separate approval
        /// step. On success the returned model has no APIResult set; only the two failure paths
        /// fill it.
        /// </summary>
        public InvoiceXKKVCBNModel ReplaceXKKVCBNInvoice(InvoiceXKKVCBNModel model, int customerId, int userId, string GuideId)
        {
            var response = new InvoiceXKKVCBNModel();
            var oldInvoice = invoiceDAL.GetAll().Where(e => e.CustomerID == customerId
                && e.GuideId == GuideId
                && (e.Status == 2 || e.Status == 4)).FirstOrDefault();

            if (oldInvoice != null)
            {
                var re = UpdateXKKVCBNInvoice(model, customerId, userId);
                // The link row and both invoice updates are only staged when the new invoice has a
                // positive Id, so a failed creation leaves the original untouched.
                if (re.Id > 0)
                {
                    var replacedInvoice = new tblInvoiceReplace();
                    replacedInvoice.CreateBy = userId;
                    replacedInvoice.CreateDate = Now;
                    replacedInvoice.CustomerID = customerId;
                    replacedInvoice.InvoiceId = oldInvoice.Id;
                    replacedInvoice.InvoiceNumber = oldInvoice.InvoiceNumber;
                    replacedInvoice.NoticeissuedId = oldInvoice.NoticeissuedId;
                    replacedInvoice.ReplaceUrl = model.ReplaceUrl;
                    replacedInvoice.ReplaceInvoiceId = re.Id;
                    replacedInvoice.ReplaceInvoiceNumber = re.InvoiceNumber;
                    replacedInvoice.ReplaceNoticeissuedId = re.NoticeissuedId;
                    // Unlike the adjustment link, the content here comes straight from the model,
                    // not from the created invoice.
                    replacedInvoice.ReplaceContent = model.ReplaceContent;
                    replacedInvoice.Status = 2;
                    replaceInvoiceDAL.Add(replacedInvoice);
                    // Status 6 marks the original as replaced; IsChange 1 on the old invoice and 2
                    // on the new one tell the two sides of the pair apart.
                    oldInvoice.Status = 6;
                    oldInvoice.ModifiedBy = userId;
                    oldInvoice.ChangeDate = Now;
                    oldInvoice.IsChange = 1;
                    invoiceDAL.Update(oldInvoice);

                    // The new invoice is read back by its Id and customer so the change markers
                    // are set on the tracked entity before the single SaveChanges below.
                    var newInvoice = invoiceDAL.GetAll().Where(e => e.Id == re.Id && e.CustomerID == customerId).FirstOrDefault();
                    newInvoice.ModifiedBy = userId;
                    newInvoice.ChangeDate = Now;
                    newInvoice.IsChange = 2;
                    invoiceDAL.Update(newInvoice);
                    SaveChanges();
                }
                else
                {
                    response.APIResult = "Tạo hóa đơn thay thế thất bại";
                }
            }
            else
            {
                if (oldInvoice == null)
                {
                    response.APIResult = "Không tìm thấy hóa đơn cần thay thế";
                }
            }
            return response;
        }

        /// <summary>
        /// Removes or cancels an invoice depending on its state. Status 1 rows are deleted outright
        /// only if they are the highest-numbered invoice under the customer's status-2 notice with
        /// the given symbol; status 2 or 4 rows are kept and set to 5.
        /// </summary>
        public void DeleteXKInvoice(string GuideId, string symbol, int CustomerId, int userId)
        {
            var invoice = invoiceDAL.GetAll().Where(e => e.GuideId == GuideId
                && e.CustomerID == CustomerId).FirstOrDefault();
            if (invoice != null)
            {
                var notice = noticeissuedDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.Symbol == symbol
                    && e.Status == 2).FirstOrDefault();

                // With no matching notice, lastInvoice is null, so the hard-delete branch cannot
                // run and a status-1 invoice is left as is.
                var lastInvoice = notice == null ? null : invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.NoticeissuedId == notice.Id).OrderByDescending(e => e.InvoiceNumber).FirstOrDefault();
                // Example: if the notice's highest InvoiceNumber is 15, a status-1 invoice
                // numbered 15 is deleted, but one numbered 12 matches neither branch and nothing
                // changes.
                if (invoice.Status == 1 && lastInvoice != null && invoice.InvoiceNumber >= lastInvoice.InvoiceNumber)
                {
                    invoiceDAL.Delete(invoice);
                    // The detail rows are looked up by the Id still held on the in-memory invoice,
                    // and a single SaveChanges follows both the header and detail deletes.
                    var invoiceDetails = invoiceDetailDAL.GetAll().Where(e => e.IvoiceId == invoice.Id).ToList();
                    foreach (var item in invoiceDetails)
                    {
                        invoiceDetailDAL.Delete(item);
                    }
                    SaveChanges();
                }
                else if (invoice.Status == 2 || invoice.Status == 4)
                {
                    // Status 5 keeps the row and its details; only the status value changes.
                    invoice.Status = 5;
                    invoiceDAL.Update(invoice);
                    SaveChanges();
                }
            }
        }

        /// <summary>
        /// Approves a pending adjustment link by Id, scoped to the customer, and throws if no such
        /// link exists.
        /// </summary>
        public void ApporveAdjustInvoice(long id, int customerId,int userId)
        {
            var adjustedLink = adjustedInvoiceDAL.GetAll().Where(e =>e.Id == id && e.CustomerID == customerId).FirstOrDefault();
            if (adjustedLink == null)
            {
                throw new Exception("Không tìm thấy hóa đơn điều chỉnh cần duyệt");
            }
            var oldInvoice = invoiceDAL.GetAll().Where(e => e.Id == adjustedLink.InvoiceId && e.CustomerID ==customerId).FirstOrDefault();
            var newInvoice = invoiceDAL.GetAll().Where(e => e.Id == adjustedLink.AdjustedInvoiceId && e.CustomerID == customerId).FirstOrDefault();
            // Both invoices get status 3; IsAdjusted 1 marks the original and 2 marks the
            // adjusting invoice, mirroring the IsChange markers used for replacement.
            oldInvoice.Status = 3;
            oldInvoice.IsAdjusted = 1;
            oldInvoice.AdjustedDate = Now;
            oldInvoice.ModifiedBy = userId;
            oldInvoice.ModifiedDate = Now;

            newInvoice.Status = 3;
            newInvoice.IsAdjusted = 2;
            newInvoice.AdjustedDate = Now;
            newInvoice.ModifiedBy = userId;
            newInvoice.ModifiedDate = Now;

            adjustedLink.AdjustedDate = Now;
            // Link status 2 is the approved value; links are created or re-edited with status 1.
            adjustedLink.Status = 2;
            adjustedLink.ModifiedBy = userId;
            adjustedLink.ModifiedDate = Now;


            // All three updates are staged first and persisted by one SaveChanges.
            invoiceDAL.Update(oldInvoice);
            invoiceDAL.Update(newInvoice);
            adjustedInvoiceDAL.Update(adjustedLink);
            SaveChanges();
        }
        /// <summary>
        /// Returns a deferred query of the invoice's detail lines, projected into the model with
        /// the fields of the related tblInvoiceDetailXKKVCBN row.
        /// </summary>
        public IQueryable<InvoiceXKKVCBNDetailModel> GetXKKVCBNInvoiceDetail(long invoiceID)
        {
            var detail = invoiceDetailDAL.GetAll().Where(e => e.IvoiceId == invoiceID);
            // The Id list is materialised here, so the returned query filters on this fixed list,
            // and an invoice with no details gives an empty result.
            var invoiceIds = detail.Select(e => e.Id).Distinct().ToList();
            // TotalAmount is mapped from TotalMoneyAfterTax and TotalAmountBeforTax from
            // TotalMoney, the reverse of the mapping used when saving below.
            return invoiceDetailDAL.GetAll().Where(e => invoiceIds.Contains(e.Id)).Select(e => new InvoiceXKKVCBNDetailModel
            {
                Id = e.Id,
                Price = e.Price,
                CreateBy = e.CreateBy,
                BatchNo = e.tblInvoiceDetailXKKVCBN.BatchNo,
                CreateDate = e.CreateDate,
                Discount = e.Discount,
                ExpiryDate = e.tblInvoiceDetailXKKVCBN.ExpiryDate,
                InvoiceId = e.IvoiceId,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                ProductName = e.ProductName,
                ProductCode = e.tblInvoiceDetailXKKVCBN.ProductCode,
                QuantityExport = e.tblInvoiceDetailXKKVCBN.QuantityExport,
                QuantityImport = e.tblInvoiceDetailXKKVCBN.QuantityImport,
                Status = e.Status,
                TotalAmount = e.TotalMoneyAfterTax,
                TotalAmountBeforTax = e.TotalMoney,
                Unit = e.Unit,
                Type = e.Type,
                NoIndex=e.NoIndex,
                Number = e.Number
            });
        }

        /// <summary>
        /// Writes the full set of detail lines for an invoice: when none exist yet it inserts each
        /// incoming line, otherwise it deletes every existing line and inserts the incoming set in
        /// their place. A null details list throws at the foreach.
        /// </summary>
        public void UpdateXKKVCBNInvoiceDetail(long invoiceID, int UserId, IList<InvoiceXKKVCBNDetailModel>details)
        {
            var invoiceDetail = invoiceDetailDAL.GetAll().Where(e => e.IvoiceId == invoiceID).ToList();
            if (invoiceDetail.Count < 1)
            {
                foreach (var item in details)
                {
                    // Each header row is built together with its tblInvoiceDetailXKKVCBN row, so
                    // the quantities, product code, batch and expiry stay tied to that line.
                    var det = new tblIvoiceDetail
                    {
                        IvoiceId=invoiceID,
                        TotalMoney=item.TotalAmountBeforTax,
                        TotalMoneyAfterTax = item.TotalAmount,
                        ProductName=item.ProductName,
                        Unit=item.Unit,
                        Discount=item.Discount,                       
                        Price=item.Price,
                        Number=SlipLineNumber(item),
                        tblInvoiceDetailXKKVCBN=new tblInvoiceDetailXKKVCBN() {
                            QuantityExport =item.QuantityExport,
                            QuantityImport = item.QuantityImport,
                            ProductCode =item.ProductCode,
                            BatchNo = item.BatchNo,
                            ExpiryDate = item.ExpiryDate
                        }
                    };
                    this.invoiceDetailDAL.Add(det);
                }
                // This runs even when details is empty, in which case nothing is staged.
                SaveChanges();
            }
            else if ((object)details != (object)invoiceDetail)
            {
                // Old lines are removed rather than matched and updated, so every saved line gets
                // new rows, and passing an empty list clears all of the invoice's lines.
                foreach (var item in invoiceDetail)
                {
                    this.invoiceDetailDAL.Delete(item);
                }
                foreach (var item in details)
                {
                    var det = new tblIvoiceDetail
                    {
                        IvoiceId = invoiceID,
                        TotalMoney = item.TotalAmountBeforTax,
                        TotalMoneyAfterTax = item.TotalAmount,
                        ProductName = item.ProductName,
                        Unit = item.Unit,
                        Discount = item.Discount,
                        Price = item.Price,
                        Number = SlipLineNumber(item),
                        tblInvoiceDetailXKKVCBN = new tblInvoiceDetailXKKVCBN()
                        {
                            QuantityExport = item.QuantityExport,
                            QuantityImport = item.QuantityImport,
                            ProductCode = item.ProductCode,
                            BatchNo = item.BatchNo,
                            ExpiryDate = item.ExpiryDate
                        }
                    };
                    this.invoiceDetailDAL.Add(det);
                }
                // The deletes and inserts are staged together and persisted in this one
                // SaveChanges.
                SaveChanges();
            }
        }
    }
}
