/*
 * Maps one PersonalIncomeTaxFormNo row with its name, code, type, status, rows-per-page, lang and
 * date format settings. It also holds the PersonalIncomeTaxTempt rows that refer to it.
 */
namespace Einvoince.DAL
{
    using System;
    using System.Collections.Generic;
    
    public partial class PersonalIncomeTaxFormNo
    {
        /// <summary>
        /// That collection starts empty, so rows can be added to a new instance without a null
        /// check.
        /// </summary>
        public PersonalIncomeTaxFormNo()
        {
            this.PersonalIncomeTaxTempt = new HashSet<PersonalIncomeTaxTempt>();
        }
    
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int Type { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> RowinPage { get; set; }
        public Nullable<int> lang { get; set; }
        public string Datefotmat { get; set; }
    
        public virtual ICollection<PersonalIncomeTaxTempt> PersonalIncomeTaxTempt { get; set; }
    }
}
