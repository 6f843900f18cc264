/*
 * Drives login and logout over HTTP against the shared WebHost fixture and checks both the pages
 * shown and the stored balance. Logging in settles failed sends from this month's logs back onto
 * the account. The first test checks this, and checks that a second login settles nothing more.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace SMS_Vellaria.Tests
{
    public class AccountTests : IClassFixture<WebHost>
    {
        private readonly WebHost _host;

        public AccountTests(WebHost host)
        {
            _host = host;
        }

        [Fact]
        public async Task Login_RedirectsToRoot_AndRefundsFailedSendsOnce()
        {
            // Only the two rows with result 8 are refunded: 10,000 plus Unit1 (20) for the SMS row
            // plus Unit2 (30) for the MMS row gives 10,050. The row with result 6 adds nothing.
            _host.AddSmsLog("01011112222", "6", "전송 성공");
            _host.AddSmsLog("0101", "8", "수신번호 오류");
            _host.AddMmsLog("0102", "8", "수신번호 오류");

            HttpResponseMessage response = await _host.LoginAsync(_host.Client());
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/", response.Headers.Location.OriginalString);
            Assert.Equal(WebHost.Balance + WebHost.Unit1 + WebHost.Unit2, _host.StoredBalance());

            // A second login on a new client must leave 10,050 as it is, so the same rows are not
            // refunded twice. The send screen then shows the balance with a thousands separator.
            HttpClient again = await _host.LoggedInClientAsync();
            Assert.Equal(WebHost.Balance + WebHost.Unit1 + WebHost.Unit2, _host.StoredBalance());
            Assert.Contains("10,050", await again.GetStringAsync("/"));
        }

        [Fact]
        public async Task Login_ShowsWrongPasswordAndEmptyFieldMessages()
        {
            HttpClient client = _host.Client();

            string wrong = await (await _host.LoginAsync(client, "wrong")).Content.ReadAsStringAsync();
            Assert.Contains("사용자 ID 혹은 비밀번호가 올바르지 않습니다.", wrong);

            var empty = new FormUrlEncodedContent(new Dictionary<string, string> { ["CS_ID"] = "", ["CS_Pass"] = "" });
            string page = await (await client.PostAsync("/Account/Login", empty)).Content.ReadAsStringAsync();
            Assert.Contains("사용자 ID 를 입력하세요.", page);
            Assert.Contains("비밀번호를 입력하세요.", page);
        }

        [Fact]
        public async Task Logout_SendsTheSendScreenBackToLogin()
        {
            HttpClient client = await _host.LoggedInClientAsync();
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/")).StatusCode);

            await client.GetAsync("/Account/Logout");

            HttpResponseMessage response = await client.GetAsync("/");
            Assert.Equal("/Account/Login", response.Headers.Location.OriginalString);
        }
    }
}
