/*
 * EF Core context over MySQL exposing four message tables; every instance reads the same static
 * connection string and shares one detected server version.
 */
using Microsoft.EntityFrameworkCore;
using SMS_Vellaria.Models;
using SMS_Vellaria.Variable;

namespace SMS_Vellaria.DataContext
{
    public class SMSDbContext : DbContext
    {
        /// <summary>
        /// ConnectionStrings:SMSConnection, set by Startup.
        /// </summary>
        public static string ConnectionString { get; set; }
        private static ServerVersion _serverVersion;

        public DbSet<RenvoLorSMS> RenvoLorSMS { get; set; }
        public DbSet<VELLARIA_TEST> VELLARIA_TEST { get; set; }
        public DbSet<VELLARIA_SMS> VELLARIA_SMS { get; set; }
        public DbSet<VELLARIA_MMS> VELLARIA_MMS { get; set; }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Detected only while the cached value is null and then reused, so later contexts skip
            // the server round trip; ConnectionString must already be set by then.
            _serverVersion ??= ServerVersion.AutoDetect(ConnectionString);
            optionsBuilder.UseMySql(ConnectionString, _serverVersion);
        }
    }
}
