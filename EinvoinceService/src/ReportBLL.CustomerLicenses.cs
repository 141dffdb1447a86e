/*
 * Builds a customer license report by assembling one SQL query as text, adding the optional
 * license type and creation date filters together with their SqlParameters. The query runs through
 * `sql.ExecuteDataset`, and the first result table is mapped to `ReportCustomerLicenseModel` rows.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using Library.Encryption;
using Library.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Einvoince.Service
{
    public partial class ReportBLL : BLLBase
    {
        public List<ReportCustomerLicenseModel> GetReportCustomerLicense(int licenseType = 0, DateTime? fromDate = null, DateTime? toDate = null, int extensionType = 0)
        {
            var parListEinvoice = new List<SqlParameter>();

            // The CTE produces one row per customer and license type. For status 2 and for status
            // 3 separately, it picks the LicenseDateTo of the CustomerLicense row with the highest
            // Id.
            string sqlGetCustomer = @"
				WITH CTE AS (
					SELECT 
						c.Taxcode,
						c.Name,
						c.Email,
						c.PhoneNumber,
						(SELECT TOP 1 LicenseDateTo
						FROM CustomerLicense
						WHERE Status = 2 AND CustomerId = c.Id";
            // Both subqueries get the same type filter, so their latest dates come from licenses
            // of the requested type and not from any license the customer holds.
            if (licenseType > 0)
            {
                sqlGetCustomer += " AND LicenseType = @LicenseType ";
            }
            sqlGetCustomer += " ORDER BY Id DESC) AS 'LicenseDateTo_Status_2'," +
                              @"
						(SELECT TOP 1 LicenseDateTo
						FROM CustomerLicense
						WHERE Status = 3 AND CustomerId = c.Id";
            if (licenseType > 0)
            {
                sqlGetCustomer += " AND LicenseType = @LicenseType ";
            }
            // The remaining count is the summed ToNumber minus the summed CurrentNumber. For
            // example, sums of 500 and 120 give 380 remaining and 120 in use.
            sqlGetCustomer += " ORDER BY Id DESC) AS 'LicenseDateTo_Status_3'," +
                              @"
						(SUM(n.ToNumber) - SUM(n.CurrentNumber)) AS 'TotalRemainNumber',
						SUM(n.CurrentNumber) AS 'TotalInUseNumber',
						cl.LicenseType
					FROM CustomerLicense cl
					LEFT JOIN tblCustomer c ON cl.CustomerId = c.Id
					LEFT JOIN tblNoticeissued n ON cl.CustomerId = n.CustomerId";
            // WHERE is added only when a filter exists, and each later condition is prefixed with
            // AND only if an earlier one was written. With licenseType 0 and both dates set, this
            // yields "WHERE cl.CreateDate >= @DateFrom AND cl.CreateDate <= @DateTo".
            if (licenseType > 0 || fromDate.HasValue || toDate.HasValue)
            {
                sqlGetCustomer += " WHERE";
                if (licenseType > 0)
                {
                    sqlGetCustomer += " cl.LicenseType = @LicenseType";
                }
                if (fromDate.HasValue)
                {
                    sqlGetCustomer += (licenseType > 0 ? " AND" : "");
                    sqlGetCustomer += " cl.CreateDate >= @DateFrom";
                    var parDateFrom = new SqlParameter("@DateFrom", fromDate);
                    parListEinvoice.Add(parDateFrom);
                }
                if (toDate.HasValue)
                {
                    sqlGetCustomer += (licenseType > 0 || fromDate.HasValue ? " AND" : "");
                    sqlGetCustomer += " cl.CreateDate <= @DateTo";
                    var parDateTo = new SqlParameter("@DateTo", toDate);
                    parListEinvoice.Add(parDateTo);
                }
            }
            // The single @LicenseType parameter serves all three places that reference it.
            if (licenseType > 0)
            {
                var parLicenseType = new SqlParameter("@LicenseType", licenseType);
                parListEinvoice.Add(parLicenseType);
            }

            sqlGetCustomer += @"
					GROUP BY c.Id, c.Taxcode, c.Name, c.Email, c.PhoneNumber, cl.LicenseType
				)
				SELECT *
				FROM CTE";
            // DaGiaHan keeps rows that have both a status 2 and a status 3 date.
            if (extensionType.Equals((int)(CustomerGiaHan.DaGiaHan)))
            {
                sqlGetCustomer += @"
					WHERE (LicenseDateTo_Status_2 IS NOT NULL AND LicenseDateTo_Status_2 <> '')
						AND (LicenseDateTo_Status_3 IS NOT NULL AND LicenseDateTo_Status_3 <> '')";
            }
            else if (extensionType.Equals((int)(CustomerGiaHan.ChuaGiaHan)))
            {
                // ChuaGiaHan keeps rows with no status 3 date.
                sqlGetCustomer += @"
					WHERE ((LicenseDateTo_Status_2 IS NOT NULL OR LicenseDateTo_Status_2 <> '') AND (LicenseDateTo_Status_3 IS NULL OR LicenseDateTo_Status_3 = ''))";
            }
            else
            {
                // Any other extensionType value, including the default 0, keeps rows with at least
                // one of the two dates.
                sqlGetCustomer += @"
					WHERE(LicenseDateTo_Status_2 IS NOT NULL AND LicenseDateTo_Status_2 <> '')
						OR (LicenseDateTo_Status_3 IS NOT NULL AND LicenseDateTo_Status_3 <> '')";
            }

            var ds = sql.ExecuteDataset(false, CommandType.Text, sqlGetCustomer.ToString(), parListEinvoice.ToArray());

            // Only the first table of the dataset is read.
            List<ReportCustomerLicenseModel> result = ds.Tables[0].ToList<ReportCustomerLicenseModel>();
            return result;
        }
    }
}
