/*
 * Records a move for a Taxcode from OldId to NewId, with a Type code and MoveDate; every field is
 * non-nullable.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class LogMoving
    {
        public int Id { get; set; }
        public string Taxcode { get; set; }
        public int OldId { get; set; }
        public int NewId { get; set; }
        public int Type { get; set; }
        public System.DateTime MoveDate { get; set; }
    }
}
