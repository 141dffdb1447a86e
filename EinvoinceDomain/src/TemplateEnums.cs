namespace Einvoince.Domain
{
    // Template statuses (tblIvoiceTempt, PersonalIncomeTaxTempt): 1 waiting for approval,
    // 2 approved, 3 cancelled/deleted. Change-history rows (InvoiceSampleHistory,
    // DocumentSampleHistory): 1 waiting, 2 applied.

    /// <summary>InvoiceSampleHistory.Status of an applied change.</summary>
    public enum HistoryStatus
    {
        EFFECTED = 2
    }

    /// <summary>InvoiceSampleHistory.Status of an applied change.</summary>
    public enum InvoiceSampleHistoryStatus
    {
        Actived = 2
    }

    /// <summary>InvoiceSampleHistory.Status compared directly with the int column.</summary>
    public static class enumInvoiceSampleHistory
    {
        public const int TemptCreate = 2;
    }

    /// <summary>tblIvoiceTempt.Status of a deleted template.</summary>
    public enum InvoiceSampleStatus
    {
        Delete = 3
    }

    /// <summary>tblIvoiceTempt.Status of a deleted template.</summary>
    public enum InvoicetemptStatus
    {
        HoaDonMauBiXoa = 3
    }

    /// <summary>PersonalIncomeTaxTempt.Status.</summary>
    public enum PersonalIncomeTaxTemptStatus
    {
        Activity = 2,
        Delete = 3
    }

    /// <summary>PersonalIncomeTaxTempt.Status of a cancelled template.</summary>
    public enum TrangThaiPhanMacUyNhiemEnum
    {
        DaHuy = 3
    }

    /// <summary>Status of PIT templates and their change rows: 1 waiting, 2 approved.</summary>
    public enum TrangThaiApproveEnum
    {
        ChoApprove = 1,
        DaApprove = 2
    }

    /// <summary>DocumentSampleHistory.Status: 1 waiting, 2 applied.</summary>
    public enum TrangThaiChuyenDoiEnum
    {
        ChoXuLy = 1,
        ThanhCong = 2
    }
}
