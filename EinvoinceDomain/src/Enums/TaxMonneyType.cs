namespace Einvoince.Domain.Enums
{
    /// <summary>
    /// Tax rate codes of InvoiceModel.Tax: the rate in percent, -1 not taxable (KCT), -2 not
    /// declared (KKKNT), -5 another rate held in TaxValue. Compared with int, so const int.
    /// </summary>
    public static class TaxMonneyType
    {
        public const int GIAM = -5;
        public const int KHAC = -2;
        public const int KCT = -1;
        public const int T0 = 0;
        public const int T5 = 5;
        public const int T8 = 8;
        public const int T10 = 10;
    }
}
