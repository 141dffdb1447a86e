/*
 * Holds one agency record: company identity, address and contact strings, and bank details. It
 * also holds the representative's name, position, id, issue date and place, a contact person, a
 * file URL, a Status, sign and approval dates, an EContractId link and audit fields.
 */
using System;
namespace Einvoince.Domain
{
    public class EContractAgencyModel
    {
         public int Id {get;set;}
        public string ContactNumber {get;set;}
         public int? CustomerId {get;set;}
        public string CompanyName {get;set;}
        public string Taxcode {get;set;}
        public string CompanyAdd {get;set;}
         public string Address {get;set;}
         public string PhoneNumber {get;set;}
         public string Fax {get;set;}
         public string Email {get;set;}
        public string AccBank {get;set;}
        public string Bank {get;set;}
         public string Represent {get;set;}
         public string Position {get;set;}
         public string RepresentId {get;set;}
         public DateTime? RepresentIdDate {get;set;}
         public string RepresentPlace {get;set;}
         public string ContactName {get;set;}
         public string ContactId {get;set;}
         public string ContactMobile {get;set;}
         public string FileUrl {get;set;}
         /// <summary>
         /// Status is the only non-nullable int besides Id, so an unset status reads 0 while the
         /// dates and links stay null.
         /// </summary>
         public int Status {get;set;}
         public DateTime? SignDate {get;set;}
         public DateTime? ApprovalDate {get;set;}
        public int? EContractId {get;set;}
        public int? CreateBy{get;set;}
        public DateTime? CreateDate{get;set;}
        public int? ModifiedBy{get;set;}
        public DateTime? ModifiedDate{get;set;}
    }
}
