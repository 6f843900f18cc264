/*
 * Sends an SMS and an MMS to two receivers, once now and once reserved for tomorrow, then cancels
 * and checks the JSON answers, the stored balance and the rows left in the send table. Each test
 * builds and disposes its own WebHost, so every theory case starts from a fresh account at 10,000.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace SMS_Vellaria.Tests
{
    public class SendTests : IDisposable
    {
        private readonly WebHost _host = new WebHost();

        public void Dispose() => _host.Dispose();

        /// <summary>
        /// A missing form is posted as an empty one, and the body is parsed as JSON whatever the
        /// status code.
        /// </summary>
        private static async Task<JsonElement> PostAsync(HttpClient client, string url, Dictionary<string, string> form = null)
        {
            HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form ?? new Dictionary<string, string>()));
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }

        private static Dictionary<string, string> Message(string sGubun, string when) => new Dictionary<string, string>
        {
            ["sTel"] = "01011112222,01033334444",
            ["sMsg"] = "안녕하세요",
            ["ReTel"] = WebHost.SenderNumber,
            ["sGubun"] = sGubun,
            ["RevDate"] = when,
            ["RevTime"] = "10:00"
        };

        [Theory]
        [InlineData("Send_Msg", "Del_ReSMS", "VELLARIA_SMS", 1.0, WebHost.Unit1)]
        [InlineData("Send_MMS", "Del_ReMMS", "VELLARIA_MMS", 2.5, WebHost.Unit2)]
        public async Task SendNowAndReserved_ThenCancelTheReservedOnly(string send, string cancel, string table, double rate, double unit)
        {
            HttpClient client = await _host.LoggedInClientAsync();
            string tomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");

            JsonElement now = await PostAsync(client, "/Home/" + send, Message("0", ""));
            JsonElement reserved = await PostAsync(client, "/Home/" + send, Message("1", tomorrow));

            Assert.Equal("success", now.GetProperty("result").GetString());

            // A caller who is not logged in neither sends nor cancels on the logged-in account.
            HttpClient stranger = _host.Client();
            Assert.NotEqual("success", (await PostAsync(stranger, "/Home/" + send, Message("0", ""))).GetProperty("result").GetString());
            Assert.NotEqual("success", (await PostAsync(stranger, "/Home/" + cancel)).GetProperty("result").GetString());
            // Two sends to two receivers make four messages, each costing rate times unit. For SMS
            // that is 10,000 − 4 × 1.0 × 20 = 9,920, and for MMS 10,000 − 4 × 2.5 × 30 = 9,700.
            // The reserved send's cost field must report this balance.
            double afterSends = WebHost.Balance - 4 * rate * unit;
            Assert.Equal(afterSends, reserved.GetProperty("cost").GetDouble());
            Assert.Equal(afterSends, _host.StoredBalance());
            Assert.Equal(4, _host.Count(table));

            JsonElement cancelled = await PostAsync(client, "/Home/" + cancel);
            Assert.Equal("success", cancelled.GetProperty("result").GetString());
            // The cancel gives back one unit for each of the two reserved rows and takes them out
            // of the table, leaving the two sent now. That makes SMS 9,920 + 40 = 9,960 and MMS
            // 9,700 + 60 = 9,760.
            Assert.Equal(afterSends + 2 * unit, _host.StoredBalance());
            Assert.Equal(2, _host.Count(table));
            Assert.Equal(0, _host.Count(table, "request_date > NOW()"));

            // With no reservation left, a second cancel answers blank instead of success.
            JsonElement none = await PostAsync(client, "/Home/" + cancel);
            Assert.Equal("blank", none.GetProperty("result").GetString());
        }
    }
}
