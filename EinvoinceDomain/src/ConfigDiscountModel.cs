/*
 * Holds one discount rule with a name, quantum, value, type, status, start date, audit fields and
 * a FullName string.
 */
using System;

namespace Einvoince.Domain
{
    public class ConfigDiscountModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// quantum, value, Status and type are all nullable ints, so a missing setting stays null
        /// rather than 0.
        /// </summary>
        public int? quantum { get; set; }
        public int? value { get; set; }
        public int? Status { get; set; }
        public int? type { get; set; }
        public DateTime? StartDate { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string FullName { get; set; }
    }
}
