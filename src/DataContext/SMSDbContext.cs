using Microsoft.EntityFrameworkCore;
using SMS_Vellaria.Models;
using SMS_Vellaria.Variable;

namespace SMS_Vellaria.DataContext
{
    /// <summary>
    /// Configures itself in OnConfiguring, so it works when created with new, as RawSqlQuery does,
    /// without dependency injection.
    /// </summary>
    public class SMSDbContext : DbContext
    {
        public DbSet<RenvoLorSMS> RenvoLorSMS { get; set; }
        public DbSet<VELLARIA_TEST> VELLARIA_TEST { get; set; }
        public DbSet<VELLARIA_SMS> VELLARIA_SMS { get; set; }
        public DbSet<VELLARIA_MMS> VELLARIA_MMS { get; set; }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseMySql(
                "Server=203.0.113.10;Database=sms_vellaria;User=renvolor;Password=<password>;");
        }
    }
}
