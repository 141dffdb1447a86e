/*
 * Moves one customer, found by tax code, out of one of two older databases into a newer one. The
 * older databases are reached through sql2 and sql1, and every lookup tries sql2 first.
 * TransferCustomer copies the customer row and its branches, users, configs, email config,
 * products and companies, and logs each old-to-new id pair through logBLL.InsertMoving. Active78
 * must run after it: it reads those logged branch pairs, rebuilds the old invoice templates for
 * the new customer, opens a contract and notice for each template with numbers carried over, then
 * closes the old notices through HuyTB03. A "system" or hethong value of 2 means sql2, and any
 * other value means sql1.
 */
using AutoMapper;
using Einvoince.DAL;
using Einvoince.Domain;
using Library;
using Library.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;

namespace Einvoince.Service
{
    public class TransferBLL : BLLBase
    {
        /// <summary>
        /// The BLL objects are all built with an empty connection string. They read and write the
        /// customer's records on the new side, while the raw source queries go through sql2 and
        /// sql1.
        /// </summary>
        private CustomerBLL customerBLL;
        private UserBLL userBLL;
        private ConfigBLL configBLL;
        private InvoiceBLL invoiceBLL;
        private NoticeBLL noticeBLL;
        private CertificateBLL cerBLL;
        private ProductBLL productBLL;
        private LogBLL logBLL;
        private ContractBLL contractBLL;
        /// <summary>
        /// sql78 runs raw SQL against the new side: GetCustomer's final read, the RoleGroupUser
        /// inserts and DeleteCustomer's batch.
        /// </summary>
        private SQLSupport sql78;
        private SQLSupport sql2;
        private SQLSupport sql1;
        private DeclarationDAL declarationDAL;
        private MessageDAL messageDAL;
        private tblIvoiceDAL invoiceDAL;
        public ObservableCollection<NoticeCustomerModel> ListNotice;

        #region MSSQL
        
        /// <summary>
        /// Field initializers run before the constructor body, so these settings are already loaded
        /// when the constructor builds the three SQLSupport objects. A missing key gives null.
        /// </summary>
        string ehd78Connection = ConfigurationSettings.AppSettings["EinvoinceConn"];

