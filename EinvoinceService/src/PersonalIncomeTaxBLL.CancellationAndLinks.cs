/*
 * Reads and updates personal income tax documents for one customer. It can find the newest
 * document that replaces a given one, record or overwrite cancellation details, and undo an
 * adjustment or replacement link between a new document and the original it points to. Lookups of
 * the requested records filter by the customer id, and a record that is not found stops the method
 * with a BusinessException before anything is changed. The write methods load the entities, change
 * them, pass each to its data access Update call and end with one SaveChanges call. A nested
 * StringWriter subclass reports UTF-8 as its encoding.
 */
using System.Linq;
using System.Text;
using Einvoince.Domain;
using Einvoince.DAL;
using AutoMapper;
using Library;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using Einvoince.DAL.Infrastructure;
using Newtonsoft.Json;
using System.Transactions;
using log4net;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;

namespace Einvoince.Service
{
    public partial class PersonalIncomeTaxBLL : BLLBase
    {
        #region Get last personal income tax
        /// <summary>
        /// Returns the newest document that points to id through PITChangeId, or null when none
        /// matches.
        /// </summary>
        public PersonalIncomeTaxModel GetLastReplacedPersonalIncomeTax(long id, int customerId)
        {
            // Matches need the same customer, IsChange 2 and StatusHD 0; ordering by Id descending
            // puts the highest Id first, so matches with Ids 12 and 15 return 15. The projection
            // runs inside the query, and DateOfSign is read from DateStatusDK and SignXmlFile from
            // SignedXML.
            return personalIncomeDAL.GetAll().Where(e => e.PITChangeId == id && e.CustomerId == customerId && e.IsChange == 2 && e.StatusHD == 0)
                .OrderByDescending(od => od.Id)
                 .Select(o => new PersonalIncomeTaxModel
                 {
                     Id = o.Id,
                     CustomerId = o.CustomerId,
                     BranchId = o.BranchId,
                     NoticeissuedId = o.NoticeissuedId,
                     THDon = o.THDon,
                     Pban = o.Pban,
                     MSCTu = o.MSCTu,
                     KHCTu = o.KHCTu,
                     SCTu = o.SCTu,
                     NLap = o.NLap,
                     DateOfSign = o.DateStatusDK,
                     SignXmlFile = o.SignedXML,
                     IvoiceUrl = o.IvoiceUrl,
                     Status = o.Status,
                     StatusHD = o.StatusHD,
                     CusDocTemptCode = o.CusDocTemptCode,
                     DocumentCode = o.DocumentCode,
                     GChu = o.GChu,
                     Notes = o.Notes,
                     CreateBy = o.CreateBy,
                     CreateDate = o.CreateDate,
                     TCTen = o.TCTen,
                     TCMST = o.TCMST,
                     TCDChi = o.TCDChi,
                     TCSDThoai = o.TCSDThoai,
                     NNTTen = o.NNTTen,
                     NNTQTich = o.NNTQTich,
                     NNTCNCTru = o.NNTCNCTru,
                     NNTSDThoai = o.NNTSDThoai,
                     NNTDChi = o.NNTDChi,
                     NNTDCTDTu = o.NNTDCTDTu,
                     NNTMST = o.NNTMST,
                     NNTCMND = o.NNTCMND,
                     NNTNgCCMND = o.NNTNgCCMND,
                     NNTNCCMND = o.NNTNCCMND,
                     Email = o.Email,
                     KTNhap = o.KTNhap,
                     TKTNhap = o.TKTNhap,
                     Thangs = o.Thangs,
                     Nam = o.Nam,
                     BHiemBatBuoc = o.BHiemBatBuoc,
                     TTNCThue = o.TTNCThue,
                     TTNTThue = o.TTNTThue,
                     SThue = o.SThue,
                     STNCDNhan = o.STNCDNhan,
                     IsAdjusted = o.IsAdjusted,
                     IsChange = o.IsChange,
                     PITAdjustedId = o.PITAdjustedId,
                     PITChangeId = o.PITChangeId,
                     AdjustedDate = o.AdjustedDate,
                     ChangedDate = o.ChangedDate,
                     CancelledDate = o.CancelledDate,
                     CancelledReason = o.CancelledReason,
                     UrlPITDelete = o.UrlPITDelete,
                     ExplanationDate = o.ExplanationDate,
                     ContentPITExplanation = o.ContentPITExplanation
                 }).FirstOrDefault();
        }
        #endregion

