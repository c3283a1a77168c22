/*
 * Plain user record made only of auto-properties with no checks, so any string may be null and
 * both DateTime properties hold DateTime.MinValue until set. EvravelUser derives from User and
 * adds access and userkey strings; being internal, it is visible only inside this assembly, while
 * any code can still treat it as a User.
 */
using System;

namespace Evravel.Account
{
    /// <summary>
    /// 用户基本数据
    /// </summary>
    public class User
    {
        public int ID
        {
            get;
            set;
        }
        public string Email
        {
            get;
            set;
        }
        public string userName
        {
            get;
            set;
        }
        public string uName
        {
            get;
            set;
        }
        public string Url
        {
            get;
            set;
        }
        public string Status
        {
            get;
            set;
        }
        public string Type
        {
            get;
            set;
        }
        public string uimage
        {
            get;
            set;
        }
        public DateTime RegistrationDate
        {
            get;
            set;
        }
        public DateTime ExpirationDate
        {
            get;
            set;
        }
        public string surename
        {
            get;
            set;
        }
        public string tel
        {
            get;
            set;
        }
        public string addr
        {
            get;
            set;
        }
        public string List
        {
            get;
            set;
        }
        public string Plan
        {
            get;
            set;
        }
        /// <summary>
        /// Timestamp is a long, so it holds values beyond the int range that ID and
        /// AdditionalInformation are limited to.
        /// </summary>
        public long Timestamp
        {
            get;
            set;
        }
        public int AdditionalInformation { get; set; }

    }

    /// <summary>
    /// 扩充了evravel用户数据
    /// </summary>
    internal class EvravelUser : User
    {
        /// <summary>
        /// These two values ride along whenever an EvravelUser is passed where a User is expected,
        /// but are reachable only after casting back to EvravelUser.
        /// </summary>
        public string access
        {
            get;
            set;
        }
        public string userkey
        {
            get;
            set;
        }
    }


}
