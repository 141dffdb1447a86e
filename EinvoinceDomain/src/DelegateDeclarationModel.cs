/*
 * Holds one delegate row of a DeclarationModel, keyed by DeclarationId, with invoice and
 * organisation strings. Its TNgay and DNgay dates are non-nullable and read DateTime.MinValue when
 * unset.
 */
using System;
namespace Einvoince.Domain
{
    public class DelegateDeclarationModel
    {
        public int DeclarationId { get; set; }
        public string TLHDon { get; set; }
        public int KHMSHDon { get; set; }
        public string KHHDon { get; set; }
        public string MST { get; set; }
        public string TTChuc { get; set; }
        public string MDich { get; set; }
        public DateTime TNgay { get; set; }
        public DateTime DNgay { get; set; }
        public string PThuc { get; set; }
    }
}
