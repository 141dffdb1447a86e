/*
 * Holds the business logic for personal-income-tax document templates kept per customer, the
 * change-history rows recorded against those templates, and the system-wide design templates that
 * a customer template points to through CusDocumentTemptId. Read methods build LINQ queries over
 * the DAL GetAll sources and project them into model classes; most of them return IQueryable, so
 * the caller's paging, sorting or enumeration decides when the database is hit. Write methods load
 * entities, check that they exist and that codes are unique, stage Add, Update or Delete calls on
 * one or more DALs, and then call SaveChanges once. Changing a template's Symbol can also rewrite
 * the Symbol on issued notices that reference the template. Approving a history row swaps field
 * values between that row and its template.
 */
using System.Collections.Generic;
using System.Linq;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using AutoMapper;

namespace Einvoince.Service
{
    /// <summary>
    /// Service class over the DALs below; Now and SaveChanges come from BLLBase, and every write
    /// method ends with one SaveChanges call after all its staged changes.
    /// </summary>
    public class PersonalIncomeTaxTemptBLL : BLLBase
    {
        /// <summary>
        /// Each DAL field is assigned once in the constructor and never reassigned, so every method
        /// in the class works through the same six instances.
        /// </summary>
        private IPersonalIncomeTaxTemptDAL personalIncomeTaxTemptDAL;
        private ItblCustomerDAL customerDAL;
        private ItblCusDocumentTemptDAL cusDocumentTemptDAL;
        private IDocumentSampleHistoryDAL documentSampleHistoryDAL;
        private IPersonIncomeTaxNoticeIssuedDAL personIncomeTaxNoticeIssuedDAL;
        private ItblUserDAL userDAL;

