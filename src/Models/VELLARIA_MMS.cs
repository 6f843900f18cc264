/*
 * Entity for the long-message table: each property maps to a column of the same name, with its
 * TypeName as the MySQL type, and by EF Core convention the int msg_id key is generated by the
 * database on insert.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SMS_Vellaria.Models
{
    /// <summary>
    /// Long-message queue row. It has the short-message columns plus a subject and up to three file
    /// names, and its table is named after the VELLARIA_MMS DbSet.
    /// </summary>
    public class VELLARIA_MMS
    {
        // Attributes
        [Key]
        public int msg_id { get; set; }
        /// <summary>
        /// Required makes these string columns NOT NULL; char(1) holds a single code character.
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
        /// Non-nullable DateTime columns; a row saved without setting them stores DateTime.MinValue
        /// rather than NULL.
        /// </summary>
        public DateTime request_date { get; set; }
        public DateTime timeout_date { get; set; }
        [Required]
        [Column(TypeName = "varchar(25)")]
        public string receiver { get; set; }
        [Required]
        [Column(TypeName = "varchar(25)")]
        public string sender { get; set; }
        [Required]
        [Column(TypeName = "varchar(45)")]
        public string subject { get; set; }
        [Required]
        [Column(TypeName = "varchar(255)")]
        public string contents { get; set; }
        /// <summary>
        /// An int column is NOT NULL even without Required, and no code here ties file_cnt to how
        /// many of the three file names are set.
        /// </summary>
        [Required]
        [Column(TypeName = "integer")]
        public int file_cnt { get; set; }
        /// <summary>
        /// The file name columns have no Required, so unused slots can stay NULL.
        /// </summary>
        [Column(TypeName = "varchar(128)")]
        public string file_name1 { get; set; }
        [Column(TypeName = "varchar(128)")]
        public string file_name2 { get; set; }
        [Column(TypeName = "varchar(128)")]
        public string file_name3 { get; set; }
        public DateTime deliver_date { get; set; }
        public DateTime sent_date { get; set; }
        public DateTime report_date { get; set; }
        /// <summary>
        /// These result and user columns have no Required and stay nullable.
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
