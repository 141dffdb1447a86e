namespace Einvoince.Domain.Enum
{
    /// <summary>tblCustomer.Status of a seller: 3 cancelled (注销).</summary>
    public enum SellerSatus
    {
        注销 = 3
    }

    /// <summary>tblBranch.Status: 3 cancelled (注销).</summary>
    public enum BranchStatus
    {
        注销 = 3
    }

    /// <summary>Inquiry.Status: 2 processed.</summary>
    public enum InquiryStatus
    {
        XulyRoi = 2
    }
}
