namespace Einvoince.Service
{
    /// <summary>
    /// A notice's id paired with a number of that notice (InvoiceBLL picks a series this way).
    /// </summary>
    public class hp<TId, TNumber>
    {
        public hp(TId id, TNumber number)
        {
            Id = id;
            Number = number;
        }

        public TId Id { get; set; }

        public TNumber Number { get; set; }
    }
}
