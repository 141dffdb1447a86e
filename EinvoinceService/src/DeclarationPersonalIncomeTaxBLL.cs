/*
 * Stores personal income tax declarations for a customer together with the signing certificates
 * linked to them, builds the declaration XML, and records status changes coming back for a
 * declaration. InsertDeclaration and UpdateDeclaration first check every certificate's subject
 * against the customer's tax code or the declaration's MST, then link matching tblSignCer rows
 * through PersonIncomeTaxDeclarationCertificate join rows. GetDeclarationPersonIncomeTaxById loads
 * one declaration with its certificates and feeds GenerateDeclarationXML, which works only while
 * Status is 0. UpdateDeclaration(Id, xml, status) takes its status from CheckSignDeclarationTNCN,
 * and UpdateDeclarationStatus turns a Code and THop pair into a status for
 * UpdateStatusDeclarationResult. Every DAL is built from the base class's DatabaseFactory, and
 * each write path ends with one SaveChanges call.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Domain.XML;
using Einvoince.Domain.XML.TT78;
using Library;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Einvoince.Service
{

    public class DeclarationPersonalIncomeTaxBLL : BLLBase
    {
        /// <summary>
        /// Source of every declaration query and write in this class; both the status checks and
        /// the paging queries read from it.
        /// </summary>
        IDeclarationPersonalIncomeTaxDAL declarationPersonalIncomeTaxDAL;

        ItblCustomerDAL customerDAL;
        /// <summary>
        /// Join rows between a declaration and a tblSignCer; UpdateDeclaration and
        /// DeleteDeclaration remove these before relinking or deleting.
        /// </summary>
        IPersonIncomeTaxDeclarationCertificateDAL personIncomeTaxDeclarationCertificateDAL;
        /// <summary>
        /// Certificate rows; looked up by serial within one customer, and their IssuedType is
        /// overwritten from the incoming model.
        /// </summary>
        ItblSignCerDAL signCerDAL;
        /// <summary>
        /// Message rows, used only to turn a non-numeric MTDTChieu into a declaration id through
        /// MTDGoc and ObjID.
        /// </summary>
        IMessageDAL messageDAL;
        /// <summary>
        /// Notice rows that UpdateStatusDeclarationResult moves from earlier status-4 declarations
        /// onto the newly accepted one.
        /// </summary>
        IPersonIncomeTaxNoticeIssuedDAL PersonIncomeTaxNoticeIssuedDAL;

        /// <summary>
        /// The connection string goes straight to BLLBase; every DAL below receives the same
        /// DatabaseFactory from the base class.
        /// </summary>
        public DeclarationPersonalIncomeTaxBLL(string connectionString = "") : base(connectionString)
        {
            declarationPersonalIncomeTaxDAL = new DeclarationPersonalIncomeTaxDAL(DatabaseFactory);

            customerDAL = new tblCustomerDAL(DatabaseFactory);

            personIncomeTaxDeclarationCertificateDAL = new PersonIncomeTaxDeclarationCertificateDAL(DatabaseFactory);

            signCerDAL = new tblSignCerDAL(DatabaseFactory);

            messageDAL = new MessageDAL(DatabaseFactory);

            PersonIncomeTaxNoticeIssuedDAL = new PersonIncomeTaxNoticeIssuedDAL(DatabaseFactory);
        }

        /// <summary>
        /// Filters on both Id and CustomerId, so an id that belongs to another customer returns
        /// null rather than that customer's data. The same filtered query runs up to three times:
        /// once to check existence, once to collect certificates through the join rows, and once to
        /// project the declaration.
        /// </summary>
        public DeclarationPersonalIncomeTaxModel GetDeclarationPersonIncomeTaxById(int Id, int CustomerId)
        {
            var query = declarationPersonalIncomeTaxDAL.GetAll();
            query = query.Where(x => x.Id == Id);
            query = query.Where(x => x.CustomerId == CustomerId);

            var queryForCert = query.FirstOrDefault();
            // Returning early here means the certificate and projection queries never run for a
            // missing declaration.
            if (queryForCert == null)
                return null;


            // trả về chứng thư số
            var result = query.SelectMany(e => e.PersonIncomeTaxDeclarationCertificate.Where(d=>d.DeclarationPersonalIncomeTaxId==e.Id).Select(c=>c.tblSignCer)).ToList();
            // Maps each certificate to a CertificateModel in memory; a null IssuedType becomes 0,
            // and DeclarationId is set to the requested Id rather than read from the join row.
            var retCerts = result.Select(e => new CertificateModel()
            {
                Id = e.Id,
                SerialNumber = e.SerialNumber,
                Certificate = e.Certificate,
                IssuedDate = e.IssuedDate,
                ExpireDate = e.ExpireDate,
                OwnerName = e.OwnerName,
                SignTypeName = e.SignTypeName,
                Status = e.Status,
                CustomerId = e.CustomerId,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                Access_token = e.Access_token,
                IssuedType = e.IssuedType ?? 0,
                IssuerName = e.IssuerName,
                SignUsers = e.SignUsers,
                DeclarationId = Id
            }).ToList();

            // Formats the dates day first with time, for example 05/03 comes out as day 05, month
            // 03; if a date is null, string.Format writes an empty string.
            retCerts = retCerts.Select(o =>
            {
                o.ExpireDateString = string.Format("{0:dd/MM/yyyy HH:mm:ss}", o.ExpireDate);
                o.IssuedDateString = string.Format("{0:dd/MM/yyyy HH:mm:ss}", o.IssuedDate);
                return o;
            }).ToList();

            // Projection copies the stored columns, but a null DDanh becomes an empty string here;
            // GetDeclarations passes it through unchanged. ToList runs before the second Select so
            // the string formatting happens in memory.
            var data = query.Select(oDeclare => new DeclarationPersonalIncomeTaxModel()
            {
                Id = oDeclare.Id,
                CustomerId = oDeclare.CustomerId,
                DeclarationNo = oDeclare.DeclarationNo,
                MSo = oDeclare.MSo,
                Ten = oDeclare.Ten,
                HThuc = oDeclare.HThuc,
                TNNT = oDeclare.TNNT,
                MST = oDeclare.MST,
                CQTQLy = oDeclare.CQTQLy,
                MCQTQLy = oDeclare.MCQTQLy,
                NLHe = oDeclare.NLHe,
                DCLHe = oDeclare.DCLHe,
                DCTDTu = oDeclare.DCTDTu,
                DTLHe = oDeclare.DTLHe,
                CCu = oDeclare.CCu,
                DDanh = oDeclare.DDanh ?? "",
                NLap = oDeclare.NLap,
                TCCNPHanh = oDeclare.TCCNPHanh,
                TPHanh = oDeclare.TPHanh,
                TQTCCCap = oDeclare.TQTCCCap,
                CTTDTu = oDeclare.CTTDTu,
                CDVCong = oDeclare.CDVCong,
                HTUDTToan = oDeclare.HTUDTToan,
                TCCCDVu = oDeclare.TCCCDVu,
                Status = oDeclare.Status,
                StatusDK = oDeclare.StatusDK,
                XML = oDeclare.XML,
                CreateDate = oDeclare.CreateDate,
                UpdateDate = oDeclare.UpdateDate,
                DateStatusDK = oDeclare.DateStatusDK,
                CreateBy = oDeclare.CreateBy,
                ModifiedBy = oDeclare.ModifiedBy
            }).ToList().Select(y =>
            {
                // These two dates get day/month/year with no time part, unlike the certificate
                // dates above.
                y.DateStatusDKString = string.Format("{0:dd/MM/yyyy}", y.DateStatusDK);
                y.NLapString = string.Format("{0:dd/MM/yyyy}", y.NLap);
                // Every certificate found for the declaration is attached; GenerateDeclarationXML
                // numbers them in this list order.
                y.Certs = retCerts;
                return y;
            }).FirstOrDefault();
            return data;
        }

        /// <summary>
        /// A CustomerId of 0 or less applies no customer filter, so the query covers every
        /// customer. The result is an unexecuted IQueryable, and it runs only when the caller
        /// enumerates it or adds filters.
        /// </summary>
        public IQueryable<DeclarationPersonalIncomeTaxModel> GetDeclarations(int CustomerId)
        {
            var query = declarationPersonalIncomeTaxDAL.GetAll();
            if (CustomerId > 0)
            {
                query = query.Where(e => e.CustomerId == CustomerId);
            }

            return query.Select(y => new DeclarationPersonalIncomeTaxModel()
            {
                Id = y.Id,
                CustomerId = y.CustomerId,
                DeclarationNo = y.DeclarationNo,
                MSo = y.MSo,
                Ten = y.Ten,
                HThuc = y.HThuc,
                TNNT = y.TNNT,
                MST = y.MST,
                CQTQLy = y.CQTQLy,
                MCQTQLy = y.MCQTQLy,
                NLHe = y.NLHe,
                DCLHe = y.DCLHe,
                DCTDTu = y.DCTDTu,
                DTLHe = y.DTLHe,
                CCu = y.CCu,
                DDanh = y.DDanh,
                NLap = y.NLap,
                TCCNPHanh = y.TCCNPHanh,
                TPHanh = y.TPHanh,
                TQTCCCap = y.TQTCCCap,
                CTTDTu = y.CTTDTu,
                CDVCong = y.CDVCong,
                HTUDTToan = y.HTUDTToan,
                TCCCDVu = y.TCCCDVu,
                Status = y.Status,
                StatusDK = y.StatusDK,
                XML = y.XML,
                CreateDate = y.CreateDate,
                UpdateDate = y.UpdateDate,
                DateStatusDK = y.DateStatusDK,
                CreateBy = y.CreateBy,
                ModifiedBy = y.ModifiedBy,
                MTLoi = y.MTLoi
            });
        }

        /// <summary>
        /// ValidateDeclaration runs first, so a certificate whose subject matches neither tax code
        /// throws before anything is written. A model with Id above 0 that already exists for the
        /// same customer is rejected; otherwise a new row is built, NLap defaults to Now, and
        /// Status and StatusDK default to 0. The returned Id is read after SaveChanges.
        /// </summary>
        public int InsertDeclaration(DeclarationPersonalIncomeTaxModel model, int UserId)
        {
            ValidateDeclaration(model);
            DeclarationPersonalIncomeTax obj = null;
            if (model != null && model.Id > 0)
            {
                obj = declarationPersonalIncomeTaxDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerId == model.CustomerId).FirstOrDefault();
            }

            if (obj != null)
            {
                throw new BusinessException("Tờ khai đã tồn tại");
            }

            // Always a new entity; any Id on the model does not carry over to the new row.
            obj = new DeclarationPersonalIncomeTax();

            obj.MST = model.MST;
            obj.HThuc = model.HThuc;
            obj.Ten = model.Ten;
            obj.MSo = model.MSo;
            obj.DeclarationNo = model.DeclarationNo;
            obj.TNNT = model.TNNT;
            obj.CCu = model.CCu;
            obj.CDVCong = model.CDVCong;
            obj.CQTQLy = model.CQTQLy;
            obj.CreateBy = model.CreateBy;
            obj.CreateDate = model.CreateDate;
            obj.DTLHe = model.DTLHe;
            obj.CTTDTu = model.CTTDTu;
            obj.CustomerId = model.CustomerId;
            obj.DateStatusDK = model.DateStatusDK;
            obj.DCLHe = model.DCLHe;
            obj.DCTDTu = model.DCTDTu;
            obj.DDanh = model.DDanh;
            obj.HTUDTToan = model.HTUDTToan;
            obj.MCQTQLy = model.MCQTQLy;
            obj.ModifiedBy = model.ModifiedBy;
            obj.NLap = model.NLap ?? Now;
            obj.NLHe = model.NLHe;
            obj.Status = model.Status ?? 0;
            obj.StatusDK = model.StatusDK ?? 0;
            obj.TCCCDVu = model.TCCCDVu;
            obj.TCCNPHanh = model.TCCNPHanh;
            obj.TPHanh = model.TPHanh;
            obj.TQTCCCap = model.TQTCCCap;
            obj.UpdateDate = Now;

            // Only certificates of the same customer whose serial appears in model.Certs get
            // linked. Serials with no match are skipped without error, so a model with three
            // serials where one is unknown links two certificates.
            var serial = model.Certs.Select(e => e.SerialNumber).ToList();
            var tblSignCerObj = signCerDAL.GetAll().Where(e => e.CustomerId == model.CustomerId && serial.Contains(e.SerialNumber)).ToList();
            var PersonIncomeTaxDeclarationCertificateObj = new List<PersonIncomeTaxDeclarationCertificate>();
            foreach (var cer in tblSignCerObj)
            {
                var oldCer = cer;
                // If two model certificates share a serial, FirstOrDefault takes the IssuedType of
                // the first one in model.Certs.
                oldCer.IssuedType = model.Certs.FirstOrDefault(e => e.SerialNumber == cer.SerialNumber).IssuedType;
                signCerDAL.Update(oldCer);

                var detailObj = new PersonIncomeTaxDeclarationCertificate();
                // The join row is tied through navigation properties because the new declaration
                // has no Id until SaveChanges.
                detailObj.tblSignCer = cer;
                detailObj.DeclarationPersonalIncomeTax = obj;
                detailObj.Date = Now;
                detailObj.Status = 1;
                PersonIncomeTaxDeclarationCertificateObj.Add(detailObj);
            }

            obj.PersonIncomeTaxDeclarationCertificate = PersonIncomeTaxDeclarationCertificateObj;
            declarationPersonalIncomeTaxDAL.Add(obj);
            SaveChanges();
            return obj.Id;
        }


        /// <summary>
        /// The declaration must already exist for the model's CustomerId. Every existing
        /// certificate link is deleted, then links are rebuilt from model.Certs by serial, the same
        /// way InsertDeclaration builds them. MST is not copied here, so the value stored at insert
        /// remains, while CreateBy and CreateDate are overwritten from the model.
        /// </summary>
        public void UpdateDeclaration(DeclarationPersonalIncomeTaxModel model, int UserId)
        {
            ValidateDeclaration(model);

            var obj = declarationPersonalIncomeTaxDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerId == model.CustomerId).FirstOrDefault();
            if (obj == null)
            {
                throw new BusinessException("Tờ khai không tồn tại");
            }

            // Reads the currently linked certificates through the join navigation so that each
            // link can be deleted by the declaration id and certificate id pair.
            var signcerList = declarationPersonalIncomeTaxDAL.GetAll()
                .Where(e => e.Id == model.Id && e.CustomerId == model.CustomerId)
                .SelectMany(e=>e.PersonIncomeTaxDeclarationCertificate.Select(c=>c.tblSignCer)).ToList();
            foreach (var cer in signcerList)
            {
                personIncomeTaxDeclarationCertificateDAL.Delete(e => e.DeclarationPersonalIncomeTaxId == obj.Id && e.tblSignCerId == cer.Id);
                signCerDAL.Update(cer);
            }

            var serial = model.Certs.Select(e => e.SerialNumber).ToList();
            var tblSignCerObj = signCerDAL.GetAll().Where(e => e.CustomerId == model.CustomerId && serial.Contains(e.SerialNumber)).ToList();
            var PersonIncomeTaxDeclarationCertificateObj = new List<PersonIncomeTaxDeclarationCertificate>();
            foreach (var cer in tblSignCerObj)
            {
                var oldCer = cer;
                oldCer.IssuedType = model.Certs.FirstOrDefault(e => e.SerialNumber == cer.SerialNumber).IssuedType;
                signCerDAL.Update(oldCer);

                var detailObj = new PersonIncomeTaxDeclarationCertificate();
                detailObj.tblSignCer = cer;
                detailObj.DeclarationPersonalIncomeTax = obj;
                detailObj.Date = Now;
                detailObj.Status = 1;
                PersonIncomeTaxDeclarationCertificateObj.Add(detailObj);
            }

            // The rebuilt list replaces the collection; the old links were already queued for
            // deletion in the loop above.
            obj.PersonIncomeTaxDeclarationCertificate = PersonIncomeTaxDeclarationCertificateObj;
            obj.HThuc = model.HThuc;
            obj.Ten = model.Ten;
            obj.MSo = model.MSo;
            obj.DeclarationNo = model.DeclarationNo;
            obj.TNNT = model.TNNT;
            obj.CCu = model.CCu;
            obj.CDVCong = model.CDVCong;
            obj.CQTQLy = model.CQTQLy;
            obj.CreateBy = model.CreateBy;
            obj.CreateDate = model.CreateDate;
            obj.DTLHe = model.DTLHe;
            obj.CTTDTu = model.CTTDTu;
            obj.CustomerId = model.CustomerId;
            obj.DateStatusDK = model.DateStatusDK;
            obj.DCLHe = model.DCLHe;
            obj.DCTDTu = model.DCTDTu;
            obj.DDanh = model.DDanh;
            obj.HTUDTToan = model.HTUDTToan;
            obj.MCQTQLy = model.MCQTQLy;
            obj.ModifiedBy = model.ModifiedBy;
            obj.NLap = model.NLap ?? Now;
            obj.NLHe = model.NLHe;
            // No status check applies in this overload, so the model can set Status to any value;
            // a null becomes 0.
            obj.Status = model.Status ?? 0;
            obj.StatusDK = model.StatusDK ?? 0;
            obj.TCCCDVu = model.TCCCDVu;
            obj.TCCNPHanh = model.TCCNPHanh;
            obj.TPHanh = model.TPHanh;
            obj.TQTCCCap = model.TQTCCCap;
            obj.UpdateDate = Now;
            declarationPersonalIncomeTaxDAL.Update(obj);
            SaveChanges();
        }

        /// <summary>
        /// Only a declaration of the given customer with Status 0 or below can be deleted; anything
        /// above 0 throws. The join rows are removed before the declaration, and both are committed
        /// by one SaveChanges.
        /// </summary>
        public void DeleteDeclaration(int id,int CustomerId)
        {
            DeclarationPersonalIncomeTax obj = declarationPersonalIncomeTaxDAL.GetAll().Where(e => e.Id == id && e.CustomerId ==CustomerId).FirstOrDefault();
            if (obj == null)
            {
                throw new BusinessException("Không tìm thấy thông tin tờ khai");
            }

            if (obj.Status > 0)
            {
                throw new BusinessException("Không thể xóa tờ khai khác trạng thái mới tạo");
            }

            // The join rows are enumerated and deleted one by one so the declaration no longer has
            // certificate links when it is removed.
            var delDetails = personIncomeTaxDeclarationCertificateDAL.GetAll().Where(e => e.DeclarationPersonalIncomeTaxId == obj.Id);
            foreach (var det in delDetails)
            {
                personIncomeTaxDeclarationCertificateDAL.Delete(det);
            }

            declarationPersonalIncomeTaxDAL.Delete(obj);
            declarationPersonalIncomeTaxDAL.Delete(obj);

            SaveChanges();
        }





        /// <summary>
        /// Loads the declaration through GetDeclarationPersonIncomeTaxById, so the formatted
        /// certificate dates and the Certs list come from there. Only a declaration at Status 0 is
        /// turned into XML: a missing one throws the not-found message and any other status throws
        /// the cannot-update message. The object tree is serialized without namespaces, an Id
        /// attribute is added to DLTKhai, and the text then goes through XMLHelper.
        /// </summary>
        public string GenerateDeclarationXML(int Id, int CustomerId)
        {
            var query = declarationPersonalIncomeTaxDAL.GetAll();
            if (CustomerId > 0)
            {
                query = query.Where(x => x.CustomerId == CustomerId);
            }

            if (Id > 0)
            {
                query = query.Where(x => x.Id == Id);
            }


            var declareINdb = GetDeclarationPersonIncomeTaxById(Id, CustomerId);


            var xmlTKhaiTNCN = new TKhaiTNCN();
            if (declareINdb != null && declareINdb.Status == 0)
            {
                xmlTKhaiTNCN.DLTKhai = new DLTKhaiTNCN();
                xmlTKhaiTNCN.DLTKhai.TTChung = new TTChungTNCN();
                xmlTKhaiTNCN.DLTKhai.TTChung.PBan = "2.0.1";
                xmlTKhaiTNCN.DLTKhai.TTChung.MSo = declareINdb.MSo;
                xmlTKhaiTNCN.DLTKhai.TTChung.Ten = declareINdb.Ten;
                // Numeric fields are written with ToString, so the XML carries their plain numeric
                // text.
                xmlTKhaiTNCN.DLTKhai.TTChung.HThuc = declareINdb.HThuc.ToString();
                xmlTKhaiTNCN.DLTKhai.TTChung.TNNT = declareINdb.TNNT;
                xmlTKhaiTNCN.DLTKhai.TTChung.MST = declareINdb.MST;
                xmlTKhaiTNCN.DLTKhai.TTChung.CQTQLy = declareINdb.CQTQLy;
                xmlTKhaiTNCN.DLTKhai.TTChung.MCQTQLy = declareINdb.MCQTQLy;
                xmlTKhaiTNCN.DLTKhai.TTChung.NLHe = declareINdb.NLHe;
                xmlTKhaiTNCN.DLTKhai.TTChung.DCLHe = declareINdb.DCLHe;
                xmlTKhaiTNCN.DLTKhai.TTChung.DCTDTu = declareINdb.DCTDTu;
                xmlTKhaiTNCN.DLTKhai.TTChung.DTLHe = declareINdb.DTLHe;
                xmlTKhaiTNCN.DLTKhai.TTChung.DCTDTu = declareINdb.DCTDTu;
                xmlTKhaiTNCN.DLTKhai.TTChung.CCu = declareINdb.CCu;
                xmlTKhaiTNCN.DLTKhai.TTChung.DDanh = declareINdb.DDanh;
                // NLap uses dashes, day-month-year, while the certificate dates below keep the
                // slash format with time; .Value needs NLap set, which InsertDeclaration always
                // does.
                xmlTKhaiTNCN.DLTKhai.TTChung.NLap = declareINdb.NLap.Value.ToString("dd-MM-yyyy");
                xmlTKhaiTNCN.DLTKhai.NDTKhai = new NDTKhaiTNCN();

                xmlTKhaiTNCN.DLTKhai.NDTKhai.HTCTKTru = new HTCTKTruTNCN();
                xmlTKhaiTNCN.DLTKhai.NDTKhai.HTCTKTru.TCCNPHanh = declareINdb.TCCNPHanh.ToString();
                xmlTKhaiTNCN.DLTKhai.NDTKhai.HTGui = new HTGuiTNCN();

                xmlTKhaiTNCN.DLTKhai.NDTKhai.HTGui.CTTDTu = declareINdb.CTTDTu.ToString();
                xmlTKhaiTNCN.DLTKhai.NDTKhai.HTGui.CDVCong = declareINdb.CDVCong.ToString();
                xmlTKhaiTNCN.DLTKhai.NDTKhai.HTGui.HTUDTToan = declareINdb.HTUDTToan.ToString();
                xmlTKhaiTNCN.DLTKhai.NDTKhai.HTGui.TCCCDVu = declareINdb.TCCCDVu.ToString();

                xmlTKhaiTNCN.DLTKhai.NDTKhai.LHSDung = new LHSDungTNCN();
                xmlTKhaiTNCN.DLTKhai.NDTKhai.LHSDung.TPHanh = declareINdb.TPHanh.ToString();
                xmlTKhaiTNCN.DLTKhai.NDTKhai.LHSDung.TQTCCCap = declareINdb.TQTCCCap.ToString();
                xmlTKhaiTNCN.DLTKhai.NDTKhai.DSCTSSDung = new DSCTSSDungTNCN();
                // STT counts from 1 in list order, so three certificates get 1, 2 and 3.
                var i = 1;
                foreach (var cer in declareINdb.Certs)
                {
                    var ctsTNCN = new CTSTNCN();
                    // IssuedType goes out as its numeric text; TNgay and DNgay reuse the strings
                    // already formatted in GetDeclarationPersonIncomeTaxById.
                    ctsTNCN.HThuc = cer.IssuedType.ToString();
                    ctsTNCN.TNgay = cer.IssuedDateString;
                    ctsTNCN.DNgay = cer.ExpireDateString;
                    ctsTNCN.STT = i.ToString();
                    ctsTNCN.Seri = cer.SerialNumber;
                    ctsTNCN.TTChuc = cer.IssuerName;

                    xmlTKhaiTNCN.DLTKhai.NDTKhai.DSCTSSDung.CTS.Add(ctsTNCN);
                    i++;
                }
            }
            else
            {
                throw new BusinessException(declareINdb == null ? "Không tìm thấy thông tin tờ khai" : "Không thể cập nhật tờ khai!");
            }


            // UTF8StringWriter reports UTF-8, so the serializer writes encoding="utf-8" in the XML
            // declaration instead of the UTF-16 that a plain StringWriter reports.
            using (var sw = new UTF8StringWriter())
            {
                var serializer = new XmlSerializer(xmlTKhaiTNCN.GetType());
                var xd = new XmlDocument();
                var settings = new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(true),
                    Indent = false,
                    OmitXmlDeclaration = false,
                    NewLineHandling = NewLineHandling.None
                };

                var ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // its default xsi and xsd namespace declarations to the root.
                ns.Add("", "");
                using (var writer = XmlWriter.Create(sw, settings))
                {
                    serializer.Serialize(sw, xmlTKhaiTNCN, ns);
                }
                // The text is loaded into an XmlDocument so the Id attribute can be added after
                // serialization.
                xd.LoadXml(sw.ToString());

                // Takes the first DLTKhai element, which always exists here because DLTKhai was
                // created above.
                XmlNode element = xd.GetElementsByTagName("DLTKhai")[0];
                XmlAttribute attribute = xd.CreateAttribute("Id");
                attribute.Value = "DLTKhai";
                element.Attributes.Append(attribute);

                // The serialized document with the added attribute is handed to XMLHelper, and its
                // Text is the value returned.
                XMLHelper helper = new XMLHelper(xd.OuterXml, true, true);
                return helper.Text;
            }
        }

        /// <summary>
        /// Looks the declaration up by Id alone, without a customer filter. Passing XML is allowed
        /// only while Status is 0. The new status comes from CheckSignDeclarationTNCN: its result
        /// has the form "message,status", and anything longer than two characters means a rejection
        /// message is present.
        /// </summary>
        public void UpdateDeclaration(int Id, string xml = "", int status = 0)
        {
            var declare = this.declarationPersonalIncomeTaxDAL.GetAll()
                            .Where(e => e.Id == Id).FirstOrDefault();

            if (!string.IsNullOrEmpty(xml) && declare.Status != 0)
            {
                throw new BusinessException("Không thể cập nhật tờ khai!");
            }

            // Acceptance returns ",2", which is exactly two characters and lands in the else
            // branch with status 2. A rejection returns, for example, "<message>,3": splitting on
            // the comma gives the message for MTLoi and 3 for the status, which works because none
            // of the three messages contains a comma.
            var tmp = this.CheckSignDeclarationTNCN(Id);
            if (tmp.Length > 2)
            {
                var arrTmp = tmp.Split(',');
                status = CGlobal.ToInt(arrTmp[1]);
                declare.MTLoi = arrTmp[0];
            }
            else
            {
                status = 2;
            }

            // Saved even when empty, so a call with the default xml clears any stored XML; MTLoi
            // changes only on rejection.
            declare.XML = xml;
            declare.Status = status;
            declare.DateStatusDK = Now;
            this.declarationPersonalIncomeTaxDAL.Update(declare);
            this.SaveChanges();
        }

        /// <summary>
        /// Compares the declaration with every other declaration that has the same MST, across all
        /// customers, and counts those with HThuc 1 at each of Status 4, 2, 3, 5 and 6. The
        /// resulting state picks a message and "3", or for state 0 an empty message and "2". With
        /// no other declaration for the MST, or with an HThuc other than 1 or 2, the state stays 0
        /// and the result is ",2".
        /// </summary>
        public string CheckSignDeclarationTNCN(int id = 0)
        {
            var mess = "";
            var status = "3";

            var query = this.declarationPersonalIncomeTaxDAL.GetAll();
            var current_bll = query.Where(s => s.Id == id).FirstOrDefault();

            var other_declare_dksudung = query.Where(s => s.Id != id && s.MST == current_bll.MST)
                                        .ToList();

            int count = other_declare_dksudung.Where(s => s.Status == 4 && s.HThuc == 1)
                        .Count();

            int count_dk_moi_chapnhan = other_declare_dksudung.Where(s => s.Status == 2 && s.HThuc == 1)
                        .Count();

            int count_dk_moi_xulyhs = other_declare_dksudung.Where(s => s.Status == 3 && s.HThuc == 1)
                        .Count();

            int count_dk_thaydoi_chapnhan = other_declare_dksudung.Where(s => s.Status == 5 && s.HThuc == 1)
                        .Count();
            
            int count_dk_thaydoi_xulyhs = other_declare_dksudung.Where(s => s.Status == 6 && s.HThuc == 1)
                        .Count();

            var state_declare = 0;
            // Example: the current declaration has HThuc 2 and one other declaration has HThuc 1
            // and Status 3. No HThuc 2 declaration is at Status 2, count and count_dk_moi_chapnhan
            // are 0, and count_dk_moi_xulyhs is 1, so the state is 3 and the result is the third
            // message followed by ",3".
            if (other_declare_dksudung.Count() > 0)
            {
                // For HThuc 1 the outcome is state 1 if another HThuc 1 declaration is at Status
                // 4, state 2 if one is at Status 2, and state 0 otherwise; state 3 cannot come
                // from this branch.
                if (current_bll.HThuc == 1)
                {
                    if (count > 0)
                    {
                        // đăng ký có DK sử dụng trước đó sẽ không dc chấp nhận
                        state_declare = 1;
                    }
                    else if(count_dk_moi_chapnhan > 0)
                    {
                        state_declare = 2;
                    }
                    else if(count_dk_moi_xulyhs >0 || count_dk_thaydoi_xulyhs >0)
                    {
                        state_declare = 0; // đang xử lý đồng ý tờ khai khác
                    }
                    else if(count_dk_thaydoi_chapnhan > 0 || count == 0)
                    {
                        state_declare = 0;
                    }
                }
                else if (current_bll.HThuc == 2)
                {
                    if (other_declare_dksudung.Where(s => s.Status == 2 && s.HThuc == 2).Count() > 0)
                    {
                        state_declare = 2;
                    }
                    else if(count > 0)
                    {
                        state_declare = 0; // đang xử lý đồng ý tờ khai khác
                    }
                    else if(count_dk_moi_chapnhan > 0)
                    {
                        state_declare = 2;
                    }
                    else if(count_dk_moi_xulyhs >0 || count_dk_thaydoi_chapnhan > 0)
                    {
                        state_declare = 3;
                    }
                    else if(count_dk_thaydoi_xulyhs >0)
                    {
                        state_declare = 0;
                    }
                }
            }
            // 1 – Đã tồn tại tờ khai đăng ký sử dụng chứng từ khấu trừ thuế TNCN 
            if (state_declare == 1)
            {
                mess = "Đã tồn tại tờ khai đăng ký sử dụng chứng từ khấu trừ thuế TNCN khác của người nộp thuế đã được chấp thuận";
            }
            // 2 – Đang xử lý tờ khai đăng ký / thay đổi thông tin của NNT
            else if(state_declare == 2)
            {
                mess = "Đang xử lý tờ khai đăng ký / thay đổi thông tin của NNT";
            }
            // 3 – Người nộp thuế chưa đăng ký sử dụng chứng từ khấu trừ thuế TNCN
            else if (state_declare == 3)
            {
                mess = "Người nộp thuế chưa đăng ký sử dụng chứng từ khấu trừ thuế TNCN";
            }
            // 0 - chấp nhận tờ khai
            else
            {
                status = "2";
                mess = "";
            }
            // The comma separator is what UpdateDeclaration splits on.
            return mess + "," + status;
        }

        /// <summary>
        /// Reads the Taxcode of the model's customer and parses each certificate string, as ASCII
        /// bytes, with X509Certificate2. A subject that contains the tax code, and not the tax code
        /// followed by "-", passes. Any other subject must contain model.MST. Example: with tax
        /// code 123, a subject containing "123" passes, and one containing "123-001" passes only if
        /// MST occurs in it. The first failing certificate throws with its serial number.
        /// </summary>
        private void ValidateDeclaration(DeclarationPersonalIncomeTaxModel model)
        {
            
            string taxCode = customerDAL.GetAll().Where(e => e.Id == model.CustomerId).FirstOrDefault().Taxcode;
            for (int i = 0; i < model.Certs.Count; i++)
            {
                byte[] bteArr = System.Text.Encoding.ASCII.GetBytes(model.Certs[i].Certificate);
                // Loaded by the constructor: Import throws PlatformNotSupportedException on Mono.
                X509Certificate2 cert = new X509Certificate2(bteArr);
                if (!cert.Subject.Contains(taxCode) || cert.Subject.Contains(taxCode + "-"))
                {
                    if (!cert.Subject.Contains(model.MST))
                    {
                        throw new BusinessException(string.Format("Serial {0} không phù hợp!", cert.SerialNumber));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the customer's certificates, narrowed to one branch when branchId is above 0.
        /// With isActive, only rows with Status 1 that expire after Now are returned; with isActive
        /// false, expired and inactive ones are included too. The rows are loaded before mapping,
        /// so the mapper works on entities in memory.
        /// </summary>
        public List<CertificateModel> GetListCertificate(int CustomerId, int branchId = 0, bool isActive = true)
        {
            var targetQuery = signCerDAL.GetAll()
                .Where(e => e.CustomerId == CustomerId);
            if (branchId > 0)
            {
                targetQuery = targetQuery.Where(e => e.BranchId == branchId);
            }

            if (isActive == true)
            {
                targetQuery = targetQuery.Where(c => c.ExpireDate > Now && c.Status == 1);
            }
            var query = targetQuery.ToList();
            return mapper.Map<List<tblSignCer>, List<CertificateModel>>(query);
        }

        /// <summary>
        /// Lists declarations whose NLap falls in the range and whose Status is above 1. Empty
        /// dates fall back to wide fixed bounds, and a non-empty TaxCode restricts results to the
        /// customer found for it.
        /// </summary>
        public List<DeclarationPersonalIncomeTaxModel> GetDeclarationsByDate(string FromDate, string ToDate, string TaxCode, string Status)
        {
            var cus = new CustomerBLL().GetCustomerByTaxCode(TaxCode);
            // An unknown tax code gives customerId 0, so the customer filter below then compares
            // CustomerId with 0 instead of being skipped.
            var customerId = cus == null ? 0 : cus.Id;
            string s_fromDate = string.IsNullOrEmpty(FromDate) ? "2000-01-01" : FromDate;
            var fromDate = CGlobal.ToDateTime(s_fromDate);
            string s_toDate = string.IsNullOrEmpty(ToDate) ? "3000-01-01" : ToDate;
            // Adding one day and subtracting one second makes the end date inclusive: a ToDate
            // parsed as midnight becomes 23:59:59 of that same day.
            var toDate = CGlobal.ToDateTime(s_toDate).AddDays(1).AddSeconds(-1);

            var query = declarationPersonalIncomeTaxDAL.GetAll().Where(e => fromDate <= e.NLap && e.NLap <= toDate && e.Status>1);
            if (!string.IsNullOrEmpty(TaxCode))
            {
                query = query.Where(e => e.CustomerId == customerId);
            }

            // "0" means any status above 1; any other value is converted by CGlobal.ToInt and
            // matched exactly.
            if (Status != "0")
            {
                var statusInt = CGlobal.ToInt(Status);
                query = query.Where(s => s.Status == statusInt);
            }

            var data = query
                  .Select(y => new DeclarationPersonalIncomeTaxModel()
                  {
                      Id = y.Id,
                      CustomerId = y.CustomerId,
                      DeclarationNo = y.DeclarationNo,
                      MSo = y.MSo,
                      Ten = y.Ten,
                      HThuc = y.HThuc,
                      TNNT = y.TNNT,
                      MST = y.MST,
                      CQTQLy = y.CQTQLy,
                      MCQTQLy = y.MCQTQLy,
                      NLHe = y.NLHe,
                      DCLHe = y.DCLHe,
                      DCTDTu = y.DCTDTu,
                      DTLHe = y.DTLHe,
                      CCu = y.CCu,
                      DDanh = y.DDanh,
                      NLap = y.NLap,
                      TCCNPHanh = y.TCCNPHanh,
                      TPHanh = y.TPHanh,
                      TQTCCCap = y.TQTCCCap,
                      CTTDTu = y.CTTDTu,
                      CDVCong = y.CDVCong,
                      HTUDTToan = y.HTUDTToan,
                      TCCCDVu = y.TCCCDVu,
                      Status = y.Status,
                      StatusDK = y.StatusDK,
                      XML = y.XML,
                      CreateDate = y.CreateDate,
                      UpdateDate = y.UpdateDate,
                      DateStatusDK = y.DateStatusDK,
                      CreateBy = y.CreateBy,
                      ModifiedBy = y.ModifiedBy,
                      MTLoi = y.MTLoi

                  }).ToList();

            return data;
        }

        /// <summary>
        /// Turns a Code and THop pair into a declaration status. For Code 102, THop 1 or 3 gives 2
        /// and THop 2 or 4 gives 3. For Code 103, THop 1 gives 4 and THop 2 gives 5. Any other pair
        /// leaves -1, which is passed on as it is. Success returns "non-error" and a
        /// BusinessException returns its message, but int.Parse failing on THop is not caught here.
        /// </summary>
        public string UpdateDeclarationStatus(int Code = 0, string MTDTChieu = null, string THop = null, string MLoi = "")
        {
            // The receive time is DateTime.Now, not the base class's Now used elsewhere in this
            // class.
            var tGNhan = DateTime.Now;
            var mTDTChieu = MTDTChieu;
            var tHop = int.Parse(THop);
            var mLoi = MLoi;
            var tHopChung = -1;
            if (Code == 102)
            {
                switch (tHop)
                {
                    case 1:
                    case 3:
                        tHopChung = 2;
                        break;
                    case 2:
                    case 4:
                        tHopChung = 3;
                        break;
                }
            }

            if (Code == 103)
            {
                switch (tHop)
                {
                    case 2:
                        tHopChung = 5;
                        break;
                    case 1:
                        tHopChung = 4;
                        break;
                }
            }

            try
            {
                //tự động cap nhat trang thai
                var xML = mLoi;
                // MLoi is passed as the error text MTa, and the XML argument is empty so the
                // stored XML is kept.
                this.UpdateStatusDeclarationResult(mTDTChieu, tHopChung, tGNhan, xML, "", Code, "");
                return "non-error";
            }
            catch (BusinessException ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Always filters on customerId, and a status of -1 means no status filter. Rows are
        /// ordered by NLap, newest first. total is counted after the filters and before paging:
        /// with 45 matches, skip 20 and take 10, total is 45 and the rows are the 21st to the 30th.
        /// A skip or take of 0 applies no paging, so take 0 returns all remaining rows. The query
        /// runs only when the caller enumerates it.
        /// </summary>
        public IQueryable<DeclarationPersonalIncomeTaxModel> GetDeclarationWithPaging(out int total, int skip = 0, int take = 0, DateTime? fromDate = null, DateTime? toDate = null, decimal status = -1, int customerId = 0, int id = 0)
        {
            var query = declarationPersonalIncomeTaxDAL.GetAll()
                .Where(e => e.CustomerId == customerId);
            if (fromDate.HasValue)
            {
                query = query.Where(declare => declare.NLap >= fromDate);
            }

            if (toDate.HasValue)
            {
                query = query.Where(declare => declare.NLap <= toDate);
            }

            if (status > -1)
            {
                query = query.Where(declare => declare.Status == status);
            }

            if (id > 0)
            {
                query = query.Where(declare => declare.Id == id);
            }
            
            query = query.OrderByDescending(declare => declare.NLap);
            total = query.Select(e => e.Id).Count();
            if (skip > 0)
            {
                query = query.Skip(skip);
            }

            if (take > 0)
            {
                query = query.Take(take);
            }

            var data = query
                    .Select(y => new DeclarationPersonalIncomeTaxModel()
                    {
                        Id = y.Id,
                        CustomerId = y.CustomerId,
                        DeclarationNo = y.DeclarationNo,
                        MSo = y.MSo,
                        Ten = y.Ten,
                        HThuc = y.HThuc,
                        TNNT = y.TNNT,
                        MST = y.MST,
                        CQTQLy = y.CQTQLy,
                        MCQTQLy = y.MCQTQLy,
                        NLHe = y.NLHe,
                        DCLHe = y.DCLHe,
                        DCTDTu = y.DCTDTu,
                        DTLHe = y.DTLHe,
                        CCu = y.CCu,
                        DDanh = y.DDanh,
                        NLap = y.NLap,
                        TCCNPHanh = y.TCCNPHanh,
                        TPHanh = y.TPHanh,
                        TQTCCCap = y.TQTCCCap,
                        CTTDTu = y.CTTDTu,
                        CDVCong = y.CDVCong,
                        HTUDTToan = y.HTUDTToan,
                        TCCCDVu = y.TCCCDVu,
                        Status = y.Status,
                        StatusDK = y.StatusDK,
                        XML = y.XML,
                        CreateDate = y.CreateDate,
                        UpdateDate = y.UpdateDate,
                        DateStatusDK = y.DateStatusDK,
                        CreateBy = y.CreateBy,
                        ModifiedBy = y.ModifiedBy,
                        MTLoi = y.MTLoi

                    });

            return data;
        }

        /// <summary>
        /// MTDTChieu starting with a digit is read as the declaration id directly; otherwise the
        /// message whose MTDGoc equals it supplies the id through ObjID. An empty MTDTChieu throws
        /// from char.IsNumber before any lookup. Changes are applied only for Code 102 or 103 while
        /// the stored Status is below 4, so a declaration already at 4 or above keeps its state and
        /// nothing is saved.
        /// </summary>
        public void UpdateStatusDeclarationResult(string MTDTChieu = "", int THop = 0, DateTime? TGNhan = null, string MTa = "", string XML = "", int Code = 0, string MCCQT = null)
        {
            var objId = 0;
            //mã thông điệp gửi

            if (char.IsNumber(MTDTChieu, 0))
            {
                objId = CGlobal.ToInt(MTDTChieu);
            }

            else
            {
                var message = messageDAL.GetAll().FirstOrDefault(e => e.MTDGoc == MTDTChieu);
                if (message == null)
                {
                    throw new BusinessException("Không tìm thấy thông điệp gốc");
                }

                objId = int.Parse(message.ObjID);
            }

            var query = declarationPersonalIncomeTaxDAL.GetAll();
            var declare = query.FirstOrDefault(s => s.Id == objId);
            if (declare == null)
            {
                throw new BusinessException("Không tìm thấy tờ khai");
            }

            if ((Code == 102 || Code == 103) && declare.Status < 4)
            {
                declare.Status = THop;
                declare.DateStatusDK = TGNhan;
                declare.MTLoi = MTa;
                // A blank XML keeps the stored document; MTLoi is always replaced, even with an
                // empty string.
                if (!string.IsNullOrWhiteSpace(XML))
                {
                    declare.XML = XML;
                }

                declarationPersonalIncomeTaxDAL.Update(declare);
             
                // Status 4 on this declaration moves every other declaration of the same customer
                // at Status 4 to 6, so at most this one stays at 4. Notices with Status 2 that
                // point at those earlier declarations are re-pointed to this one.
                if (THop == 4)
                {
                    var prevDeclares = query.Where(e => e.Id != declare.Id && e.CustomerId == declare.CustomerId && e.Status == 4).ToList();
                    if (prevDeclares.Count > 0)
                    {
                        int[] prevDeclareIds = prevDeclares.Select(e => e.Id).ToArray();
                        foreach (var pd in prevDeclares)
                        {
                            pd.Status = 6;
                            declarationPersonalIncomeTaxDAL.Update(pd);
                        }
                        // A null declaration link is compared as 0, so it matches no earlier
                        // declaration id.
                        var cashRegisterInvoiceNotice = PersonIncomeTaxNoticeIssuedDAL.GetAll().Where(e => e.Status == 2 && prevDeclareIds.Contains(e.DeclarationPersonalIncomeTaxId??0)).ToList();
                        foreach (var crn in cashRegisterInvoiceNotice)
                        {
                            crn.DeclarationPersonalIncomeTaxId = declare.Id;
                            PersonIncomeTaxNoticeIssuedDAL.Update(crn);
                        }
                    }
                }

                // One SaveChanges commits the status change, the older declarations and the moved
                // notices together.
                this.SaveChanges();
            }
        }

        /// <summary>
        /// A StringWriter whose Encoding reports UTF-8; XmlSerializer writes this encoding name
        /// into the XML declaration.
        /// </summary>
        public class UTF8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }

}
