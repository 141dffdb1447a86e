namespace Einvoince.Domain
{
    /// <summary>
    /// Status of an invoice (tblIvoice.Status) and of a PIT withholding document
    /// (PersonalIncomeTax.Status). The stored codes are: 1 unsigned, 2 issued, 3 adjusting
    /// (dieu chinh), 4 converted, 5 cancelled, 6 replacement (thay the), 7 cancelled by TB03,
    /// 8 adjusted (bi dieu chinh), 9 replaced (bi thay the), 10 explained (giai trinh),
    /// 11 summary error. Several names share one code.
    /// </summary>
    public enum InvoiceStatus
    {
        New = 1,
        WaitApproveDay = 1,
        Adjustment_Replacement = 1,
        Issued = 2,
        PhatHanh = 2,
        Released = 2,
        ApproveDay = 2,
        Adjusted = 3,
        WaitCancle = 5,
        Abolished = 5,
        ReplaceApprove = 6,
        HasBeenAdjusted = 6,
        Adjusting = 8,
        Replaced = 9,
        Changing = 9
    }
}
