namespace Einvoince.Domain
{
    /// <summary>
    /// Invoice status codes (tblIvoice.Status) as the cancel/explain checks name them:
    /// 1 unsigned, 2 processed, 3 adjusting, 5 cancelled, 6 replacement, 8 adjusted,
    /// 9 replaced, 10 explained.
    /// </summary>
    public enum UserStatus
    {
        NOT_CAPTCHA = 1,
        PROCESSED = 2,
        Dieuchinh = 3,
        REJECTED = 5,
        Thaythe = 6,
        WaitForAdjustment = 8,
        WaitForChange = 9,
        Giaitrinh = 10
    }
}
