/*
 * Checks over HTTP that pages behind login send an anonymous client to the login page, and that
 * the logged-in pages show this account's data: the send screen, the monthly list, its Excel
 * export and its PDF report. Two tests reach past the client: one calls the in-memory server
 * directly, and one reads the temp folder after the download.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using OfficeOpenXml;
using Xunit;

namespace SMS_Vellaria.Tests
{
    public class PageTests : IClassFixture<WebHost>
    {
        private readonly WebHost _host;

        public PageTests(WebHost host)
        {
            _host = host;
        }

        [Theory]
        [InlineData("/")]
        [InlineData("/Home/Privacy")]
        [InlineData("/Home/QryList")]
        [InlineData("/Home/ExportExcel1?sDate=202601&sGubun=1")]
        [InlineData("/Home/Download1")]
        [InlineData("/Home/ReportList?sDate=202601&sGubun=1")]
        public async Task Pages_SendAUserWhoIsNotLoggedInToLogin(string page)
        {
            // Client() does not follow redirects, so the login redirect shows up here as a
            // Location header rather than as the login page.
            HttpResponseMessage response = await _host.Client().GetAsync(page);
            Assert.Equal("/Account/Login", response.Headers.Location.OriginalString);
        }

        [Fact]
        public async Task SendScreen_ShowsTheAccountsSenderNumber()
        {
            HttpClient client = await _host.LoggedInClientAsync();
            Assert.Contains("<option>" + WebHost.SenderNumber + "</option>", await client.GetStringAsync("/"));
        }

        [Fact]
        public async Task QryList_ListsTheMonthsRows_AndAWrongMonthGivesTheFormAlone()
        {
            _host.AddSmsLog("01055556666", "6", "전송 성공");
            HttpClient client = await _host.LoggedInClientAsync();

            string list = await client.GetStringAsync($"/Home/QryList?gubun=1&sDate={_host.Month}&sGubun=1");
            Assert.Contains("01055556666", list);
            Assert.Contains("전송 성공", list);

            // The month may also be given as yyyy-MM. With sGubun 2 the page lists a different log
            // from the one AddSmsLog fills, so it draws a table without the SMS row.
            string yyyyMM = DateTime.Now.ToString("yyyy-MM");
            string lms = await client.GetStringAsync($"/Home/QryList?gubun=1&sDate={yyyyMM}&sGubun=2");
            Assert.Contains("<table", lms);
            Assert.DoesNotContain("01055556666", lms);

            // A month far ahead, a month 13 and a five-digit value are each answered with the bare
            // query form: the sDate field is there but there is no result table.
            foreach (string wrong in new[] { "209901", "2026-13", "20261" })
            {
                string page = await client.GetStringAsync($"/Home/QryList?gubun=1&sDate={wrong}&sGubun=1");
                Assert.Contains("name=\"sDate\"", page);
                Assert.DoesNotContain("<table", page);
            }
        }

        [Fact]
        public async Task ExportExcel_DownloadsTheMonthsRows_ForEachUser_AndDeletesTheFile()
        {
            _host.AddSmsLog("01077778888", "8", "수신번호 오류");
            HttpClient client = await _host.LoggedInClientAsync();
            // Both clients log in to the same account. The second one exports and downloads first,
            // and the first client's download must still succeed and contain the row.
            HttpClient other = await _host.LoggedInClientAsync();

            string json = await client.GetStringAsync($"/Home/ExportExcel1?sDate={_host.Month}&sGubun=1");
            Assert.Contains("fileName", json);
            await other.GetStringAsync($"/Home/ExportExcel1?sDate={_host.Month}&sGubun=1");
            Assert.Equal(HttpStatusCode.OK, (await other.GetAsync("/Home/Download1")).StatusCode);
            byte[] file = await client.GetByteArrayAsync("/Home/Download1");

            using (var package = new ExcelPackage(new MemoryStream(file)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["SendList"];
                Assert.Equal("발송일시", sheet.Cells["A1"].Text);
                // Row 1 holds the headers, so data runs from row 2 to Dimension.End.Row. For
                // example, End.Row 4 gives Range(2, 3), which is rows 2 to 4.
                var rows = Enumerable.Range(2, sheet.Dimension.End.Row - 1)
                    .Select(row => sheet.Cells[row, 2].Text + " " + sheet.Cells[row, 3].Text).ToList();
                Assert.Equal(_host.Count("VELLARIA_SMS_LOG_" + _host.Month), rows.Count);
                Assert.Contains("01077778888 수신번호 오류", rows);
            }
            // No workbook ending in the export's file name may remain in the temp folder once both
            // downloads are done.
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "*문자전송내역.xlsx"));
        }

        [Fact]
        public async Task ReportList_AnswersTheMonthAsPdf()
        {
            HttpClient client = await _host.LoggedInClientAsync();

            HttpResponseMessage response = await client.GetAsync($"/Home/ReportList?sDate={_host.Month}&sGubun=1");

            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            // A PDF file starts with the bytes %PDF, so this checks the body itself and not only
            // the content type.
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(await response.Content.ReadAsByteArrayAsync(), 0, 4));
        }

        [Fact]
        public async Task ForwardedHeaders_FromTheKnownProxy_AreApplied()
        {
            HttpContext context = await _host.Factory.Server.SendAsync(c =>
            {
                c.Request.Path = "/Account/Login";
                c.Request.Headers["X-Forwarded-Proto"] = "https";
                c.Connection.RemoteIpAddress = IPAddress.Parse("10.0.0.100");
            });
            Assert.Equal("https", context.Request.Scheme);
        }

        [Fact]
        public async Task ErrorPage_ShowsTheRequestId()
        {
            Assert.Contains("Request ID", await _host.Client().GetStringAsync("/Home/Error"));
        }
    }
}
