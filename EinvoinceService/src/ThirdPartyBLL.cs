/*
 * Keeps key/value settings for an input-invoice module, keyed by user or customer, module name and
 * parameter name, and saves after each write. Every read filters the whole table through the
 * data-access layer, takes the first match and maps it to a ThirdPartyModel. The download quota is
 * split over two counter rows, a trial count and a remaining count. The remain-number read adds
 * them together, and the update takes from the trial row first and then from the remaining row. A
 * separate download counter is incremented or created, and an expiry date is parsed from a text
 * value.
 */
using Einvoince.DAL;
using Einvoince.Domain;
using System;
using System.Globalization;
using System.Linq;

namespace Einvoince.Service
{
    public class ThirdPartyBLL : BLLBase
    {
        private IThirdPartyDAL thirdPartyDAL;
        /// <summary>
        /// Built in the constructor from the global connection string in strCon, not from the
        /// connectionString argument.
        /// </summary>
        private SQLSupport sql;
        string strCon = CGlobal.ConnectionString;

        /// <summary>
        /// connectionString goes to the base class, and the DAL is then built from the base class's
        /// DatabaseFactory, so the base constructor has to run first.
        /// </summary>
        public ThirdPartyBLL(string connectionString = "")
            : base(connectionString)
        {
            this.thirdPartyDAL = new ThirdPartyDAL(this.DatabaseFactory);
            sql = new SQLSupport(strCon);
        }

        public ThirdPartyModel Get3rdPartyInputInvoice(int Id, string ParamName, string ModuleName = "inputinvoice")
        {
            // This method matches on UserId, while the quota methods below match on CustomerId. A
            // stored null ParamValue comes back as "", not null.
            var r = this.thirdPartyDAL.GetAll().Where(s => s.UserId == Id && s.ModuleName == ModuleName && s.ParamName == ParamName);
                var result = r.Select(s => new ThirdPartyModel
                {
                    Id = s.Id,
                    ModuleName = s.ModuleName,
                    UserId = s.UserId,
                    ParamName = s.ParamName,
                    ParamValue = s.ParamValue == null ? "" : s.ParamValue.ToString(),
                    CustomerId = s.CustomerId
                });
            // Returns null when no row matches. If several rows match, only one of them is
            // returned.
            return result.FirstOrDefault();
        }

        public void Add3rdParty(ThirdPartyModel model)
        {
            ThirdParty thirdParty = new ThirdParty();
            thirdParty.UserId = model.UserId;
            thirdParty.ModuleName = model.ModuleName;
            thirdParty.ParamName = model.ParamName;
            thirdParty.ParamValue = model.ParamValue;
            thirdParty.CustomerId = model.CustomerId;

            // Id is not copied from the model, so every call inserts a new row, and two calls with
            // the same keys leave two rows.
            this.thirdPartyDAL.Add(thirdParty);
            this.SaveChanges();
        }

        public void Update3rdParty(ThirdPartyModel model)
        {
            // An Id with no matching row gives null here, and the next line then throws a
            // NullReferenceException.
            var thirdParty = this.thirdPartyDAL.GetAll().Where(s => s.Id == model.Id).FirstOrDefault();
            thirdParty.UserId = model.UserId;
            thirdParty.ModuleName = model.ModuleName;
            thirdParty.ParamName = model.ParamName;
            thirdParty.CustomerId = model.CustomerId;

            if (model.ParamName == "verificationCode")
            {
                // Appends to the stored list. For example, "A1" plus "B2" gives "A1,B2". If the
                // stored value is null it becomes ",B2", and TrimEnd removes only trailing commas,
                // so the leading comma stays.
                thirdParty.ParamValue = thirdParty.ParamValue + "," + model.ParamValue;
                // Covers an empty incoming value. For example, "A1" plus "" gives "A1,", which is
                // trimmed back to "A1".
                thirdParty.ParamValue = thirdParty.ParamValue.TrimEnd(',');
            }
            else
            {
                thirdParty.ParamValue = model.ParamValue;
            }

            this.thirdPartyDAL.Update(thirdParty);
            this.SaveChanges();
        }