        #region UpdateCancelleded
        /// <summary>
        /// Only supplied values are written, so repeated calls can fill in fields without clearing
        /// earlier ones.
        /// </summary>
        public void UpdateCancelledPIT(long id, int customerId, string Email, string Content, string Url, int UserId, int Status = 0)
        {
            PersonalIncomeTax pIT = personalIncomeDAL.GetAll().Where(e => e.CustomerId == customerId && e.Id == id).FirstOrDefault();
            if (pIT == null)
            {
                throw new BusinessException("Không tìm thấy chứng từ");
            }
            // The default Status of 0, or any value below 1, leaves the stored status unchanged.
            if (Status > 0)
            {
                pIT.Status = Status;
            }

            // Email, Content (stored as CancelledReason) and Url (stored as UrlPITDelete) are
            // skipped when null, empty or whitespace.
            if (!string.IsNullOrWhiteSpace(Email))
            {
                pIT.Email = Email;
            }
            if (!string.IsNullOrWhiteSpace(Content))
            {
                pIT.CancelledReason = Content;
            }
            if (!string.IsNullOrWhiteSpace(Url))
            {
                pIT.UrlPITDelete = Url;
            }
            // CancelledDate and CancelledBy are set only on the first call, so later calls keep
            // the first time and user. UpdateDate and ModifiedBy always take the current call's
            // values.
            if (!pIT.CancelledDate.HasValue)
            {
                pIT.CancelledDate = Now;
            }

            if (!pIT.CancelledBy.HasValue)
            {
                pIT.CancelledBy = UserId;
            }
            pIT.UpdateDate = Now;
            pIT.ModifiedBy = UserId;

            personalIncomeDAL.Update(pIT);
            SaveChanges();
        }

        /// <summary>
        /// Unlike UpdateCancelledPIT, this copies every cancellation field from model without
        /// checks, so a null or empty value in the model clears the stored one. For example, a
        /// model with a null CancelledDate removes the stored date. The model must not be null.
        /// </summary>
        public void DeleteCancelledPIT(long id, int customerId, int UserId, PersonalIncomeTaxModel model)
        {
            PersonalIncomeTax pIT = personalIncomeDAL.GetAll().Where(e => e.CustomerId == customerId && e.Id == id).FirstOrDefault();
            if (pIT == null)
            {
                throw new BusinessException("Không tìm thấy chứng từ");
            }
            pIT.Status = model.Status;
            pIT.Email = model.Email;
            pIT.CancelledReason = model.CancelledReason;
            pIT.UrlPITDelete = model.UrlPITDelete;
            pIT.CancelledDate = model.CancelledDate;
            pIT.CancelledBy = model.CancelledBy;
            pIT.UpdateDate = Now;
            pIT.ModifiedBy = UserId;
            personalIncomeDAL.Update(pIT);
            SaveChanges();
        }

        #endregion

        #region UrlPIT

        /// <summary>
        /// StringWriter reports UTF-16 by default; overriding Encoding makes it report UTF-8. An
        /// XmlWriter writing into it then declares UTF-8 in the XML header.
        /// </summary>
        public class UTF8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
        #endregion

        //Adjusted link
        #region Remove Adjusted Link
        public void RemoveAdjustedLink(int AdjustedId, long? PersonalIncomeTaxId, long? CustomerId, string Email = "", string content = "")
        {
            // The customer's adjustment links are queried once and reused below to check for other
            // links to the same original.
            IQueryable<tblAdjustedPITDocument> allAdjustedDocument = adjustedPITDocumentDAL.GetAll().Where(e => e.CustomerID == CustomerId);
            tblAdjustedPITDocument adjustedPersonalIncomeTax = allAdjustedDocument.Where(e => e.Id == AdjustedId).FirstOrDefault();
            PersonalIncomeTax newPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == PersonalIncomeTaxId && e.CustomerId == CustomerId).FirstOrDefault();

