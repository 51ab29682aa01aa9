/*
 * Checks a user name and password against stored GiftCardUser rows and returns the rows whose
 * stored password passes Rfc2898.ValidatePassword. A failed check throws an exception carrying a
 * looked-up error message and may lower a login counter; a successful check resets that counter
 * for the user name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DigitalGiftCard.GalaxyPOS;
using System.Reflection;
using PelbeTo.Utility;
using System.Xml.Serialization;
using PelbeTo.Utility.XmlSchema;
using GiftCardTransaction.Entities;
using System.Data;
namespace GiftCardTransaction.Business
{
    public static class AccessControlAction
    {
        public static List<GiftCardUser> GetAccessControlMasterAction(string userName, string password,int UserID)
        {
            string _methodName = MethodBase.GetCurrentMethod().Name;
            List<GiftCardUser> objAccessControlDetails = new List<GiftCardUser>();
            try
            {
                using (GiftCardDataContextEntities entity = new GiftCardDataContextEntities())
                {
                    GiftCardUser _gCUser = entity.GiftCardUser.FirstOrDefault(x => x.username == userName);
                    // The first ToList loads every row with this user name, so the password check
                    // runs in memory against each stored value.
                    objAccessControlDetails = entity.GiftCardUser.Where(x => x.username == userName).ToList().Where(x => Rfc2898.ValidatePassword(password,x.password)).ToList();
                    if (objAccessControlDetails.Count == 0)
                    {
                        // Only passwords longer than six characters can lower the counter, and
                        // only for an existing active user whose userid equals the UserID
                        // argument; shorter ones throw with a different message key.
                        if (password.Length > 6)
                        {
                            if(_gCUser != null && _gCUser.ISActive == true && _gCUser.userid == UserID)
                            GenericHandler.DecreaseLoginCount(_gCUser.id);
                            throw new Exception(DigitalGiftCard.LookupTables.LookupTableHelper.GetErrorMessageByKey("1008"));
                        }
                        else
                            throw new Exception(DigitalGiftCard.LookupTables.LookupTableHelper.GetErrorMessageByKey("1004"));
                    }
                    else
                    {
                        GenericHandler.ResetLoginCountByuserID(userName);
                    }
                    
                }
            }
            catch { throw; }
            GenericHandler.CreateFunctionEndTrace(_methodName);
            return objAccessControlDetails;
        }
    }
}
