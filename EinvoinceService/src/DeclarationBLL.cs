/*
 * Manages tax registration declarations for customers: reading them as projected models, listing
 * them with filters and 50-row pages, creating, updating and deleting them, and building their
 * XML. Each declaration is tied to the customer's stored signing certificates through
 * DeclarationCertificates link rows, matched by serial number and rebuilt on every update. Insert
 * and update first run ValidateDeclaration, which checks each submitted certificate's subject
 * against the customer's tax code, then stage changes through several DAL objects and commit them
 * with one SaveChanges call. GenerateDeclarationXML reads a declaration through GetDeclaration,
 * maps it to the TKhai structure and serializes it with an Id attribute added to DLTKhai.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using Einvoince.Domain.XML.TT78.TKhai;
using Library;
using Library.Encryption;
using log4net;
using Newtonsoft.Json;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Einvoince.Service
{
    public partial class DeclarationBLL : BLLBase
    {
        /// <summary>
        /// Data-access objects for declarations and related tables; the constructor builds each one
        /// on the base class's DatabaseFactory, and the write methods below stage changes through
        /// several of them before a single SaveChanges call.
        /// </summary>
        ItblCustomerDAL customerDAL;
        IDeclarationDAL declarationDAL;
        IDelegateDeclarationDAL delegateDeclarationDAL;
        ItblSignCerDAL signCerDAL;
        IDeclaration300DAL _declaration300DAL;
        IDeclaration300DetailDAL _declaration300DetailDAL;
        IDeclaration400DAL _declaration400DAL;
        ItblIvoiceDAL invoiceDAL;
        ItblIvoiceDetailDAL invoiceDetailDAL;
        ItblAdjustedInvoiceDAL adjustedInvoiceDAL;
        ItblInvoiceReplaceDAL replaceInvoiceDAL;
        IDeclarationCertificatesDAL declarationCertificateDAL;
        IMessageDAL _messageDAL;
        ItblNoticeissuedDAL noticeDAL;
        ItblNoticeissuedDAL noticeissuedDAL;
        ICQThueDAL _CQTDAL;
        IDeclaration400InvoiceDAL _declaration400InvoiceDAL;
        IDeclaration400ProductDAL _declaration400ProductDAL;
        /// <summary>
        /// The connection string, empty by default, is passed unchanged to BLLBase; every DAL field
        /// is assigned here, so none is null once construction ends.
        /// </summary>
        public DeclarationBLL(string connectionString = "") : base(connectionString)
        {
            customerDAL = new tblCustomerDAL(DatabaseFactory);
            declarationDAL = new DeclarationDAL(DatabaseFactory);
            delegateDeclarationDAL = new DelegateDeclarationDAL(DatabaseFactory);
            signCerDAL = new tblSignCerDAL(DatabaseFactory);
            _declaration300DAL = new Declaration300DAL(DatabaseFactory);
            _declaration300DetailDAL = new Declaration300DetailDAL(DatabaseFactory);
            _declaration400DAL = new Declaration400DAL(DatabaseFactory);
            invoiceDAL = new tblIvoiceDAL(DatabaseFactory);
            invoiceDetailDAL = new tblIvoiceDetailDAL(DatabaseFactory);
            adjustedInvoiceDAL = new tblAdjustedInvoiceDAL(DatabaseFactory);
            replaceInvoiceDAL = new tblInvoiceReplaceDAL(DatabaseFactory);
            declarationCertificateDAL = new DeclarationCertificatesDAL(DatabaseFactory);
            _messageDAL = new MessageDAL(DatabaseFactory);
            noticeDAL = new tblNoticeissuedDAL(DatabaseFactory);
            _CQTDAL = new CQThueDAL(DatabaseFactory);
            noticeissuedDAL = new tblNoticeissuedDAL(DatabaseFactory);
            _declaration400InvoiceDAL = new Declaration400InvoiceDAL(DatabaseFactory);
            _declaration400ProductDAL = new Declaration400ProductDAL(DatabaseFactory);
        }

        /// <summary>
        /// Returns an unexecuted query scoped to one customer, so callers can add filters or paging
        /// before it runs; a status or id of zero or less means no filter on that column, e.g.
        /// status 0 and id 0 give all of the customer's declarations.
        /// </summary>
        public IQueryable<DeclarationModel> GetDeclarations(int CustomerId, int status = 0, int id = 0)
        {
            var query = declarationDAL.GetAll().Where(e => e.CustomerId == CustomerId);
            if (status > 0)
            {
                query = query.Where(e => e.Status == status);
            }
            if (id > 0)
            {
                query = query.Where(e => e.Id == id);
            }
            // This projection also copies CMTMTTien and MCCQT, which the listing projection in
            // GetCustomerDeclarations leaves unset.
            return query.Select(e => new DeclarationModel
            {
                Id = e.Id,
                CustomerId = e.CustomerId,
                CBTHop = e.CBTHop,
                CDDu = e.CDDu,
                CDLQTCTN = e.CDLQTCTN,
                CDLTTDCQT = e.CDLTTDCQT,
                CMa = e.CMa,
                CQTQLy = e.CQTQLy,
                CTu = e.CTu,
                DCLHe = e.DCLHe,
                DCTDTu = e.DCTDTu,
                DDanh = e.DDanh,
                DTLHe = e.DTLHe,
                HDBHang = e.HDBHang,
                HDBHDTQGia = e.HDBHDTQGia,
                HDBTSCong = e.HDBTSCong,
                HDGTGT = e.HDGTGT,
                HDKhac = e.HDKhac,
                HThuc = e.HThuc,
                KCMa = e.KCMa,
                LDKUNhiem = e.LDKUNhiem,
                MCQTQLy = e.MCQTQLy,
                MSo = e.MSo,
                MST = e.MST,
                NLap = e.NLap,
                NLHe = e.NLHe,
                NNTDBKKhan = e.NNTDBKKhan,
                NNTKTDNUBND = e.NNTKTDNUBND,
                Ten = e.Ten,
                TNNT = e.TNNT,
                DeclarationNo = e.DeclarationNo,
                Status = e.Status,
                DateStatusDK = e.DateStatusDK,
                MTLoi = e.MTLoi,
                CMTMTTien = e.CMTMTTien,
                MCCQT = e.MCCQT
            });
        }
        /// <summary>
        /// Lists declarations of all customers with optional filters, returns the filtered count
        /// through total and, unless Export is true, only one 50-row page ordered by DateStatusDK,
        /// newest first.
        /// </summary>
        public List<DeclarationModel> GetCustomerDeclarations(out int total, int page, string Taxcode = "", DateTime? FromDate = null, DateTime? ToDate = null, int Status = -1, int CQT = 0, bool Export = false)
        {
            var query = declarationDAL.GetAll();
            if (!string.IsNullOrEmpty(Taxcode))
            {
                // Taxcode is a substring match, so several customers can match; their ids are
                // loaded first and the declaration query filters on that array.
                int[] customerIds = customerDAL.GetAll().Where(e => e.Taxcode.Contains(Taxcode)).Select(e => e.Id).ToArray();
                query = query.Where(e => customerIds.Contains(e.CustomerId));
            }
            // Missing dates default to today from midnight up to now, but the date range only
            // takes effect when a status is given.
            if (FromDate == null)
            {
                FromDate = Now.Date;
            }
            if (ToDate == null)
            {
                ToDate = Now;
            }
            if (Status != -1)
            {
                query = query.Where(e => e.Status == Status);
            }
            // Widens ToDate to the last millisecond of its day so the whole day is included: a
            // ToDate at 09:00 becomes 23:59:59.999 of that day.
            ToDate = ToDate?.Date.AddDays(1).AddMilliseconds(-1);
            // With Status -1 no date range is applied at all; Status 2 or higher filters on
            // DateStatusDK, lower statuses filter on NLap.
            if (Status > -1)
            {
                query = query.Where(e => e.Status == Status);
                if (Status >= 2)
                {
                    query = query.Where(e => e.DateStatusDK >= FromDate && e.DateStatusDK <= ToDate);
                }
                else
                {
                    query = query.Where(e => e.NLap >= FromDate && e.NLap <= ToDate);
                }
            }
            if (CQT > 0)
            {
                // Takes the tax office whose Id is CQT plus the offices whose ParentId is CQT, one
                // level only; ids are compared as strings, so CQT 5 matches Id "5" and ParentId
                // "5".
                string[] arrId = _CQTDAL.GetAll().Where(e => e.Id == CQT.ToString() || e.ParentId == CQT.ToString()).Select(e => e.Id).ToArray();
                query = query.Where(e => arrId.Contains(e.MCQTQLy));
            }
            // Counted before paging, so total is the full number of matches, not the page size.
            total = query.Count();
            if (!Export)
            {
                // page is 1-based and must be at least 1: page 3 skips 100 rows and takes the next
                // 50.
                query = query.OrderByDescending(e => e.DateStatusDK).Skip((page - 1) * 50).Take(50);
            }
            return query.Select(e => new DeclarationModel
            {
                Id = e.Id,
                CustomerId = e.CustomerId,
                CBTHop = e.CBTHop,
                CDDu = e.CDDu,
                CDLQTCTN = e.CDLQTCTN,
                CDLTTDCQT = e.CDLTTDCQT,
                CMa = e.CMa,
                CQTQLy = e.CQTQLy,
                CTu = e.CTu,
                DCLHe = e.DCLHe,
                DCTDTu = e.DCTDTu,
                DDanh = e.DDanh,
                DTLHe = e.DTLHe,
                HDBHang = e.HDBHang,
                HDBHDTQGia = e.HDBHDTQGia,
                HDBTSCong = e.HDBTSCong,
                HDGTGT = e.HDGTGT,
                HDKhac = e.HDKhac,
                HThuc = e.HThuc,
                KCMa = e.KCMa,
                LDKUNhiem = e.LDKUNhiem,
                MCQTQLy = e.MCQTQLy,
                MSo = e.MSo,
                MST = e.MST,
                NLap = e.NLap,
                NLHe = e.NLHe,
                NNTDBKKhan = e.NNTDBKKhan,
                NNTKTDNUBND = e.NNTKTDNUBND,
                Ten = e.Ten,
                TNNT = e.TNNT,
                DeclarationNo = e.DeclarationNo,
                Status = e.Status,
                DateStatusDK = e.DateStatusDK,
                MTLoi = e.MTLoi,
            }).ToList().Select(e =>
            {
                // Formatting runs after ToList, in memory, because string.Format cannot be
                // translated into the database query; hh with tt gives a 12-hour clock with the
                // current culture's AM/PM designator.
                e.NLapString = string.Format("{0:dd/MM/yyyy}", e.NLap);
                e.DateStatusDKString = string.Format("{0:dd/MM/yyyy hh:mm:ss tt}", e.DateStatusDK);
                return e;
            }).ToList();
        }
        /// <summary>
        /// Loads one declaration with its delegations and certificates; CustomerId 0 skips the
        /// ownership check, and an Id that does not exist or belongs to another customer returns
        /// null.
        /// </summary>
        public DeclarationModel GetDeclaration(int Id, int CustomerId = 0)
        {
            var query = declarationDAL.GetAll().Where(e => e.Id == Id);
            if (CustomerId > 0)
            {
                query = query.Where(e => e.Id == Id && e.CustomerId == CustomerId);
            }
            var declaration = query.FirstOrDefault();
            if (declaration == null)
            {
                return null;
            }
            DeclarationModel model = mapper.Map<Declaration, DeclarationModel>(declaration);
            // Reuses the filtered query to pull the signing certificates linked through
            // DeclarationCertificates, dropping link rows whose certificate is missing.
            var certs = query.SelectMany(e => e.DeclarationCertificates.Where(d => d.DeclarationId == e.Id).Select(c => c.tblSignCer).Where(c => c != null)).ToList();
            model.Delegates = delegateDeclarationDAL.GetAll().Where(e => e.DeclarationId == Id).Select(e =>
                new DelegateDeclarationModel
                {
                    DNgay = e.DNgay,
                    KHHDon = e.KHHDon,
                    DeclarationId = e.DeclarationId,
                    KHMSHDon = e.KHMSHDon,
                    MDich = e.MDich,
                    MST = e.MST,
                    PThuc = e.PThuc,
                    TLHDon = e.TLHDon,
                    TNgay = e.TNgay,
                    TTChuc = e.TTChuc
                }).ToList();
            model.Certs = mapper.Map<List<tblSignCer>, List<CertificateModel>>(certs);
            // Stamps each certificate model with this declaration's Id so callers can tell which
            // declaration it was listed under.
            model.Certs = model.Certs.Select(e =>
            {
                e.DeclarationId = Id;
                return e;
            }).ToList();
            return model;
        }
        /// <summary>
        /// Creates a declaration with Status 0 and links it to the customer's stored certificates
        /// whose serial numbers appear in model.Certs; the returned Id is read after SaveChanges.
        /// </summary>
        public int InsertDeclaration(DeclarationModel model, int UserId)
        {
            ValidateDeclaration(model);
            // The duplicate check needs both Id and CustomerId to match an existing row.
            Declaration dbModel = declarationDAL.GetAll().FirstOrDefault(e => e.Id == model.Id && e.CustomerId == model.CustomerId);
            if (dbModel != null)
            {
                throw new BusinessException("Tờ khai đã tồn tại");
            }
            dbModel = mapper.Map<DeclarationModel, Declaration>(model);
            dbModel.DeclarationCertificates = new List<DeclarationCertificates>();
            dbModel.Status = 0;
            dbModel.DateStatusDK = Now;
            dbModel.CreateBy = UserId;
            dbModel.CreateDate = Now;
            var serial = model.Certs.Select(e => e.SerialNumber).ToList();
            // Only certificates already stored for this customer are linked; a serial in
            // model.Certs with no stored row is skipped without error.
            var certs = signCerDAL.GetAll().Where(e => e.CustomerId == model.CustomerId && serial.Contains(e.SerialNumber)).ToList();
            foreach (var cer in certs)
            {
                // Copies the submitted IssuedType onto the stored certificate; the lookup cannot
                // be null because the certificate was selected by a serial from model.Certs, and
                // if a serial is listed twice the first entry wins.
                cer.IssuedType = model.Certs.FirstOrDefault(e => e.SerialNumber == cer.SerialNumber).IssuedType;
                signCerDAL.Update(cer);
                DeclarationCertificates dc = new DeclarationCertificates
                {
                    tblSignCer = cer,
                    Declaration = dbModel,
                    Date = Now,
                    Status = 1
                };
                declarationCertificateDAL.Add(dc);
            }
            // Link rows reference dbModel by navigation property, so the declaration and its links
            // are written by the same SaveChanges.
            declarationDAL.Add(dbModel);
            SaveChanges();
            return dbModel.Id;
        }
        /// <summary>
        /// Overwrites an existing declaration from the model and replaces its certificate links:
        /// every old link is deleted and links are rebuilt from model.Certs, so an empty Certs list
        /// leaves the declaration with none.
        /// </summary>
        public void UpdateDeclaration(DeclarationModel model, int UserId)
        {
            ValidateDeclaration(model);
            Declaration dbModel = declarationDAL.GetAll().FirstOrDefault(e => e.Id == model.Id && e.CustomerId == model.CustomerId);
            if (dbModel == null)
            {
                throw new BusinessException("Tờ khai không tồn tại");
            }
            // Mapping into the loaded entity rather than a new object keeps the same row, so the
            // changed columns are updated instead of a new declaration being added.
            dbModel = mapper.Map<DeclarationModel, Declaration>(model, dbModel);
            dbModel.ModifiedBy = UserId;
            dbModel.ModifiedDate = Now;
            // Reads the currently linked certificates from the database before any new links are
            // staged below.
            foreach (var cer in declarationDAL.GetAll().Where(e => e.Id == model.Id && e.CustomerId == model.CustomerId).SelectMany(e => e.DeclarationCertificates.Select(c => c.tblSignCer)).ToList())
            {
                declarationCertificateDAL.Delete(e => e.DeclarationId == dbModel.Id && e.CertificateId == cer.Id);
                signCerDAL.Update(cer);
            }
            var serial = model.Certs.Select(e => e.SerialNumber).ToList();
            var certs = signCerDAL.GetAll().Where(e => e.CustomerId == model.CustomerId && serial.Contains(e.SerialNumber)).ToList();
            foreach (var cer in certs)
            {
                cer.IssuedType = model.Certs.FirstOrDefault(e => e.SerialNumber == cer.SerialNumber).IssuedType;
                signCerDAL.Update(cer);
                DeclarationCertificates dc = new DeclarationCertificates
                {
                    tblSignCer = cer,
                    Declaration = dbModel,
                    Date = Now,
                    Status = 1
                };
                declarationCertificateDAL.Add(dc);
            }

            // DateStatusDK is reset on every update, which moves the declaration to the top of the
            // DateStatusDK-ordered listing.
            dbModel.DateStatusDK = Now;
            declarationDAL.Update(dbModel);
            SaveChanges();
        }
        /// <summary>
        /// Link rows are deleted before the declaration itself so no DeclarationCertificates row is
        /// left pointing at it; the certificates themselves stay.
        /// </summary>
        public void DeleteDeclaration(int Id, int CustomerId)
        {
            Declaration declaration = declarationDAL.GetAll().FirstOrDefault(e => e.Id == Id && e.CustomerId == CustomerId);
            if (declaration == null)
            {
                throw new BusinessException("Tờ khai không tồn tại");
            }
            declarationCertificateDAL.Delete(e => e.DeclarationId == declaration.Id);
            declarationDAL.Delete(declaration);
            SaveChanges();
        }
        /// <summary>
        /// Throws a BusinessException naming the serial of the first certificate whose subject does
        /// not fit the customer's tax code.
        /// </summary>
        private void ValidateDeclaration(DeclarationModel model)
        {
            string Taxcode = customerDAL.GetAll().FirstOrDefault(e => e.Id == model.CustomerId).Taxcode;
            // Without LDKUNhiem every certificate must carry the customer's own tax code; with it
            // set, a certificate may instead carry model.MST.
            if (!model.LDKUNhiem.HasValue)
            {
                for (int i = 0; i < model.Certs.Count; i++)
                {
                    // The certificate text is turned into ASCII bytes, so it must be Base64 or PEM
                    // text rather than raw binary.
                    byte[] cert_raw = Encoding.ASCII.GetBytes(model.Certs[i].Certificate);
                    // Loaded by the constructor: Import throws PlatformNotSupportedException on Mono.
                    X509Certificate2 x509 = new X509Certificate2(cert_raw);

                    // A subject containing the tax code followed by a hyphen also fails: with tax
                    // code 0101, a subject holding 0101-002 is rejected even though it contains
                    // 0101.
                    if (!x509.Subject.Contains(Taxcode) || x509.Subject.Contains(Taxcode + "-"))
                    {
                        throw new BusinessException(string.Format("Serial {0} không phù hợp!", x509.SerialNumber));
                    }
                }
            }
            else
            {
                for (int i = 0; i < model.Certs.Count; i++)
                {
                    byte[] cert_raw = Encoding.ASCII.GetBytes(model.Certs[i].Certificate);
                    X509Certificate2 x509 = new X509Certificate2(cert_raw);

                    if (!x509.Subject.Contains(Taxcode) || x509.Subject.Contains(Taxcode + "-"))
                    {
                        // Here a subject that fails the customer tax code test is still accepted
                        // when it contains model.MST.
                        if (!x509.Subject.Contains(model.MST))
                        {
                            throw new BusinessException(string.Format("Serial {0} không phù hợp!", x509.SerialNumber));
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Builds the declaration XML: the model is mapped to TKhai, NLap is replaced by the
        /// current local time, and the certificates are mapped into the CTS list.
        /// </summary>
        public string GenerateDeclarationXML(int Id, int CustomerId)
        {
            DeclarationModel model = GetDeclaration(Id, CustomerId);
            // Uses DateTime.Now directly, unlike the base Now used by the other methods.
            model.NLap = DateTime.Now;
            TKhai tKhai = mapper.Map<DeclarationModel, TKhai>(model);
            tKhai.DLTKhai.NDTKhai.DSCTSSDung.CTS = mapper.Map<List<CertificateModel>, List<CTS>>(model.Certs);

            using (var sww = new UTF8StringWriter())
            using (var writer = XmlWriter.Create(sww, new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(true),
                Indent = false,
                OmitXmlDeclaration = false,
                NewLineHandling = NewLineHandling.None
            }))
            {
                XmlSerializer serializer = new XmlSerializer(tKhai.GetType());
                XmlDocument xmlDocument = new XmlDocument();
                var ns = new XmlSerializerNamespaces();
                // An empty prefix and namespace stop XmlSerializer from adding the xsi and xsd
                // namespace declarations to the root element.
                ns.Add(string.Empty, string.Empty);
                // Serialization writes straight into the UTF8StringWriter; its text is then parsed
                // into xmlDocument so attributes can be added to the tree.
                serializer.Serialize(sww, tKhai, ns);
                xmlDocument.LoadXml(sww.ToString());
                // Only the first DLTKhai element in the serialized output receives the
                // Id="DLTKhai" attribute.
                XmlNode nodeDLTKhai = xmlDocument.GetElementsByTagName("DLTKhai")[0];

                XmlAttribute attributeDLTKhai = xmlDocument.CreateAttribute("Id");
                attributeDLTKhai.Value = "DLTKhai";
                nodeDLTKhai.Attributes.Append(attributeDLTKhai);
                return new XMLHelper(xmlDocument.OuterXml, true, true).Text;
            }
        }
    }
}
