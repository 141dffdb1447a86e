/*
 * Turns a saved invoice draft into an issued invoice tied to a release notice, under a lock so
 * that concurrent issuances cannot read the same running number. The draft, notice and template
 * chain are checked first. The draft is converted and mapped to a tblIvoice, and the template's
 * InvoiceType and Type flags decide which specialised sub-records and per-line data survive.
 * Depending on a per-customer setting, the invoice gets the notice's next number or zero. The
 * invoice is added, the notice updated and the draft rows deleted before one SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using System.Data.Entity;
using Library.Encryption;
using System.Dynamic;
using Newtonsoft.Json;
using log4net;
using log4net.Config;

namespace Einvoince.Service
{
    public partial class InvoiceBLL : BLLBase
    {
        /// <summary>
        /// Phát hành hóa đơn
        /// </summary>
        /// <param name="draftId"></param>
        /// <param name="customerId"></param>
        /// <param name="branchId"></param>
        /// <param name="userId"></param>
        /// <param name="isServiceCheck"></param>
        /// <param name="noticeid"></param>
        public void IssueInvoiceNumber(long draftId, int customerId, int branchId, int userId, bool isServiceCheck = false, int noticeid = 0)
        {
            // Calls that lock the same object run one at a time, so reading notice.CurrentNumber,
            // incrementing it and writing it back cannot interleave between them.
            lock (invoiceNumberLock)
            {
            // The draft is loaded with its detail lines only to prove it exists and, for electric
            // templates, to read ContractName; the invoice content itself comes from
            // GetDraftInvoiceAndConvert below.
            var entity = this.InvoiceDraftDAL.GetAll().Where(e => e.Id == draftId).Include(e => e.InvoiceDetailDraft).FirstOrDefault();

            if (entity == null)
            {
                throw new BusinessException("Không tìm thấy thông tin hóa đơn để cấp số trong hệ thống");
            }
            var user = this.userDAL.GetAll().FirstOrDefault(e => e.Id == userId);
            // The notice must match both noticeid and customerId, so a notice id belonging to
            // another customer is reported as not found.
            var notice = this.noticeissuedDAL.GetAll().FirstOrDefault(e => e.Id == noticeid && e.CustomerId == customerId);
            if (notice == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành");
            }
            // Status 5 is what this method sets once the notice's numbers reach ToNumber, so an
            // exhausted notice blocks further issuing here.
            if (notice.Status == 5)
            {
                throw new BusinessException("Đã hết số lượng kích hoạt, vui lòng gia hạn để tiếp tục sử dụng");
            }
            // The second and third characters of the symbol must equal the current two-digit year;
            // a symbol shorter than three characters makes Substring throw
            // ArgumentOutOfRangeException.
            var nam = notice.Symbol.Substring(1, 2);
            if (nam != DateTime.Now.ToString("yy"))
            {
                throw new BusinessException("Mẫu số, ký hiệu không hợp lệ");
            }
            // The template is resolved in two hops: the notice points to a customer template,
            // which points to the repository template whose InvoiceType, Type and KPTQuan are used
            // below.
            var customerSample = this.invoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == notice.IvoiceTemptId);
            if (customerSample == null)
            {
                throw new BusinessException("Không tìm thấy mẫu hóa đơn");
            }
            var InvoiceSample = this.cusInvoiceTemptDAL.GetAll().FirstOrDefault(e => e.Id == customerSample.CusivoiceTemptId);
            if (InvoiceSample == null)
            {
                throw new BusinessException("Không tìm thấy mẫu hóa đơn từ kho mẫu");
            }
            var ItblIvoice = new tblIvoice();

            var draftInvoice = new InvoiceBLL("").GetDraftInvoiceAndConvert(draftId, customerId, branchId);

            ItblIvoice = mapper.Map<InvoiceModel, tblIvoice>(draftInvoice);

            ItblIvoice.NoticeissuedId = notice.Id;


            // Each flag pairs the repository template's InvoiceType with either its Type or the
            // draft's InvoiceTypeType; the flags only decide which optional data is kept or
            // cleared further down.
            var isElectric = InvoiceSample.InvoiceType == 1 && InvoiceSample.Type == 9;

            var isPharmaceuticals = InvoiceSample.InvoiceType == 1 && InvoiceSample.Type == 6;

            var isImport = (InvoiceSample.InvoiceType == 4 ||InvoiceSample.InvoiceType == 6) && InvoiceSample.Type == 1;

            var isMost = InvoiceSample.InvoiceType == 1 && InvoiceSample.Type == 5;
            // isPub also requires the mapped invoice to already carry a PubPropInvoice.
            var isPub = InvoiceSample.InvoiceType == 2 && ItblIvoice.InvoiceTypeType == 2  && ItblIvoice.PubPropInvoice != null;

            var isSyvozo = InvoiceSample.InvoiceType == 1 && ItblIvoice.InvoiceTypeType == 6;

            var isTravel = InvoiceSample.InvoiceType == 1 && ItblIvoice.InvoiceTypeType == 10;
            if (draftInvoice.Details != null)
            {
                ItblIvoice.tblIvoiceDetail = mapper.Map<List<InvoiceDetailModel>, List<tblIvoiceDetail>>(draftInvoice.Details);
            }

            if (isElectric)
            {
                ItblIvoice.CompanyName = entity.ContractName;
                var dt = new List<InvoiceDetailModel>();
                // For electric templates any mapped detail lines are discarded and exactly three
                // fixed rows (Id 0, 1, 2, unit m3, no discount) are built from the consumption,
                // unit price and amount fields of tblInvoiceElectric.
                for (int i = 0; i < 3; i++)
                {
                    var model = new InvoiceDetailModel();
                    model.DiscountAmount = decimal.Zero;
                    model.DiscountRate = 0;
                    model.Id = i;
                    model.Type = 1;
                    model.Unit = "m3";
                    switch (i)
                    {
                        case 0:
                            model.ProductName = "Sinh hoạt";
                            model.Number = ItblIvoice.tblInvoiceElectric.TieuThuSinhHoat;
                            model.Price = ItblIvoice.tblInvoiceElectric.DonGiaSinhHoat;
                            model.TotalMoney = ItblIvoice.tblInvoiceElectric.ThanhTienSinhHoat == decimal.Zero ? decimal.Zero : ItblIvoice.tblInvoiceElectric.ThanhTienSinhHoat;
                            break;
                        case 1:
                            model.ProductName = "Hành chính, xí nghiệp, sản xuất";
                            model.Number = ItblIvoice.tblInvoiceElectric.TieuThuHanhChanh;
                            model.Price = ItblIvoice.tblInvoiceElectric.DonGiaHanhChanh;
                            model.TotalMoney = ItblIvoice.tblInvoiceElectric.ThanhTienHanhChanh == decimal.Zero ? decimal.Zero : ItblIvoice.tblInvoiceElectric.ThanhTienHanhChanh;
                            break;
                        case 2:
                            model.ProductName = "Dịch vụ, nhà hàng, khách sạn";
                            model.Number = ItblIvoice.tblInvoiceElectric.TieuThuDichVu;
                            model.Price = ItblIvoice.tblInvoiceElectric.DonGiaDichVu;
                            model.TotalMoney = ItblIvoice.tblInvoiceElectric.ThanhTienDichVu == decimal.Zero ? decimal.Zero : ItblIvoice.tblInvoiceElectric.ThanhTienDichVu;
                            break;
                        default:
                            break;
                    }
                    dt.Add(model);
                }
				ItblIvoice.tblIvoiceDetail = mapper.Map<List<InvoiceDetailModel>, List<tblIvoiceDetail>>(dt);
            }


            if (!isElectric)
            {
                ItblIvoice.tblInvoiceElectric = null;
            }
            if (!isPub)
            {
                ItblIvoice.PubPropInvoice = null;
            }
            if (!isMost)
            {
                ItblIvoice.tblInvoiceMost = null;
            }
            // When the draft is not Syvozo, the PridaTo header and each line's PridaTo detail are
            // cleared.
            if (!isSyvozo)
            {
                ItblIvoice.tblInvoicePridaTo = null;
                ItblIvoice.tblIvoiceDetail = ItblIvoice.tblIvoiceDetail.Select(e =>
                {
                    e.tblInvoicePridaToDetail = null;
                    return e;
                }).ToList();
            }
            // Unless the draft is a travel type, each line's InvoiceDetailPharmacy is cleared.
            if (!isTravel)
            {
                ItblIvoice.tblIvoiceDetail = ItblIvoice.tblIvoiceDetail.Select(e =>
                {
                    e.InvoiceDetailPharmacy = null;
                    return e;
                }).ToList();
            }
            if (!isElectric)
            {
                ItblIvoice.tblInvoiceElectric = null;
            }
            // Syvozo line data is cleared again here unless the template is pharmaceutical, so it
            // survives only when both isSyvozo and isPharmaceuticals hold.
            if (!isPharmaceuticals)
            {
                ItblIvoice.tblInvoicePridaTo = null;
                ItblIvoice.tblIvoiceDetail = ItblIvoice.tblIvoiceDetail.Select(e =>
                {
                    e.tblInvoicePridaToDetail = null;
                    return e;
                }).ToList();

            }
            // Non-import invoices lose the XKKVCBN header and per-line data; import invoices keep
            // it but have Tax cleared on every line.
            if (!isImport)
            {
                ItblIvoice.tblInvoiceXKKVCBN = null;
                ItblIvoice.tblIvoiceDetail = ItblIvoice.tblIvoiceDetail.Select(e =>{
                    e.tblInvoiceDetailXKKVCBN = null;
                    return e;
                }).ToList();


            }
            else
            {
                ItblIvoice.tblIvoiceDetail = ItblIvoice.tblIvoiceDetail.Select(e =>
                {
                    e.Tax = null;
                    return e;
                }).ToList();
            }

            if (!isServiceCheck && !isMost)
            {
                ItblIvoice.tblInvoiceMost = null;
            }



            ItblIvoice.StatusHD = 0;
            // CQT is true only when the notice's CMa equals 1.
            ItblIvoice.CQT = notice.CMa == 1 ? true : false;
            ItblIvoice.KPTQuan = InvoiceSample.KPTQuan;
            ItblIvoice.CreateBy = userId;
            ItblIvoice.CreateDate = Now;
            ItblIvoice.Status = 1;
            ItblIvoice.DateofInvoice = Now;

            if (isElectric)
            {
                ItblIvoice.CompanyName = entity.ContractName;
            }

            if(draftInvoice.InvoiceTaxFee != null && draftInvoice.InvoiceTaxFee.Count > 0)
            {
                ItblIvoice.InvoiceTaxFee = mapper.Map<List<InvoiceTaxFeeModel>, List<InvoiceTaxFee>>(draftInvoice.InvoiceTaxFee);
            }

            // A missing config row gives a null Value, which CGlobal.ToBoolean decides; the lookup
            // uses the user's CustomerId, or 0 if it is null, not the customerId argument.
            var setNumberConfig = new ConfigBLL("").GetConfigsUser("SetInvoiceNumberWhenCreate", user.CustomerId ?? 0, 0).FirstOrDefault()?.Value;

            if (CGlobal.ToBoolean(setNumberConfig))
            {
                // The counter is advanced first and then checked against the highest number
                // already stored for this customer and notice. For example, CurrentNumber 10
                // becomes 11; if the stored maximum is 12 it is reset to 13. If nothing is stored,
                // DefaultIfEmpty gives 0 and the number becomes 1.
                notice.CurrentNumber += 1;

                ItblIvoice.InvoiceNumber = notice.CurrentNumber;
                var maxOfnumber = this.invoiceDAL.GetAll().Where(e => e.CustomerID == customerId && e.NoticeissuedId == noticeid).Select(e => e.InvoiceNumber).DefaultIfEmpty(0).Max();
                if (notice.CurrentNumber != maxOfnumber + 1)
                {
                    notice.CurrentNumber = maxOfnumber + 1;
                }

                ItblIvoice.InvoiceNumber = notice.CurrentNumber;
            }
            else
            {
                // With the setting off, the invoice is saved with number 0 and the notice counter
                // is left unchanged.
                ItblIvoice.InvoiceNumber = 0;
            }
           
			
            ItblIvoice.CreateByName = user.UserName;
			
			//them thong tin ma cua quan
			if (!string.IsNullOrEmpty(notice.MCCQT) && CGlobal.ToInt(notice.CMTMTTien)>0)
			{
			    // The tax-authority code fields are copied only when MCCQT is non-empty and
			    // CMTMTTien converts to a positive integer.
			    ItblIvoice.MCCQT = notice.MCCQT;
                ItblIvoice.ExcludeSign = notice.ExcludeSign;
			    ItblIvoice.CMTMTTien = notice.CMTMTTien;
			}
			
            this.invoiceDAL.Add(ItblIvoice);
            // A notice is closed with status 5 when its counter equals ToNumber and it has no
            // CustomerLicenseId (null or 0). Because of the check near the top, later calls with
            // that notice are refused.
            if (notice.CurrentNumber == notice.ToNumber && (notice.CustomerLicenseId == null  || notice.CustomerLicenseId == 0))
            {
                notice.Status = 5;
                notice.ModifiedBy = userId;
                notice.ModifiedDate = Now;
            }
            this.noticeissuedDAL.Update(notice);
            // The draft's tax-fee rows, the draft and its detail lines are removed, so the draft
            // cannot be issued a second time.
            this.invoiceTaxFeeDraftDAL.Delete(e => e.InvoiceId == draftId);
            this.InvoiceDraftDAL.Delete(e => e.Id == draftId);
            this.InvoiceDetailDraftDAL.Delete(e => e.InvoiceDraftId == draftId);
            // The invoice insert, notice update and draft deletions are followed by a single
            // SaveChanges call, still inside the lock.
            this.SaveChanges();
            }
        }
	}
}
