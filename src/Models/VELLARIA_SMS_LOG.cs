/*
 * Plain row shape for short-message log records with upper-case names; it is not a DbSet of
 * SMSDbContext and carries no key or column attributes.
 */
using System;

namespace SMS_Vellaria.Models
{
    public class VELLARIA_SMS_LOG
    {
        /// <summary>
        /// Unsigned 32-bit id, unlike the signed int msg_id of the entity classes.
        /// </summary>
        public UInt32 MSG_ID { get; set; }
        public string TYPE { get; set; }
        public string STATUS { get; set; }
        public string PRIORITY { get; set; }
        public DateTime REQUEST_DATE { get; set; }
        public DateTime TIMEOUT_DATE { get; set; }
        public string RECEIVER { get; set; }
        public string SENDER { get; set; }
        public string CONTENTS { get; set; }
        public DateTime DELIVER_DATE { get; set; }
        public DateTime SENT_DATE { get; set; }
        public DateTime REPORT_DATE { get; set; }
        public string RESULT { get; set; }
        public string RESULT_MESSAGE { get; set; }
        public string CARRIER { get; set; }
        public string USER_ID { get; set; }
        public string USER_NAME { get; set; }
        public string SMS_CHK { get; set; }
    }
}
