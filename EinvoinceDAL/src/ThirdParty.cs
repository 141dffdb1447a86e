/*
 * Entity that ThirdPartyDAL's repository is typed over: a module name and a user paired with one
 * named parameter value, with the customer optional.
 */
namespace Einvoince.DAL
{
    using System;
    
    public partial class ThirdParty
    {
        public int Id { get; set; }
        public string ModuleName { get; set; }
        public int UserId { get; set; }
        public string ParamName { get; set; }
        public string ParamValue { get; set; }
        public Nullable<int> CustomerId { get; set; }
    }
}
