using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Form number of PIT documents (e.g. 03/TNCN).
    /// </summary>
    public class PersonalIncomeTaxFormNoModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public Nullable<int> Status { get; set; }
    }
}
