/*
 * Turns an HDon's TToan totals into a list of InvoiceTaxFeeModel rows, one for each tax bucket
 * whose pre-tax total is nonzero. The class registers one AutoMapper conversion through
 * ConvertUsing, and GetServiceName labels the fallback row from its TSuat rate. Buckets are
 * checked in a fixed order (KKKNT, KCT, 0%, 5%, 8%, 10%), so the output list follows that order. A
 * single summary row built from the overall totals is added only when no bucket row was produced.
 */
using System.Linq;
using AutoMapper;
using Einvoince.Domain;
using Einvoince.Domain.API;
using HDon = Einvoince.Domain.API.HDon;

namespace Einvoince.Service.Mapping
{
    public class HDonInvoiceTaxFeeMapping : MappingBase<HDon, System.Collections.Generic.List<InvoiceTaxFeeModel>>
    {
        protected override void Map(IMappingExpression<HDon, System.Collections.Generic.List<InvoiceTaxFeeModel>> mapping,
            IMappingExpression<System.Collections.Generic.List<InvoiceTaxFeeModel>, HDon> reserveMapping)
        {
            // The existing destination is ignored, and each conversion returns a newly built list.
            mapping.ConvertUsing((src, dest) =>
            {
                // These rate values become Tax on the 5%, 8% and 10% rows; the three zero-rate
                // buckets set Tax to 0M.
                var key_5 = 5;
                var key_8 = 8;
                var key_10 = 10;
                var result = new System.Collections.Generic.List<InvoiceTaxFeeModel>();
                // Set whenever a bucket row is added; it is what blocks the summary fallback
                // further down.
                var hasThue = false;
                InvoiceTaxFeeModel invoiceTaxFeeModel;
                // Each bucket is tested only on its pre-tax total, so a bucket whose pre-tax total
                // is zero is skipped even if its other fields are nonzero.
                if (src.TToan.TgTTTKKKNThue != 0)
                {
                    // For the zero-rate buckets, AmountTax is fixed at 0 and Amount comes from the
                    // bucket's own total field.
                    invoiceTaxFeeModel = new InvoiceTaxFeeModel
                    {
                        ServiceType = 1,
                        ServiceName = "KKKNT",
                        Tax = 0M,
                        AmountNoTax = src.TToan.TgTTTKKKNThue,
                        AmountTax = 0M,
                        Amount = src.TToan.TgTSKKKNThue
                    };
                    hasThue = true;
                    result.Add(invoiceTaxFeeModel);
                }

                if (src.TToan.TgTTTKCThue != 0)
                {
                    invoiceTaxFeeModel = new InvoiceTaxFeeModel
                    {
                        ServiceType = 1,
                        ServiceName = "KCT",
                        Tax = 0M,
                        AmountNoTax = src.TToan.TgTTTKCThue,
                        AmountTax = 0M,
                        Amount = src.TToan.TgTSKCThue
                    };
                    hasThue = true;
                    result.Add(invoiceTaxFeeModel);
                }

                if (src.TToan.TgTTTThue0 != 0)
                {
                    invoiceTaxFeeModel = new InvoiceTaxFeeModel
                    {
                        ServiceType = 1,
                        ServiceName = "0%",
                        Tax = 0M,
                        AmountNoTax = src.TToan.TgTTTThue0,
                        AmountTax = 0M,
                        Amount = src.TToan.TgTSTCThue0
                    };
                    hasThue = true;
                    result.Add(invoiceTaxFeeModel);
                }

                if (src.TToan.TgTTTThue5 != 0)
                {
                    invoiceTaxFeeModel = new InvoiceTaxFeeModel()
                    {
                        ServiceType = 1,
                        ServiceName = "5%",
                        Tax = key_5,
                        AmountNoTax = src.TToan.TgTTTThue5,
                        AmountTax = src.TToan.TgTThue5,
                        Amount = src.TToan.TgTSTCThue5
                    };
                    hasThue = true;
                    result.Add(invoiceTaxFeeModel);
                }

                if (src.TToan.TgTTTThue8 != 0)
                {
                    invoiceTaxFeeModel = new InvoiceTaxFeeModel
                    {
                        ServiceType = 1,
                        ServiceName = "8%",
                        Tax = key_8,
                        AmountNoTax = src.TToan.TgTTTThue8,
                        AmountTax = src.TToan.TgTThue8,
                        Amount = src.TToan.TgTSTCThue8
                    };
                    hasThue = true;
                    result.Add(invoiceTaxFeeModel);
                }

                if (src.TToan.TgTTTThue10 != 0)
                {
                    invoiceTaxFeeModel = new InvoiceTaxFeeModel
                    {
                        ServiceType = 1,
                        ServiceName = "10%",
                        Tax = key_10,
                        AmountNoTax = src.TToan.TgTTTThue10,
                        AmountTax = src.TToan.TgTThue10,
                        Amount = src.TToan.TgTSTCThue10
                    };
                    hasThue = true;
                    result.Add(invoiceTaxFeeModel);
                }
                // Fallback for a source with no per-rate breakdown: it runs only if no bucket
                // matched and either TgTCThue or TSuat is nonzero. A negative TSuat is clamped to
                // 0 for Tax, while GetServiceName still receives the raw value, so TSuat -1 gives
                // Tax 0 and the name "KCT".
                if(hasThue == false && (src.TToan.TgTCThue != 0 || src.TToan.TSuat != 0))
                {
                    invoiceTaxFeeModel = new InvoiceTaxFeeModel
                    {
                        ServiceType = 1,
                        ServiceName = GetServiceName(src.TToan.TSuat.ToString().ToString()),
                        Tax = (src.TToan.TSuat < 0 ? 0 : src.TToan.TSuat),
                        AmountNoTax = src.TToan.TgTCThue,
                        AmountTax = src.TToan.TgTThue,
                        Amount = src.TToan.TgTTTBSo
                    };

                    hasThue = true;
                    result.Add(invoiceTaxFeeModel);
                }
                // The list is empty when every bucket total, TgTCThue and TSuat are all zero.
                return result;
            });
        }

        /// <summary>
        /// Maps the rate text to a label: "-1" gives "KCT", "-2" gives "KKKNT", and "0", "5", "8"
        /// or "10" give that value with "%". Any other value, such as "7", gives "KHAC:7%".
        /// </summary>
        private static string GetServiceName(string value) {

            switch(value)
            {
                case "-1":
                    return "KCT";
                case "-2":
                    return "KKKNT";
            }
            // The comparison is on exact strings, so text that differs from these four values in
            // any way falls through to the KHAC label.
            if (new[] { "0", "5", "8", "10" }.Contains(value))
            {
                return $"{value}%";
            }
            return $"KHAC:{value}%";
        }
    }
}
