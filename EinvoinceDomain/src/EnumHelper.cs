namespace Einvoince.Domain
{
    /// <summary>
    /// Status codes compared directly with the int columns, so each is a const int.
    /// </summary>
    public static class EnumHelper
    {
        public static class NoticeIssued
        {
            /// <summary>PersonIncomeTaxNoticeIssued.Status.</summary>
            public static class Status
            {
                public const int Using = 2;
                public const int Deleted = 3;
            }
        }

        public static class PersonalIncomeTax
        {
            /// <summary>PersonalIncomeTax.Status, the same codes as invoices.</summary>
            public static class Status
            {
                public const int CreatedDescription = 1;
                public const int Publish = 2;
                public const int Adjusted = 3;
                public const int Changed = 6;
                public const int AdjustedED = 8;
                public const int ChangedED = 9;
                public const int PITExplanation = 10;
            }
        }

        /// <summary>PersonalIncomeTax.StatusHD: 0 not yet sent to the tax authority.</summary>
        public static class TaxResponseStatus
        {
            public const int Waiting = 0;
        }
    }
}
