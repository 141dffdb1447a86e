/*
 * Declares several small, logic-free shapes: a user account, a per-server count, identity data,
 * two login forms and a record with Id, Name, ParentId and ParentName. None of them carries
 * validation; for example, nothing here compares Password with ConfirmPassword.
 */
using System;

namespace Einvoince.Domain
{
    public class UserBuyerModel
    {
        public int Id { get; set; }       

        public string Name { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Nullable, so an unset value is null rather than 0.
        /// </summary>
        public int? CustomerId { get; set; }

        public string Password { get; set; }

        public string ConfirmPassword { get; set; }

        public int Type { get; set; }

        public string AreaCode { get; set; }

        public string ApiTokenId { get; set; }
    }

    public class UserCountModels
    {
        public string ServerName { get; set; }
        public int Count { get; set; }
    }

    public class UserIdentityModel
    {
        public string IdentityName { get; set; }

        public string AuthenticationType { get; set; }


        public bool IsActive { get; set; }

        public int UserId { get; set; }


        public string UserData { get; set; }
        public string ServerName { get; set; }
    }

    public class UserLoginModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool CreatePersistentCookie { get; set; }
    }

    /// <summary>
    /// Unlike UserLoginModel, this login shape also carries SellerTax and has no persistent-cookie
    /// flag.
    /// </summary>
    public class UserBuyerLoginModel
    {
        public string SellerTax { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
    public class CoQuanThueModel
    {
        public string Id { get; set; }
        /// <summary>
        /// ParentId and ParentName sit beside Id and Name as plain strings; nothing here resolves
        /// one record to another.
        /// </summary>
        public string ParentId { get; set; }
        public string Name { get; set; }
        public string ParentName { get; set; }
    }
}