        /// <summary>
        /// Adds the downloadtrial and downloadRemain counters. For example, trial "3" and remain
        /// "10" return 13. A missing row counts as 0.
        /// </summary>
        public int Get3rdPartyInputInvoiceRemainNumber(int customerId)
        {
            //trial
            string downloadTrialParamName = "downloadtrial";
            var r = this.thirdPartyDAL.GetAll().Where(s => s.CustomerId == customerId && s.ModuleName == "inputinvoice" && s.ParamName == downloadTrialParamName);
            var result = r.Select(s => new ThirdPartyModel
            {
                Id = s.Id,
                ModuleName = s.ModuleName,
                UserId = s.UserId,
                ParamName = s.ParamName,
                ParamValue = s.ParamValue == null ? "0" : s.ParamValue.ToString(),
                CustomerId = s.CustomerId
            });
            ThirdPartyModel tpM = result.FirstOrDefault();

            int allValues = 0;
            if (tpM != null)
            {
                // int.Parse throws a FormatException if the stored text is not an integer. A null
                // value was already mapped to "0" above.
                allValues += int.Parse(tpM.ParamValue);
            }

            //remain
            downloadTrialParamName = "downloadRemain";
            r = this.thirdPartyDAL.GetAll().Where(s => s.CustomerId == customerId && s.ModuleName == "inputinvoice" && s.ParamName == downloadTrialParamName);
            result = r.Select(s => new ThirdPartyModel
            {
                Id = s.Id,
                ModuleName = s.ModuleName,
                UserId = s.UserId,
                ParamName = s.ParamName,
                ParamValue = s.ParamValue == null ? "0" : s.ParamValue.ToString(),
                CustomerId = s.CustomerId
            });
            tpM = result.FirstOrDefault();
            if (tpM != null)
            {
                allValues += int.Parse(tpM.ParamValue);
            }

            return allValues;
        }

