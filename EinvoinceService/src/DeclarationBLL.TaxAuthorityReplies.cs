/*
 * Applies tax-authority replies to stored declarations and their invoices, and reads declarations
 * back as models. The two 400-table update methods load a declaration row by Id and act only while
 * its Status is at most 2. They copy the reply's status and signed XML onto it, set StatusHD and
 * MTLoi on each linked invoice from the error lists in the reply, and save once at the end. The
 * 300 methods record a notice's number, date and per-invoice results on a correction declaration,
 * and flag invoices with IsSS. The two read methods project header rows and their invoice rows,
 * filtered by customer, into Declaration400Model objects with Details filled.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Einvoince.Service
{
    public partial class DeclarationBLL : BLLBase
    {
        /// <summary>
        /// Sau khi TCT trả về trạng thái của TKKhai 400
        /// </summary>
        /// <param name="Id">declaration400.Id</param>
        /// <param name="MTLoi">Chuỗi mô tả lỗi</param>
        /// <param name="Status">Trạng thái</param>
        public void UpdateStatusAndMoTaLoi400(int Id, string MTLoi, int Status, string Xml)
        {
            // Looks up the declaration by Id alone, with no customer filter; a missing row throws
            // BusinessException before anything is changed.
            var obj = _declaration400DAL.GetAll().Where(e => e.ID == Id).FirstOrDefault();
            if (obj == null)
            {
                throw new BusinessException("Không tìm thấy bảng tổng hợp dữ liệu");
            }
            // Rows with Status above 2 are left untouched and nothing is saved, so a repeated or
            // late reply is ignored; the Status 2 set near the end keeps a row open for a later
            // reply.
            if (obj.Status <= 2)
            {
                obj.Status = Status;
                obj.SignXmlFile = Xml;
                obj.DateStatusHD = Now;
                // sttInvoices holds (position text, message) pairs from declaration-level errors,
                // sttInvoices1 holds (KHMSHDon, KHHDon, SHDon, MTLoi) from invoice-level errors,
                // and invalidInvoices collects the names of invoices marked in error.
                var sttInvoices = new List<Tuple<string, string>>();
                var sttInvoices1 = new List<Tuple<string, string, int, string>>();
                string invalidInvoices = "";

                // Ordering by ID is what lets a position number taken from the reply's error text
                // be matched to a link row in the loop below.
                var InvoiceTransfers = _declaration400InvoiceDAL.GetAll().Where(e => e.Declaration400Id == Id).OrderBy(e => e.ID);
                if (InvoiceTransfers.Any())
                {
                    //Kiểm tra có thông tin lỗi thì lưu thông tin vào db
                    if (Status != (int)EnumDeclarationStatus.Ok)
                    {
                        // The XML is parsed only when the status is not Ok; for Ok both lists stay
                        // empty and each linked invoice is marked declared. A parse failure throws
                        // before SaveChanges, so nothing is stored.
                        XElement xDocument = XElement.Parse(Xml);
                        // Only the first KHLKhac element is read, and within it only the first
                        // LDo's MTLoi text.
                        XElement data = xDocument.Descendants("KHLKhac").FirstOrDefault(); //Thông tin lỗi cấp tờ khai
                        if (data != null)
                        {
                            //Số thứ tự hóa đơn bị lỗi
                            string stt400 = (string)data.Element("DSLDo")?.Element("LDo")?.Element("MTLoi");

                            // A missing MTLoi becomes an empty string, which splits into one empty
                            // line and adds no entries.
                            var arrStt400 = (stt400 ?? string.Empty).Split('\n');

                            foreach (var item in arrStt400)
                            {
                                string key = "DLieu[";
                                // The first "]" anywhere in the line is used. For "DLieu[2] bad
                                // value", indexS is 0 and indexE is 7, so temp is the one
                                // character at offset 6, "2", and tempMTLoi is "DLieu bad value".
                                int indexS = item.IndexOf(key);
                                int indexE = item.IndexOf("]");
                                // Lines lacking either marker add nothing.
                                if (indexS >= 0 && indexE >= 0)
                                {
                                    string temp = item.Substring(indexS + key.Length, indexE - indexS - key.Length);
                                    string tempMTLoi = item.Replace("[" + temp + "]", "");
                                    sttInvoices.Add(Tuple.Create(temp, tempMTLoi));
                                }
                            }

                        }

                        //Kiểm tra lỗi cấp hóa đơn
                        IEnumerable<XElement> XMLInvoiceIndex = xDocument.Descendants("DSLHDon");
                        // Each DSLHDon contributes one entry from its first HDon child. Item1
                        // takes KHMSHDon and Item2 takes KHHDon, whatever the local names say, and
                        // they are compared with TemptCode and Symbol below.
                        foreach (var XMLInvoice in XMLInvoiceIndex)
                        {
                            string mtloi = (string)XMLInvoice.Element("HDon")?.Element("DSLDo")?.Element("LDo")?.Element("MTLoi");
                            string khhd = (string)XMLInvoice.Element("HDon")?.Element("KHMSHDon");
                            string khmshd = (string)XMLInvoice.Element("HDon")?.Element("KHHDon");
                            // A missing SHDon yields a null element, and the explicit int
                            // conversion then throws.
                            int shdon = (int)XMLInvoice.Element("HDon")?.Element("SHDon");

                            sttInvoices1.Add(Tuple.Create(khhd, khmshd, shdon, mtloi));
                        }
                    }

                    // Starts at -1 so the first link in ID order gets position 0 after the
                    // increment; the position is compared as text with Item1 of sttInvoices.
                    int invoiceIndex = -1; //Chỉ số hóa đơn
                    foreach (var declarationInvoice in InvoiceTransfers)
                    {
                        invoiceIndex++;

                        var invoice = invoiceDAL.GetAll().Where(e => e.Id == declarationInvoice.InvoiceID).FirstOrDefault();
                        if (Status == (int)EnumDeclarationStatus.Ok)
                        {
                            invoice.StatusHD = 3; //Đã kê khai
                            invoice.DateStatusHD = Now;
                        }
                        else
                        {
                            // Declaration-level errors are checked first; an invoice matched by
                            // position is not looked up in the invoice-level list.
                            var invoiceError = sttInvoices.FirstOrDefault(e => e.Item1 == invoiceIndex.ToString()); //Kiểm tra tờ khai bị lỗi và xem lỗi của hóa đơn thứ stt
                            if (invoiceError != null)
                            {
                                invoice.StatusHD = 4; //Lỗi
                                invoice.MTLoi = invoiceError.Item2;
                                // Name example: TemptCode "1", Symbol "AB" and InvoiceNumber 15
                                // give "1AB-15"; later names are appended after ";".
                                string invoiceName = invoice.TemptCode + invoice.Symbol + "-" + invoice.InvoiceNumber;
                                if (invalidInvoices == "")
                                {
                                    invalidInvoices = "Hóa đơn sau không hợp lệ: " + invoiceName;
                                }
                                else
                                {
                                    invalidInvoices += ";" + invoiceName;
                                }
                            }
                            else
                            {
                                var invoiceError1 = sttInvoices1.FirstOrDefault(e => e.Item1 == invoice.TemptCode && e.Item2 == invoice.Symbol && e.Item3 == invoice.InvoiceNumber); //Kiểm tra tờ khai bị lỗi và xem lỗi của hóa đơn thứ stt
                                if (invoiceError1 != null)
                                {
                                    invoice.StatusHD = 4; //Lỗi
                                    invoice.MTLoi = invoiceError1.Item4;
                                    string invoiceName = invoice.TemptCode + invoice.Symbol + "-" + invoice.InvoiceNumber;
                                    if (invalidInvoices == "")
                                    {
                                        invalidInvoices = "Hóa đơn sau không hợp lệ: " + invoiceName;
                                    }
                                    else
                                    {
                                        invalidInvoices += ";" + invoiceName;
                                    }
                                }
                                else if (sttInvoices1.Count == 0)
                                {
                                    invoice.IsTH = false;
                                }
                                else
                                {
                                    invoice.StatusHD = 3; //Đã kê khai
                                    invoice.DateStatusHD = Now;
                                }
                            }
                        }
                    }
                }

                // The summary text is written only when the caller passes a non-empty MTLoi;
                // otherwise obj.MTLoi keeps its earlier value.
                if (!string.IsNullOrEmpty(MTLoi))
                {
                    //Khi tổng số hóa đơn đưa ra tờ khai nhỏ hơn số hóa đơn tương ứng
                    if (sttInvoices.Count > 0 || sttInvoices1.Count > 0)
                    {
                        // invalidInvoices lists only invoices whose link row matched an error, so
                        // it can be empty even when errors were parsed.
                        obj.MTLoi = invalidInvoices;
                        if (sttInvoices1.Count != 0)
                        {
                            // Invoice-level errors replace the Status copied earlier with 2, which
                            // keeps this row eligible for a later call.
                            obj.Status = 2;
                        }
                    }
                    else
                    {
                        obj.MTLoi = MTLoi;
                    }
                }
                // One save covers the declaration and all invoice changes made above.
                SaveChanges();
            }
        }

        public void UpdateStatusAndMoTaLoi206(int Id, int Status, string Xml, string MLoi = "", string MTLoi = "")
        {
            // Uses the same 400 declaration table, the same not-found rule and the same Status
            // gate as the method above. A non-empty MLoi fails the whole declaration with one
            // message; otherwise per-invoice errors come from LHDMTTien in the reply XML.
            var obj = _declaration400DAL.GetAll().Where(e => e.ID == Id).FirstOrDefault();
            if (obj == null)
            {
                throw new BusinessException("Không tìm thấy bảng tổng hợp dữ liệu");
            }
            if (obj.Status <= 2)
            {
                obj.Status = Status;
                obj.SignXmlFile = Xml;
                obj.DateStatusHD = Now;

                var InvoiceTransfers = _declaration400InvoiceDAL.GetAll().Where(e => e.Declaration400Id == Id);
                List<long> invoiceIds = InvoiceTransfers.Select(e => e.InvoiceID).ToList();
                List<tblIvoice> invoices = invoiceDAL.GetAll().Where(e => invoiceIds.Contains(e.Id)).ToList();

                // Each linked invoice is first set to declared, whatever Status is. A non-empty
                // MLoi then turns each into an error carrying MTLoi, and the XML branch below can
                // still set single invoices to 4.
                foreach (var invoice in invoices)
                {
                    invoice.StatusHD = 3; //Đã kê khai
                    invoice.DateStatusHD = Now;
                    if (MLoi != "")
                    {
                        invoice.StatusHD = 4; //Lỗi
                        invoice.MTLoi = MTLoi;
                    }
                }
                if (Status != (int)EnumDeclarationStatus.Ok)
                {
                    if (MLoi != "")
                    {
                        // In this branch every link row takes Status and MTLoi, and obj.MTLoi is
                        // not changed.
                        foreach (var declarationInvoice in InvoiceTransfers)
                        {
                            declarationInvoice.DateStatus = Now;
                            declarationInvoice.Status = Status;
                            declarationInvoice.MTLoi = MTLoi;
                        }
                    }
                    else
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        // With XmlResolver null, external resources referenced by the reply are
                        // not resolved while loading.
                        xmldoc.XmlResolver = null;
                        xmldoc.PreserveWhitespace = false;
                        xmldoc.LoadXml(Xml);
                        // Without an LHDMTTien element, MTLoi keeps the value passed in (empty by
                        // default), and that value is stored on obj.MTLoi.
                        if (xmldoc.GetElementsByTagName("LHDMTTien").Count > 0)
                        {
                            // Reset so that the passed-in text is replaced by the reply's messages
                            // joined with new lines.
                            MTLoi = "";
                            XmlNode xnode = xmldoc.GetElementsByTagName("LHDMTTien")[0];
                            // Only the first LHDMTTien is deserialized, from its own OuterXml,
                            // into the domain type.
                            XmlSerializer serializer = new XmlSerializer(typeof(Einvoince.Domain.XML.MTT.LHDMTTien));
                            Einvoince.Domain.XML.MTT.LHDMTTien XMLInvoice = new Einvoince.Domain.XML.MTT.LHDMTTien();

                            using (System.IO.StringReader reader = new System.IO.StringReader(xnode.OuterXml))
                            {
                                XMLInvoice = (Einvoince.Domain.XML.MTT.LHDMTTien)serializer.Deserialize(reader);
                            }
                            foreach (var item in XMLInvoice.DSLDo.LDo)
                            {
                                if (MTLoi != "")
                                {
                                    MTLoi += Environment.NewLine;
                                }
                                MTLoi += item.MTLoi;
                                // A message with at least four ";" parts names an invoice. For
                                // "1;AB;15;text", the link with TemptCode "1", Symbol "AB" and
                                // InvoiceNumber 15 gets "text". Text after a fourth ";" is
                                // dropped, and int.Parse throws on a non-numeric third part before
                                // anything is saved. Shorter messages are only joined into MTLoi.
                                var parts = item.MTLoi.Split(';');
                                if (parts.Length > 3)
                                {
                                    string temptCode = parts[0];
                                    string symbol = parts[1];
                                    int shdon = int.Parse(parts[2]);
                                    string mlHDon = parts[3];
                                    string xmlPath = item.HDXLy;
                                    var declaration400Invoice = InvoiceTransfers.Where(e => e.TemptCode == temptCode && e.Symbol == symbol && e.InvoiceNumber == shdon).FirstOrDefault();
                                    if (declaration400Invoice != null)
                                    {
                                        declaration400Invoice.DateStatus = Now;
                                        declaration400Invoice.Status = Status;
                                        declaration400Invoice.MTLoi = mlHDon;
                                        declaration400Invoice.HDXLy = xmlPath;
                                        var invoice = invoices.Where(e => e.Id == declaration400Invoice.InvoiceID).FirstOrDefault();
                                        if (invoice != null)
                                        {
                                            // Replaces, for this invoice, the declared status set
                                            // in the first loop.
                                            invoice.StatusHD = 4;
                                            invoice.MTLoi = mlHDon;
                                        }
                                    }
                                }
                            }
                        }
                        obj.MTLoi = MTLoi;
                    }
                }
                SaveChanges();
            }
        }


        #region ========== tbao 300

        /// <summary>
        /// Nhận gói thông báo
        /// </summary>
        /// <param name="model">Gói tin nhận về</param>
        public void UpdateStatus300WhenReceive301(int Id, Einvoince.Domain.TBao model, string MTLoi, string Xml, Einvoince.Domain.DSHDon details)
        {
            // Loads the correction declaration by Id and throws if it is absent; its detail rows
            // are queried by ParentID and matched per invoice below.
            var obj = _declaration300DAL.GetAll().Where(e => e.ID == Id).FirstOrDefault();
            if (obj == null)
            {
                throw new BusinessException("Không tìm thấy tờ khai sai sót");
            }
            var declaration300Details = _declaration300DetailDAL.GetAll().Where(e => e.ParentID == Id);
            // Only rows in Status 1 to 3 are updated; any other row returns without saving.
            if (obj.Status >= 1 && obj.Status <= 3)
            {
                // NTBao must be exactly yyyy-MM-dd, or ParseExact throws and nothing is saved; the
                // same date goes into both NTBaoTax and DateStatusDK.
                DateTime date = DateTime.ParseExact(model.STBao.NTBao, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                obj.NTBaoTax = date;
                obj.SoTax = model.STBao.So;
                obj.CDanh = model.DLTBao.CDanh;
                obj.DateStatusDK = date;
                obj.SignXmlFile = Xml;
                string maloi = "";
                foreach (var detail in details.HDon)
                {
                    // SHDon must parse as an int; KHMSHDon, KHHDon and that number are compared
                    // with the detail's TemptCode, Symbol and InvoiceNumber.
                    int invoiceNumber = int.Parse(detail.SHDon);
                    var inv = declaration300Details.Where(e => e.TemptCode == detail.KHMSHDon && e.Symbol == detail.KHHDon && e.InvoiceNumber == invoiceNumber).FirstOrDefault();
                    // TTTNCCQT "1" sets the detail to 4; any other value sets it to 5 and records
                    // its reasons.
                    if (detail.TTTNCCQT == "1")
                    {
                        inv.Status = 4;
                    }
                    else
                    {
                        inv.Status = 5;
                        string mclistloi = "";
                        foreach (var ldo in detail.DSLDKTNhan.LDo)
                        {
                            string mloi = ldo.MLoi;
                            string mota = ldo.MTa;
                            // Reasons ("E1", "A") and ("E2", "B") build "E1: A,E2: B,", which the
                            // TrimEnd below turns into "E1: A,E2: B".
                            mclistloi = mclistloi + string.Format("{0}: {1},", mloi, mota);
                            // The invoice name is appended once per reason, so an invoice with two
                            // reasons appears twice in maloi.
                            string invoiceNameErr = detail.KHMSHDon + detail.KHHDon + "-" + detail.SHDon;
                            if (maloi == "")
                            {
                                maloi = "TBSS của hóa đơn sau không hợp lệ: " + invoiceNameErr;
                            }
                            else
                            {
                                maloi += ";" + invoiceNameErr;
                            }
                        }
                        if (mclistloi != "")
                        {
                            mclistloi = mclistloi.TrimEnd(',');
                            inv.MTLoi = mclistloi;
                        }
                    }
                }

                // The declaration's outcome follows the MTLoi argument, not the detail results:
                // empty gives 4, and anything else, null included, gives 5 with maloi as its text.
                if (MTLoi == "")
                {
                    obj.Status = 4;
                }
                else
                {
                    obj.Status = 5;
                    obj.MTLoi = maloi;
                }
                SaveChanges();
            }
        }
        public void UpdateInvocieWhenSign300(int CustomerId, long?[] InvoiceId)
        {

            // Takes only invoices of CustomerId whose Id is in the array. Unknown IDs and IDs of
            // other customers are skipped, and it throws only when none match. Each match is
            // flagged IsSS, and all are saved together.
            var listInInvoice = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && InvoiceId.Contains(e.Id)).ToList();
            if (listInInvoice.Count < 1)
            {
                throw new BusinessException("Không tìm thấy hoá đơn");
            }
            foreach (var item in listInInvoice)
            {
                item.IsSS = true;
                invoiceDAL.Update(item);
            }
            SaveChanges();
        }

        #endregion

        public Declaration400Model GetDeclaration400Invoice(int ID, int CustomerID)
        {
            // The CustomerID filter makes another customer's declaration look missing. The invoice
            // rows are filtered only by declaration ID, and they are returned only after the
            // header check passes.
            var objs = _declaration400DAL.GetAll().Where(e => e.ID == ID && e.CustomerID == CustomerID);
            var invoices = _declaration400InvoiceDAL.GetAll().Where(e => e.Declaration400Id == ID);

            if (!objs.Any())
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }
            // Any has already confirmed a matching row, so data is set before Details is assigned
            // to it.
            var data = objs.Select(e => new Declaration400Model
            {
                ID = e.ID,
                SBTHDLieu = e.SBTHDLieu,
                LKDLieu = e.LKDLieu,
                KDLieu = e.KDLieu,
                LDau = e.LDau,
                BSLThu = e.BSLThu,
                NLap = e.NLap,
                HDDIn = e.HDDIn,
                LHHoa = e.LHHoa,
                TNNT = e.TNNT,
                MST = e.MST,
                CreateBy = e.CreateBy,
                CustomerID = e.CustomerID,
                SignXmlFile = e.SignXmlFile,
                Status = e.Status,
                MoneyCode = e.MoneyCode,
                CMTMTTien = e.CMTMTTien
            }).FirstOrDefault();

            // The second OrderBy makes InvoiceNumber the main sort key, so TemptCode no longer
            // leads the order.
            var invociesModel = invoices.Select(item => new Declaration400DetailModel
            {
                ID = item.ID,
                Declaration400Id = item.Declaration400Id,
                InvoiceID = item.InvoiceID,
                TemptCode = item.TemptCode,
                Symbol = item.Symbol,
                InvoiceNumber = item.InvoiceNumber,
                InvoiceDate = item.InvoiceDate,
                BuyerCompanyName = item.BuyerCompanyName,
                BuyerTaxcode = item.BuyerTaxcode,
                TotalMoneyNoTax = item.TotalMoneyNoTax,
                Tax = item.Tax,
                AmountTax = item.AmountTax,
                TotalMoney = item.TotalMoney,
                TThai = item.TThai,
                LHDCLQuan = item.LHDCLQuan,
                KHMSHDCLQuan = item.KHMSHDCLQuan,
                KHHDCLQuan = item.KHHDCLQuan,
                SHDCLQuan = item.SHDCLQuan,
                LKDLDChinh = item.LKDLDChinh,
                KDLDChinh = item.KDLDChinh,
                STBao = item.STBao,
                NTBao = item.NTBao,
                GChu = item.GChu,
                ExchangeRate = item.ExchangeRate
            }).OrderBy(e => e.TemptCode).OrderBy(e => e.InvoiceNumber).ToList();


            data.Details = invociesModel;

            return data;

        }


        public List<Declaration400Model> GetListDeclaration400Invoice(List<long> Ids, int CustomerID)
        {
            // Headers are limited to CustomerID. Detail rows are fetched for every requested Id
            // but attached only to headers that passed that filter. An Ids list with no matches
            // returns an empty list.
            var objs = _declaration400DAL.GetAll().Where(e => Ids.Contains(e.ID) && e.CustomerID == CustomerID);
            var invoices = _declaration400InvoiceDAL.GetAll().Where(e => Ids.Contains(e.Declaration400Id));
            objs = objs.OrderBy(e => e.ID);
            if (objs == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }
            var data = objs.Select(e => new Declaration400Model
            {
                ID = e.ID,
                SBTHDLieu = e.SBTHDLieu,
                LKDLieu = e.LKDLieu,
                KDLieu = e.KDLieu,
                LDau = e.LDau,
                BSLThu = e.BSLThu,
                NLap = e.NLap,
                HDDIn = e.HDDIn,
                LHHoa = e.LHHoa,
                TNNT = e.TNNT,
                MST = e.MST,
                CreateBy = e.CreateBy,
                CustomerID = e.CustomerID,
                SignXmlFile = e.SignXmlFile,
                Status = e.Status,
                CMTMTTien = e.CMTMTTien,
                MoneyCode = e.MoneyCode
            }).ToList();
            // The deferred invoices sequence is evaluated again for each header and filtered to
            // that header's ID. Each header therefore gets only its own rows, sorted mainly by
            // InvoiceNumber.
            foreach (var model in data)
            {
                var invociesModel = invoices.Select(item => new Declaration400DetailModel
                {
                    ID = item.ID,
                    Declaration400Id = item.Declaration400Id,
                    InvoiceID = item.InvoiceID,
                    TemptCode = item.TemptCode,
                    Symbol = item.Symbol,
                    InvoiceNumber = item.InvoiceNumber,
                    InvoiceDate = item.InvoiceDate,
                    BuyerCompanyName = item.BuyerCompanyName,
                    BuyerTaxcode = item.BuyerTaxcode,
                    TotalMoneyNoTax = item.TotalMoneyNoTax,
                    Tax = item.Tax,
                    AmountTax = item.AmountTax,
                    TotalMoney = item.TotalMoney,
                    TThai = item.TThai,
                    LHDCLQuan = item.LHDCLQuan,
                    KHMSHDCLQuan = item.KHMSHDCLQuan,
                    KHHDCLQuan = item.KHHDCLQuan,
                    SHDCLQuan = item.SHDCLQuan,
                    LKDLDChinh = item.LKDLDChinh,
                    KDLDChinh = item.KDLDChinh,
                    STBao = item.STBao,
                    NTBao = item.NTBao,
                    GChu = item.GChu,
                    ExchangeRate = item.ExchangeRate
                }).Where(e => e.Declaration400Id == model.ID).OrderBy(e => e.TemptCode).OrderBy(e => e.InvoiceNumber).ToList();
                model.Details = invociesModel;
            }

            return data;

        }
    }
}
