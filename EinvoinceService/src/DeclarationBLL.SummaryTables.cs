/*
 * Reads, creates, updates and deletes summary-table headers (Declaration400) along with their
 * product or invoice rows, and marks the invoices they cover. The Get methods first project one
 * header and then load its product rows by that header's ID, so each read makes two queries.
 * GenerateDeclarationXML400 serializes such a model and adds an Id attribute to DLBTHop.
 * GenerateDeclarationXML400ForPOS wraps the stored HDon XML of the listed invoices in a DLieu
 * element. Inserts start a header at Status 0 with an empty SignXmlFile, which
 * UpdateDeclaration400Status later fills, and DeleteDeclaration400 refuses headers in status 2.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.TDiep;
using Einvoince.Domain.XML.TT78.TKhai400;
using DLieu = Einvoince.Domain.XML.TT78.TKhai400.DLieu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Einvoince.Service
{
    public partial class DeclarationBLL : BLLBase
    {
        #region GetDeclaration400Product

        /// <summary>
        /// Lấy object theo id
        /// </summary>
        /// <param name="ID">ID của đối tượng</param>
        /// <param name="CustomerID">ID của khách hàng</param>
        /// <returns></returns>
        public Declaration400Model GetDeclaration400Product(int ID, int CustomerID, int branchId = 0)
        {
            // Both ID and CustomerID must match, so an ID that belongs to another customer yields
            // null instead of that record.
            var q = _declaration400DAL.GetAll().Where(e => e.ID == ID && e.CustomerID == CustomerID);
            if (branchId > 0)
            {
                // A positive branchId narrows the result to that branch but still admits headers
                // with no branch set; zero or a negative value applies no branch filter.
                q = q.Where(e => (e.BranchId == branchId || e.BranchId == null));
            }
            var data = q.Select(e => new Declaration400Model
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
                MoneyCode = e.MoneyCode
            }).FirstOrDefault();
            // When no header matches, null is returned and no product rows are queried.
            if (data != null)
            {
                // Product rows are keyed by the ID argument. The stored TotalMoney is the pre-tax
                // amount and goes to TotalMoneyNoTax, while TotalMoneyAfterTax becomes the model's
                // TotalMoney, the reverse of the mapping in InsertDeclaration400Product.
                var lstDetails = _declaration400ProductDAL.GetAll().Where(e => e.Declaration400Id == ID).Select(item => new Declaration400DetailModel
                {
                    ID = item.ID,
                    Declaration400Id = item.Declaration400Id,
                    ProductCode = item.ProductCode,
                    ProductName = item.ProductName,
                    Unit = item.Unit,
                    Number = item.Number,
                    TotalMoneyNoTax = item.TotalMoney,
                    Tax = item.Tax,
                    AmountTax = item.AmountTax,
                    TotalMoney = item.TotalMoneyAfterTax,
                    KDLDChinh = item.KDLDChinh,
                    LKDLDChinh = item.LKDLDChinh,
                    strInvoiceId = item.InvoiceId
                }).ToList();
                data.Details = lstDetails;
            }
            return data;
        }

        /// <summary>
        /// Lấy object theo Guid
        /// </summary>
        /// <param name="guideId">Guide của tờ khai</param>
        /// <param name="CustomerID">ID của khách hàng</param>
        /// <returns></returns>
        public Declaration400Model GetDeclaration400Product(string guideId, int CustomerID)
        {
            // This is the same projection as the ID overload plus GuideId, but with no branch
            // filter; if several headers of the customer share guideId, FirstOrDefault picks one
            // of them.
            var q = _declaration400DAL.GetAll().Where(e => e.GuideId == guideId && e.CustomerID == CustomerID);
            var data = q.Select(e => new Declaration400Model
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
                GuideId=e.GuideId,
            }).FirstOrDefault();
            if (data != null)
            {
                // Details are keyed by data.ID, because the header's numeric ID is only known
                // after the first query.
                var lstDetails = _declaration400ProductDAL.GetAll().Where(e => e.Declaration400Id == data.ID).Select(item => new Declaration400DetailModel
                {
                    ID = item.ID,
                    Declaration400Id = item.Declaration400Id,
                    ProductCode = item.ProductCode,
                    ProductName = item.ProductName,
                    Unit = item.Unit,
                    Number = item.Number,
                    TotalMoneyNoTax = item.TotalMoney,
                    Tax = item.Tax,
                    AmountTax = item.AmountTax,
                    TotalMoney = item.TotalMoneyAfterTax,
                    KDLDChinh = item.KDLDChinh,
                    LKDLDChinh = item.LKDLDChinh,
                    strInvoiceId = item.InvoiceId
                }).ToList();
                data.Details = lstDetails;
            }
            return data;
        }

        /// <summary>
        /// Returns the LTH 1 header with the given LKDLieu and KDLieu, plus its product rows, or
        /// throws a BusinessException when no header matches.
        /// </summary>
        public Declaration400Model GetDeclaration400ProductByKDLandLKDL(int CustomerID, string LKDLieu, string KDLieu, int LDau = 1, int BSLThu = 0)
        {
            var q = _declaration400DAL.GetAll().Where(e => e.CustomerID == CustomerID && e.LTH == 1 && e.LKDLieu == LKDLieu && e.KDLieu == KDLieu);
            // LDau 1 keeps only LDau 1 headers, and LDau 0 with a positive BSLThu keeps exactly
            // that BSLThu. Any other combination, such as LDau 0 with BSLThu 0, filters on neither
            // field, so headers of every LDau value can match.
            if (LDau == 1)
            {
                q = q.Where(e => e.LDau == 1);
            }
            if (LDau == 0 && BSLThu > 0)
            {
                q = q.Where(e => e.LDau == 0 && e.BSLThu == BSLThu);
            }
            // The IDs are materialized first so the emptiness check can run before the projection.
            // qDetail is only a deferred query at this point, so building it before the check
            // makes no database call.
            var arrId = q.Select(e => e.ID).ToArray();
            var qDetail = _declaration400ProductDAL.GetAll().Where(e => arrId.Contains(e.Declaration400Id));
            if (arrId.Length == 0)
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }
            // If several headers match, the first row returned is used, and its product rows are
            // picked out of qDetail by its ID below. MoneyCode is not copied here, unlike the
            // other two reads.
            var data = q.Select(e => new Declaration400Model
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
                LTH = e.LTH
            }).FirstOrDefault();
            var lstDetails = qDetail.Where(e => e.Declaration400Id == data.ID).Select(item => new Declaration400DetailModel
            {
                ID = item.ID,
                Declaration400Id = item.Declaration400Id,
                ProductCode = item.ProductCode,
                ProductName = item.ProductName,
                Unit = item.Unit,
                Number = item.Number,
                TotalMoneyNoTax = item.TotalMoney,
                Tax = item.Tax,
                AmountTax = item.AmountTax,
                TotalMoney = item.TotalMoneyAfterTax,
                KDLDChinh = item.KDLDChinh,
                LKDLDChinh = item.LKDLDChinh,
                strInvoiceId = item.InvoiceId
            }).ToList();
            // When no header matches, the check on arrId above raises a business error before
            // data is used here.
            data.Details = lstDetails;
            return data;
        }

        #endregion GetDeclaration400Product

        /// <summary>
        /// Tạo bản XML theo mẫu TT78
        /// </summary>
        /// <param name="obj">Object chứa nội dung tạo XML</param>
        /// <returns>Chuỗi XML</returns>
        public string GenerateDeclarationXML400(Declaration400Model obj)
        {
            // Header fields and detail rows are mapped separately, then the rows are placed at
            // DLBTHop.NDBTHDLieu.DSDLieu.DLieu. That chain of nested objects must already exist on
            // the mapped header, or the assignment below throws a NullReferenceException.
            BTHDLieu modeData = mapper.Map<Declaration400Model, BTHDLieu>(obj);
            var Details = mapper.Map<List<Declaration400DetailModel>, List<DLieu>>(obj.Details);
            // STT numbers the rows 1, 2, 3… in list order, as strings; three details get "1", "2"
            // and "3". ToList runs the Select once, so the counter's side effect does not repeat
            // on later enumeration.
            var STT = 1;
            Details = Details.Select(e => { e.STT = (STT++).ToString(); return e; }).ToList();
            modeData.DLBTHop.NDBTHDLieu.DSDLieu.DLieu = Details;
            using (var stringwriter = new UTF8StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(modeData.GetType());
                XmlDocument xmldoc = new XmlDocument();
                XmlWriterSettings myWriterSettings = new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(true),
                    Indent = false,
                    OmitXmlDeclaration = false,
                    NewLineHandling = NewLineHandling.None
                };

                // Mapping an empty prefix to an empty namespace stops XmlSerializer from adding
                // its default xsi and xsd namespace declarations to the root element.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);

                using (XmlWriter writer = XmlWriter.Create(stringwriter, myWriterSettings))
                {
                    serializer.Serialize(stringwriter, modeData, ns);
                }
                // Reloading the serialized text into an XmlDocument lets an attribute be added
                // after serialization.
                xmldoc.LoadXml(stringwriter.ToString());
                // Only the first DLBTHop element gets Id="DLBTHop". If the serialized XML had no
                // such element, the indexer returns null and the Attributes access throws.
                var nodeDelaration = xmldoc.GetElementsByTagName("DLBTHop")[0];
                var NodeAttri = xmldoc.CreateAttribute("Id");
                NodeAttri.Value = "DLBTHop";
                nodeDelaration.Attributes.Append(NodeAttri);
                var helper = new Library.XMLHelper(xmldoc.OuterXml, true, true);
                // Only this exact declaration text is removed; a declaration with different
                // casing, spacing or attributes stays in the returned string.
                return helper.Text.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
            }
        }

        /// <summary>
        /// Builds an empty TDiep DLieu element and appends a copy of each listed invoice's HDon XML
        /// under it; obj supplies only the InvoiceID values of its Details.
        /// </summary>
        public string GenerateDeclarationXML400ForPOS(Declaration400Model obj)
        {
            Einvoince.Domain.XML.TT78.TDiep.DLieu modeData = new Einvoince.Domain.XML.TT78.TDiep.DLieu();
            using (var stringwriter = new UTF8StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(modeData.GetType());
                XmlDocument xmldoc = new XmlDocument();
                XmlWriterSettings myWriterSettings = new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(true),
                    Indent = false,
                    OmitXmlDeclaration = false,
                    NewLineHandling = NewLineHandling.None
                };

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);

                using (XmlWriter writer = XmlWriter.Create(stringwriter, myWriterSettings))
                {
                    serializer.Serialize(stringwriter, modeData, ns);
                }
                xmldoc.LoadXml(stringwriter.ToString());
                // As in GenerateDeclarationXML400, the first DLieu element is given an Id
                // attribute equal to its own name.
                var nodeDelaration = xmldoc.GetElementsByTagName("DLieu")[0];
                var NodeAttri = xmldoc.CreateAttribute("Id");
                NodeAttri.Value = "DLieu";
                nodeDelaration.Attributes.Append(NodeAttri);
                // The invoice IDs come from obj.Details, so that list must be non-null. The HDon
                // children follow the order of lstIn, not the order of Details.
                var arrId = obj.Details.Select(e => e.InvoiceID).ToList();
                var lstIn = new InvoiceBLL("").GetInvoices(arrId).ToList();
                foreach (var item in lstIn)
                {
                    var xmlData = item.SignXmlFile;
                    XmlDocument xmlDoc = new XmlDocument();
                    // With XmlResolver set to null, the parser does not fetch any external DTD or
                    // entity that the stored XML refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.PreserveWhitespace = false;
                    // A null, empty or malformed SignXmlFile makes LoadXml throw, which aborts the
                    // whole build.
                    xmlDoc.LoadXml(xmlData);
                    // An invoice whose root element is not HDon is skipped without error, so the
                    // output can hold fewer HDon elements than the IDs passed in.
                    if ((xmlDoc.DocumentElement.Name == "HDon") && (xmlDoc.GetElementsByTagName("HDon").Count > 0))
                    {
                        nodeDelaration = xmldoc.GetElementsByTagName("DLieu")[0];
                        // A node from another XmlDocument cannot be appended directly, so
                        // ImportNode with deep set to true copies the whole HDon subtree into
                        // xmldoc first.
                        var node = xmldoc.ImportNode(xmlDoc.GetElementsByTagName("HDon")[0], true);
                        nodeDelaration.AppendChild(node);
                    }
                }
                // Unlike GenerateDeclarationXML400, this result is not passed through XMLHelper;
                // only the exact utf-8 declaration text is stripped.
                return xmldoc.OuterXml.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
            }
        }

        /// <summary>
        /// Sets the header's Status, stamps DateStatusHD and ModifiedDate with Now, records UserId
        /// as the modifier, and saves.
        /// </summary>
        public void UpdateDeclaration400Status(int Id, int Status, int UserId, string xml)
        {
            var data = _declaration400DAL.GetAll().FirstOrDefault(e => e.ID == Id);
            data.Status = Status;
            data.DateStatusHD = Now;
            data.ModifiedDate = Now;
            data.ModifiedBy = UserId;
            // A null or empty xml leaves the stored SignXmlFile as it was, so a status-only call
            // keeps the earlier XML. Otherwise the declaration prefix is stripped before storing.
            if (!string.IsNullOrEmpty(xml))
            {
                xml = xml.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                data.SignXmlFile = xml;
            }
            _declaration400DAL.Update(data);
            SaveChanges();
        }

        /// <summary>
        /// Returns every header of the customer without product or invoice rows. It includes
        /// DateStatusHD, MTLoi and CMTMTTien but not LTH, MoneyCode, BranchId or GuideId.
        /// </summary>
        public List<Declaration400Model> GetListDeclaration400(int CustomerID)
        {
            return _declaration400DAL.GetAll().Where(e => e.CustomerID == CustomerID)
                .Select(e => new Declaration400Model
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
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    CustomerID = e.CustomerID,
                    SignXmlFile = e.SignXmlFile,
                    Status = e.Status,
                    DateStatusHD = e.DateStatusHD,
                    MTLoi = e.MTLoi,
                    CMTMTTien = e.CMTMTTien
                }
                ).ToList();
        }

        /// <summary>
        /// Creates a header whose children are invoice rows (Declaration400Invoice) instead of
        /// product rows; LTH, BranchId and GuideId are left unset.
        /// </summary>
        public int InsertDeclaration400Invoice(Declaration400Model modal)
        {
            Declaration400 dmodal = new Declaration400();
            dmodal.SBTHDLieu = modal.SBTHDLieu;
            dmodal.LKDLieu = modal.LKDLieu;
            dmodal.KDLieu = modal.KDLieu;
            dmodal.LDau = modal.LDau;
            dmodal.BSLThu = modal.BSLThu;
            // NLap and DateStatusHD come from Now, not from the model, and every new header starts
            // at Status 0 with an empty SignXmlFile.
            dmodal.NLap = Now;
            dmodal.HDDIn = modal.HDDIn;
            dmodal.LHHoa = modal.LHHoa;
            dmodal.TNNT = modal.TNNT;
            dmodal.MST = modal.MST;
            dmodal.CreateBy = modal.CreateBy;
            dmodal.CustomerID = modal.CustomerID;
            dmodal.CMTMTTien = modal.CMTMTTien;
            dmodal.SignXmlFile = "";
            dmodal.Status = 0;
            dmodal.DateStatusHD = Now;
            dmodal.MoneyCode = modal.MoneyCode;
            // modal.Details must be non-null, since Count is read directly; an empty list creates
            // a header with no invoice rows.
            if (modal.Details.Count > 0)
            {
                List<Declaration400Invoice> lstIn = new List<Declaration400Invoice>();
                foreach (Declaration400DetailModel item in modal.Details)
                {
                    var itemIn = new Declaration400Invoice();
                    itemIn.TemptCode = item.TemptCode;
                    itemIn.Symbol = item.Symbol;
                    itemIn.InvoiceNumber = item.InvoiceNumber;
                    itemIn.InvoiceDate = item.InvoiceDate;
                    itemIn.InvoiceID = item.InvoiceID;
                    itemIn.BuyerCompanyName = item.BuyerCompanyName;
                    itemIn.BuyerTaxcode = item.BuyerTaxcode;
                    itemIn.TotalMoneyNoTax = item.TotalMoneyNoTax;
                    itemIn.Tax = item.Tax;
                    itemIn.AmountTax = item.AmountTax;
                    itemIn.TotalMoney = item.TotalMoney;
                    itemIn.TThai = item.TThai;
                    itemIn.GChu = item.GChu;
                    itemIn.LHDCLQuan = item.LHDCLQuan;
                    itemIn.KHMSHDCLQuan = item.KHMSHDCLQuan;
                    itemIn.KHHDCLQuan = item.KHHDCLQuan;
                    itemIn.SHDCLQuan = item.SHDCLQuan;
                    itemIn.STBao = item.STBao;
                    itemIn.NTBao = item.NTBao;
                    itemIn.ExchangeRate = item.ExchangeRate;
                    // Every invoice row created here is stored with Type 1, whatever the model
                    // holds.
                    itemIn.Type = 1;
                    lstIn.Add(itemIn);
                }
                dmodal.Declaration400Invoice = lstIn;
            }
            _declaration400DAL.Add(dmodal);
            // dmodal.ID is read only after SaveChanges has written the header and its attached
            // child rows.
            SaveChanges();
            return dmodal.ID;
        }

        /// <summary>
        /// Creates a header with product rows taken from modal.Details and, optionally, invoice
        /// rows from declaration400Invoices, and saves them all with one SaveChanges.
        /// </summary>
        public int InsertDeclaration400Product(Declaration400Model modal, List<Declaration400DetailModel> declaration400Invoices = null)
        {
            Declaration400 dmodal = new Declaration400();
            dmodal.SBTHDLieu = modal.SBTHDLieu;
            dmodal.LKDLieu = modal.LKDLieu;
            dmodal.KDLieu = modal.KDLieu;
            dmodal.LDau = modal.LDau;
            dmodal.BSLThu = modal.BSLThu;
            dmodal.NLap = Now;
            dmodal.HDDIn = modal.HDDIn;
            dmodal.LHHoa = modal.LHHoa;
            dmodal.TNNT = modal.TNNT;
            dmodal.MST = modal.MST;
            dmodal.CreateBy = modal.CreateBy;
            dmodal.CustomerID = modal.CustomerID;
            dmodal.SignXmlFile = "";
            dmodal.Status = 0;
            dmodal.DateStatusHD = Now;
            // A null LTH is stored as 0. GetDeclaration400ProductByKDLandLKDL finds only headers
            // saved with LTH 1.
            dmodal.LTH = modal.LTH.HasValue ? modal.LTH : 0;
            dmodal.MoneyCode = modal.MoneyCode;
            dmodal.BranchId = modal.BranchId;
            dmodal.GuideId = modal.GuideId;
            if (modal.Details.Count > 0)
            {
                List<Declaration400Product> lstIn = new List<Declaration400Product>();
                foreach (var item in modal.Details)
                {
                    var itemIn = new Declaration400Product();
                    itemIn.ProductCode = item.ProductCode;
                    itemIn.ProductName = item.ProductName;
                    itemIn.Unit = item.Unit;
                    // Number, TotalMoneyNoTax, AmountTax and TotalMoney must all have values,
                    // because .Value on an empty nullable throws InvalidOperationException. Each
                    // is rounded to 6 decimals, so 12.3456789 becomes 12.345679.
                    itemIn.Number = (double)Math.Round(item.Number.Value, 6);
                    // The model's pre-tax TotalMoneyNoTax is stored in the entity's TotalMoney,
                    // and the model's TotalMoney in TotalMoneyAfterTax; the Get methods reverse
                    // this mapping.
                    itemIn.TotalMoney = Math.Round(item.TotalMoneyNoTax.Value, 6);
                    itemIn.Tax = item.Tax;
                    itemIn.AmountTax = Math.Round(item.AmountTax.Value, 6);
                    itemIn.TotalMoneyAfterTax = Math.Round(item.TotalMoney.Value, 6);
                    itemIn.LKDLDChinh = item.LKDLDChinh;
                    itemIn.KDLDChinh = item.KDLDChinh;
                    itemIn.InvoiceId = item.strInvoiceId;
                    lstIn.Add(itemIn);
                }
                dmodal.Declaration400Product = lstIn;
            }
            // Unlike product rows, invoice rows are optional here; a null or empty list attaches
            // none.
            if (declaration400Invoices != null && declaration400Invoices.Count > 0)
            {
                List<Declaration400Invoice> lstIn = new List<Declaration400Invoice>();
                foreach (Declaration400DetailModel item in declaration400Invoices)
                {
                    var itemIn = new Declaration400Invoice();
                    itemIn.TemptCode = item.TemptCode;
                    itemIn.Symbol = item.Symbol;
                    itemIn.InvoiceNumber = item.InvoiceNumber;
                    itemIn.InvoiceDate = item.InvoiceDate;
                    itemIn.InvoiceID = item.InvoiceID;
                    itemIn.BuyerCompanyName = item.BuyerCompanyName;
                    itemIn.BuyerTaxcode = item.BuyerTaxcode;
                    itemIn.TotalMoneyNoTax = item.TotalMoneyNoTax;
                    itemIn.Tax = item.Tax;
                    itemIn.AmountTax = item.AmountTax;
                    itemIn.TotalMoney = item.TotalMoney;
                    itemIn.TThai = item.TThai;
                    itemIn.GChu = item.GChu;
                    itemIn.LHDCLQuan = item.LHDCLQuan;
                    itemIn.KHMSHDCLQuan = item.KHMSHDCLQuan;
                    itemIn.KHHDCLQuan = item.KHHDCLQuan;
                    itemIn.SHDCLQuan = item.SHDCLQuan;
                    itemIn.STBao = item.STBao;
                    itemIn.NTBao = item.NTBao;
                    itemIn.ExchangeRate = item.ExchangeRate;
                    itemIn.Type = 1;
                    lstIn.Add(itemIn);
                }
                dmodal.Declaration400Invoice = lstIn;
            }
            _declaration400DAL.Add(dmodal);
            SaveChanges();
            return dmodal.ID;
        }

        public void DeleteDeclaration400(int Id)
        {
            // A missing header raises a BusinessException before anything is deleted.
            var data = _declaration400DAL.GetById(Id);
            if (data == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu");
            }
            // A header in Status 2 cannot be deleted; the message calls such a table signed.
            if (data.Status == 2)
            {
                throw new BusinessException("Không thể xoá bảng tổng hợp đã ký");
            }
            // Invoice rows are removed before their header, and both deletions are committed by
            // the single SaveChanges below.
            _declaration400InvoiceDAL.Delete(e => e.Declaration400Id == Id);
            _declaration400DAL.Delete(e => e.ID == Id);
            SaveChanges();
        }

        public void UpdateIsTH(int CustomerId, long[] Ids)
        {
            // Min throws InvalidOperationException on an empty Ids array. It gives the database a
            // range condition: for Ids {105, 120}, the customer's invoices with Id ≥ 105 are
            // loaded, then the in-memory Contains keeps only 105 and 120.
            var minId = Ids.Min();
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Id >= minId).ToArray().Where(e => Ids.Contains(e.Id)).ToArray();
            foreach (var item in invoices)
            {
                item.IsTH = true;
            }
            // BulkUpdate receives the table name, the key column and IsTH as the single column to
            // write.
            invoiceDAL.BulkUpdate(invoices, "tblIvoice", "Id", "IsTH");
            SaveChanges();
        }

        public List<InvoiceModel> GetInvoiceListByDeclareion400Ids(int CustomerId, long[] Ids)
        {
            // Uses the same two-step filter as UpdateIsTH, so Ids are matched against invoice Id
            // and an empty array throws; the matches are mapped to InvoiceModel.
            var minId = Ids.Min();
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Id >= minId).ToArray().Where(e => Ids.Contains(e.Id)).ToList();
            return mapper.Map<List<tblIvoice>, List<InvoiceModel>>(invoices);
        }
        public bool CheckIsTH(int CustomerId, long[] Ids)
        {
            // Returns true as soon as any listed invoice of the customer already has IsTH set, and
            // false when none matches, including for an empty Ids array.
            var invoices = invoiceDAL.GetAll().Where(e => e.CustomerID == CustomerId && Ids.Contains(e.Id) && e.IsTH == true).Count();
            if (invoices > 0)
            {
                return true;
            }
            return false;
        }
    }
}