        string ehd2Connection = ConfigurationSettings.AppSettings["HDDTTT32Connection"];
        string ehd1Connection = ConfigurationSettings.AppSettings["EinvoinceTT32Connection"];
        /// <summary>
        /// connectionString goes to BLLBase, and the three DALs share the DatabaseFactory that the
        /// base provides.
        /// </summary>
        public TransferBLL(string connectionString = "")
            : base(connectionString)
        {
            declarationDAL = new DeclarationDAL(DatabaseFactory);
            messageDAL = new MessageDAL(DatabaseFactory);
            invoiceDAL = new tblIvoiceDAL(DatabaseFactory);
            ListNotice = new ObservableCollection<NoticeCustomerModel>();

            customerBLL = new CustomerBLL("");
            userBLL = new UserBLL("");
            configBLL = new ConfigBLL("");
            invoiceBLL = new InvoiceBLL("");
            noticeBLL = new NoticeBLL("");
            cerBLL = new CertificateBLL("");
            productBLL = new ProductBLL("");
            logBLL = new LogBLL("");
            contractBLL = new ContractBLL("");
            sql78 = new SQLSupport(ehd78Connection);
            sql2 = new SQLSupport(ehd2Connection);
            sql1 = new SQLSupport(ehd1Connection);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, and turns
        /// null into an empty literal. For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Returns the first matching source customer, or null when neither database has the tax
        /// code. When both have it, only the sql2 row is used, because sql1 is queried only on a
        /// miss.
        /// </summary>
        public CustomerModel GetOldCustomer(string taxcode)
        {          
            var ds1 = sql2.ExecuteDataset(false, "select * from tblCustomer where TaxCode = '" + SqlText(taxcode) + "'");
            if (ds1.Tables[0].Rows.Count == 0)
            {
                ds1 = sql1.ExecuteDataset(false, "select * from tblCustomer where TaxCode = '" + SqlText(taxcode) + "'");
                if (ds1.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
            }

            return ds1.Tables[0].ToList<CustomerModel>().FirstOrDefault();
        }

        /// <summary>
        /// Finds which source holds the tax code and that row's Id, then returns the new-side
        /// tblCustomer rows for the same tax code with two extra columns, OldId and System. The
        /// table is empty if the customer has not been transferred.
        /// </summary>
        public DataTable GetCustomer(string taxcode)
        {
            int system = 0;
            var ds = sql2.ExecuteDataset(false, "select * from tblCustomer where TaxCode = '" + SqlText(taxcode) + "'");
            if (ds.Tables[0].Rows.Count == 0)
            {
                ds = sql1.ExecuteDataset(false, "select * from tblCustomer where TaxCode = '" + SqlText(taxcode) + "'");
                if(ds.Tables[0].Rows.Count == 0) { 
                    system = 0;
                }
                else {
                    system = 1;
                }
            } else {
                system = 2;
            }
            var oldId = 0;
            // When neither source matched, ds holds sql1's empty result, so oldId stays 0 and the
            // System column below is 1.
            if(ds.Tables[0].Rows.Count > 0)
            {
                int.TryParse(ds.Tables[0].Rows[0]["Id"].ToString(), out oldId);
            }
            // Both queries are identical except for the System literal, which is 2 for a sql2
            // match and 1 otherwise.
            if(system == 2) {
                ds = sql78.ExecuteDataset(false, "select  Id, Name, Taxcode, Address, PhoneNumber, Email, Fax, website, RepName, RepPosition, " +
                    "AccBank, Bank, BankNumber, ContactName, ContactPhone, ContactEmail, AgencyId," +
                    " Status, CreateBy, CreateDate, ModifiedBy, ModifiedDate, IsKeepInvocie, IsReport, " +
                    $"IsDateOfInvoice, IsSMS, IsServiceCheck, ProvinceId, BackInvocie, CQThue, OldId = {oldId}, System = 2 from tblCustomer where taxcode = '{SqlText(taxcode)}'");                   
            }
            else
            {
                ds = sql78.ExecuteDataset(false, "select  Id, Name, Taxcode, Address, PhoneNumber, Email, Fax, website, RepName, RepPosition, " +
                    "AccBank, Bank, BankNumber, ContactName, ContactPhone, ContactEmail, AgencyId," +
                    " Status, CreateBy, CreateDate, ModifiedBy, ModifiedDate, IsKeepInvocie, IsReport, " +
                    $"IsDateOfInvoice, IsSMS, IsServiceCheck, ProvinceId, BackInvocie, CQThue, OldId = {oldId}, System = 1 from tblCustomer where taxcode = '{SqlText(taxcode)}'");
            }

            return ds.Tables[0];
        }

        /// <summary>
        /// Reads the old customer's templates with status 1 or 2, joined to tblCusivoiceTempt to
        /// get InvoiceType. A system value of 1 reads sql1, and any other value reads sql2.
        /// </summary>
        public List<InvoiceTemptModel> GetSamples(int system, int customerId)
        {
            if(system == 1)
            {
                return sql1.ExecuteDataset(false, $"select it.*, ct.InvoiceType from tblIvoiceTempt it join [dbo].[tblCusivoiceTempt] ct on it.CusivoiceTemptId = ct.Id where (it.status = 1 or it.status = 2) and it.Customerid = {customerId}").Tables[0].ToList<InvoiceTemptModel>();
            }
            else
            {
                return sql2.ExecuteDataset(false, $"select it.*, ct.InvoiceType from tblIvoiceTempt it join [dbo].[tblCusivoiceTempt] ct on it.CusivoiceTemptId = ct.Id where (it.status = 1 or it.status = 2) and it.Customerid = {customerId}").Tables[0].ToList<InvoiceTemptModel>();
            }
        }
        /// <summary>
        /// Returns the notices that are open (status 2) or already cancelled and flagged transfer78
        /// = 1. In the sql1 branch, CurrentNumber is computed as the highest invoiceNumber issued
        /// under each notice, so a notice with no invoices gets NULL there.
        /// </summary>
        public List<NoticeCustomerModel> GetNotices(int system, int customerId)
        {
            List<NoticeCustomerModel> notices;
            if (system == 2)
            {
                notices = sql2.ExecuteDataset(false, $"select * from [HDDT].[dbo].[tblNoticeissued] where (status=2 or (status=4 and transfer78 = 1)) and customerId = {customerId}").Tables[0].ToList<NoticeCustomerModel>();
            }
            else
            {
                notices = sql1.ExecuteDataset(false, $"select (select max(invoiceNumber) from [Einvoince].[dbo].tblIvoice i where i.NoticeissuedId = [Einvoince].[dbo].tblNoticeissued.Id) as 'CurrentNumber'," +
                    $"[Id],[IvoiceTemptId],[Symbol],[ContractNumberId],[Number],[FromNumber],[ToNumber],[NoticeissuedDate],[CustomerId],[Status],[FileUrl]," +
                    $"[NumberDelete],[CreateBy],[CreateDate],[ModifiedBy],[ModifiedDate],[NoticeissuedChangeId],[CancelReasons],[BranchId]" +
                    $"  from  [Einvoince].[dbo].tblNoticeissued where customerId = {customerId} and (status=2 or (status=4 and transfer78 = 1))").Tables[0].ToList<NoticeCustomerModel>();
            }
            return notices;
        }

        /// <summary>
        /// Returns how many invoice numbers the old customer has left in total. Unlike the sql2
        /// branch, the other branch does not filter by status.
        /// </summary>
        public int GetSoConLai(int hethong, int oldCustomerId)
        {
            var result = 0;
            if (hethong == 2)
            {
                // Sums the remaining numbers of every open range: ToNumber 100 with CurrentNumber
                // 40, the last number used, leaves 60.
                var dt = sql2.ExecuteDataset(false, $"select sum(ToNumber - CurrentNumber) from [HDDT].[dbo].[tblNoticeissued] where status=2 and customerId = {oldCustomerId}").Tables[0];
                // SUM over no rows still returns one row holding NULL, so TryParse fails and
                // result stays 0.
                if (dt.Rows.Count > 0)
                {
                    int.TryParse(dt.Rows[0][0].ToString(), out result);
                }
            }
            else
            {
                // Sums the group rows of every range. Ranges with no invoices do not appear
                // because of the inner join.
                var dt = sql1.ExecuteDataset(false, $"select ToNumber, NoticeissuedId, max(invoiceNumber) as 'CurrentNumber', ToNumber - max(invoiceNumber) from tblIvoice i join tblNoticeissued n on n.Id = i.NoticeissuedId where n.customerId = {oldCustomerId} group by NoticeissuedId, ToNumber").Tables[0];
                foreach (DataRow item in dt.Rows)
                {
                    // An empty or null value makes TryParse fail, and that row adds 0.
                    int.TryParse(item[3].ToString(), out int left);
                    result += left;
                }
            }

            return result;
        }

        /// <summary>
        /// Cancels each notice that GetNotices returns. It sets status 4 and records the first
        /// unused number as NumberDelete: CurrentNumber 40 gives 41. The "transfer78 is NULL"
        /// condition lets each notice be updated only once, so notices already flagged are listed
        /// but left unchanged.
        /// </summary>
        public void HuyTB03(int hethong, int oldCustomerId, int userid)
        {
            var notices = GetNotices(hethong, oldCustomerId);

            foreach (var item in notices)
            {
                // Uses the same connection that GetNotices read from for this hethong value.
                var sql = hethong == 2 ? sql2 : sql1;
                int currentNumber = item.CurrentNumber + 1;
                sql.ExecuteNonQuery(false, $"update [dbo].tblNoticeissued set Status = 4, NumberDelete = {currentNumber}, ModifiedBy = {userid}, ModifiedDate='{string.Format("{0: yyyy-MM-dd HH:mm:ss}", DateTime.Now)}', transfer78=1 where CustomerId = {oldCustomerId} and id = {item.Id} and transfer78 is NULL");
            }
        }

        /// <summary>
        /// Returns 404 when no seller exists for customerId, 200 when every step completes, and 204
        /// on any exception. The exception is swallowed, and steps finished before it stay written.
        /// mauso must hold "&lt;sample.Id&gt;_Symbol", "_OldNumber" and "_CurrentNumber" keys for
        /// every source template. A missing key throws, so the result is 204.
        /// </summary>
        public int Active78(int customerId, Dictionary<string, string> mauso, DeclarationModel tokhai, int hethong = 1, int oldCustomerId = 0, int userid = 0)
        {
            var result = 0;
            try
            {
                var cusmodel = customerBLL.GetSeller(customerId);
                if(cusmodel == null)
                {
                    result = 404;
                }
                else
                {
                    // Stores the declaration's MCQTQLy as the seller's CQThue before any template
                    // is created.
                    cusmodel.CQThue = tokhai.MCQTQLy;
                    customerBLL.UpdateSeller(cusmodel, userid);
                    // The user whose user name equals the tax code becomes CreateBy on the new
                    // notices. If there is no such user, the fixed fallback id in the initializer
                    // is used.
                    var usertaophieuthu = userBLL.GetUserByUserName(cusmodel.Taxcode);
                    // Type 5 is the code TransferCustomer uses when it logs branch copies. This
                    // list therefore maps each old branch id to its new id.
                    var lstMoving = logBLL.GetMovings(cusmodel.Taxcode, 5);
                    var samples = GetSamples(hethong, oldCustomerId);
                    foreach (var sample in samples)
                    {
                        sample.Name = cusmodel.Name;
                        sample.Address = cusmodel.Address;
                        sample.CustomerID = cusmodel.Id;
                        // A branch id with no logged pair keeps its old value.
                        if (sample.BranchId != null && sample.BranchId > 0)
                        {
                            if (lstMoving.Any(e => e.OldId == (sample.BranchId ?? 0)))
                            {
                                sample.BranchId = lstMoving.FirstOrDefault(e => e.OldId == (sample.BranchId ?? 0)).NewId;
                            }
                        }
                        sample.Symbol = mauso[sample.Id + "_Symbol"];
                        // InvoiceType 4 gives TemptCode "6"; any other type keeps its number as
                        // text, so 1 gives "1".
                        sample.TemptCode = sample.InvoiceType != 4 ? sample.InvoiceType.ToString() : "6";
                        // When the declaration's CMa is 1, the template layout is swapped for the
                        // basic sample with the same Code and CQT true. If either lookup finds
                        // nothing, the null access throws and the method returns 204.
                        if (tokhai.CMa == 1)
                        {
                            var oldCustempt = invoiceBLL.GetBasicSamples().FirstOrDefault(c => c.Id == sample.CusivoiceTemptId);
                            var newsample = invoiceBLL.GetBasicSamples().FirstOrDefault(c => c.Code == oldCustempt.Code && c.CQT == true);
                            sample.CusivoiceTemptId = newsample.Id;
                        }
                        sample.CQT = tokhai.CMa == 1;
                        sample.Status = 1; //Đã Ký   
                        var id = invoiceBLL.AddInvoiceTempt(sample, cusmodel.Id, 0, sample.BranchId ?? 0);
                        // A template whose "_OldNumber" is "0" is only copied. No contract or
                        // notice is created for it.
                        if (mauso[sample.Id + "_OldNumber"] != "0")
                        {
                            // A GUID without dashes has 32 hex characters. The first 20 serve as
                            // both the contract code and its number.
                            var einvoiceCode = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20);
                            ContractModel docungap = new ContractModel()
                            {
                                EinvoiceCode = einvoiceCode,
                                ContactNumber = einvoiceCode,//Số hợp đồng sử dụng tài khoản HHDT
                                Quantum = CGlobal.ToInt(mauso[sample.Id + "_CurrentNumber"]),//Số hóa đơn chính thức trên hợp đồng đó hiện đang bằng
                                PackageId = 93,
                                CreateDate = DateTime.Now,
                                IssuerDate = DateTime.Now,
                                ModifiedDate = DateTime.Now,
                                Status = 3,//Duyệt
                                CustomerId = cusmodel.Id,
                                ContractType = 1//Loại hợp đồng hóa đơn có giá trị
                            };
                            //Thêm số hợp đồng về số hóa đơn có giá trị vào bảng hợp đồng
                            contractBLL.InsertContract(docungap);

                            #region Tạo mới thông báo phát hành
                            // The new range runs from 1 to Quantum. Quantum 60 gives Number 60,
                            // ToNumber 60 and a reason text naming 60. CMa is 0 only for a
                            // non-empty Symbol not starting with "C", so an empty Symbol gives 1.
                            // SendInvoiceType is 1 when CDDu is 1, otherwise 2.
                            NoticeCustomerModel BanThongBao = new NoticeCustomerModel()
                            {
                                CustomerId = cusmodel.Id,
                                ContractNumberId = docungap.Id,
                                Number = docungap.Quantum ?? 0,//định nghĩa như vầy là số hóa đơn trong thông báo
                                FromNumber = 1,//Luôn phát hành bắt đầu là 1                    
                                ToNumber = docungap.Quantum ?? 0,
                                CurrentNumber = 0,//Số hóa đơn trong thông báo đang có
                                TemptCode = sample.TemptCode,
                                Symbol = sample.Symbol,
                                NoticeissuedDate = tokhai.DateStatusDK,
                                Status = 1,//Đã duyệt                    
                                IvoiceTemptId = id,
                                DeclarationId = tokhai.Id,
                                SendInvoiceType = tokhai.CDDu == 1 ? 1 : 2, //Phương thức truyền 01 hoặc 02
                                OldNumber = CGlobal.ToInt(mauso[sample.Id + "_OldNumber"]),
                                CMa = !string.IsNullOrEmpty(sample.Symbol) && sample.Symbol.Substring(0, 1) != "C" ? 0 : 1,//0 là không chứa mã, 1 là có chứa mã
                                CancelReasons = string.Format("Chuyển {0} số từ TT32 sang TT78", docungap.Quantum ?? 0),
                                CreateBy = usertaophieuthu?.Id ?? 48217,
                                CreateDate = DateTime.Now
                            };
                            #endregion
                            noticeBLL.MoveNotice(BanThongBao, cusmodel.Id, 0);
                        }
                    }
                    // Runs once, after every template has been handled. If an exception stops the
                    // loop, the old notices stay open.
                    HuyTB03(hethong, oldCustomerId, userid);
                    result = 200;
                }
            }
            catch(Exception ex)
            { 
                result = 204;
            }
            return result;
        }
        
        /// <summary>
        /// Returns an empty string on success, and otherwise a message text or the exception's
        /// message. taxcode picks the source row, while oldcustomer supplies CQThue and the contact
        /// fields to overwrite. Rows written before a failure are not rolled back.
        /// </summary>
        public string TransferCustomer(CustomerModel oldcustomer, string taxcode = "", int userId = 0)
        {
            // Every copied user is given this GroupID in RoleGroupUser.
            var roleManager = 4;
            try
            {
                var hethong= 0;
                var dscus = sql2.ExecuteDataset(false, "select * from tblCustomer where TaxCode = '" + SqlText(taxcode) + "'");
                if (dscus.Tables[0].Rows.Count == 0)
                {
                    dscus = sql1.ExecuteDataset(false, "select * from tblCustomer where TaxCode = '" + SqlText(taxcode) + "'");
                    if (dscus.Tables[0].Rows.Count == 0)
                    {
                        return $"Không tồn tại MST {taxcode}";
                    }
                    hethong = 1;
                }
                else
                {
                    hethong = 2;
                }

                var sql = hethong == 2 ? sql2 : sql1;
                // This check comes after the source lookup, so an unknown tax code is reported
                // before a missing CQThue. A null oldcustomer throws here and ends in the catch.
                if(string.IsNullOrEmpty(oldcustomer.CQThue))
                    return "Chưa có mã cơ quan thuế.";
                if (dscus.Tables[0].Rows.Count > 0)
                {
                    var oldId = 0;
                    var dicOldNewUser = new Dictionary<int, int>();
                    var dicOldNewBrand = new Dictionary<int, int>();
                    // A seller already present on the new side with this tax code stops the
                    // transfer, so a second run does not copy the customer twice.
                    var newCus = customerBLL.GetSeller(taxcode);
                    if (newCus != null)
                    {
                        return "Khách hàng đã chuyển. ";
                    }

                    // newCus starts as the source row, and oldId keeps its source Id for all later
                    // child queries.
                    newCus = dscus.Tables[0].ToList<CustomerModel>().FirstOrDefault();
                    oldId = newCus.Id;
                    var econtracts = sql.ExecuteDataset(false, "select * from [tblEContract] where [CustomerId] = " + oldId);
                    // The transfer needs at least one tblContract or tblEContract row for the old
                    // customer.
                    if (sql.ExecuteDataset(false, "select * from [tblContract] where [CustomerId] = " + oldId).Tables[0].Rows.Count == 0 &&
                        econtracts.Tables[0].Rows.Count == 0)
                    {
                        return "Khách hàng chưa sử dụng ở hệ thống EHD cũ (chưa có hợp đồng)";
                    }

                    // Only these fields change. Taxcode and the other columns keep their source
                    // values.
                    newCus.IsSMS = "1";
                    newCus.CQThue = oldcustomer.CQThue;
                    newCus.Name = oldcustomer.Name;
                    newCus.PhoneNumber = oldcustomer.PhoneNumber;
                    newCus.Email = oldcustomer.Email;
                    newCus.Address = oldcustomer.Address;
                    newCus.Fax = oldcustomer.Fax;
                    newCus.AccBank = oldcustomer.AccBank;
                    newCus.Bank = oldcustomer.Bank;
                    newCus.ContactName = oldcustomer.ContactName;
                    newCus.ContactPhone = oldcustomer.ContactPhone;
                    newCus.IsKeepInvocie = 0;
                    newCus.BackInvocie = 0;
                    // Child rows below use newCus.Id, so they point at the new customer only if
                    // InsertSeller writes the new id back onto newCus. The log entry and the added
                    // config row use the returned cusId.
                    var cusId = customerBLL.InsertSeller(newCus, 0);
                    // Moving types logged here are 0 for the customer, 5 for branches and 8 for
                    // users. Active78 reads type 5.
                    logBLL.InsertMoving(taxcode, oldId, cusId, 0);


                    var brands = sql.ExecuteDataset(false, "select * from tblBranch where CustomerId = " + oldId).Tables[0].ToList<BranchModel>();
                    if (brands != null && brands.Count > 0)
                    {
                        foreach (var brand in brands)
                        {
                            var oldBrandId = brand.Id;
                            brand.CustomerID = newCus.Id;
                            customerBLL.InsertBrand(brand);
                            // The map is keyed by the old branch id and filled with brand.Id after
                            // the insert, so later users can be moved to the new branch.
                            dicOldNewBrand[oldBrandId] = brand.Id;
                            logBLL.InsertMoving(taxcode, oldBrandId, brand.Id, 5);
                        }
                    }
                    var users = sql.ExecuteDataset(false, "select * from tblUser where CustomerId = " + oldId).Tables[0].ToList<UserModel>();
                    foreach (var user in users)
                    {
                        var oldUserId = user.Id;
                        // A null BranchId is looked up as 0. A user whose branch has no mapping
                        // keeps the old BranchId.
                        if (dicOldNewBrand.ContainsKey(user.BranchId ?? 0))
                        {
                            user.BranchId = dicOldNewBrand[user.BranchId ?? 0];
                        }
                        user.CustomerId = newCus.Id;
                        if (string.IsNullOrEmpty(user.Email))
                        {
                            user.Email = newCus.ContactEmail;
                        }
                        userBLL.AddUser(user, 0);
                        dicOldNewUser[oldUserId] = user.Id;
                        logBLL.InsertMoving(taxcode, oldUserId, user.Id, 8);
                        // The role row is written straight to sql78 with the user's Id as it
                        // stands after AddUser.
                        sql78.ExecuteNonQuery(false, $"INSERT INTO [dbo].[RoleGroupUser]([UserId] ,[GroupID]) VALUES ({user.Id},{roleManager})");
                    }

                    var configs = sql.ExecuteDataset(false, "select * from ConfigCustomer where CustomerId = " + oldId).Tables[0];
                    var checkExist = false;
                    foreach (DataRow item in configs.Rows)
                    {
                        // Contains, not equality, so any Id that includes this text counts as
                        // present.
                        checkExist |= item["Id"].ToString().Contains("XoaHoaDonLienTuc");
                    }
                    if (!checkExist)
                    {
                        // The array fills columns in the order select * returns them, so "True"
                        // lands in the third column. Every row, including the added one, is then
                        // written under newCus.Id.
                        configs.Rows.Add(new object[] { "XoaHoaDonLienTuc", cusId, "True" });
                    }
                    foreach (DataRow item in configs.Rows)
                    {
                        configBLL.UpdateCustomerConfig(item["Id"].ToString(), newCus.Id, item["Value"].ToString());
                    }

                    var keys = dicOldNewUser.Select(u => u.Key).ToList();
                    // Skipped with no users, since an empty "in ()" list would not be valid SQL.
                    if (keys.Count > 0)
                    {
                        var configusers = sql.ExecuteDataset(false, "select * from ConfigUser where User_Id in (" + string.Join(",", keys) + ")").Tables[0];
                        foreach (DataRow item in configusers.Rows)
                        {
                            // The query was filtered on the dictionary's keys, so each User_Id
                            // maps to its new user id.
                            configBLL.UpdateUserConfig(item["Id"].ToString(), dicOldNewUser[Convert.ToInt32(item["User_Id"])], item["Value"].ToString());
                        }
                    }

                    // Only the first email config row is copied. An empty AccountEmail falls back
                    // to Email, and one fixed text in Containt is replaced with another.
                    var emailconfig = sql.ExecuteDataset(false, "select * from tblEmailConfig where CustomerId = " + oldId).Tables[0].ToList<EmailConfigModel>().FirstOrDefault();
                    if (emailconfig != null)
                    {
                        emailconfig.CustomerId = newCus.Id;
                        if (string.IsNullOrEmpty(emailconfig.AccountEmail))
                        {
                            emailconfig.AccountEmail = emailconfig.Email;
                        }
                        emailconfig.Containt = emailconfig.Containt.Replace("invoice-lookup-old.example", "invoice-lookup.example");
                        configBLL.UpdateEmailConfig(emailconfig);
                    }

                    // These rows go through the same UpdateCustomerConfig call, keyed by Code and
                    // written after the ConfigCustomer rows. For a key found in both tables, the
                    // tblconfig value is written last.
                    var otherconfigs = sql.ExecuteDataset(false, "select * from tblconfig where customerid = " + oldId).Tables[0];
                    foreach (DataRow item in otherconfigs.Rows)
                    {
                        configBLL.UpdateCustomerConfig(item["Code"].ToString(), newCus.Id, item["Value"].ToString());
                    }

                    var products = sql.ExecuteDataset(false, "select * from tblProduct where CustomerId = " + oldId).Tables[0].ToList<ProductModel>();
                    productBLL.InsertProduct(products, newCus.Id, 0);

                    var company = sql.ExecuteDataset(false, "select * from tblCompanyCus where CustomerId = " + oldId).Tables[0].ToList<CompanyCusModel>();
                    customerBLL.InsertListCompany(company, newCus.Id, 0);

                    return string.Empty;
                }
                return $"Không tồn tại MST {taxcode}";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }


        public void DeleteCustomer(string taxcode)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("declare @taxcode VARCHAR(50),");
            sb.AppendLine("@customerId int;");
            sb.AppendLine("set @taxcode = '" + SqlText(taxcode) + "';");
            sb.AppendLine("set @customerId = (select top(1) Id from tblCustomer where taxcode = @taxcode);");
            sb.AppendLine("delete tblCustomer where id = @customerId;");
            sb.AppendLine("delete tblBranch where CustomerId = @customerId;");
            sb.AppendLine("delete RoleGroupUser where UserId in (select Id from tblUser where CustomerId = @customerId);");
            sb.AppendLine("delete ConfigCustomer where CustomerId = @customerId;");
            sb.AppendLine("delete ConfigUser where User_Id in (select Id from tblUser where CustomerId = @customerId);");
            sb.AppendLine("delete tblEmailConfig where CustomerId = @customerId;");
            sb.AppendLine("delete tblSignCer where CustomerId = @customerId;");
            sb.AppendLine("delete tblUser where CustomerId = @customerId;");
            sb.AppendLine("delete tblProduct where CustomerId = @customerId;");
            sb.AppendLine("delete tblCompanyCus where CustomerId = @customerId;");
            sb.AppendLine("delete tblContract where CustomerId = @customerId or EContractId in (select id from tblEContract where CustomerId = @customerId);");
            sb.AppendLine("delete tblEContractAgent where CustomerId = @customerId or EContractId in (select id from tblEContract where CustomerId = @customerId);");
            sb.AppendLine("delete tblEContract where CustomerId = @customerId;");
            sb.AppendLine("delete tblIvoiceTempt where CustomerId = @customerId;");
            sb.AppendLine("delete tblNoticeissued where CustomerId = @customerId;");
            sb.AppendLine("delete tblInvoiceElectric where InvoiceId in (select Id from tblIvoice where CustomerID = @customerId);");
            sb.AppendLine("delete tblIvoiceDetail where IvoiceId in (select Id from tblIvoice where CustomerID = @customerId);");
            sb.AppendLine("delete tblIvoice where CustomerId = @customerId;");
            sb.AppendLine("delete tblAdjustedInvoice where CustomerId = @customerId;");
            sb.AppendLine("delete tblInvoiceReplace where CustomerId = @customerId;");
            sb.AppendLine("delete LogMoving where Taxcode = '" + SqlText(taxcode) + "';");

            sql78.ExecuteNonQuery(false, sb.ToString());
        }
        #endregion
    }
}
