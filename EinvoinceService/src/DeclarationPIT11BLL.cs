/*
 * Manages PIT11 error notices: a master declaration row with detail rows, each linked to a
 * personal income tax deduction document. Insert, update and delete go through the DAL objects,
 * and each public method ends with one SaveChanges call. A stored declaration is read back into a
 * DeclarationPIT11Model, turned into a TBao object, serialized to XML and later saved in signed
 * form through UpdatePIT11DeclarationStatus. UpdatePersonalIncomeTaxWhenSignDeclarationPIT11 then
 * sets the IsSS flag on the linked tax documents. SendPIT11Declaration emails a declaration using
 * the customer's SMTP settings and body templates stored in configuration.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.TKhai300;
using TBao = Einvoince.Domain.XML.TT78.TKhai300.TBao;
using DSHDon = Einvoince.Domain.XML.TT78.TKhai300.DSHDon;
using HDon = Einvoince.Domain.XML.TT78.TKhai300.HDon;
using System.Data;
using Library;
using Newtonsoft.Json;
using Library.Encryption;
using System.Net;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Net.Mail;
using System.Threading;

namespace Einvoince.Service
{
    /// <summary>
    /// Business layer for PIT11 declarations; the inherited BLLBase supplies DatabaseFactory, Now,
    /// SaveChanges and log, which all methods below use.
    /// </summary>
    public class DeclarationPIT11BLL : BLLBase
    {
        /// <summary>
        /// Master and detail DALs for declarations, plus the tax document DAL whose IsSS flag is
        /// set after signing; the user DAL is only constructed here.
        /// </summary>
        private IDeclarationPIT11DAL declarationPIT11DAL;
        private IDeclarationPIT11DetailDAL declarationPIT11DetailDAL;
        private IPersonalIncomeTaxDAL _personalIncomeTaxDAL;
        private ItblUserDAL TblUserDAL;

        /// <summary>
        /// Every DAL is built over the same DatabaseFactory from the base class, so changes staged
        /// through any of them wait for the SaveChanges call at the end of each method.
        /// </summary>
        public DeclarationPIT11BLL(string connectionString = "")
            : base(connectionString)
        {
            declarationPIT11DAL = new DeclarationPIT11DAL(DatabaseFactory);
            declarationPIT11DetailDAL = new DeclarationPIT11DetailDAL(DatabaseFactory);
            _personalIncomeTaxDAL = new PersonalIncomeTaxDAL(DatabaseFactory);
            TblUserDAL = new tblUserDAL(DatabaseFactory);
        }

        /// <summary>
        /// Updates only the note of one detail row, and only if its parent declaration belongs to
        /// customerId; any other customer's detail is refused with a BusinessException.
        /// </summary>
        public void UpdateNoteDeclarationPIT11SS04(int id, string note, int customerId)
        {
            var detail = declarationPIT11DetailDAL.GetAll().Where(e => e.ID == id).FirstOrDefault();

            // The ownership check goes through the parent row because detail rows carry no
            // CustomerID of their own.
            var declaration = declarationPIT11DAL.GetAll().Where(e => e.ID == detail.ParentID && e.CustomerID == customerId).FirstOrDefault();
            if (declaration == null)
            {
                throw new BusinessException("Không tìm thấy thông tin để cập nhật");
            }
            // ModifiedDate takes the base class Now, as do the other update paths in this class.
            detail.Note = note;
            detail.ModifiedDate = Now;
            declarationPIT11DetailDAL.Update(detail);

            SaveChanges();
        }

        /// <summary>
        /// Updates the details of a declaration the customer owns, either in place or by syncing
        /// the stored detail set to the incoming one.
        /// </summary>
        public void UpdateDeclarationPIT11(DeclarationPIT11Model model)
        {
            var existDeclaration = declarationPIT11DAL.GetAll().Where(e => e.ID == model.ID && e.CustomerID == model.CustomerID).FirstOrDefault();
            if (existDeclaration == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu để cập nhật");
            }
            var detailOld = declarationPIT11DetailDAL.GetAll().Where(e => e.ParentID == model.ID).ToList();
            // A declaration that has no stored details is treated as not found, even when the
            // master row exists.
            if (detailOld.Count == 0)
            {
                throw new BusinessException("Không tìm thấy dữ liệu để cập nhật");
            }
            // In-place path: used when the counts match and every incoming PersonalIncomeTaxID
            // already exists. Only notes change and no rows are added or removed.
            if (model.Details.Count == detailOld.Count && model.Details.All(d => detailOld.Any(o => o.PersonalIncomeTaxID == d.PersonalIncomeTaxID)))
            {
                foreach (var upditem in detailOld)
                {
                    // Select is used for its side effect, and ToList forces it to run. If several
                    // incoming details share a PersonalIncomeTaxID, the last one's note wins.
                    model.Details.Select(detail =>
                    {
                        if (upditem.PersonalIncomeTaxID == detail.PersonalIncomeTaxID) ///kiem tra ban ghi tai phan chi tiet 
                        {
                            upditem.Note = detail.Note;
                            upditem.ModifiedDate = Now;
                        }
                        return detail;
                    }).ToList();
                    declarationPIT11DetailDAL.Update(upditem);
                }
            }
            else
            {

                // Sync path. Incoming details with ID 0 are new rows and are created under this
                // declaration. Example: stored IDs {5, 6} and incoming [ID 5, ID 0] insert one
                // row, update 5 and delete 6.
                foreach (var input in model.Details.Where(e => e.ID == 0).ToList())
                {
                    DeclarationPIT11Detail newItem = new DeclarationPIT11Detail();
                    newItem.MSCTu = input.MSCTu;
                    newItem.KHCTu = input.KHCTu;
                    newItem.SCTu = input.SCTu;
                    newItem.NLap = input.NLap;
                    newItem.TaxID = input.TaxID;
                    newItem.Type = input.Type;
                    newItem.Note = input.Note;
                    // The new detail's ParentID comes from the model, not from the input detail,
                    // so new rows always attach to the declaration being updated.
                    newItem.ParentID = model.ID;
                    newItem.PersonalIncomeTaxID = input.PersonalIncomeTaxID;
                    newItem.CMTMTTien = input.CMTMTTien;
                    newItem.CreateDate = Now;
                    newItem.CreateBy = model.CreateBy;
                    declarationPIT11DetailDAL.Add(newItem);
                }

                // Details with a positive ID are existing rows. Only their notes are copied, and
                // the lookup is limited to this declaration's children.
                var detailUpd = model.Details.Where(e => e.ID > 0).ToList();
                foreach (var upditem in detailUpd)
                {
                    var detailIsUp = declarationPIT11DetailDAL.GetAll().Where(e => e.ID == upditem.ID && e.ParentID == model.ID).FirstOrDefault();
                    detailIsUp.Note = upditem.Note;
                    detailIsUp.ModifiedDate = Now;
                    declarationPIT11DetailDAL.Update(detailIsUp);
                }

                // Stored children whose ID is not among the kept IDs are deleted, so details left
                // out of the request are removed.
                var updDetailIds = detailUpd.Select(e => e.ID).ToList();
                var detailRemove = declarationPIT11DetailDAL.GetAll().Where(e => e.ParentID == model.ID && !updDetailIds.Contains(e.ID)).ToList();
                foreach (var item in detailRemove)
                {
                    declarationPIT11DetailDAL.Delete(item);
                }


            }
            // One SaveChanges commits the adds, updates and deletes of either path together.
            SaveChanges();
        }


        /// <summary>
        /// Creates a declaration with status 0 and copies its details, then returns the new ID.
        /// </summary>
        public int InsertDeclarationPIT11(DeclarationPIT11Model model)
        {
            var item = new DeclarationPIT11();
            item.TNNT = model.TNNT;
            item.MST = model.MST;
            item.CreateBy = model.CreateBy;
            item.CreateDate = Now;
            item.Loai = model.Loai;
            item.So = model.So;
            item.NTBCCQT = model.NTBCCQT;
            item.MDVQHNSach = model.MDVQHNSach;
            item.DDanh = model.DDanh;
            item.NTBao = model.NTBao;
            item.SignXmlFile = model.SignXmlFile;
            item.CustomerID = model.CustomerID;
            // Status 0 marks an unsigned draft. DeleteDeclarationPIT11 allows deletion only while
            // the status is not above 0.
            item.Status = 0;
            if (model.Details.Count > 0)
            {
                var details = new List<DeclarationPIT11Detail>();
                foreach (var input in model.Details)
                {
                    var detail = new DeclarationPIT11Detail();
                    detail.MSCTu = input.MSCTu;
                    detail.KHCTu = input.KHCTu;
                    detail.SCTu = input.SCTu;
                    detail.NLap = input.NLap;
                    detail.TaxID = input.TaxID;
                    detail.Type = input.Type;
                    detail.Note = input.Note;
                    detail.PersonalIncomeTaxID = input.PersonalIncomeTaxID;
                    detail.CMTMTTien = input.CMTMTTien;
                    details.Add(detail);
                }
                // Details are attached through the navigation collection rather than added through
                // the detail DAL, so they get their ParentID when the graph is saved.
                item.DeclarationPIT11Detail = details;
            }

            declarationPIT11DAL.Add(item);
            SaveChanges();
            // The ID is read after SaveChanges so that a key assigned on save is what the caller
            // gets.
            return item.ID;
        }

        /// <summary>
        /// Sets the status and the modifier. When signed XML is given, it also stores that XML and
        /// stamps the sign and notice dates.
        /// </summary>
        public void UpdatePIT11DeclarationStatus(int Id, int Status, int UserId, string xml)
        {
            var master = declarationPIT11DAL.GetAll().FirstOrDefault(e => e.ID == Id);
            master.Status = Status;
            master.ModifiedDate = Now;
            master.ModifiedBy = UserId;

            if (!String.IsNullOrEmpty(xml))
            {
                // Only this exact UTF-8 declaration text is removed. A declaration written with
                // other quoting or casing stays in the stored XML.
                xml = xml.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                master.SignXmlFile = xml;
                master.DateStatusDK = Now;
                // NTBao takes DateTime.Now, while DateStatusDK and ModifiedDate take the base
                // class Now.
                master.NTBao = DateTime.Now;
            }

            declarationPIT11DAL.Update(master);
            SaveChanges();
        }

        /// <summary>
        /// Sets IsSS on the customer's tax documents listed in PersonalIncomeTaxIds. IDs that
        /// belong to another customer, or that don't exist, are skipped.
        /// </summary>
        public void UpdatePersonalIncomeTaxWhenSignDeclarationPIT11(int CustomerId, long?[] PersonalIncomeTaxIds)
        {
            var items = _personalIncomeTaxDAL.GetAll().Where(e => e.CustomerId == CustomerId && PersonalIncomeTaxIds.Contains(e.Id)).ToList();
            // A BusinessException is raised only when none of the IDs match; a partial match is
            // accepted.
            if (items.Count < 1)
            {
                throw new BusinessException("Không tìm thấy chứng từ");
            }

            foreach (var item in items)
            {
                item.IsSS = true;
                _personalIncomeTaxDAL.Update(item);
            }
            SaveChanges();
        }

        /// <summary>
        /// Deletes a declaration and its details, but only while its status is 0 or lower, meaning
        /// it hasn't been signed and sent.
        /// </summary>
        public void DeleteDeclarationPIT11(int Id, int customerId)
        {
            var status = declarationPIT11DAL.GetAll().FirstOrDefault(e => e.CustomerID == customerId && e.ID == Id).Status;
            if (status > 0)
            {
                throw new BusinessException("Không thể xoá báo cáo sai sót đã ký và gửi.");
            }
            // Children are deleted before the master, and both deletions are committed by the one
            // SaveChanges.
            declarationPIT11DetailDAL.Delete(e => e.ParentID == Id);
            declarationPIT11DAL.Delete(e => e.ID == Id);
            SaveChanges();
        }

        /// <summary>
        /// Loads one declaration the customer owns, together with its details and each detail's tax
        /// document, as a model. The load is used by SendPIT11Declaration.
        /// </summary>
        public DeclarationPIT11Model GetDeclarationPIT11ModelById(int ID, int CustomerID)
        {
            // Both queries are only composed here and run when projected below. Restricting the
            // master to CustomerID is what enforces ownership.
            var declarations = this.declarationPIT11DAL.GetAll().Where(e => e.ID == ID && e.CustomerID == CustomerID);
            var details = this.declarationPIT11DetailDAL.GetAll().Where(e => e.ParentID == ID);
            if (declarations == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }
            // XmlFile301 is filled from SignXmlFile, so it holds the same stored XML.
            var data = declarations.Select(e => new DeclarationPIT11Model
            {
                ID = e.ID,
                TNNT = e.TNNT,
                MST = e.MST,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Loai = e.Loai,
                So = e.So,
                NTBCCQT = e.NTBCCQT,
                MDVQHNSach = e.MDVQHNSach,
                DDanh = e.DDanh,
                NTBao = e.NTBao,
                Status = e.Status,
                SignXmlFile = e.SignXmlFile,
                SoTax = e.SoTax,
                NTBaoTax = e.NTBaoTax,
                CDanh = e.CDanh,
                CustomerID = e.CustomerID,
                XmlFile301 = e.SignXmlFile
            })
            .FirstOrDefault();
            // This check catches a wrong ID or a declaration that belongs to another customer.
            if (data == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }

            // Each detail reads through its PersonalIncomeTax navigation. PersonalIncomeTaxType is
            // fixed at 11, and Status repeats the master's status so the UI can treat every row
            // the same way.
            var data2 = details.Select(item => new DeclarationPIT11DetailModel
            {
                ID = item.ID,
                MSCTu = item.MSCTu,
                KHCTu = item.KHCTu,
                SCTu = item.SCTu,
                NLap = item.NLap,
                TaxID = item.TaxID,
                Type = item.Type,
                Note = item.Note,
                ParentID = item.ParentID,
                PersonalIncomeTaxID = item.PersonalIncomeTaxID,
                CMTMTTien = item.CMTMTTien,
                IsAdjusted = item.PersonalIncomeTax.IsAdjusted,
                IsChange = item.PersonalIncomeTax.IsChange,
                CancelledReason = item.PersonalIncomeTax.CancelledReason,
                PersonalIncomeTaxType = 11,
                DateStatus = item.DateStatus,
                MCQTCap = item.MCQTCap,
                TTTNCCQT = item.TTTNCCQT,
                PersonalIncomeTaxStatus = item.PersonalIncomeTax.Status,
                Status = data.Status,
                PersonalIncomeTax = new PersonalIncomeTaxModel
                {
                    Id = item.PersonalIncomeTax.Id,
                    TCMST = item.PersonalIncomeTax.TCMST,
                    TCTen = item.PersonalIncomeTax.TCTen,
                    TCDChi = item.PersonalIncomeTax.TCDChi,
                    TCSDThoai = item.PersonalIncomeTax.TCSDThoai,
                    NNTTen = item.PersonalIncomeTax.NNTTen,
                    NNTMST = item.PersonalIncomeTax.NNTMST,
                    NNTDChi = item.PersonalIncomeTax.NNTDChi,
                    NNTQTich = item.PersonalIncomeTax.NNTQTich,
                    NNTCNCTru = item.PersonalIncomeTax.NNTCNCTru,
                    NNTCMND = item.PersonalIncomeTax.NNTCMND,
                    NNTNCCMND = item.PersonalIncomeTax.NNTNCCMND,
                    NNTNgCCMND = item.PersonalIncomeTax.NNTNgCCMND,
                    NNTSDThoai = item.PersonalIncomeTax.NNTSDThoai,
                    NNTDCTDTu = item.PersonalIncomeTax.NNTDCTDTu,
                    Email = item.PersonalIncomeTax.Email,
                    MSCTu = item.PersonalIncomeTax.MSCTu,
                    KHCTu = item.PersonalIncomeTax.KHCTu,
                    SCTu = item.PersonalIncomeTax.SCTu,
                    NLap = item.PersonalIncomeTax.NLap,
                    DateOfSign = item.PersonalIncomeTax.DateStatusDK,
                    IsSS = item.PersonalIncomeTax.IsSS,
                    Status = item.PersonalIncomeTax.Status,
                    StatusHD = item.PersonalIncomeTax.StatusHD,
                    IsAdjusted = item.PersonalIncomeTax.IsAdjusted,
                    IsChange = item.PersonalIncomeTax.IsChange,
                    DocumentCode = item.PersonalIncomeTax.DocumentCode,
                    IvoiceUrl = item.PersonalIncomeTax.IvoiceUrl,
                    CancelledBy = item.PersonalIncomeTax.CancelledBy,
                    CancelledDate = item.PersonalIncomeTax.CancelledDate,
                    CancelledReason = item.PersonalIncomeTax.CancelledReason,
                    UrlPITDelete = item.PersonalIncomeTax.UrlPITDelete,
                    ContentPITExplanation = item.PersonalIncomeTax.ContentPITExplanation,
                    ExplanationDate = item.PersonalIncomeTax.ExplanationDate,
                    TKTNhap = item.PersonalIncomeTax.TKTNhap,
                    BHiemBatBuoc = item.PersonalIncomeTax.BHiemBatBuoc,
                    TTNCThue = item.PersonalIncomeTax.TTNCThue,
                    TTNTThue = item.PersonalIncomeTax.TTNTThue,
                    SThue = item.PersonalIncomeTax.SThue,
                    STNCDNhan = item.PersonalIncomeTax.STNCDNhan,
                }
            })
            .ToList();

            data.Details = data2;

            return data;
        }

        /// <summary>
        /// Builds the unsigned XML notice from a model and returns it without an XML declaration.
        /// </summary>
        public string GenerateDeclarationPIT11ToXML(DeclarationPIT11Model obj)
        {
            TBao result = this.ConvertDeclarationPIT11ToModelXML(obj);

            // UTF8StringWriter reports UTF-8, so the serializer's output declares utf-8 rather
            // than the utf-16 a plain StringWriter would give.
            using (var sww = new UTF8StringWriter())
            {
                XmlSerializer xmlSer = new XmlSerializer(result.GetType());
                XmlDocument xmlDoc = new XmlDocument();

                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Encoding = new UTF8Encoding(true);
                xws.Indent = false;
                xws.OmitXmlDeclaration = false;
                xws.NewLineHandling = NewLineHandling.None;

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Registering only an empty prefix and namespace stops the serializer from adding
                // the xmlns:xsi and xmlns:xsd attributes.
                ns.Add("", "");
                using (XmlWriter xmlWritter = XmlWriter.Create(sww, xws))
                {
                    xmlSer.Serialize(sww, result, ns);
                }

                // The XML is re-parsed so an Id attribute can be added to the first DLTBao
                // element. Serialization attributes on TBao don't set that attribute.
                xmlDoc.LoadXml(sww.ToString());
                XmlNode node = xmlDoc.GetElementsByTagName("DLTBao")[0];
                XmlAttribute attri = xmlDoc.CreateAttribute("Id");
                attri.Value = "DLTBao";
                node.Attributes.Append(attri);
                XMLHelper xmlHelper = new XMLHelper(xmlDoc.OuterXml, true, true);
                // As in UpdatePIT11DeclarationStatus, the exact utf-8 declaration string is
                // removed from the helper's text before it is returned.
                return xmlHelper.Text.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
            }
        }

        /// <summary>
        /// Maps a declaration model onto the TBao notice structure, with one HDon per detail in the
        /// model's order.
        /// </summary>
        public TBao ConvertDeclarationPIT11ToModelXML(DeclarationPIT11Model obj)
        {
            TBao result = new TBao();
            // The DSHDon list object is created here, while DLTBao is assumed to be created by
            // TBao itself.
            result.DLTBao.DSHDon = new DSHDon();

            #region 27/05/2021
            // PBan comes from the XMLVersion app setting. CGlobal.ToStringEmpty turns a missing
            // setting into a string rather than leaving it null.
            result.DLTBao.PBan = CGlobal.ToStringEmpty(ConfigurationSettings.AppSettings["XMLVersion"]);
            result.DLTBao.MSo = "04/SS-HĐĐT";
            result.DLTBao.Ten = "THÔNG BÁO CHỨNG TỪ ĐIỆN TỬ CÓ SAI SÓT";
            result.DLTBao.Loai = obj.Loai.ToString();
            result.DLTBao.MCQT = obj.MCQT;
            result.DLTBao.TCQT = obj.TCQT;
            result.DLTBao.TNNT = obj.TNNT;
            result.DLTBao.MST = obj.MST;
            result.DLTBao.DDanh = obj.DDanh;
            // NTBao must have a value, or .Value throws. The date is written as yyyy-MM-dd.
            result.DLTBao.NTBao = obj.NTBao.Value.ToString("yyyy-MM-dd");
            var msgType2 = new List<HDon>();

            // STT numbers the rows from 1 in the order of obj.Details, so three details give "1",
            // "2" and "3".
            var order2 = 1;
            foreach (var detail in obj.Details)
            {
                // SCTu and NLap must not be null, or .Value throws. TCTBao maps Type to a code: 0
                // to 3 give "2", 4 gives "3", 5 gives "1", 6 and 10 give "4", and any other value,
                // including negative ones, gives "0".
                var dLieu2 = new HDon
                {
                    STT = order2.ToString("D"),
                    MCQTCap = detail.TaxID,
                    KHMSHDon = detail.MSCTu,
                    KHHDon = detail.KHCTu,
                    SHDon = detail.SCTu.Value.ToString("D"),
                    Ngay = detail.NLap.Value.ToString("yyyy-MM-dd"),
                    TCTBao = detail.Type >= 0 && detail.Type <= 3 ? "2"
                            : detail.Type == 4 ? "3"
                            : detail.Type == 5 ? "1"
                            : detail.Type == 6 ? "4"
                            : detail.Type == 10 ? "4"
                            : "0",
                    LDo = detail.Note,
                    LADHDDT = "1"//Luôn luôn là 1 theo TT78
                };
                msgType2.Add(dLieu2);

                order2 += 1;
            }
            result.DLTBao.DSHDon.HDon = msgType2;

            #endregion
            return result;
        }

        /// <summary>
        /// Loads several of a customer's declarations with their details. Requested IDs that are
        /// missing or owned by another customer are silently left out.
        /// </summary>
        public List<DeclarationPIT11Model> GetListDeclarationPIT11ModelByIds(List<int> Ids, int CustomerID)
        {
            var items = this.declarationPIT11DAL.GetAll().Where(e => Ids.Contains(e.ID) && e.CustomerID == CustomerID);
            var details = this.declarationPIT11DetailDAL.GetAll();

            if (items == null)
            {
                throw new BusinessException("Không tìm thấy dữ liệu.");
            }
            // Unlike the single-item loader, this projection sets no XmlFile301, and its details
            // carry no nested PersonalIncomeTax model.
            var data = items.Select(e => new DeclarationPIT11Model
            {
                ID = e.ID,
                TNNT = e.TNNT,
                MST = e.MST,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Loai = e.Loai,
                So = e.So,
                NTBCCQT = e.NTBCCQT,
                MDVQHNSach = e.MDVQHNSach,
                DDanh = e.DDanh,
                NTBao = e.NTBao,
                Status = e.Status,
                SignXmlFile = e.SignXmlFile,
                SoTax = e.SoTax,
                NTBaoTax = e.NTBaoTax,
                CDanh = e.CDanh,
                CustomerID = e.CustomerID
            })
            .ToList();



            foreach (var master in data)
            {
                // One detail query runs for each master. Each detail gets PersonalIncomeTaxType 11
                // and its parent's status.
                var details2 = details.Where(e => e.ParentID == master.ID).Select(item => new DeclarationPIT11DetailModel
                {
                    ID = item.ID,
                    MSCTu = item.MSCTu,
                    KHCTu = item.KHCTu,
                    SCTu = item.SCTu,
                    NLap = item.NLap,
                    TaxID = item.TaxID,
                    Type = item.Type,
                    Note = item.Note,
                    ParentID = item.ParentID,
                    PersonalIncomeTaxID = item.PersonalIncomeTaxID,
                    CMTMTTien = item.CMTMTTien,
                    IsAdjusted = item.PersonalIncomeTax.IsAdjusted,
                    IsChange = item.PersonalIncomeTax.IsChange,
                    CancelledReason = item.PersonalIncomeTax.CancelledReason,
                    PersonalIncomeTaxType = 11,
                    DateStatus = item.DateStatus,
                    MCQTCap = item.MCQTCap,
                    TTTNCCQT = item.TTTNCCQT,
                    PersonalIncomeTaxStatus = item.PersonalIncomeTax.Status,
                    Status = master.Status
                })
                .ToList();
                master.Details = details2;
            }

            return data;

        }

        /// <summary>
        /// Emails a declaration from the customer's configured mailbox. The body template's
        /// placeholders are filled from the declaration and its first detail. Any failure is
        /// logged, the resources are released, and a BusinessException is raised.
        /// </summary>
        public void SendPIT11Declaration(int DeclarationId, int customerId, string customerName, string mailTos, string mailCCs = "", string mailBCCs = "", string title = "",
            string content = "", string[] files = null, bool updateEmail = false)
        {
            MailMessage message = new MailMessage();
            // File streams opened for attachments are kept in this list so they can be closed both
            // after a successful send and in the catch block.
            List<FileStream> fs = new List<FileStream>();
            try
            {
                // Throws when the customer doesn't own the declaration. The catch below then wraps
                // that exception like any other.
                var model = this.GetDeclarationPIT11ModelById(DeclarationId, customerId);
                var personalTaxBLL = new PersonalIncomeTaxBLL();
                if (customerId == model.CustomerID)
                {
                    var dal = new ConfigBLL().GetCustomerEmailConfig(customerId, "1");
                    string ccMail = string.Empty;

                    ConfigBLL bll = new ConfigBLL();
                    // InvoiceNumberLength is the width used to zero-pad the document number in the
                    // body. The InvoiceNumberLength config entry must exist and hold an integer,
                    // or an exception is thrown.
                    var InvoiceNumberLength = Convert.ToInt32(bll.getConfigs(customerId, false).FirstOrDefault(e => e.Id == "InvoiceNumberLength").Value);

                    // This admin template becomes the body only when no content is passed in.
                    var contentMail = new ConfigBLL().GetConfigAdmins().FirstOrDefault(e => e.Id == "MailDeclaration300Content");
                    if (dal != null && dal.Id > 0)
                    {
                        // A sender of the form "Name <address>" becomes "Name |address". Splitting
                        // on '|' then gives the display name in tem[0] and the address in tem[1],
                        // and ccMail holds the display name.
                        dal.Email = dal.Email.Replace('<', '|').Replace(">", string.Empty);
                        if (dal.Email.Contains("|"))
                        {
                            var tem = dal.Email.Split(new char[] { '|' });
                            dal.Email = tem[1];
                            ccMail = tem[0];
                        }
                        if (!String.IsNullOrEmpty(ccMail))
                            message.From = new MailAddress(dal.Email, ccMail);
                        else
                            message.From = new MailAddress(dal.Email);

                        // Recipient lists are separated by semicolons. Each part is parsed by
                        // MailAddress as it stands, so a malformed entry throws and the send is
                        // abandoned.
                        var Mailtos = mailTos.Split(new char[] { ';' });
                        foreach (var Mailto in Mailtos)
                        {
                            message.To.Add(new MailAddress(Mailto));
                        }

                        if (!string.IsNullOrEmpty(mailCCs))
                        {
                            var bccTos = mailCCs.Split(new char[] { ';' });
                            foreach (var bccTo in bccTos)
                            {
                                message.CC.Add(new MailAddress(bccTo));
                            }
                        }

                        if (!string.IsNullOrEmpty(mailBCCs))
                        {
                            var bccTos = mailBCCs.Split(new char[] { ';' });
                            foreach (var bccTo in bccTos)
                            {
                                message.Bcc.Add(new MailAddress(bccTo));
                            }
                        }


                        // Paths that don't exist are skipped silently. Each file is opened with
                        // its default access and share mode and is attached under its file name.
                        if (files != null)
                            foreach (var item in files)
                            {
                                if (File.Exists(item))
                                {
                                    FileStream streamData = File.Open(item, FileMode.Open);
                                    Attachment atm = new Attachment(streamData, new FileInfo(item).Name);
                                    message.Attachments.Add(atm);
                                    fs.Add(streamData);
                                }
                            }

                        message.IsBodyHtml = true;
                        if (!string.IsNullOrEmpty(content))
                        {
                            message.Body = content;
                        }
                        else
                        {
                            message.Body = contentMail.Value;
                        }

                        string InvoiceNumber = String.Empty;
                        string TaxIDFirst = String.Empty;
                        string Symbol = String.Empty;
                        string Note = String.Empty;
                        string NetCost = String.Empty;
                        string InvoiceType = "Chứng từ khấu trừ thuế thu nhập cá nhân";
                        string DelaOfInvoice = String.Empty;
                        string TaxPerson = String.Empty;

                        // Placeholder values come only from the first detail. Example: SCTu 42
                        // with InvoiceNumberLength 7 gives "0000042". With no details, every
                        // placeholder is replaced by an empty string.
                        var firstDetail = model.Details.FirstOrDefault();
                        if (firstDetail != null)
                        {
                            InvoiceNumber = CGlobal.ToStringEmpty(firstDetail.SCTu.ToString().PadLeft(InvoiceNumberLength, '0'));
                            TaxIDFirst = CGlobal.ToStringEmpty(firstDetail.TaxID);
                            Symbol = CGlobal.ToStringEmpty(firstDetail.KHCTu);
                            Note = CGlobal.ToStringEmpty(firstDetail.Note);
                            // The TotalMoney value is the tax amount SThue of the linked tax
                            // document, formatted by CGlobal.ToComa. The seller tax code also
                            // comes from that document.
                            var adj = personalTaxBLL.GetPersonalIncomeTax(CGlobal.ToLong(firstDetail.PersonalIncomeTaxID), CGlobal.ToInt(customerId));
                            NetCost = CGlobal.ToComa(adj.SThue);
                            DelaOfInvoice = CGlobal.ToDD_MM_YYYY(firstDetail.NLap);
                            TaxPerson = CGlobal.ToStringEmpty(adj.TCMST);
                        }

                        // Replace is case-sensitive, so a placeholder in the template must match
                        // exactly or it is left unchanged.
                        message.Body = message.Body.
                            Replace("[InvoiceNumber]", InvoiceNumber).
                            Replace("[CompanyName]", model.TNNT).
                            Replace("[Taxcode]", model.MST).
                            Replace("[SellerTaxCode]", TaxPerson).
                            Replace("[Symbol]", Symbol).
                            Replace("[Notes]", Note).
                            Replace("[InvoiceType]", InvoiceType).
                            Replace("[TaxID]", TaxIDFirst).
                            Replace("[TotalMoney]", NetCost).
                            Replace("[DateofInvoice]", DelaOfInvoice);

                        if (!String.IsNullOrEmpty(title))
                        {
                            message.Subject = title;
                        }
                        else
                        {
                            message.Subject = "Thông báo sai sót";
                            // When the sender is the shared server mailbox, the customer's name is
                            // added to the default subject so that notices from different
                            // customers can be told apart.
                            var serverAccount = bll.GetConfigAdmins().Where(e => e.Id == "MailAccount").FirstOrDefault().Value;
                            if (dal.Email == serverAccount)
                            {
                                message.Subject = message.Subject + " - " + customerName;
                            }
                        }

                        SmtpClient client = new SmtpClient();
                        client.Port = CGlobal.ToInt(dal.Port); //port email
                        client.Host = dal.ServerMail; //server email
                        // The timeout is in milliseconds, so 30000 is 30 seconds.
                        client.Timeout = 30000;
                        // SSL is enabled only when MailType is exactly "SSL". Any other value
                        // sends without SSL.
                        if (dal.MailType == "SSL")
                        {
                            client.EnableSsl = true;
                        }
                        client.UseDefaultCredentials = false; 
                        // If no separate login account is set, the sender address is used as the
                        // SMTP user name.
                        if (String.IsNullOrEmpty(dal.AccountEmail))
                        {
                            dal.AccountEmail = dal.Email;
                        }
                        // The password is stored Base64-encoded and is decoded only here, just
                        // before it is handed to NetworkCredential.
                        client.Credentials = new NetworkCredential(dal.AccountEmail, CGlobal.Base64Decode(dal.PasswordEmail) );
                        client.Send(message);

                        // Source streams are disposed right after sending, and then each
                        // attachment is disposed in reverse order before the collection is
                        // cleared.
                        foreach (var item in fs)
                        {
                            item.Dispose();
                        }

                        if (message.Attachments != null)
                        {
                            for (int i = message.Attachments.Count - 1; i >= 0; i--)
                            {
                                message.Attachments[i].Dispose();
                            }
                            message.Attachments.Clear();
                            message.Attachments.Dispose();
                        }
                        message.Dispose();
                        message = null;
                    }
                    else
                    {
                        throw new BusinessException("Chưa cấu hình Email");
                    }
                }
                else
                {
                    throw new BusinessException("Chứng từ không thuộc công ty");
                }
            }
            catch (System.Exception ex)
            {
                // Cleanup mirrors the success path, so open files are released whatever failed.
                // The original exception is kept as the inner exception of the BusinessException.
                log.Error(ex);
                foreach (var item in fs)
                {
                    item.Dispose();
                }
                if (message.Attachments != null)
                {
                    for (int i = message.Attachments.Count - 1; i >= 0; i--)
                    {
                        message.Attachments[i].Dispose();
                    }
                    message.Attachments.Clear();
                    message.Attachments.Dispose();
                }
                message.Dispose();
                message = null;
                throw new BusinessException("Đã gửi mail thất bại ", ex);
            }

        }

        /// <summary>
        /// A StringWriter whose Encoding reports UTF-8. XML writers read it to choose the encoding
        /// named in the declaration, while the text itself is still held as a .NET string.
        /// </summary>
        public class UTF8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }
    }
}
