/*
 * Turns a personal income tax voucher model into XML text and gives stored vouchers their numbers.
 * GenerateXml copies the model into a CTu object tree: general data, the issuing organization, the
 * taxpayer, the income and tax amounts, and the related-voucher block. It then serializes the
 * tree, adds an Id attribute to DLCTu and returns the text from XMLHelper. UpdateVoucherNumber
 * runs under a process-wide lock. It gives a voucher the next free number under its issuance
 * notice, marks the notice status 5 when the range is used up, and saves both records in one
 * SaveChanges. GenerateXml reads SCTu.Value, so the model must already carry the number that
 * UpdateVoucherNumber writes to the stored record.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78;
using Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Einvoince.Service
{
    public partial class PersonalIncomeTaxBLL : BLLBase
    {
        public string GenerateXml(PersonalIncomeTaxModel obj, int CustomerId = 0, int BranchId = 0, int UserId = 0)
        {
            CTu cTu = new CTu();
            // Only status 1 produces XML; every other status skips all mapping and falls through
            // to the empty-string return.
            if (obj.Status == 1)
            {
                DLCTu dLCTu = new DLCTu
                {
                    TTChung = new TTChung()
                };
                dLCTu.TTChung.PBan = CGlobal.ToStringEmpty(obj.Pban);
                dLCTu.TTChung.THDon = CGlobal.ToStringEmpty(obj.THDon);
                dLCTu.TTChung.MSCTu = CGlobal.ToStringEmpty(obj.MSCTu);
                dLCTu.TTChung.KHCTu = CGlobal.ToStringEmpty(obj.KHCTu);
                string issueDateText = (obj.NLap.HasValue ? $"{obj.NLap:yyyy-MM-dd}" : string.Empty);
                dLCTu.TTChung.NLap = CGlobal.ToStringEmpty(issueDateText);
                // SCTu is a nullable int, so .Value throws InvalidOperationException when the
                // voucher has no number yet. The "D" format adds no padding, so 42 becomes "42".
                int voucherNumber = obj.SCTu.Value;
                string voucherNumberText = voucherNumber.ToString("D");
                dLCTu.TTChung.SCTu = CGlobal.ToStringEmpty(voucherNumberText);
                dLCTu.NDCTu = new NDCTu();
                TCTTNhap tCTTNhap = new TCTTNhap();
                tCTTNhap.Ten = CGlobal.ToStringEmpty(obj.TCTen);
                tCTTNhap.MST = CGlobal.ToStringEmpty(obj.TCMST);
                tCTTNhap.SDThoai = string.Empty;
                string organizationAddress = CGlobal.ToStringEmpty(obj.TCDChi);
                tCTTNhap.DChi = (!string.IsNullOrEmpty(organizationAddress) ? organizationAddress : string.Empty);
                dLCTu.NDCTu.TCTTNhap = tCTTNhap;
                NNT nNT = new NNT();
                string taxpayerName = CGlobal.ToStringEmpty(obj.NNTTen);
                nNT.Ten = ((!string.IsNullOrEmpty(taxpayerName)) ? taxpayerName : string.Empty);
                // A taxpayer tax code takes priority: when NNTMST is present, the identity card
                // number, issue date and issue place are blanked even if the model holds them.
                // They are filled only when there is no tax code.
                if (!string.IsNullOrEmpty(obj.NNTMST))
                {
                    nNT.MST = obj.NNTMST;
                    nNT.CMND = string.Empty;
                    nNT.NgCCMND = string.Empty;
                    nNT.NCCMND = string.Empty;
                }
                else
                {
                    nNT.MST = string.Empty;
                    nNT.CMND = (!string.IsNullOrEmpty(obj.NNTCMND) ? obj.NNTCMND.ToString() : string.Empty);
                    nNT.NgCCMND = (obj.NNTNgCCMND.HasValue ? $"{obj.NNTNgCCMND:yyyy-MM-dd}" : string.Empty);
                    nNT.NCCMND = ((!string.IsNullOrEmpty(obj.NNTNCCMND)) ? obj.NNTNCCMND.ToString() : string.Empty);
                }
                nNT.DChi = (!string.IsNullOrEmpty(obj.NNTDChi) ? obj.NNTDChi : string.Empty);
                nNT.QTich = (!string.IsNullOrEmpty(obj.NNTQTich) ? obj.NNTQTich : string.Empty);
                // A missing CNCTru value is written as "1" rather than left empty.
                nNT.CNCTru = ((!obj.NNTCNCTru.HasValue) ? "1" : obj.NNTCNCTru.ToString());
                nNT.SDThoai = ((!string.IsNullOrEmpty(obj.NNTSDThoai)) ? obj.NNTSDThoai : string.Empty);
                nNT.DCTDTu = string.Empty;
                dLCTu.NDCTu.NNT = nNT;
                TTNCNKTru tTNCNKTru = new TTNCNKTru();
                string tKTNhap = obj.TKTNhap;
                tTNCNKTru.KTNhap = CGlobal.ToStringNull(tKTNhap);
                decimal amount = obj.TTNCThue ?? 0;
                // Zero and null amounts both come out as "0". Other amounts use up to two decimals
                // with no trailing zeros, so 1500 gives "1500" and 12.50 gives "12.5".
                tTNCNKTru.TTNCThue = ((amount == 0) ? "0" : $"{amount:0.##}");
                amount = obj.TTNTThue ?? 0;
                tTNCNKTru.TTNTThue = ((amount == 0) ? "0" : $"{amount:0.##}");
                // Document type 1 writes the whole month string into Thang. Every other type
                // writes a month range plus the compulsory insurance amount instead.
                if (GetDocumentTypeByCode(obj.CusDocTemptCode) == 1)
                {
                    string months = CGlobal.ToStringEmpty(obj.Thangs);
                    if (!string.IsNullOrEmpty(months))
                    {
                        tTNCNKTru.Thang = months;
                    }
                }
                else
                {
                    string months = CGlobal.ToStringEmpty(obj.Thangs);
                    if (!string.IsNullOrEmpty(months))
                    {
                        // Only the first and last entries of the comma list are kept, so "1,2,3"
                        // gives TThang "1" and DThang "3". A single "5" gives TThang "5" with an
                        // empty DThang.
                        string[] array = months.Split(',');
                        if (array.Count() >= 2)
                        {
                            tTNCNKTru.TThang = array[0];
                            tTNCNKTru.DThang = array[array.Length - 1];
                        }
                        else if (array.Count() == 1)
                        {
                            tTNCNKTru.TThang = array[0];
                            tTNCNKTru.DThang = string.Empty;
                        }
                    }
                    amount = obj.BHiemBatBuoc ?? 0;
                    tTNCNKTru.BHiem = ((amount == 0) ? "0" : $"{amount:0.##}");
                }
                // A year of zero or below is treated the same as a missing year and written as an
                // empty string.
                tTNCNKTru.Nam = ((!obj.Nam.HasValue || obj.Nam.GetValueOrDefault() <= 0) ? string.Empty : obj.Nam.ToString());
                amount = obj.SThue ?? 0;
                tTNCNKTru.SThue = ((amount == 0) ? "0" : $"{amount:0.##}");
                tTNCNKTru.STNCDNhan = string.Empty;
                dLCTu.NDCTu.TTNCNKTru = tTNCNKTru;
                TTHDLQuanThueTNCN tTHDLQuanThueTNCN = new TTHDLQuanThueTNCN();
                tTHDLQuanThueTNCN.TCCTu = ((!obj.TCCTu.HasValue) ? string.Empty : obj.TCCTu.ToString());
                tTHDLQuanThueTNCN.LCTCLQuan = ((!obj.LCTCLQuan.HasValue) ? string.Empty : obj.LCTCLQuan.ToString());
                tTHDLQuanThueTNCN.KHMSCTCLQuan = (!string.IsNullOrEmpty(obj.KHMSCTCLQuan) ? obj.KHMSCTCLQuan.ToString() : string.Empty);
                tTHDLQuanThueTNCN.KHCTCLQuan = (!string.IsNullOrEmpty(obj.KHCTCLQuan) ? obj.KHCTCLQuan.ToString() : string.Empty);
                tTHDLQuanThueTNCN.SCTCLQuan = ((!obj.SCTCLQuan.HasValue) ? string.Empty : obj.SCTCLQuan.ToString());
                tTHDLQuanThueTNCN.NLCTCLQuan = (obj.NLCTCLQuan.HasValue ? $"{obj.NLCTCLQuan:yyyy-MM-dd}" : string.Empty);
                tTHDLQuanThueTNCN.GChu = string.Empty;
                // The related-voucher block hangs under TTChung, not NDCTu, so it sits inside the
                // general-information element of the output.
                dLCTu.TTChung.TTHDLQuan = tTHDLQuanThueTNCN;
                cTu.DLQRCode = "";
                cTu.MCCQT = "";
                cTu.DLCTu = dLCTu;
                using (UTF8StringWriter output = new UTF8StringWriter())
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(cTu.GetType());
                    XmlDocument xmlDocument = new XmlDocument();
                    XmlWriterSettings settings = new XmlWriterSettings
                    {
                        Encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: true),
                        Indent = false,
                        OmitXmlDeclaration = false,
                        NewLineHandling = NewLineHandling.None
                    };
                    XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                    // adding the xsi and xsd namespace declarations to the root element.
                    xmlSerializerNamespaces.Add(string.Empty, string.Empty);
                    using (XmlWriter xmlWriter = XmlWriter.Create(output, settings))
                    {
                        xmlSerializer.Serialize(output, cTu, xmlSerializerNamespaces);
                    }
                    // The serialized text is parsed back into an XmlDocument because the Id
                    // attribute is added through the DOM. GetElementsByTagName returns matches in
                    // document order, so index 0 is the DLCTu directly under CTu.
                    xmlDocument.LoadXml(output.ToString());
                    XmlNode xmlNode = xmlDocument.GetElementsByTagName("DLCTu")[0];
                    XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("Id");
                    xmlAttribute.Value = "DLCTu";
                    xmlNode.Attributes.Append(xmlAttribute);
                    return new XMLHelper(xmlDocument.OuterXml, removeDeclaration: true, forSign: true).Text;
                }
            }
            // Callers get an empty string, not null, for a voucher whose status is not 1.
            return "";
        }

        /// <summary>
        /// Static, so a single lock is shared by every PersonalIncomeTaxBLL instance in the
        /// process, and two requests cannot number vouchers at the same time.
        /// </summary>
        private static readonly object voucherNumberLock = new object();

        public void UpdateVoucherNumber(long Id = 0L, int CustomerId = 0, int UserId = 0)
        {
            lock (voucherNumberLock)
            {
            // The lookup filters on CustomerId as well as Id, so an Id that belongs to another
            // customer is reported as not found.
            PersonalIncomeTax personalIncomeTax = this.personalIncomeDAL.GetAll().Where(x => x.CustomerId == CustomerId && x.Id == Id).FirstOrDefault();
            if (personalIncomeTax == null)
            {
                throw new BusinessException("Không tìm thấy chứng từ cá nhân");
            }
            // A voucher that already has a positive SCTu is refused, so a number is never
            // reassigned.
            if (personalIncomeTax.SCTu > 0)
            {
                throw new BusinessException("Chứng từ đã cấp số rồi");
            }
            // A voucher with no NoticeissuedId is matched against notice Id 0.
            PersonIncomeTaxNoticeIssued noticeObj = this.personIncomeTaxNoticeIssuedDAL.GetAll().Where(nti => nti.CustomerId == CustomerId).FirstOrDefault(x => x.Id == (personalIncomeTax.NoticeissuedId ?? 0));
            if (noticeObj == null)
            {
                throw new BusinessException("Không tìm thấy thông báo phát hành");
            }
            // Status 5 marks a notice whose number range is exhausted; it is checked here before
            // any counting.
            if (noticeObj.Status == 5)
            {
                throw new BusinessException("Số chứng từ đã hết");
            }
            // The next number is the highest SCTu already issued under this notice plus one, not
            // CurrentNumber; with no issued rows Max yields null and numbering starts at 1. Calls
            // in this process hold the lock, so they do not read the same maximum.
            int? maxIssuedNumber = this.personalIncomeDAL.GetAll().Where(e => e.CustomerId == CustomerId && e.NoticeissuedId == noticeObj.Id).Select(mx => mx.SCTu)
                .Max();
            // The notice is loaded again by Id, and this second copy is the one whose status and
            // counter are changed and passed to Update.
            PersonIncomeTaxNoticeIssued personIncomeTaxNoticeIssued = this.personIncomeTaxNoticeIssuedDAL.GetById((long)noticeObj.Id);
            // A next number past ToNumber is refused. For example, with ToNumber 100 and a highest
            // issued number of 100, the next number 101 throws.
            if (noticeObj.ToNumber < (maxIssuedNumber ?? 0) + 1)
            {
                if (personIncomeTaxNoticeIssued.Status != 5)
                {
                    personIncomeTaxNoticeIssued.Status = 5;
                }
                throw new BusinessException("Số chứng từ đã hết");
            }
            // Issuing exactly the last number closes the notice in the same save. With ToNumber
            // 100 and a highest issued number of 99, number 100 is assigned and the status becomes
            // 5.
            if (noticeObj.ToNumber == (maxIssuedNumber ?? 0) + 1)
            {
                personIncomeTaxNoticeIssued.Status = 5;
            }
            personalIncomeTax.SCTu = (maxIssuedNumber ?? 0) + 1;
            // The issue date NLap is set at numbering time, so it matches the moment the number
            // was taken.
            personalIncomeTax.NLap = Now;
            personalIncomeTax.UpdateDate = Now;
            personalIncomeTax.ModifiedBy = UserId;
            // CurrentNumber is incremented to keep a count on the notice, but the number itself
            // comes from the maximum SCTu computed above.
            personIncomeTaxNoticeIssued.CurrentNumber++;
            personIncomeTaxNoticeIssued.ModifiedDate = Now;
            personIncomeTaxNoticeIssued.ModifiedBy = UserId;
            // Both entities are updated first and persisted together by the single SaveChanges, so
            // the voucher number and the notice counter are written in the same save.
            this.personIncomeTaxNoticeIssuedDAL.Update(personIncomeTaxNoticeIssued);
            this.personalIncomeDAL.Update(personalIncomeTax);
            SaveChanges();
            }
        }
    }
}
