/*
 * Entity with the same columns and types as VELLARIA_SMS; nothing links the two classes, so their
 * schemas match only while both are edited together.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SMS_Vellaria.Models
{
    /// <summary>
    /// Same columns as VELLARIA_SMS, kept in a separate table named after the VELLARIA_TEST DbSet.
    /// </summary>
    public class VELLARIA_TEST
    {
        // Attributes
        [Key]
        public int msg_id { get; set; }
        /// <summary>
        /// Required makes these single-character code columns NOT NULL.
        /// </summary>
        [Required]
        [Column(TypeName = "char(1)")]
        public string type { get; set; }
        [Required]
        [Column(TypeName = "char(1)")]
        public string status { get; set; }
        [Required]
        [Column(TypeName = "char(1)")]
        public string priority { get; set; }
        /// <summary>
        /// Non-nullable dates store DateTime.MinValue when not set.
        /// </summary>
        public DateTime request_date { get; set; }
        public DateTime timeout_date { get; set; }
        /// <summary>
        /// Receiver, sender and contents are NOT NULL, and their varchar sizes come only from
        /// TypeName, so no length check runs in .NET.
        /// </summary>
        [Required]
        [Column(TypeName = "varchar(25)")]
        public string receiver { get; set; }
        [Required]
        [Column(TypeName = "varchar(25)")]
        public string sender { get; set; }
        [Required]
        [Column(TypeName = "varchar(255)")]
        public string contents { get; set; }
        public DateTime deliver_date { get; set; }
        public DateTime sent_date { get; set; }
        public DateTime report_date { get; set; }
        /// <summary>
        /// Result, carrier and user columns lack Required and stay nullable.
        /// </summary>
        [Column(TypeName = "varchar(4)")]
        public string result { get; set; }
        [Column(TypeName = "varchar(64)")]
        public string result_message { get; set; }
        [Column(TypeName = "varchar(10)")]
        public string carrier { get; set; }
        [Column(TypeName = "varchar(100)")]
        public string user_id { get; set; }
        [Column(TypeName = "varchar(100)")]
        public string user_name { get; set; }
        [Column(TypeName = "varchar(1)")]
        public string SMS_Chk { get; set; }
    }
}
