/*
 * Entry point that builds the generic host with default configuration and logging, then hands web
 * setup to Startup.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace SMS_Vellaria
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Run blocks until the host shuts down.
            CreateHostBuilder(args).Build().Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder=>
                {
                    webBuilder.UseStartup<Startup>();
                });
    }
}
