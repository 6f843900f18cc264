/*
 * Gives the tests one running copy of the program plus a throwaway account in its MariaDB. The
 * client helpers log in to that account over HTTP, and the data helpers add log rows or read
 * balances and counts with plain SQL. Each statement goes through Command, which binds the
 * account's ID as @id.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using Xunit;

// HomeController keeps the logged-in user in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SMS_Vellaria.Tests
{
    /// <summary>
    /// The program on its own Program and Startup, against the MariaDB of setup.sh, with an account
    /// of its own that it removes again, with its rows, when disposed.
    /// </summary>
    public class WebHost : IDisposable
    {
        /// <summary>
        /// Starting balance and per-message units of the test account; the tests use Unit1 for SMS
        /// and Unit2 for MMS.
        /// </summary>
        public const double Balance = 10000, Unit1 = 20, Unit2 = 30;
        public const string SenderNumber = "0299998888";

        public readonly WebApplicationFactory<Program> Factory = new WebApplicationFactory<Program>();
        /// <summary>
        /// The prefix test followed by the first 12 hex digits of a new GUID, so each host's
        /// account and its rows stay apart from those of other hosts.
        /// </summary>
        public readonly string UserId = "test" + Guid.NewGuid().ToString("N").Substring(0, 12);
        /// <summary>
        /// Fixed when the host is built, this names the yyyyMM log tables that AddSmsLog, AddMmsLog
        /// and Dispose use.
        /// </summary>
        public readonly string Month = DateTime.Now.ToString("yyyyMM");

        public WebHost()
        {
            // The password pass1234 is LoginAsync's default, so LoggedInClientAsync logs in
            // without arguments.
            Execute("INSERT INTO RenvoLorSMS (CS_ID, CS_Pass, CS_Name, CS_STel, CS_AmtQty, CS_Unit1, CS_Unit2)"
                + " VALUES (@id, 'pass1234', '테스트', @tel, @amt, @unit1, @unit2)",
                ("@tel", SenderNumber), ("@amt", Balance), ("@unit1", Unit1), ("@unit2", Unit2));
        }

        /// <summary>
        /// Each client keeps its own cookies, so two clients are two sessions. Redirects are not
        /// followed, so tests can read the 302 and its Location.
        /// </summary>
        public HttpClient Client() =>
            Factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

        public Task<HttpResponseMessage> LoginAsync(HttpClient client, string password = "pass1234") =>
            client.PostAsync("/Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["CS_ID"] = UserId,
                ["CS_Pass"] = password
            }));

        public async Task<HttpClient> LoggedInClientAsync()
        {
            HttpClient client = Client();
            await LoginAsync(client);
            return client;
        }

        /// <summary>A row that the agent filed in this month's SMS log for this account.</summary>
        public void AddSmsLog(string receiver, string result, string message) =>
            Execute($"INSERT INTO VELLARIA_SMS_LOG_{Month} VALUES (@msg, '1', '0', '2', NOW(), NOW(), @receiver,"
                + " @tel, '문자 내용', NOW(), NOW(), NOW(), @result, @message, NULL, @id, '테스트', NULL)",
                ("@msg", NewMessageId()), ("@receiver", receiver), ("@tel", SenderNumber), ("@result", result), ("@message", message));

        /// <summary>A row that the agent filed in this month's LMS log for this account.</summary>
        public void AddMmsLog(string receiver, string result, string message) =>
            Execute($"INSERT INTO VELLARIA_MMS_LOG_{Month} VALUES (@msg, '1', '0', '2', NOW(), NOW(), @receiver,"
                + " @tel, '', '장문 내용', 0, NULL, NULL, NULL, NOW(), NOW(), NOW(), @result, @message, NULL, @id, '테스트', NULL)",
                ("@msg", NewMessageId()), ("@receiver", receiver), ("@tel", SenderNumber), ("@result", result), ("@message", message));

        public double StoredBalance() => Convert.ToDouble(Scalar("SELECT CS_AmtQty FROM RenvoLorSMS WHERE CS_ID = @id"));

        /// <summary>
        /// The where text is put into the SQL as it stands, after the filter on this account's
        /// user_id. With the default TRUE, every row of the account is counted.
        /// </summary>
        public long Count(string table, string where = "TRUE") =>
            Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM {table} WHERE user_id = @id AND {where}"));

        /// <summary>
        /// 3,000,000,000 plus a value below 1,000,000,000 gives an ID from 3,000,000,000 to
        /// 3,999,999,999, which is under the uint limit of 4,294,967,295.
        /// </summary>
        private static uint NewMessageId() => 3_000_000_000u + (uint)Random.Shared.Next(1_000_000_000);

        private MySqlCommand Command(MySqlConnection connection, string sql, (string, object)[] values)
        {
            var command = new MySqlCommand(sql, connection);
            // @id is bound on every command, so any SQL given to Execute, Scalar or Count may use
            // it without passing it.
            command.Parameters.AddWithValue("@id", UserId);
            foreach (var (name, value) in values)
            {
                command.Parameters.AddWithValue(name, value);
            }
            return command;
        }

        /// <summary>
        /// Reading Factory.Services starts the test server if it is not running yet, so the
        /// constructor's Execute also builds the program.
        /// </summary>
        private string ConnectionString =>
            Factory.Services.GetRequiredService<IConfiguration>().GetConnectionString("SMSConnection");

        public void Execute(string sql, params (string, object)[] values)
        {
            using var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            Command(connection, sql, values).ExecuteNonQuery();
        }

        private object Scalar(string sql)
        {
            using var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            return Command(connection, sql, Array.Empty<(string, object)>()).ExecuteScalar();
        }

        public void Dispose()
        {
            // Rows are deleted before the account row, and all of it before Factory.Dispose,
            // because ConnectionString needs the factory's services.
            foreach (string table in new[] { "VELLARIA_SMS", "VELLARIA_MMS", "VELLARIA_SMS_LOG_" + Month, "VELLARIA_MMS_LOG_" + Month })
            {
                Execute($"DELETE FROM {table} WHERE user_id = @id");
            }
            Execute("DELETE FROM RenvoLorSMS WHERE CS_ID = @id");
            Factory.Dispose();
        }
    }
}
