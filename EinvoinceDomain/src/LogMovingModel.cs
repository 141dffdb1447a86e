/*
 * Records a move for a tax code from OldId to NewId, with an int type and a required date.
 */
using System;

namespace Einvoince.Domain
{
    public class LogMovingModel
    {
        public int Id { get; set; }
        public string Taxcode { get; set; }
        public int OldId { get; set; }
        public int NewId { get; set; }
        public int Type { get; set; }
        public DateTime MoveDate { get; set; }
    }
}
