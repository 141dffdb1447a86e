/*
 * Builds an offline preview window for an invoice and its detail lines, together with the
 * certificate that signed it. For one particular XML_id, the constructor first recomputes net and
 * tax totals per tax rate from the detail lines. That step also writes a layout code onto the
 * invoice. The invoice and lines then go to Import_KH19_obj, which returns a DataSet. InvoiceType
 * and InvoiceTypeType pick one HTML builder, which turns that DataSet into markup for the embedded
 * browser. The totals must be written before the import, and the layout code must be final before
 * the builder is chosen, so the order of these steps matters.
 */
using Einvoince.Domain;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;

namespace BradaVio
{
    public partial class ViewXMLOffline : Window
    {
        /// <summary>
        /// Receives the signing certificate at the end of the constructor, after the signer label
        /// has been filled from it.
        /// </summary>
        private X509Certificate2 _cert;
        /// <summary>
        /// Shows the signer's simple name taken from the certificate.
        /// </summary>
        internal TextBlock lblCer;
        /// <summary>
        /// Renders the generated HTML string rather than loading a file or URL.
        /// </summary>
        internal WebBrowser webBrowser;

        public ViewXMLOffline(string XML_id, InvoiceModel invoice19KHCT, List<InvoiceDetailModel> invoice19KHCT_detail, bool buyer, string buyer_sign, X509Certificate2 cert)
        {
            InitializeComponent();
            // Starts empty, so an InvoiceType or InvoiceTypeType value with no matching builder
            // leaves it empty when it reaches the browser.
            string sAppend = string.Empty;
            // This empty DataSet is handed to Import_KH19_obj, and its return value replaces it
            // before any builder runs.
            DataSet dsInvoice = new DataSet();
            // Rates are kept in percent, so the tax lines below divide by 100.
            int Thue_GTGT_5 = 5;
            int Thue_GTGT_10 = 10;

            // Totals are rebuilt from the detail lines only for this id; for every other id the
            // invoice's own amounts go to the import unchanged.
            if (XML_id == "92TBTCT")
            {
                // Holds each distinct Tax value seen on the lines, including null and values the
                // switch ignores; its count decides between the single-rate layout and the
                // breakdown layout.
                List<int?> TaxTypes = new List<int?>();
                invoice19KHCT.InvoiceTypeType = 2;
                // Running net totals, one per rate bucket: -1, 0, 5 and 10.
                decimal TotalNoTax = 0;
                decimal TotalNoTaxTax0 = 0;
                decimal TotalNoTaxTax5 = 0;
                decimal TotalNoTaxTax10 = 0;
                for (int i = 0; i < invoice19KHCT_detail.Count; i++)
                {
                    if (!TaxTypes.Contains(invoice19KHCT_detail[i].Tax))
                        TaxTypes.Add(invoice19KHCT_detail[i].Tax);
                    // A line whose Tax is null or outside -1, 0, 5 and 10 still adds an entry to
                    // TaxTypes but adds to no total.
                    switch (invoice19KHCT_detail[i].Tax)
                    {
                        case 5:
                            // Lines of Type 3 are subtracted and all other lines are added; for
                            // example, 1000 at 5% plus a 200 Type 3 line at 5% gives a net of 800.
                            if (invoice19KHCT_detail[i].Type == 3)
                                TotalNoTaxTax5 = TotalNoTaxTax5 - invoice19KHCT_detail[i].TotalMoney;
                            else
                                TotalNoTaxTax5 = TotalNoTaxTax5 + invoice19KHCT_detail[i].TotalMoney;
                            break;
                        case 10:
                            if (invoice19KHCT_detail[i].Type == 3)
                                TotalNoTaxTax10 = TotalNoTaxTax10 - invoice19KHCT_detail[i].TotalMoney;
                            else
                                TotalNoTaxTax10 = TotalNoTaxTax10 + invoice19KHCT_detail[i].TotalMoney;
                            break;
                        case -1:
                            if (invoice19KHCT_detail[i].Type == 3)
                                TotalNoTax = TotalNoTax - invoice19KHCT_detail[i].TotalMoney;
                            else
                                TotalNoTax = TotalNoTax + invoice19KHCT_detail[i].TotalMoney;
                            break;
                        case 0:
                            if (invoice19KHCT_detail[i].Type == 3)
                                TotalNoTaxTax0 = TotalNoTaxTax0 - invoice19KHCT_detail[i].TotalMoney;
                            else
                                TotalNoTaxTax0 = TotalNoTaxTax0 + invoice19KHCT_detail[i].TotalMoney;
                            break;
                    }
                }
                invoice19KHCT.AmountNoTax = Convert.ToDecimal(TotalNoTax);
                invoice19KHCT.AmountNo = Convert.ToDecimal(TotalNoTax);
                invoice19KHCT.AmountNoTax0 = Convert.ToDecimal(TotalNoTaxTax0);
                invoice19KHCT.Amount0 = Convert.ToDecimal(TotalNoTaxTax0);
                invoice19KHCT.AmountNoTax5 = Convert.ToDecimal(TotalNoTaxTax5);
                // Tax is the net amount times the rate over 100; a 5% net of 800 gives 800 × 5 /
                // 100 = 40.
                invoice19KHCT.AmountTax5 = Convert.ToDecimal(TotalNoTaxTax5 * Thue_GTGT_5) / 100;
                invoice19KHCT.AmountNoTax10 = Convert.ToDecimal(TotalNoTaxTax10);
                invoice19KHCT.AmountTax10 = Convert.ToDecimal(TotalNoTaxTax10 * Thue_GTGT_10) / 100;

                // Fewer than two distinct rates means the lines share one rate, so the single-rate
                // layout and invoice-level totals apply.
                if (TaxTypes.Count < 2)
                {
                    invoice19KHCT.InvoiceTypeType = 1;
                    // The one rate found becomes the invoice's Tax.
                    invoice19KHCT.Tax = TaxTypes[0].Value;
                    // Sums all four buckets; only one of them can be non-zero when a single rate
                    // is present.
                    invoice19KHCT.TotalMoneyNoTax = Convert.ToDecimal(TotalNoTax + TotalNoTaxTax0 + TotalNoTaxTax5 + TotalNoTaxTax10);
                    // Only the 5% and 10% buckets carry tax; for example, all lines at 10%
                    // totalling 2000 give TotalMoneyNoTax 2000 and MoneyTax 200.
                    invoice19KHCT.MoneyTax = (invoice19KHCT.AmountTax5) + (invoice19KHCT.AmountTax10);
                }

            }
            // Called after the totals above so it receives the recomputed amounts and layout code.
            dsInvoice = Import_KH19_obj(XML_id, dsInvoice, buyer_sign, invoice19KHCT, invoice19KHCT_detail);
            // InvoiceType picks the family of templates; for type 1, InvoiceTypeType (1 to 10)
            // picks the layout, and any other value leaves sAppend empty.
            switch (invoice19KHCT.InvoiceType)
            {
                case 1:
                    if (invoice19KHCT.InvoiceTypeType == 1)
                        sAppend = BuildStandardInvoiceHtml(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 2)
                        sAppend = BuildVatBreakdownInvoiceHtml(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 3)
                        sAppend = BuildTicketInvoiceHtml(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 4)
                        sAppend = BuildVatInvoiceHtml(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 5)
                        sAppend = BuildStandardInvoiceHtml2(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 6)
                        sAppend = BuildBatchInvoiceHtml(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 7)
                         sAppend = BuildInvoiceHtmlSimple(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 8)
                        sAppend = BuildInvoiceHtmlVatBreakdown(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 9)
                        sAppend = BuildWaterBillHtml(dsInvoice, buyer);
                    if (invoice19KHCT.InvoiceTypeType == 10)
                        sAppend = BuildInvoiceHtml(dsInvoice, buyer);
                    break;
                // Types 2 and 4 have one builder each regardless of InvoiceTypeType; any other
                // InvoiceType builds no HTML.
                case 2:
                    sAppend = TaoMauSell(dsInvoice, buyer);
                    break;
                case 4:
                    sAppend = BuildInternalTransferSlipHtml(dsInvoice, buyer);
                    break;
            }
            // The label text is a fixed prefix followed by the certificate subject's simple name,
            // read without issuer details (false).
            lblCer.Text = "Ký điện tử bởi: " + cert.GetNameInfo(X509NameType.SimpleName, false);
            _cert = cert;
            // The browser receives the HTML directly as a string.
            webBrowser.NavigateToString(sAppend);
        }

