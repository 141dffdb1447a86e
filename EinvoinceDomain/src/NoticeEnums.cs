namespace Einvoince.Domain
{
    // Notice status codes (tblNoticeissued.Status, PersonIncomeTaxNoticeIssued.Status):
    // 1 new, 2 approved and in use, 3 deleted, 4 cancelled for wrong numbers, 5 numbers used up,
    // 6 waiting for processing (PIT notices).

    /// <summary>PersonIncomeTaxNoticeIssued.Status.</summary>
    public enum NoticeIssuedStatus
    {
        Activity = 2,
        Delete = 3,
        UsageExhausted = 5
    }

    /// <summary>PersonIncomeTaxNoticeIssued.Status of an approved notice.</summary>
    public enum NoticeIssueStatus
    {
        Approve = 2
    }

    /// <summary>tblNoticeissued.Status of a notice in use.</summary>
    public enum NoticeissuedStatusEnum
    {
        UserUse = 2
    }

    /// <summary>tblNoticeissued.Status: 1 new, 2 approved.</summary>
    public enum NoticeissuedStatus
    {
        New = 1,
        Approved = 2
    }

    /// <summary>tblNoticeissued.Status: 2 issued, 5 settled (numbers used up).</summary>
    public enum NoticeissuedGetStatus
    {
        PHAT_HANH = 2,
        QUYET_TOAN = 5
    }

    /// <summary>tblNoticeissued.Status: 2 issued, 5 expired (numbers used up).</summary>
    public enum EnumStatusNoticeissued
    {
        NoticeIssued = 2,
        Expired = 5
    }

    /// <summary>tblNoticeissued.Status of a notice invoices may be issued from.</summary>
    public enum InvoiceNoticeApplyStatus
    {
        IssuedUsing = 2
    }

    /// <summary>tblNoticeissued.Status of an effective notice.</summary>
    public enum TBPHStatus
    {
        EFFECTED = 2
    }

    /// <summary>tblNoticeissued.Status of a notice still running under a declaration.</summary>
    public enum TBaoStatus
    {
        HavingDeclare = 2
    }

    /// <summary>
    /// PersonIncomeTaxNoticeIssued.Status: 1 not yet issued, 6 waiting for processing.
    /// </summary>
    public enum TrangThaiHoaDonEnum
    {
        ChuaPhatHanh = 1,
        ChoXuLy = 6
    }

    /// <summary>tblNoticeissued.SendInvoiceType: 1 each invoice in full, 2 by summary table.</summary>
    public enum HinhThucBaoCao
    {
        XTNgay = 2
    }

    /// <summary>ExternalNoticeissued.Status of a signed notice (1 is a new one), by signing tool.</summary>
    public enum EReleaseStatus
    {
        Sign = 2,
        SignFoxPro = 3,
        SignBkav = 4
    }
}