        /// <summary>
        /// Builds all six DALs from the base class's DatabaseFactory. Methods such as
        /// SavePersonalIncomeTaxTempt stage updates through two of these DALs and then call
        /// SaveChanges only once, so the DALs are expected to share this factory.
        /// </summary>
        public PersonalIncomeTaxTemptBLL()
        {
            this.personalIncomeTaxTemptDAL = new PersonalIncomeTaxTemptDAL(DatabaseFactory);
            this.customerDAL = new tblCustomerDAL(DatabaseFactory);
            this.cusDocumentTemptDAL = new tblCusDocumentTemptDAL(DatabaseFactory);
            this.documentSampleHistoryDAL = new DocumentSampleHistoryDAL(DatabaseFactory);
            this.personIncomeTaxNoticeIssuedDAL = new PersonIncomeTaxNoticeIssuedDAL(DatabaseFactory);
            this.userDAL = new tblUserDAL(DatabaseFactory);
        }
        #region Timf kiem mau admin
        /// <summary>
        /// Lay từ PersonalIncomeTaxTemptDb do mã thanh toán điện tử ko còn được sử dụng trong Einvoice db
        /// thuộc về admin
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public IQueryable<PersonalIncomeTaxTemptModel> GetListSampleHistories(int customerId = 0)
        {
            // Only rows with Status 1 or 2 are listed; rows with any other status never appear in
            // this admin list.
            var lst = personalIncomeTaxTemptDAL.GetAll().Where(e => e.Status == 1 || e.Status == 2);
            // Here a customerId of 0 means all customers. GetListTempt treats 0 differently: it
            // matches only rows whose CustomerID is 0.
            if (customerId != 0)
            {
                lst = lst.Where(e => e.CustomerID == customerId);
            }
            // The projection runs in the query. IdSample is the highest Id among the template's
            // history rows that have Status 1 and a positive Document_Sample_Id, so the newest
            // such row wins. For example, with qualifying history Ids 4 and 9, IdSample is 9.
            return lst.Select(e => new PersonalIncomeTaxTemptModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                PersonalIncomeTaxFormNoId = e.PersonalIncomeTaxFormNoId,
                Name = e.Name,
                Taxcode = e.Taxcode,
                Address = e.Address,
                PhoneNumber = e.PhoneNumber,
                Fax = e.Fax,
                AccBank = e.AccBank,
                Bank = e.Bank,
                TemptCode = e.TemptCode,
                Symbol = e.Symbol,
                Status = e.Status,
                Website = e.Website,
                Email = e.Email,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                CusDocumentTemptId = e.CusDocumentTemptId,
                Img = e.Img,
                Img2 = e.Img2,
                Img3 = e.Img3,
                Type = e.Type,
                IdSample = e.DocumentSampleHistory
                    .Where(f => f.Status == 1 && f.Document_Sample_Id > 0)
                    .OrderByDescending(g => g.Id)
                    .Select(h => h.Id).FirstOrDefault()
            });
        }
        /// <summary>
        /// Lay 1 mau va thong tin pidheader
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PersonalIncomeTaxTemptModel GetSampleHistory(int id = 0)
        {
            // Returns null when no template has this id. IdSample here is the Id of the first
            // history row whose Document_Sample_Id equals the template's own Id and whose status
            // is ThanhCong, or 0 when there is no such row. The filter is written twice, once to
            // test for a match and once to read its Id.
            return personalIncomeTaxTemptDAL.GetAll().Where(e => e.Id == id).Select(e => new PersonalIncomeTaxTemptModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                PersonalIncomeTaxFormNoId = e.PersonalIncomeTaxFormNoId,
                Name = e.Name,
                Taxcode = e.Taxcode,
                Address = e.Address,
                PhoneNumber = e.PhoneNumber,
                Fax = e.Fax,
                AccBank = e.AccBank,
                Bank = e.Bank,
                TemptCode = e.TemptCode,
                Symbol = e.Symbol,
                Status = e.Status,
                Website = e.Website,
                Email = e.Email,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                CusDocumentTemptId = e.CusDocumentTemptId,
                Img = e.Img,
                Img2 = e.Img2,
                Img3 = e.Img3,
                Type = e.Type,
                IdSample = e.DocumentSampleHistory.FirstOrDefault(ds => ds.Document_Sample_Id == e.Id && ds.Status == (int)TrangThaiChuyenDoiEnum.ThanhCong) != null
                        ? e.DocumentSampleHistory.FirstOrDefault(ds => ds.Document_Sample_Id == e.Id && ds.Status == (int)TrangThaiChuyenDoiEnum.ThanhCong).Id : 0
            }).FirstOrDefault();
        }
        #endregion

        #region Tạo mẫu khách hành

        /// <summary>
        /// Trả về danh sách mẫu của idCus
        /// </summary>
        /// <returns></returns>
        public List<PersonalIncomeTaxTemptModel> GetListTempt(int customerId = 0)
        {
            // The customer filter is exact, so customerId 0 returns only rows stored with
            // CustomerID 0, not every customer. The list is materialised with ToList, so later
            // filtering by the caller runs in memory. IdSample follows the same rule as in
            // GetSampleHistory.
            return personalIncomeTaxTemptDAL
                .GetAll()
                .Where(e => (e.Status == 1 || e.Status == 2) && e.CustomerID == customerId)
                .Select(e => new PersonalIncomeTaxTemptModel
                {
                    Id = e.Id,
                    CustomerID = e.CustomerID,
                    PersonalIncomeTaxFormNoId = e.PersonalIncomeTaxFormNoId,
                    Name = e.Name,
                    Taxcode = e.Taxcode,
                    Address = e.Address,
                    PhoneNumber = e.PhoneNumber,
                    Fax = e.Fax,
                    AccBank = e.AccBank,
                    Bank = e.Bank,
                    TemptCode = e.TemptCode,
                    Symbol = e.Symbol,
                    Status = e.Status,
                    Website = e.Website,
                    Email = e.Email,
                    CreateBy = e.CreateBy,
                    CreateDate = e.CreateDate,
                    ModifiedBy = e.ModifiedBy,
                    ModifiedDate = e.ModifiedDate,
                    CusDocumentTemptId = e.CusDocumentTemptId,
                    Img = e.Img,
                    Img2 = e.Img2,
                    Img3 = e.Img3,
                    Type = e.Type,
                    IdSample = e.DocumentSampleHistory.FirstOrDefault(ds => ds.Document_Sample_Id == e.Id && ds.Status == (int)TrangThaiChuyenDoiEnum.ThanhCong) != null
                        ? e.DocumentSampleHistory.FirstOrDefault(ds => ds.Document_Sample_Id == e.Id && ds.Status == (int)TrangThaiChuyenDoiEnum.ThanhCong).Id : 0
                }).Where(e => e.CustomerID == customerId).ToList();
        }
        /// <summary>
        /// Ky thuat chinh sua title
        /// </summary>
        /// <param name="oBj"></param>
        [Transaction]
        public void ApproveChangeSampleInfo(PersonalIncomeTaxTemptModel oBj)
        {
            // lấy thông tin thay đổi
            var thaydoi = personalIncomeTaxTemptDAL.GetAll().Where(e => e.Id == oBj.Id && e.Status == (int)TrangThaiApproveEnum.ChoApprove).FirstOrDefault();
            // Only a template still waiting for approval (ChoApprove) can be approved. A template
            // that is already approved, or that does not exist, raises the same BusinessException,
            // so calling this twice fails the second time.
            if (thaydoi == null)
            {
                throw new BusinessException("Không tìm thấy thông tin thay đổi");
            }
            // Approval changes only Status and the modification stamp. The template's other fields
            // stay as they were saved.
            thaydoi.Status = (int)TrangThaiApproveEnum.DaApprove;
            thaydoi.ModifiedDate = Now;
            thaydoi.ModifiedBy = oBj.ModifiedBy;
            personalIncomeTaxTemptDAL.Update(thaydoi);
            SaveChanges();
        }

        /// <summary>
        /// Xóa 1 phần mẫu
        /// </summary>
        /// <param name="id"></param>
        /// <param name="CustomerId"></param>
        [Transaction]
        public void DeleteSampleInfo(int id, int CustomerId = 0)
        {
            // The lookup needs both the id and the owning CustomerId, so the default CustomerId of
            // 0 matches only templates stored with CustomerID 0. The matched row is passed
            // straight to Delete.
            var phanmau = personalIncomeTaxTemptDAL.GetAll().Where(e => e.CustomerID == CustomerId && e.Id == id).FirstOrDefault();
            personalIncomeTaxTemptDAL.Delete(phanmau);
            SaveChanges();
        }

        /// <summary>
        /// Luu thong tin mẫu (tạo mới hoặc update)
        /// </summary>
        /// <param name="oBj"></param>
        /// <param name="newId"></param>
        /// <returns></returns>
        [Transaction]
        public string SavePersonalIncomeTaxTempt(PersonalIncomeTaxTemptModel oBj, out int newId)
        {
            PersonalIncomeTaxTempt phanmau;
            // An Id of 0 or less means a new template. Any positive Id means an update of an
            // existing row owned by oBj.CustomerID.
            if (oBj.Id <= 0)
            {
                // The uniqueness rule is per Taxcode and Symbol pair, and rows in the cancelled
                // state (DaHuy) are ignored. A cancelled template therefore does not block
                // registering the same tax code and symbol again.
                var count = personalIncomeTaxTemptDAL.GetAll().Where(e => e.Taxcode == oBj.Taxcode && e.Symbol == oBj.Symbol && e.Status != (int)TrangThaiPhanMacUyNhiemEnum.DaHuy).Count();
                if (count > 0)
                {
                    // A duplicate is reported through the return value rather than by throwing,
                    // with newId set to 0. Callers must treat a non-empty string as failure; an
                    // empty string means success.
                    string code = string.Format("Mã số thuế {0} đã đăng ký mẫu số {1}", oBj.Taxcode, oBj.Symbol);
                    newId = 0;
                    return code;
                }
                phanmau = new PersonalIncomeTaxTempt();
            }
            else
            {
                // The update path loads the row by both CustomerID and Id, so a template can only
                // be updated by the customer that owns it.
                phanmau = personalIncomeTaxTemptDAL.GetAll().Where(e => e.CustomerID == oBj.CustomerID && e.Id == oBj.Id).FirstOrDefault();
            }
            var customer = customerDAL.GetById(oBj.CustomerID);
            // A freshly constructed PersonalIncomeTaxTempt still has Id 0, so this branch runs
            // only for the new entity built above. Loaded rows have a positive Id and take the
            // else branch.
            if (phanmau.Id <= 0)
            {
                phanmau.CustomerID = oBj.CustomerID;
                phanmau.Name = oBj.Name;
                phanmau.Address = oBj.Address;
                phanmau.Taxcode = oBj.Taxcode;
                phanmau.PhoneNumber = oBj.PhoneNumber;
                phanmau.AccBank = oBj.AccBank;
                phanmau.Bank = oBj.Bank;
                phanmau.Email = oBj.Email;
                phanmau.Fax = oBj.Fax;
                phanmau.Website = oBj.Website;
                // A new template always starts as ChoApprove, whatever Status the caller passed.
                // It must then go through ApproveChangeSampleInfo before GetListUsedPITTempt,
                // which lists only DaApprove rows, will include it.
                phanmau.Status = (int)TrangThaiApproveEnum.ChoApprove;
                phanmau.PersonalIncomeTaxFormNoId = oBj.PersonalIncomeTaxFormNoId;
                phanmau.TemptCode = oBj.TemptCode;
                phanmau.Symbol = oBj.Symbol;
                phanmau.CreateBy = oBj.CreateBy;
                phanmau.CreateDate = Now;
                phanmau.CusDocumentTemptId = oBj.CusDocumentTemptId;
                phanmau.Img = oBj.Img;
                phanmau.Img2 = oBj.Img2;
                phanmau.Img3 = oBj.Img3;
                phanmau.Type = oBj.Type;
            }
            else
            {
                // An update copies only a subset of the fields. Taxcode, Bank, Email, Fax,
                // Website, TemptCode, Type and PersonalIncomeTaxFormNoId keep their stored values
                // even when oBj carries new ones.
                phanmau.AccBank = oBj.AccBank;
                phanmau.Address = oBj.Address;
                phanmau.PhoneNumber = oBj.PhoneNumber;
                phanmau.CusDocumentTemptId = oBj.CusDocumentTemptId;
                phanmau.Img = oBj.Img;
                phanmau.Img2 = oBj.Img2;
                phanmau.Img3 = oBj.Img3;
                phanmau.Symbol = oBj.Symbol;
                phanmau.ModifiedBy = oBj.ModifiedBy;
                phanmau.Name = oBj.Name;
                phanmau.ModifiedDate = Now;
                // cap nhat KiHieu cua cac chung tu chua phat hanh hoac cho xu ly
                var lstInvoice = personIncomeTaxNoticeIssuedDAL.GetAll().Where(e => e.CustomerId == oBj.CustomerID && (e.Status == (int)TrangThaiHoaDonEnum.ChuaPhatHanh || e.Status == (int)TrangThaiHoaDonEnum.ChoXuLy)
                    && e.PersonalIncomeTaxTemptId == oBj.Id).ToList();
                // The new Symbol is copied onto this customer's notices that use this template and
                // are still ChuaPhatHanh or ChoXuLy. Notices in any other status keep the Symbol
                // they were issued with. The copy happens even when the Symbol did not change.
                if (lstInvoice.Count > 0)
                {
                    foreach (var invoice in lstInvoice)
                    {
                        invoice.Symbol = oBj.Symbol;
                        invoice.ModifiedBy = oBj.ModifiedBy;
                        invoice.ModifiedDate = Now;
                        personIncomeTaxNoticeIssuedDAL.Update(invoice);
                    }
                }
            }
            // Chooses Update or Add with the same Id test as above, so a new entity is added and a
            // loaded one is updated. The notice updates staged in the loop are saved by the same
            // SaveChanges call.
            if (phanmau.Id > 0)
            {
                personalIncomeTaxTemptDAL.Update(phanmau);
            }
            else
            {
                personalIncomeTaxTemptDAL.Add(phanmau);
            }
            SaveChanges();
            // The Id is read only after SaveChanges, so for a new template it holds whatever key
            // the save gave the entity. That value is written back to oBj.Id and to newId.
            oBj.Id = phanmau.Id;
            var data = "";
            newId = phanmau.Id;
            return data;
        }
        #endregion

        #region Design cho Hóa đơn ctcn

        /// <summary>
        /// Lay cac design cua cus dua vao document type
        /// </summary>
        /// <param name="DocType"></param>
        /// <returns></returns>
        public IQueryable<CusIvoiceTemptModel> GetCusDocumentTemptByType(int DocType = 0)
        {
            // With DocType 0 or below, no type filter is applied and every design template is
            // returned.
            var cusDocumentTempt = cusDocumentTemptDAL.GetAll();
            if (DocType > 0)
            {
                cusDocumentTempt = cusDocumentTempt.Where(e => e.Type == DocType);
            }
            // DocumentType is exposed as InvoiceType on the model. InsertCusDocumentTempt and
            // UpdateCusDocumentTempt map it back the other way.
            return cusDocumentTempt.Select(e => new CusIvoiceTemptModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                Code = e.Code,
                Datefotmat = e.Datefotmat,
                InvoiceType = e.DocumentType,
                lang = e.lang,
                Name = e.Name,
                RowinPage = e.RowinPage,
                Status = e.Status,
                Type = e.Type,
                Image = e.Image,
                CQT = e.CQT
            });
        }

        /// <summary>
        /// Lay ds phan mau trong he thong
        /// </summary>
        /// <param name="cusDocumentTemptId"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public IQueryable<PersonalIncomeTaxTemptModel> GetSampleForAdmin(int cusDocumentTemptId = 0, int status = 0)
        {
            // An admin view across all customers. Unlike the customer lists, it applies no status
            // filter by default, so cancelled templates are included.
            var lst = personalIncomeTaxTemptDAL.GetAll();
            // A value of 0 for either argument means no filter. Giving both combines them with
            // AND.
            if (cusDocumentTemptId > 0)
            {
                lst = lst.Where(e => e.CusDocumentTemptId == cusDocumentTemptId);
            }
            if (status > 0)
            {
                lst = lst.Where(e => e.Status == status);
            }
            // This projection does not fill IdSample, so callers of this method get the model's
            // default value for that field.
            return lst.Select(e => new PersonalIncomeTaxTemptModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                PersonalIncomeTaxFormNoId = e.PersonalIncomeTaxFormNoId,
                Name = e.Name,
                Taxcode = e.Taxcode,
                Address = e.Address,
                PhoneNumber = e.PhoneNumber,
                Fax = e.Fax,
                AccBank = e.AccBank,
                Bank = e.Bank,
                TemptCode = e.TemptCode,
                Symbol = e.Symbol,
                Status = e.Status,
                Website = e.Website,
                Email = e.Email,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                CusDocumentTemptId = e.CusDocumentTemptId,
                Img = e.Img,
                Img2 = e.Img2,
                Img3 = e.Img3,
                Type = e.Type,
            });
        }

        /// <summary>
        /// lay 1 cusDocumentTempt
        /// </summary>
        /// <param name="cusDocumentId"></param>
        /// <returns></returns>
        public CusIvoiceTemptModel GetCusDocumentTemptById(int cusDocumentId)
        {
            // Returns null when no design template has this Id.
            return cusDocumentTemptDAL.GetAll().Where(e => e.Id == cusDocumentId)
                .Select(e => new CusIvoiceTemptModel
                {
                    Id = e.Id,
                    Name = e.Name,
                    CustomerID = e.CustomerID,
                    Code = e.Code,
                    Datefotmat = e.Datefotmat,
                    InvoiceType = e.DocumentType,
                    lang = e.lang,
                    RowinPage = e.RowinPage,
                    Status = e.Status,
                    Type = e.Type,
                    Image = e.Image,
                    CQT = e.CQT

                }).FirstOrDefault();
        }
        #endregion

        #region Mẫu hóa đơn

        /// <summary>
        /// get InvoiceSampleHistoryModel 
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="branchId"></param>
        /// <param name="sampleId"></param>
        /// <param name="masterSeeAll"></param>
        /// <returns></returns>
        public IQueryable<InvoiceSampleHistoryModel> GetListSampleDocuments(int customerId = 0, int branchId = 0, int sampleId = 0, bool masterSeeAll = true)
        {
            // Lists change-history rows. branchId and masterSeeAll have no effect on the query.
            var lst = documentSampleHistoryDAL.GetAll();
            if (customerId != 0)
            {
                // The customer filter goes through the navigation to the owning template, and
                // histories of cancelled (DaHuy) templates are dropped.
                lst = lst.Where(e => e.PersonalIncomeTaxTempt.CustomerID == customerId && e.PersonalIncomeTaxTempt.Status != (int)TrangThaiPhanMacUyNhiemEnum.DaHuy);
            }
            if (sampleId > 0)
            {
                // Filtering by template also limits the result to ThanhCong rows.
                // GetSampleHistoryBySampleId applies the same template filter without the status
                // condition.
                lst = lst.Where(e => e.Document_Sample_Id == sampleId && e.Status == (int)TrangThaiChuyenDoiEnum.ThanhCong);
            }
            // SampleCode and TemptCode are read from the owning template, not stored on the
            // history row, so they always show the template's current values.
            return lst.Select(e => new InvoiceSampleHistoryModel
            {
                Id = e.Id,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                Email = e.Email,
                Fax = e.Fax,
                LogoImage = e.LogoImage,
                BackgroundImage = e.BackgroundImage,
                BarCodeImage = e.BarCodeImage,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Taxcode = e.Taxcode,
                Website = e.Website,
                SampleCode = e.PersonalIncomeTaxTempt.Symbol,
                TemptCode = e.PersonalIncomeTaxTempt.TemptCode,
                Status = e.Status,
                Invoice_Sample_Id = e.Document_Sample_Id,
                Modify_Date = e.Modify_Date
            });
        }
        /// <summary>
        /// Luu thong tin thay doi mau
        /// </summary>
        /// <param name="model"></param>
        /// <param name="customerId"></param>
        /// <param name="userId"></param>
        /// <param name="branchId"></param>
        /// <returns></returns>
        [Transaction]
        public InvoiceSampleHistoryModel ChangeInfoInvoiceSample(InvoiceSampleHistoryModel model, int customerId, int userId, int branchId = 0)
        {
            // Creates or edits one history row. model.Id above 0 edits the existing row; otherwise
            // a new row is added for the template named in model.Invoice_Sample_Id.
            var infoChange = new DocumentSampleHistory();
            if (model.Id > 0)
            {
                var query = documentSampleHistoryDAL.GetAll().Where(e => e.Id == model.Id);
                // A customerId of 0 skips the ownership check, so an edit may target any
                // customer's history row. Any other value limits the edit to histories of that
                // customer's templates.
                if (customerId != 0)
                {
                    query = query.Where(e => e.PersonalIncomeTaxTempt.CustomerID == customerId);
                }
                // A missing or foreign row raises "Không tìm thấy thông tin thay đổi" before any
                // field is touched.
                infoChange = query.FirstOrDefault();
                if (infoChange == null)
                {
                    throw new BusinessException("Không tìm thấy thông tin thay đổi");
                }
                // An edit overwrites only the content fields and the modification stamp. Status
                // and Document_Sample_Id keep their stored values.
                infoChange.Name = model.Name;
                infoChange.Address = model.Address;
                infoChange.Taxcode = model.Taxcode;
                infoChange.PhoneNumber = model.PhoneNumber;
                infoChange.Fax = model.Fax;
                infoChange.AccBank = model.AccBank;
                infoChange.Bank = model.Bank;
                infoChange.Email = model.Email;
                infoChange.Website = model.Website;
                infoChange.LogoImage = model.LogoImage;
                infoChange.BackgroundImage = model.BackgroundImage;
                infoChange.BarCodeImage = model.BarCodeImage;
                infoChange.Modify_Date = Now;
                infoChange.Modify_By = userId;
                documentSampleHistoryDAL.Update(infoChange);
            }
            else
            {
                // When a customer is given, the target template must belong to it, or the call
                // fails. With customerId 0, the new row is linked to model.Invoice_Sample_Id
                // without that check.
                if (customerId != 0)
                {
                    var sampleId = model.Invoice_Sample_Id;
                    var mau = personalIncomeTaxTemptDAL.GetAll().Where(e => e.Id == sampleId && e.CustomerID == customerId).FirstOrDefault();
                    if (mau == null)
                    {
                        throw new BusinessException("Không tìm thấy Mẫu chứng từ");
                    }
                }
                infoChange.Name = model.Name;
                infoChange.Address = model.Address;
                infoChange.Taxcode = model.Taxcode;
                infoChange.PhoneNumber = model.PhoneNumber;
                infoChange.Fax = model.Fax;
                infoChange.AccBank = model.AccBank;
                infoChange.Bank = model.Bank;
                infoChange.Email = model.Email;
                infoChange.Website = model.Website;
                infoChange.LogoImage = model.LogoImage;
                infoChange.BackgroundImage = model.BackgroundImage;
                infoChange.BarCodeImage = model.BarCodeImage;
                infoChange.Modify_Date = Now;
                infoChange.Modify_By = userId;
                infoChange.Document_Sample_Id = model.Invoice_Sample_Id;
                // New rows created here start as ThanhCong, not ChoApprove.
                // ApproveChangeDocumentSampleHistory and DeleteDocumentSampleHistory act only on
                // ChoApprove rows, so they never pick up rows created by this path.
                infoChange.Status = (int)TrangThaiChuyenDoiEnum.ThanhCong;
                documentSampleHistoryDAL.Add(infoChange);
            }
            // The row's Id is read after SaveChanges and written back to model.Id, so the same
            // model object the caller passed in is returned with the Id filled in.
            SaveChanges();
            model.Id = infoChange.Id;
            return model;
        }
        /// <summary>
        /// Ham cap nhat thong tin sample
        /// </summary>
        /// <param name="model"></param>
        /// <param name="customerId"></param>
        /// <param name="userId"></param>
        [Transaction]
        public void UpdateDocumentTempt(PersonalIncomeTaxTemptModel model, int customerId, int userId)
        {
            // The template must belong to customerId or a BusinessException is thrown before
            // anything is staged.
            var sample = personalIncomeTaxTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.Id == model.Id).FirstOrDefault();
            if (sample == null)
            {
                throw new BusinessException("Không tìm thấy mẫu.");
            }
            // update symbol cua e invoice
            if (sample.Symbol != model.Symbol)
            {
                // When the Symbol differs (case-sensitive), every notice of this customer that
                // references the template gets model.Symbol, whatever the notice's status.
                // SavePersonalIncomeTaxTempt, by contrast, touches only notices in ChuaPhatHanh or
                // ChoXuLy.
                var personIncomeTaxNoticeIssuedDAL = new PersonIncomeTaxNoticeIssuedDAL(DatabaseFactory);
                var lstInvoice = personIncomeTaxNoticeIssuedDAL.GetAll().Where(e => e.CustomerId == customerId && e.PersonalIncomeTaxTemptId == model.Id).ToList();
                foreach (var invoice in lstInvoice)
                {
                    invoice.Symbol = model.Symbol;
                    personIncomeTaxNoticeIssuedDAL.Update(invoice);
                }
            }

            sample.Name = model.Name;
            sample.PhoneNumber = model.PhoneNumber;
            // The template stores the Symbol upper-cased. For example, a model Symbol of "ab/21e"
            // is saved as "AB/21E".
            sample.Symbol = model.Symbol.ToUpper();
            sample.TemptCode = model.TemptCode;
            sample.Website = model.Website;
            sample.Type = model.Type;
            sample.AccBank = model.AccBank;
            sample.Address = model.Address;
            sample.Bank = model.Bank;
            sample.AccBank = model.AccBank;
            sample.Taxcode = model.Taxcode;
            sample.Email = model.Email;
            // Status is taken directly from the model, so this method can move a template into any
            // state, including DaHuy, without going through the approval methods.
            sample.Status = model.Status;
            sample.ModifiedBy = userId;
            sample.ModifiedDate = Now;
            // CustomerID is rewritten with the same customerId used in the lookup above, so
            // ownership never changes here.
            sample.CustomerID = customerId;
            sample.CusDocumentTemptId = model.CusDocumentTemptId;
            sample.Fax = model.Fax;
            sample.Img = model.Img;
            sample.Img2 = model.Img2;
            sample.Img3 = model.Img3;
            // The template update and any notice updates staged above are committed by this single
            // SaveChanges call.
            personalIncomeTaxTemptDAL.Update(sample);
            SaveChanges();
        }

        /// <summary>
        /// Approve thay doi
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        [Transaction]
        public void ApproveChangeDocumentSampleHistory(int id = 0, int userId = 0)
        {
            // Only a history row still in ChoApprove can be approved. Approving the same id twice
            // fails on the second call.
            var query = documentSampleHistoryDAL.GetAll();
            query = query.Where(e => e.Id == id && e.Status == (int)TrangThaiApproveEnum.ChoApprove);
            var thaydoi = query.FirstOrDefault();
            if (thaydoi == null)
            {
                throw new BusinessException("Không tìm thấy thông tin thay đổi");
            }
            // The owning template is found through Document_Sample_Id, and a missing template
            // aborts the approval before any field is changed.
            var mau = personalIncomeTaxTemptDAL.GetAll().Where(e => e.Id == thaydoi.Document_Sample_Id).FirstOrDefault();
            if (mau == null)
            {
                throw new BusinessException("Không tìm thấy Mẫu chứng từ");
            }
            // A snapshot of the template taken before it is overwritten. Without it, the
            // assignments back into the history row below would read the values just copied in,
            // and both rows would end up holding the new data.
            var cover = new PersonalIncomeTaxTemptModel
            {
                AccBank = mau.AccBank,
                Address = mau.Address,
                Bank = mau.Bank,
                CreateBy = mau.CreateBy,
                CreateDate = mau.CreateDate,
                CusDocumentTemptId = mau.CusDocumentTemptId,
                CustomerID = mau.CustomerID,
                Email = mau.Email,
                Fax = mau.Fax,
                Id = mau.Id,
                Img = mau.Img,
                Img2 = mau.Img2,
                Img3 = mau.Img3,
                ModifiedBy = mau.ModifiedBy,
                ModifiedDate = mau.ModifiedDate,
                Name = mau.Name,
                PersonalIncomeTaxFormNoId = mau.PersonalIncomeTaxFormNoId,
                PhoneNumber = mau.PhoneNumber,
                Status = mau.Status,
                Symbol = mau.Symbol,
                Taxcode = mau.Taxcode,
                TemptCode = mau.TemptCode,
                Type = mau.Type,
                Website = mau.Website
            };
            // Gán giá trị cho chủ form
            mau.Name = thaydoi.Name;
            // The pending values in the history row become live on the template. The image fields
            // map LogoImage to Img, BackgroundImage to Img2 and BarCodeImage to Img3.
            mau.Address = thaydoi.Address;
            mau.PhoneNumber = thaydoi.PhoneNumber;
            mau.Fax = thaydoi.Fax;
            mau.AccBank = thaydoi.AccBank;
            mau.Bank = thaydoi.Bank;
            mau.Email = thaydoi.Email;
            mau.Website = thaydoi.Website;
            mau.Img = thaydoi.LogoImage;
            mau.Img2 = thaydoi.BackgroundImage;
            mau.Img3 = thaydoi.BarCodeImage;
            mau.ModifiedDate = Now;
            mau.ModifiedBy = userId;
            // The history row then receives the template's previous values from the snapshot, so
            // after approval it records what the template looked like before the change. For
            // example, if the template Name was "A" and the pending Name was "B", the template
            // ends up with "B" and the history row with "A".
            thaydoi.Name = cover.Name;
            thaydoi.Address = cover.Address;
            thaydoi.PhoneNumber = cover.PhoneNumber;
            thaydoi.Fax = cover.Fax;
            thaydoi.AccBank = cover.AccBank;
            thaydoi.Bank = cover.Bank;
            thaydoi.Email = cover.Email;
            thaydoi.Website = cover.Website;
            thaydoi.LogoImage = cover.Img;
            thaydoi.BackgroundImage = cover.Img2;
            thaydoi.BarCodeImage = cover.Img3;
            // Marking the row DaApprove removes it from the ChoApprove filter, so it cannot be
            // approved or deleted again.
            thaydoi.Status = (int)TrangThaiApproveEnum.DaApprove;
            thaydoi.Modify_Date = Now;
            thaydoi.Modify_By = userId;
            // Both updates are committed together by the one SaveChanges call that follows.
            documentSampleHistoryDAL.Update(thaydoi);
            personalIncomeTaxTemptDAL.Update(mau);
            SaveChanges();
        }

        /// <summary>
        /// Xoa 1 thong tin phan mau
        /// </summary>
        /// <param name="id"></param>
        [Transaction]
        public void DeleteDocumentSampleHistory(int id = 0)
        {
            // Deletion is limited to history rows still in ChoApprove. Approved rows raise the
            // same "not found" exception.
            var query = documentSampleHistoryDAL.GetAll();
            query = query.Where(e => e.Id == id && e.Status == (int)TrangThaiApproveEnum.ChoApprove);
            var thaydoi = query.FirstOrDefault();
            if (thaydoi == null)
            {
                throw new BusinessException("Không tìm thấy thông tin thay đổi");
            }
            // The owning template must still exist for the delete to go ahead, although only the
            // history row is removed.
            var mau = personalIncomeTaxTemptDAL.GetAll().Where(e => e.Id == thaydoi.Document_Sample_Id).FirstOrDefault();
            if (mau == null)
            {
                throw new BusinessException("Không tìm thấy Mẫu chứng từ");
            }
            documentSampleHistoryDAL.Delete(thaydoi);
            SaveChanges();
        }

        #endregion

        #region biên bản
        /// <summary>
        ///  biên bản
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="branchId"></param>
        /// <param name="sampleId"></param>
        /// <param name="masterSeeAll"></param>
        /// <returns></returns>
        public IQueryable<InvoiceSampleHistoryModel> GetSampleHistoryBySampleId(int customerId = 0, int branchId = 0, int sampleId = 0, bool masterSeeAll = true)
        {
            // Same filters and projection as GetListSampleDocuments, except that the template
            // filter keeps rows of every status and TemptCode is not filled.
            var lst = documentSampleHistoryDAL.GetAll();
            if (customerId != 0)
            {
                lst = lst.Where(e => e.PersonalIncomeTaxTempt.CustomerID == customerId && e.PersonalIncomeTaxTempt.Status != (int)TrangThaiPhanMacUyNhiemEnum.DaHuy);
            }
            if (sampleId > 0)
            {
                // Any history row linked to this template is returned, including ones that are
                // pending or already approved.
                lst = lst.Where(e => e.Document_Sample_Id == sampleId);
            }
            // Returned as IQueryable, so ordering and paging are left to the caller.
            return lst.Select(e => new InvoiceSampleHistoryModel
            {
                Id = e.Id,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                Email = e.Email,
                Fax = e.Fax,
                LogoImage = e.LogoImage,
                BackgroundImage = e.BackgroundImage,
                BarCodeImage = e.BarCodeImage,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Taxcode = e.Taxcode,
                Website = e.Website,
                SampleCode = e.PersonalIncomeTaxTempt.Symbol,
                Status = e.Status,
                Invoice_Sample_Id = e.Document_Sample_Id,
                Modify_Date = e.Modify_Date
            });
        }
        /// <summary>
        /// Returns one history row by Id, with the same customer and cancelled-template filter as
        /// the lists above. Returns null when nothing matches.
        /// </summary>
        public InvoiceSampleHistoryModel GetSampleByHistoryId(int customerId = 0, int Id = 0)
        {
            var lst = documentSampleHistoryDAL.GetAll();
            if (customerId != 0)
            {
                lst = lst.Where(e => e.PersonalIncomeTaxTempt.CustomerID == customerId && e.PersonalIncomeTaxTempt.Status != (int)TrangThaiPhanMacUyNhiemEnum.DaHuy);
            }
            // With Id 0, no id filter is applied, and whichever matching row the query yields
            // first is returned.
            if (Id > 0)
            {
                lst = lst.Where(e => e.Id == Id);
            }
            return lst.Select(e => new InvoiceSampleHistoryModel
            {
                Id = e.Id,
                AccBank = e.AccBank,
                Address = e.Address,
                Bank = e.Bank,
                BranchAdd = e.BranchAdd,
                BranchName = e.BranchName,
                BranchTaxcode = e.BranchTaxcode,
                Email = e.Email,
                Fax = e.Fax,
                LogoImage = e.LogoImage,
                BackgroundImage = e.BackgroundImage,
                BarCodeImage = e.BarCodeImage,
                Name = e.Name,
                PhoneNumber = e.PhoneNumber,
                Taxcode = e.Taxcode,
                Website = e.Website,
                SampleCode = e.PersonalIncomeTaxTempt.Symbol,
                Status = e.Status,
                Invoice_Sample_Id = e.Document_Sample_Id,
                Modify_Date = e.Modify_Date
            }).FirstOrDefault();
        }
        #endregion

        #region Mẫu khách hàng
        /// <summary>
        /// Them ds mau trong he thong cho khách hàng
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Transaction]
        public int InsertCusDocumentTempt(CusIvoiceTemptModel model)
        {
            // Design template codes must be unique for the combination of Type, Code and
            // DocumentType, so the same Code may exist under another document type.
            var check = cusDocumentTemptDAL.GetAll()
                    .Where(e => e.Type == model.Type && e.Code == model.Code &&
                         e.DocumentType == model.InvoiceType).Count();
            if (check > 0)
            {
                throw new BusinessException("Mã mẫu CTCN đã tồn tại");
            }
            // New design templates always start with CQT set to false, and a null CustomerID on
            // the model is stored as 0.
            var template = new tblCusDocumentTempt();
            template.Code = model.Code;
            template.CQT = false;
            template.CustomerID = model.CustomerID ?? 0;
            template.Datefotmat = model.Datefotmat;
            template.DocumentType = model.InvoiceType;
            template.Type = model.Type;
            template.Name = model.Name;
            template.RowinPage = model.RowinPage;
            template.Status = model.Status;
            template.lang = model.lang;
            template.Image = model.Image;
            cusDocumentTemptDAL.Add(template);
            // The Id returned is the one the entity holds after SaveChanges.
            SaveChanges();
            return template.Id;
        }
        /// <summary>
        /// Cap nhat mau trong he thong cho khách hàng
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Transaction]
        public int UpdateCusDocumentTempt(CusIvoiceTemptModel model)
        {
            // GetById returning null is turned into a BusinessException, so a non-existent Id
            // never reaches the uniqueness check.
            var template = cusDocumentTemptDAL.GetById(model.Id);
            if (template == null)
            {
                throw new BusinessException("Mẫu CTCN không tồn tại");
            }
            // Uniqueness here checks Code and Type against every other row, excluding the template
            // itself. DocumentType is not part of this check, while it is part of the check in
            // InsertCusDocumentTempt.
            var check = cusDocumentTemptDAL.GetAll()
                     .Where(tempt => tempt.Id != model.Id && tempt.Code == model.Code && tempt.Type == model.Type).Count();
            if (check > 0)
            {
                throw new BusinessException("Mã mẫu CTCN đã tồn tại");
            }
            // Only Code, Name, Status, RowinPage, DocumentType, CustomerID and Image are updated.
            // Type, Datefotmat, lang and CQT keep their stored values.
            template.Code = model.Code;
            template.Name = model.Name;
            template.Status = model.Status;
            template.RowinPage = model.RowinPage;
            template.DocumentType = model.InvoiceType;
            template.CustomerID = model.CustomerID ?? 0;
            template.Image = model.Image;
            cusDocumentTemptDAL.Update(template);
            SaveChanges();
            return template.Id;
        }

        /// <summary>
        /// Xoa ds mau trong he thong cho khách hàng
        /// </summary>
        /// <param name="CusDocumentTemptId"></param>
        /// <returns></returns>
        [Transaction]
        public int DeleteCusDocumentTempt(int CusDocumentTemptId = 0)
        {
            // The template must exist; otherwise the same "Mẫu CTCN không tồn tại" exception as in
            // the update path is thrown.
            var cusDocumentTempt = cusDocumentTemptDAL.GetById(CusDocumentTemptId);
            if (cusDocumentTempt == null)
            {
                throw new BusinessException("Mẫu CTCN không tồn tại");
            }
            // A design template that is still referenced by any customer template not in the
            // cancelled state (DaHuy) cannot be deleted. Cancelled customer templates do not block
            // the delete.
            var check = personalIncomeTaxTemptDAL.GetAll()
                .Where(tempt => tempt.CusDocumentTemptId == CusDocumentTemptId && tempt.Status != (int)TrangThaiPhanMacUyNhiemEnum.DaHuy).Count();
            if (check > 0)
            {
                throw new BusinessException("Mẫu CTCN đã sử dụng");
            }
            // Returns the Id that was asked for, not a value read back from the deleted entity.
            cusDocumentTemptDAL.Delete(cusDocumentTempt);
            SaveChanges();
            return CusDocumentTemptId;
        }
        /// <summary>
        /// Lists only the customer's approved (DaApprove) templates, with a reduced set of fields
        /// for picking a template when issuing notices. The result is materialised with ToList.
        /// </summary>
        public List<PersonalIncomeTaxTemptModel> GetListUsedPITTempt(int CustomerId)
        {
            return personalIncomeTaxTemptDAL
                .GetAll().Where(e => e.CustomerID == CustomerId && e.Status == (int)TrangThaiApproveEnum.DaApprove)
                .Select(e => new PersonalIncomeTaxTemptModel
                {
                    Id = e.Id,
                    CustomerID = e.CustomerID,
                    Taxcode = e.Taxcode,
                    TemptCode = e.TemptCode,
                    Symbol = e.Symbol,
                    Status = e.Status,
                    CusDocumentTemptId = e.CusDocumentTemptId,
                    ModifiedDate = e.ModifiedDate
                }).ToList();
        }
        #endregion
        /// <summary>
        /// Get list mẫu chứng từ
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public IQueryable<PersonalIncomeTaxTemptModel> GetSamples(int customerId = 0, int id = 0)
        {
            // The customer filter is exact, and cancelled (DaHuy) templates are always excluded.
            var lst = personalIncomeTaxTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.Status != (int)TrangThaiPhanMacUyNhiemEnum.DaHuy);
            // An id of 0 or less returns every active template of the customer. A positive id
            // narrows the result to at most one row.
            if (id > 0)
            {
                lst = lst.Where(e => e.Id == id);
            }
            return lst.Select(e => new PersonalIncomeTaxTemptModel
            {
                Id = e.Id,
                CustomerID = e.CustomerID,
                PersonalIncomeTaxFormNoId = e.PersonalIncomeTaxFormNoId,
                Name = e.Name,
                Taxcode = e.Taxcode,
                Address = e.Address,
                PhoneNumber = e.PhoneNumber,
                Fax = e.Fax,
                AccBank = e.AccBank,
                Bank = e.Bank,
                TemptCode = e.TemptCode,
                Symbol = e.Symbol,
                Status = e.Status,
                Website = e.Website,
                Email = e.Email,
                CreateBy = e.CreateBy,
                CreateDate = e.CreateDate,
                ModifiedBy = e.ModifiedBy,
                ModifiedDate = e.ModifiedDate,
                CusDocumentTemptId = e.CusDocumentTemptId,
                Img = e.Img,
                Img2 = e.Img2,
                Img3 = e.Img3,
                Type = e.Type
            });
        }
        /// <summary>
        /// Get list mẫu chứng từ có phân trang
        /// </summary>
        /// <param name="total"></param>
        /// <param name="customerId"></param>
        /// <param name="id"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public IQueryable<PersonalIncomeTaxTemptModel> GetSamplesWithPaging(out int total, int skip = 0, int take = 0, int customerId = 0, int id = 0, int status = 0)
        {
            // Uses the same base filter as GetSamples, and optionally narrows by id and by an
            // exact Status.
            var lst = personalIncomeTaxTemptDAL.GetAll().Where(e => e.CustomerID == customerId && e.Status != (int)TrangThaiPhanMacUyNhiemEnum.DaHuy);
            if (id > 0)
            {
                lst = lst.Where(e => e.Id == id);
            }
            if (status > 0)
            {
                lst = lst.Where(e => e.Status == status);
            }
            // Sorted by Status ascending, then newest Id first, so each page has a stable order.
            lst = lst.OrderBy(e => e.Status).ThenByDescending(e => e.Id);
            // The total is counted after filtering but before Skip and Take, so it is the full
            // match count. For example, with 25 matches, skip 10 and take 10, total is 25 and the
            // page holds rows 11 to 20.
            total = lst.Select(e => e.Id).Count();
            // A skip or take of 0 disables that step. With take 0, everything after the skipped
            // rows is returned.
            if (skip > 0)
            {
                lst = lst.Skip(skip);
            }
            if (take > 0)
            {
                lst = lst.Take(take);
            }
            var samples = documentSampleHistoryDAL.GetAll();
            // IdSample uses the same rule as GetListSampleHistories, but with the ThanhCong
            // status: the highest qualifying history Id for the template.
            return (from customerSample in lst
                    join _sample in samples
                   on customerSample.CusDocumentTemptId equals _sample.Id
                   into _samples
                    from sample in _samples.DefaultIfEmpty()
                    select new PersonalIncomeTaxTemptModel
                    {
                        Id = customerSample.Id,
                        CustomerID = customerSample.CustomerID,
                        PersonalIncomeTaxFormNoId = customerSample.PersonalIncomeTaxFormNoId,
                        Name = customerSample.Name,
                        Taxcode = customerSample.Taxcode,
                        Address = customerSample.Address,
                        PhoneNumber = customerSample.PhoneNumber,
                        Fax = customerSample.Fax,
                        AccBank = customerSample.AccBank,
                        Bank = customerSample.Bank,
                        TemptCode = customerSample.TemptCode,
                        Symbol = customerSample.Symbol,
                        Status = customerSample.Status,
                        Website = customerSample.Website,
                        Email = customerSample.Email,
                        CreateBy = customerSample.CreateBy,
                        CreateDate = customerSample.CreateDate,
                        ModifiedBy = customerSample.ModifiedBy,
                        ModifiedDate = customerSample.ModifiedDate,
                        CusDocumentTemptId = customerSample.CusDocumentTemptId,
                        Img = customerSample.Img,
                        Img2 = customerSample.Img2,
                        Img3 = customerSample.Img3,
                        Type = customerSample.Type,
                        IdSample = ((customerSample.DocumentSampleHistory)
                        .Where(f => f.Status == (int)TrangThaiChuyenDoiEnum.ThanhCong && f.Document_Sample_Id > 0)
                            .OrderByDescending(g => g.Id)
                            .Select(h => h.Id)
                            .FirstOrDefault()
                        )
                    });
        }

        /// <summary>
        /// Pages through one customer's change-history rows for templates that are not cancelled.
        /// Each row is joined to the user who last modified it.
        /// </summary>
        public IQueryable<InvoiceSampleHistoryModel> GetListSampleHistoriesWithPaging(out int total, int skip = 0, int take = 0, int customerId = 0, int status = 0)
        {
            var lst = documentSampleHistoryDAL.GetAll().Where(e => e.PersonalIncomeTaxTempt.CustomerID == customerId && e.PersonalIncomeTaxTempt.Status != (int)TrangThaiPhanMacUyNhiemEnum.DaHuy);
            if (status > 0)
            {
                lst = lst.Where(e => e.Status == (int)TrangThaiChuyenDoiEnum.ChoXuLy);
            }
            // Newest history rows come first, and the total is taken before Skip and Take, as in
            // GetSamplesWithPaging.
            lst = lst.OrderByDescending(e => e.Id);
            total = lst.Select(e => e.Id).Count();
            if (skip > 0)
            {
                lst = lst.Skip(skip);
            }
            if (take > 0)
            {
                lst = lst.Take(take);
            }

            // A left join on Modify_By keeps history rows whose modifier has no matching user. For
            // those rows ModifiedByName is an empty string.
            var users = userDAL.GetAll();
            return (from documentSampleHistory in lst
                    join _modifyUser in users
                    on documentSampleHistory.Modify_By equals _modifyUser.Id
                    into _modifyUsers
                    from modifyUser in _modifyUsers.DefaultIfEmpty()
                    select new
                    {
                        documentSampleHistory,
                        modifyUser
                    }).
                    Select(_ => new InvoiceSampleHistoryModel
                    {
                        Id = _.documentSampleHistory.Id,
                        AccBank = _.documentSampleHistory.AccBank,
                        Address = _.documentSampleHistory.Address,
                        Bank = _.documentSampleHistory.Bank,
                        BranchAdd = _.documentSampleHistory.BranchAdd,
                        BranchName = _.documentSampleHistory.BranchName,
                        BranchTaxcode = _.documentSampleHistory.BranchTaxcode,
                        Email = _.documentSampleHistory.Email,
                        Fax = _.documentSampleHistory.Fax,
                        LogoImage = _.documentSampleHistory.LogoImage,
                        BackgroundImage = _.documentSampleHistory.BackgroundImage,
                        BarCodeImage = _.documentSampleHistory.BarCodeImage,
                        Name = _.documentSampleHistory.Name,
                        PhoneNumber = _.documentSampleHistory.PhoneNumber,
                        Taxcode = _.documentSampleHistory.Taxcode,
                        Website = _.documentSampleHistory.Website,
                        SampleCode = _.documentSampleHistory.PersonalIncomeTaxTempt.Symbol,
                        TemptCode = _.documentSampleHistory.PersonalIncomeTaxTempt.TemptCode,
                        Status = _.documentSampleHistory.Status,
                        Invoice_Sample_Id = _.documentSampleHistory.Document_Sample_Id,
                        Modify_Date = _.documentSampleHistory.Modify_Date,
                        ModifiedByName = _.modifyUser != null ? _.modifyUser.FullName : string.Empty
                    });
        }
    }
}
