/*
 * A merchant login with a username, a stored password and an active flag. LoginCount is counted
 * down by GenericHandler and reset by it to 3.
 */
namespace GiftCardTransaction.Entities
{
    using System;
    
    public partial class GiftCardUser
    {
        public int id { get; set; }
        public int userid { get; set; }
        public string MID { get; set; }
        public string Merchantname { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public bool? ISActive { get; set; }
        public int? LoginCount { get; set; }
    }
}