        public DateTime? Get3rdPartyInputInvoiceExpiredDate(int CustomerId)
        {
            string downloadTrialParamName = "expiredDate";
            // Returns null when the row is missing, when its value is null, or when the value does
            // not match the exact pattern.
            var r = this.thirdPartyDAL.GetAll().Where(s => s.CustomerId == CustomerId && s.ModuleName == "inputinvoice" && s.ParamName == downloadTrialParamName);
            var result = r.Select(s => new ThirdPartyModel
            {
                Id = s.Id,
                ModuleName = s.ModuleName,
                UserId = s.UserId,
                ParamName = s.ParamName,
                ParamValue = s.ParamValue == null ? null : s.ParamValue.ToString(),
                CustomerId = s.CustomerId
            });


            ThirdPartyModel tpM = result.FirstOrDefault();
            if (tpM != null)
            {
                if (tpM.ParamValue == null)
                {
                    return null;
                }
                DateTime result2;
                // The match is exact and culture-invariant. A month or day without its leading
                // zero, or a dash separator, fails and gives null.
                if (DateTime.TryParseExact(tpM.ParamValue, "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result2))
                {
                    return result2;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public int Get3rdPartyInputInvoiceDownloadCount(int customerId)
        {
            string downloadCounParamName = "DownloadCount";
            // The parameter name "DownloadCount" must match exactly what
            // Update3rdPartyInputInvoiceDownloadCount writes. A missing row reads as 0.
            var r = this.thirdPartyDAL.GetAll().Where(s => s.CustomerId == customerId && s.ModuleName == "inputinvoice" && s.ParamName == downloadCounParamName);
            var result = r.Select(s => new ThirdPartyModel
            {
                Id = s.Id,
                ModuleName = s.ModuleName,
                UserId = s.UserId,
                ParamName = s.ParamName,
                ParamValue = s.ParamValue == null ? "0" : s.ParamValue.ToString(),
                CustomerId = s.CustomerId
            });

            ThirdPartyModel tpM = result.FirstOrDefault();
            int allValues = 0;
            if (tpM != null)
            {
                allValues += int.Parse(tpM.ParamValue);
            }

            return allValues;
        }

        /// <summary>
        /// Subtracts minusValue from the trial counter first and then from the remaining counter.
        /// For example, with trial 3, remain 10 and minusValue 5, trial becomes 0, leaving 2 to
        /// take, so remain becomes 8. With trial 7 it would become 2 and remain would not be
        /// touched.
        /// </summary>
        public void Update3rdPartyInputInvoiceRemainNumber(int CustomerId, int minusValue = 1)
        {
            //Step1 Trial
            string downloadTrialParamName = "downloadtrial";
            var r = this.thirdPartyDAL.GetAll().Where(s => s.CustomerId == CustomerId && s.ModuleName == "inputinvoice" && s.ParamName == downloadTrialParamName);
            ThirdParty third = r.FirstOrDefault();
            int paramValue = 0;
            if (third != null)
            {
                // Unlike the read methods, a null ParamValue is not treated as 0 here, and
                // int.Parse throws.
                paramValue = int.Parse(third.ParamValue);
                // Rows already at 0 or below are left alone and not saved.
                if (paramValue > 0)
                {
                    int updateValue = 0;
                    if (paramValue >= minusValue)
                    {
                        updateValue = paramValue - minusValue;
                        // Setting minusValue to zero is what skips step 2 once the trial counter
                        // has covered the whole amount.
                        minusValue = 0;
                    }
                    else
                    {
                        updateValue = 0;
                        minusValue = minusValue - paramValue;
                    }
                    third.ParamValue = updateValue.ToString();
                    this.thirdPartyDAL.Update(third);
                    // Each counter is saved separately, so a failure in step 2 leaves the trial
                    // deduction already stored.
                    this.SaveChanges();
                }
            }

            // Step2 Remain
            if (minusValue > 0)
            {
                downloadTrialParamName = "downloadRemain";
                r = this.thirdPartyDAL.GetAll().Where(s => s.CustomerId == CustomerId && s.ModuleName == "inputinvoice" && s.ParamName == downloadTrialParamName);
                third = r.FirstOrDefault();
                paramValue = 0;
                if (third != null)
                {
                    paramValue = int.Parse(third.ParamValue);
                    if (paramValue > 0)
                    {
                        int updateValue = 0;
                        if (paramValue >= minusValue)
                        {
                            updateValue = paramValue - minusValue;
                        }
                        else
                        {
                            // When the remaining counter is short, it is floored at 0 and the
                            // method returns without error.
                            updateValue = 0;
                            minusValue = minusValue - paramValue;
                        }
                        third.ParamValue = updateValue.ToString();
                        this.thirdPartyDAL.Update(third);
                        this.SaveChanges();
                    }
                }
            }

        }

        public void Update3rdPartyInputInvoiceDownloadCount(int customerId, int value = 1)
        {
            string downloadCountParamName = "DownloadCount";
            var r = this.thirdPartyDAL.GetAll().Where(s => s.CustomerId == customerId && s.ModuleName == "inputinvoice" && s.ParamName == downloadCountParamName);
            ThirdParty third = r.FirstOrDefault();
            int paramValue = 0;
            if (third != null)
            {
                // The stored value must parse as an integer. For example, "4" with the default
                // value 1 becomes "5".
                paramValue = int.Parse(third.ParamValue);
                paramValue += value;
                third.ParamValue = paramValue.ToString();
                this.thirdPartyDAL.Update(third);
                this.SaveChanges();

            }
            else
            {
                // The first call for a customer creates the row and starts the count at value.
                // UserId is left at its default.
                var thirdParty = new ThirdParty
                {
                    CustomerId = customerId,
                    ModuleName = "inputinvoice",
                    ParamName = downloadCountParamName,
                    ParamValue = value.ToString()
                };
                this.thirdPartyDAL.Add(thirdParty);
                this.SaveChanges();
            }
        }
    }

}