        /// <summary>
        /// A PNG image encoded as a base64 data URI, which can be placed directly in an HTML img
        /// source without a separate file.
        /// </summary>
        private string img_check = @"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHEAAABlCAYAAAB6OQxdAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAAEnQAABJ0Ad5mH3gAAAAhdEVYdENyZWF0aW9uIFRpbWUAMjAyMTowNjoyNCAxNzowMjo0OPOmxt8AAAxOSURBVHhe7Z35bxRlGMefmT1nz97lEGobjmgNkBgLQjiKCEiBcEoM/sQP+Ff5u4KA1ko4AlogXkGRxAMtYJTLAO3eu91rxvm+zGope8zMzuw5nzek9Nm2afe77/s+1/suJ8mQRVPDKx8tmhhLxAbn6exTyuazymfFsZbTBiWdS9NkZJJ+zf5KS+1LaX/3fuI4Tnn0eSwRG5Cp+BRdiF8gr91LTs5Js9Is9XP9NNY9pnzF81giNhCJTILGI+MUl4eX9zIbJw9JHkkpST3y2Nezj9nnYu2JDcIvsV/ow5kPKcflmIAQDwNgniVzSVrlXsUEnY81E+tMMpukT0OfUoJL/CfeXNLyyOaydKTrCAUcAcX6PJaIdeR2/DZNxCeo295NNs72nICFJTQoBWlf1z5y2BzKIy9iiVgHMLPGw+M0LU2Tj/e9MPsgYCQfoVWuVbQhuEGxlsYSscZMp6fpZOgkeRwessvjBQFlOaZz07Tbv5sGvYOKtTyWiDXkp8hPdDV1lbrsXcRzL/qUOSlHj3OP6VjnMep0dSrWylgi1oBMLkOfhT6jsDyKOS8gLaVJFEV6r/M9EhyCYlWHJaLJhDNhOhE6QU67kzCKCZiSUuSVvHSw6yDZbXbFqh5LRBO5G7/7n/dZbPkECTFBfXwf7e7cTTyvL2y3RDQBLIuXw5fpbu4u+Wwvep8AHmhUjNIKxwra2rFVserDEtFgsP+dmTlDCT5Bbs5dUkCEEBvdG+m1wGuKVT+WiAYSy8To4/DHbF9zyaMYEHA6P01jnjEa8g0p1uqwRDSIR6lHdDJysuz+xwSUY8AD/gO02LNYsVaPJaIB3Irdoi9TX1KQD5as+RUEPBw4TAuEBYrVGCwRq+S7yHd0I3ODAnyg6P4H8BRPi9P0rv9d6hf6FatxWCLqJC/m6Xz4PD3MPyQP7yktoDIDjwSOUJ/Qp1iNxRJRB+h5QQI7IkVKeqDAzCV0LpaIGkHvy+nQaUpzadY6UVZA2Qs95D9EC4WFitUcLBE1MJudpVORU5TlsiVTaAACIg7c49tDL3leUqzmYbVnqCSVSdGJ8AnKc3kWA5YTMJqP0g7vjpoICCwRVYAgHjEgni2HPEoBAeP5OI0KozTkNSaQV4MlYgWimSh9Ev5ElYBIZq9xr6GV/pWKtTZYIpYhnA6zPdDO2ysKmBSTtMyxjEYCI4q1dlgiloDVASMnyM7Z2b9SQEA09y62LabNgc2KtbZYIhYBM/Bk+CSrwpcTEGSkDHXK4+3g27rrgdViiTiPSCZCH0U+YlmYUonsAuiJwTK7q2OXroq8UVgiziGeidOp8Ck2AysJKEoipcQU7Q3sJZe9eNmpVlgiKuAcBOJAB++ouIQiPwJP9EDwAPmdfsVaPywRZQqZGCyJFQWUR1yM007vTupx9SjW+tL2IjIB5SUUz0S5MAIUYsERYYSWepcq1vrT1iIimX0mdIayfLaigAChxIBtgFb7ViuWxqBtRcR5iInQBKX5dMl+mLlk5eGTfDQaHC1Zva8XbSliLp+jc+FzFOWi5OIqCwhPNJlP0lhwrOzppHrRdiKiIn8hfIGeyAMF3UpgH4yJMdbc5HU+O73baLSViBDkq8hX9FB6SAJX+bxDwRPd5N5kWmuFEbSViDeiN1hXtofzKJby4JDLEn4JvRJ4RbE0Jm0j4u+x3+l6+nrJU0nzQUrNLtlpW3Cbqq+vJ20h4v3kfdYXWuxUbjEKGZm9wb3ksDeeIzOflhcRJ3M/j31eti90LmwflOK03bOdgs6gYm1sWlrEZCZJ49FxCthkAVXGdtgHB22Dhp2TqAUtKyJOJ01EJsjG2ypWJApgH7RJNtoS2KJYmoOWFBGx4MXoRXY3jJp0Gijsg3sCe5piH5xLS4p4M36THuUfqcrGFEhICdrg3qDpwoNGoeVE/Dv5Nwslyp2PmA/yoj1cDw37hhVLc9FSIqK14lz8HHk5dbEgQF50Nj9LO4I76tYjUy2G/dZIKqM2h0ZbfKx00arRwJE5GzlLgk1Q7cggnMDVW9u929nlQM1KVWcxcMFAKBOin2d/pgeZB6zFPScP3JQEXna8TMPCMHW5utjnZsEuOohcpnv5e2wfVDsLEU7g5opdXbsUS3OiW0T0pEzGJulB/gHrSyl4gXgC8QoH2GsyYobdELHev57d5WIGv8V+o2uz11Sn1ACWUbQb4vIft71yNaOR0SXin4k/6VLiEutJKXc6CEBQVMQFSaD9HfvJ7TD2CXuafkqnI6efpdRUBvSF6gT6ZJZ6GqfNQi+a98TvI9/T+cR5Enih7OmgAngcZR9U0Nm5vlxaeaR68LPORuV9UP5dtAiIZRSrQysICFSLiD/+Wvga3czcZGkstc5DAQie4TOsJQJOULXg97kUuUQiJ7K7QtWChQf/1nnXKZbmR5USeMKuzFyhW9lbmvad+cDpCMnjh/gPikU/f8T/oPvi/bKndeeDvwPe6Fvetwxf1utJRRHxqv0m/A1N5ac0BdClwM/4Mf0je78HveCwy2RyknycutJSASyjQ/YhGvAMKJbWoKKI0WyUrqeua3Ldy4GfASfkYuyirmUV3/NF+AtN+yCANypPRFrvW69YWoeKIqKmdqz7GGVFBAzGBPDYw2JSjO6n7ysW9Xwd/5o5SZU6tedSWEY3eTZpvku0GVC1J/qcPjradZQF1UYIidmIvfVq4qqmzM4/qX/oVvqWqi61uSABsZBfSIOCuuuYmw1VIgKc/IGQKPMYISS825Q8HqYfKpbysPpgbEKzY4U9fVacpU3+TU2bG62Epr8KjbPvd71vmJCIH79NfMt+XiUmo5OaCrwAyygSDSPuEQo4i7+nRCug+aUJIY92HmUOBirh1YC9MSoP5F/LgfLS7dxtTfVBkJfyJMhj2NOcJSa16FpfkANFzhGHLJnXpxMsiy7exWZjKZCVQXlJbaNTAcxC3K29xbelIVvvjUT3JgEv71DwEM2IM2zf0Qt6O1GFR0K9GFciV8jJOzVniJDcXm5bbvqVXI2AbhEBSkzbhe2sxQ+vfD0g1sOy+lf6L8XyP/eS9+iOeIdlZbSA1QGe9Iiv9teR1IOqRAS4eAet7hl56AV73Y3UjeccnMIy6uf8upbRtcLahj0AYzRViwi2dWxj8Z7e/RGzMSmPUPZ/B+da9Bq7BEjrMgpnxi+PFZ4ViqX1MUREOA64RQJZGD37I2YaCst3Zu+wzxHUT+WmNHujbBbKztZm/+aWd2bmYoiIoN/dz45CZzh9yyo6A26nb7P+nIuJi+TntS2jAEv6EtsS6ncZf0VzI2OYiGBrYCvLsepZVplgdmIXAfHy0JLcBpiFiF03+jdq/t5mx1ARkZrbKGxkjoVWbxVPPCdyz9o98H+NsxAJ7tfdr7M8b7thqIgADoVLcjEHQytMPB0CYuY7RWfLZ2ZKYbiISDLvDOx8NhurSAKoBTMeLfibvZtN66ZrdAwXEfS6e2kRv4i9U7XWZVUreXn0cr30klCbq5obEVNEBCj9oARkpoZ4geC6ZoQUqHC0K6aJiNLPkG2IhRxmzUaEFCvtK03vMG90TBMRvOl781nl3gQN8cJAoXidr3VaD/ViqojIXQ7aB03ZG1HsXSOsIY+zeQ/CGIWpIoI3fG+wo2NGAq83J+ZojWeNYmlvTBcRe2OvrZd5kUaAGY2QYtQz2rYhxXxMFxGB+1rPWkqLaUOWVMxCj+Rp2c41PZguIuhz9pFXHtUG/3gR4LK8Uf9oXS9ObzRqIiKe8GWuZSwk0Dsb8X3oH+3mummhu/VbLrRQExHBq+5XmTOiR0PMYLwAItkIbQtsa7sqRSVqJqJgF2iBbQE7Eq4WzD4kt+HI4Fj28Z7jTXlFidnUTEQkxofdw6zeqGZJxdegYy0shmmvby/t6txV9/efaFRqJiJY5Fz0rGBcRkOIh+UzKkapn++nD7o/MOXNlFuJmoqImTRgH2AZnGJAQDgveBvXPd499E7XO5YXqoKaigiHZJFjEXNw5i+p+Bx3qwmiQMe7j9Niz2LlEYtK1FREMOiWg/R5yymW2FA+RCOuETrce9ja+zRScxFdNhfrZEP7BmYfTlfN5GfoaPAorQ401puGNAs1FxHF2+Wu5WzvQ3OTV/Iy56XD1aF8hYVWai4iWGBfQE8yT2jYMUwHew5aiewqqcv77KNB+HH2cctcBlRv6iKihbHUZTm1MBZLxBbAErHpIfoXjxVULh0A8JsAAAAASUVORK5CYII=";
    }
}