            // Both the link and the new document must belong to the customer, otherwise nothing is
            // changed.
            if (adjustedPersonalIncomeTax == null || newPersonalIncomeTax == null)
            {
                throw new BusinessException("Không tìm thấy liên kết");
            }
            else
            {
                // Status 3 on the link is the value excluded when looking for remaining links
                // below.
                adjustedPersonalIncomeTax.Status = 3;

                if (!string.IsNullOrWhiteSpace(Email))
                {
                    newPersonalIncomeTax.Email = Email;
                }

                if (!string.IsNullOrWhiteSpace(content))
                {
                    newPersonalIncomeTax.CancelledReason = content;
                }

                // The adjusting document gets status 5 and a new CancelledDate on every call. Its
                // Email and reason are replaced only when supplied.
                newPersonalIncomeTax.Status = 5;
                newPersonalIncomeTax.CancelledDate = Now;

                // The original is found through the link's PersonalIncomeTaxId and set back to
                // status 2.
                PersonalIncomeTax oldPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == adjustedPersonalIncomeTax.PersonalIncomeTaxId).FirstOrDefault();
                oldPersonalIncomeTax.Status = 2;
                // IsAdjusted keeps its value only if another adjustment link to the same original
                // that is not already removed (status 3) exists besides the one being removed; with
                // links 7 and 9, removing 7 keeps it, and removing the only link sets it to null.
                oldPersonalIncomeTax.IsAdjusted = allAdjustedDocument.Any(e => e.PersonalIncomeTaxId == oldPersonalIncomeTax.Id && e.Id != AdjustedId && e.Status != 3) ? oldPersonalIncomeTax.IsAdjusted : (int?)null;  //If no document, we must assign null value to the IsAdjusted

                // All three entities are marked for update before the single SaveChanges call at
                // the end.
                adjustedPITDocumentDAL.Update(adjustedPersonalIncomeTax);
                personalIncomeDAL.Update(newPersonalIncomeTax);
                personalIncomeDAL.Update(oldPersonalIncomeTax);
            }

            SaveChanges();
        }
        #endregion

        #region Remove Replaced Link
        /// <summary>
        /// Follows the same steps as RemoveAdjustedLink, but for a replacement link.
        /// </summary>
        public void RemoveReplacedLink(int ReplacedId, long? personalIncomeTaxId, long? CustomerId, string Email = "", string content = "")
        {
            tblReplacedPITDocument replacedPersonalIncomeTax = tblReplacedPITDocumentDAL.GetAll().Where(e => e.Id == ReplacedId && e.CustomerID == CustomerId).FirstOrDefault();
            PersonalIncomeTax newPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == personalIncomeTaxId && e.CustomerId == CustomerId).FirstOrDefault();

            if (replacedPersonalIncomeTax == null || newPersonalIncomeTax == null)
            {
                throw new BusinessException("Không tìm thấy liên kết");
            }

            replacedPersonalIncomeTax.Status = 3;

            if (!string.IsNullOrWhiteSpace(Email))
            {
                newPersonalIncomeTax.Email = Email;
            }

            if (!string.IsNullOrWhiteSpace(content))
            {
                newPersonalIncomeTax.CancelledReason = content;
            }

            newPersonalIncomeTax.Status = 5;
            newPersonalIncomeTax.CancelledDate = Now;

            // Unlike the adjustment case, IsChange and ChangedDate on the original are always
            // cleared, with no check for other replacement links.
            PersonalIncomeTax oldPersonalIncomeTax = personalIncomeDAL.GetAll().Where(e => e.Id == replacedPersonalIncomeTax.PersonalIncomeTaxId).FirstOrDefault();
            oldPersonalIncomeTax.Status = 2;
            oldPersonalIncomeTax.IsChange = null;
            oldPersonalIncomeTax.ChangedDate = null;

            tblReplacedPITDocumentDAL.Update(replacedPersonalIncomeTax);
            personalIncomeDAL.Update(newPersonalIncomeTax);
            personalIncomeDAL.Update(oldPersonalIncomeTax);

            SaveChanges();
        }

        #endregion
    }
}
