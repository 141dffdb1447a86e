/*
 * Holds one invoice detail entry plus search and paging inputs, each in a property backed by a
 * private field. Most setters write only when the new value differs from the stored one, while
 * SearchUsingOR, RecPerPage and PageIndex always write. The comparison uses the type's own
 * equality, so a value that compares equal but is not identical leaves the old one in place.
 */
using System;

namespace Einvoince.Domain
{
    public class LogInvoiceDetail
    {
        private long? _Id;
        /// <summary>
        /// For nullable types != is lifted. Null against null counts as equal and skips the write,
        /// while null against a value counts as different and writes.
        /// </summary>
        public long? Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value) _Id = value;
            }
        }

        private long? _IvoiceId;
        public long? IvoiceId
        {
            get { return _IvoiceId; }
            set
            {
                if (_IvoiceId != value) _IvoiceId = value;
            }
        }

        private string _ProductName;
        public string ProductName
        {
            get { return _ProductName; }
            set
            {
                // String != compares content, not references, so assigning an equal but separate
                // string keeps the original instance.
                if (_ProductName != value) _ProductName = value;
            }
        }

        private string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set
            {
                if (_Unit != value) _Unit = value;
            }
        }

        private double? _Number;
        public double? Number
        {
            get { return _Number; }
            set
            {
                if (_Number != value) _Number = value;
            }
        }

        /// <summary>
        /// Example: with Price holding 10.5m, setting 10.50m is skipped because decimal equality
        /// ignores trailing zeros, so Price still prints as 10.5.
        /// </summary>
        private decimal? _Price;
        public decimal? Price
        {
            get { return _Price; }
            set
            {
                if (_Price != value) _Price = value;
            }
        }

        private decimal? _TotalMoney;
        public decimal? TotalMoney
        {
            get { return _TotalMoney; }
            set
            {
                if (_TotalMoney != value) _TotalMoney = value;
            }
        }

        /// <summary>
        /// Discount is a string while Price and TotalMoney are decimals, so Discount holds text as
        /// given.
        /// </summary>
        private string _Discount;
        public string Discount
        {
            get { return _Discount; }
            set
            {
                if (_Discount != value) _Discount = value;
            }
        }

        private string _Status;
        public string Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value) _Status = value;
            }
        }

        private int? _CreateBy;
        public int? CreateBy
        {
            get { return _CreateBy; }
            set
            {
                if (_CreateBy != value) _CreateBy = value;
            }
        }

        /// <summary>
        /// DateTime equality compares ticks and ignores Kind, so setting a Utc value with the same
        /// ticks as a stored Local one keeps the Local Kind.
        /// </summary>
        private DateTime? _CreateDate;
        public DateTime? CreateDate
        {
            get { return _CreateDate; }
            set
            {
                if (_CreateDate != value) _CreateDate = value;
            }
        }

        private int? _ModifiedBy;
        public int? ModifiedBy
        {
            get { return _ModifiedBy; }
            set
            {
                if (_ModifiedBy != value) _ModifiedBy = value;
            }
        }

        private DateTime? _ModifiedDate;
        public DateTime? ModifiedDate
        {
            get { return _ModifiedDate; }
            set
            {
                if (_ModifiedDate != value) _ModifiedDate = value;
            }
        }

        private int? _Tax;
        public int? Tax
        {
            get { return _Tax; }
            set
            {
                if (_Tax != value) _Tax = value;
            }
        }

        private bool? _SearchUsingOR;
        public bool? SearchUsingOR
        {
            get { return _SearchUsingOR; }
            set
            {
                _SearchUsingOR = value;
            }
        }

        /// <summary>
        /// Nothing here supplies a default or checks a range, so null, zero or negative values are
        /// stored as given.
        /// </summary>
        private int? _RecPerPage;

        public int? RecPerPage
        {
            get
            {
                return this._RecPerPage;
            }
            set
            {
                this._RecPerPage = value;
            }
        }

        private int? _PageIndex;

        public int? PageIndex
        {
            get
            {
                return this._PageIndex;
            }
            set
            {
                this._PageIndex = value;
            }
        }
    }
}
