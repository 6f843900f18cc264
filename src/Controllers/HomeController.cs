/*
 * Serves the signed-in user's SMS and MMS pages. It queues outgoing messages as database rows for
 * immediate or scheduled sending, deletes scheduled rows that are not yet due, and charges or
 * refunds a per-user balance row at a configured unit price. Every action first checks the session
 * login key, and the send and cancel actions write the new balance back into the session. The
 * history actions turn a month string into a per-month log table name and load the user's rows
 * from it; QryList shows them as a page, ReportList renders them as a PDF and ExportExcel1 saves
 * them to a per-session temp workbook. Download1 must be called after ExportExcel1 in the same
 * session, because it reads and then deletes the file ExportExcel1 saved.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using SMS_Vellaria.Models;
using System.Diagnostics;
using System;
using OfficeOpenXml;
using System.Drawing;
using System.IO;
using Rotativa.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using SMS_Vellaria.Variable;
using SMS_Vellaria.DataContext;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;
using Microsoft.EntityFrameworkCore;

namespace SMS_Vellaria.Controllers
{ 
    /// <summary>
    /// All actions here need a logged-in session, except Error. Each action checks this itself,
    /// because no attribute on the class or its methods enforces it.
    /// </summary>
    public class HomeController : Controller
    {
        /// <summary>
        /// Because the field and the constructor carry the Obsolete attribute, the compiler gives
        /// no warning for their use of the obsolete IHostingEnvironment type.
        /// </summary>
        [Obsolete]
        public readonly IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// Set once in the constructor. It is the name of the temp file on disk and also the
        /// download name Download1 sends to the browser.
        /// </summary>
        public string _fileName;
        /// <summary>
        /// The temp path joins the session id with the file name, so ExportExcel1 and Download1
        /// agree on the path only within one session. Different sessions get different files, and
        /// one session re-exporting overwrites its own file. Reading this property needs an active
        /// HttpContext, so it only works inside a request.
        /// </summary>
        public string _filePath => Path.Combine(Path.GetTempPath(), HttpContext.Session.Id + _fileName);
        /// <summary>
        /// These fields are static, so every constructor call overwrites them for all
        /// HomeController instances. Any action reads whatever values the most recent constructor
        /// copied from VarString.
        /// </summary>
        private static string _Re_Phone;
        private static string _user_id;
        private static string _user_name;
        /// <summary>
        /// Unit price per SMS message. It is multiplied by the message count when Send_Msg charges
        /// and when Del_ReSMS refunds.
        /// </summary>
        private static double _unit1;
        /// <summary>
        /// Unit price used for MMS. Send_MMS multiplies it by 2.5 units per number, and Del_ReMMS
        /// by 1 unit per cancelled row.
        /// </summary>
        private static double _unit2;
        /// <summary>
        /// Ten values copied straight to ViewBag by Index and Privacy. No other code in this
        /// controller reads them.
        /// </summary>
        private static string _GPhone1;
        private static string _GPhone2;
        private static string _GPhone3;
        private static string _GPhone4;
        private static string _GPhone5;
        private static string _GPhone6;
        private static string _GPhone7;
        private static string _GPhone8;
        private static string _GPhone9;
        private static string _GPhone10;

        [Obsolete]
        public HomeController(VarString opt, IHostingEnvironment hostingEnvironment)
        {
            _hostingEnvironment = hostingEnvironment;
            _fileName = "문자전송내역.xlsx";
            _Re_Phone = opt.Re_Phone;
            _user_id = opt.user_id;
            _user_name = opt.user_name;
            _unit1 = opt.user_unit1;
            _unit2 = opt.user_unit2;
            _GPhone1 = opt.GPhone1;
            _GPhone2 = opt.GPhone2;
            _GPhone3 = opt.GPhone3;
            _GPhone4 = opt.GPhone4;
            _GPhone5 = opt.GPhone5;
            _GPhone6 = opt.GPhone6;
            _GPhone7 = opt.GPhone7;
            _GPhone8 = opt.GPhone8;
            _GPhone9 = opt.GPhone9;
            _GPhone10 = opt.GPhone10;

        }
        public IActionResult Index()
        {
            // A missing integer under USE_LOGIN_KEY is treated as not logged in, and the user is
            // sent to the login action. Any stored value, zero included, counts as logged in.
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }

            // The view gets the reply number, both unit prices and the ten numbers, all taken from
            // the static settings.
            ViewBag.RePhone = _Re_Phone;
            ViewBag.Unit1 = _unit1;
            ViewBag.Unit2 = _unit2;
            ViewBag.GPhone1 = _GPhone1;
            ViewBag.GPhone2 = _GPhone2;
            ViewBag.GPhone3 = _GPhone3;
            ViewBag.GPhone4 = _GPhone4;
            ViewBag.GPhone5 = _GPhone5;
            ViewBag.GPhone6 = _GPhone6;
            ViewBag.GPhone7 = _GPhone7;
            ViewBag.GPhone8 = _GPhone8;
            ViewBag.GPhone9 = _GPhone9;
            ViewBag.GPhone10 = _GPhone10;
            return View();
        }

        /// <summary>
        /// Deletes the current user's SMS rows whose request time is later than now and refunds
        /// their cost to the balance row. It returns the new balance as Cost, or "blank" with Cost
        /// 0 when no such rows exist.
        /// </summary>
        public JsonResult Del_ReSMS()
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                // JSON callers get a message string with Cost 0 instead of a redirect, so client
                // script can show it.
                return Json(new { Cost = 0, Result = "로그인 후 이용하세요." });
            }
            string xDate;
            double xCost = 0;
            using (var dbcontent = new SMSDbContext())
            {
                // The current time is formatted with fixed-width fields. Comparing these strings
                // character by character then follows date order as long as the other side uses
                // the same pattern.
                xDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Keeps rows for this user whose request_date, turned into a string, compares
                // greater than xDate. These are rows scheduled after the moment of the call.
                var qry = dbcontent.VELLARIA_SMS.Where(s => s.user_id == _user_id).Where(s => Convert.ToString(s.request_date).CompareTo(xDate) > 0);
                // Count() runs the query once, and the foreach below runs it again to load the
                // rows it deletes.
                if (qry.Count() > 0)
                {
                    foreach (var qryall in qry)
                    {
                        // Counts one unit per deleted row; the count is turned into money after
                        // SaveChanges.
                        xCost++;
                        dbcontent.RemoveRange(qryall);
                    }
                    // The deletions are saved before the balance is read, so a failure here leaves
                    // the balance unchanged.
                    dbcontent.SaveChanges();
                    var qryCost = dbcontent.RenvoLorSMS.FirstOrDefault(s => s.CS_ID == _user_id);
                    if (qryCost != null)
                    {
                        // Refund is count times _unit1. For example, 3 cancelled rows at a unit
                        // price of 20 add 60 to CS_AmtQty. xCost then holds the new balance, not
                        // the refund.
                        xCost = xCost * _unit1;
                        qryCost.CS_AmtQty = qryCost.CS_AmtQty + xCost;
                        xCost = qryCost.CS_AmtQty;
                    }
                    dbcontent.Update(qryCost);
                    dbcontent.SaveChanges();
                    // The session copy of the balance is stored as a string, so pages can show it
                    // without a database read.
                    HttpContext.Session.SetString("USE_QTY_KEY", Convert.ToString(xCost));
                    return Json(new { Cost = xCost, Result = "success" });
                }
                else
                {
                    return Json(new { Cost = 0, Result = "blank" });
                }
            }
        }

        /// <summary>
        /// Queues one SMS row per comma-separated number and deducts count times _unit1 from the
        /// balance. It returns the new balance as Cost. sGubun "0" sends now; any other value
        /// schedules the rows for RevDate and RevTime.
        /// </summary>
        public JsonResult Send_Msg(string sTel, string sMsg, string ReTel, string sGubun, string RevDate, string RevTime)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return Json(new { Cost = 0, Result = "로그인 후 이용하세요." });
            }
            double xCost = 0;
            // Split keeps empty pieces. For example, "a,,b" gives three entries, and the empty
            // middle one is skipped below, so only 2 rows are queued.
            var arrTel = sTel.Split(',');
            string xTime = "";

            using (var dbcontent = new SMSDbContext())
            {

                // Immediate sending stamps the current time. A scheduled send joins RevDate and
                // RevTime, in hours and minutes, and appends ":01", so the stored time is one
                // second past the chosen minute.
                if (sGubun == "0")
                {
                    xTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    // This string is parsed by Convert.ToDateTime for every row. A RevDate or
                    // RevTime it cannot parse throws there, before anything is saved.
                    xTime = RevDate + " " + RevTime + ":01";
                }

                foreach (var item in arrTel)
                {
                    // Skips empty entries from doubled or trailing commas. No other check is made
                    // on the number's format.
                    if (item != null && item != "")
                    {
                        // Every row is created with the same fixed type, status and priority
                        // codes. The sender is the reply number passed in, and user_id and
                        // user_name come from the static settings.
                        var dbtable = new Models.VELLARIA_SMS
                        {
                            type = "1",
                            status = "0",
                            priority = "2",
                            request_date = Convert.ToDateTime(xTime),
                            receiver = item,
                            sender = ReTel,
                            contents = sMsg,
                            user_id = _user_id,
                            user_name = _user_name
                        };
                        // AddRange is given a single entity here, so each pass adds exactly one
                        // row.
                        dbcontent.VELLARIA_SMS.AddRange(dbtable);
                        // Each non-empty number costs one SMS unit.
                        xCost++;
                    }
                }

                // SaveChanges returns the number of rows written. It is 0 when every entry was
                // empty, for example when sTel is "", and then the error message is returned and
                // no charge is made.
                if (dbcontent.SaveChanges() > 0)
                {
                    // The balance is read through a second context after the rows are committed,
                    // so the charge happens only after the messages are stored.
                    using (var dbcontent2 = new SMSDbContext())
                    {
                        var qryCost = dbcontent2.RenvoLorSMS.FirstOrDefault(s => s.CS_ID == _user_id);
                        if (qryCost != null)
                        {
                            // Charge is count times _unit1. For example, 4 numbers at 15 subtract
                            // 60 from CS_AmtQty, and Cost then reports the remaining balance.
                            xCost = xCost * _unit1;
                            qryCost.CS_AmtQty = qryCost.CS_AmtQty - xCost;
                            xCost = qryCost.CS_AmtQty;
                        }
                        dbcontent2.Update(qryCost);
                        dbcontent2.SaveChanges();
                        HttpContext.Session.SetString("USE_QTY_KEY", Convert.ToString(xCost));
                        return Json(new { Cost = xCost, Result = "success" });
                    }
                }
                else
                {
                    return Json(new { Cost = 0, Result = "문자 전송중 오류가 발생하였습니다." });
                }
            }
        }
        /// <summary>
        /// Same login check and ViewBag values as Index, rendered with the Privacy view.
        /// </summary>
        public IActionResult Privacy()
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }

            ViewBag.RePhone = _Re_Phone;
            ViewBag.Unit1 = _unit1;
            ViewBag.Unit2 = _unit2;
            ViewBag.GPhone1 = _GPhone1;
            ViewBag.GPhone2 = _GPhone2;
            ViewBag.GPhone3 = _GPhone3;
            ViewBag.GPhone4 = _GPhone4;
            ViewBag.GPhone5 = _GPhone5;
            ViewBag.GPhone6 = _GPhone6;
            ViewBag.GPhone7 = _GPhone7;
            ViewBag.GPhone8 = _GPhone8;
            ViewBag.GPhone9 = _GPhone9;
            ViewBag.GPhone10 = _GPhone10;
            return View();
        }
        /// <summary>
        /// Lists the user's sent-message log for one month. It takes sDate as six digits (year and
        /// month) or seven characters (year, hyphen, month). An invalid or future month, or a
        /// missing gubun, returns the view with no model.
        /// </summary>
        public IActionResult QryList(string gubun, string sDate, string sGubun)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            // The inputs are echoed back, so the search form keeps what the user typed.
            ViewBag.sDate = sDate;
            ViewBag.sGubun = sGubun;


            // A null gubun marks the first page load, which shows the empty search form without
            // querying.
            if (gubun == null)
            {
                return View();
            }

            DateTime dateTime = DateTime.Now;

            // Only lengths 6 and 7 are accepted. Six means yyyyMM with no separator, and seven
            // means yyyy-MM.
            if (sDate.Length != 6 && sDate.Length != 7)
            {
                return View();
            }
            else
            {
                if (sDate.Length == 6)
                {
                    // The yyyyMM form is rebuilt as year-month-01 so TryParse can check it. A
                    // month whose first day is later than now is rejected.
                    if (DateTime.TryParse(sDate.Substring(0, 4) + "-" + sDate.Substring(4, 2) + "-" + "01", out dateTime))
                    {
                        if (dateTime > DateTime.Now)
                        {
                            return View();
                        }
                    }
                    else
                    {
                        return View();
                    }
                }
                else
                {
                    // The hyphenated form only needs "-01" appended to become a full date for
                    // TryParse.
                    if (DateTime.TryParse(sDate + "-" + "01", out dateTime))
                    {
                        if (dateTime > DateTime.Now)
                        {
                            return View();
                        }
                    }
                    else
                    {
                        return View();
                    }
                }
                // Removing the hyphen gives the same six-character suffix for both input forms,
                // and that suffix picks the monthly log table.
                var xDate = sDate.Replace("-", "");
                // The suffix is put directly into the table name, so anything other than digits
                // returns the empty view.
                if (!xDate.All(char.IsDigit))
                {
                    return View();
                }


                using (var dbcontent = new SMSDbContext())
                {


                    // sGubun "1" reads the monthly SMS log table and any other value reads the MMS
                    // log table. Both are mapped into the same VELLARIA_SMS_LOG model.
                    if (sGubun == "1")
                    {
                        // Fields are read by column position, so the SMS log table's column order
                        // must put these fields at 0, 6, 8, 9, 10 and 13. The casts throw if a
                        // column holds a different type, for example column 0 must be an unsigned
                        // int.
                        var data = SqlQueryExtensions.RawSqlQuery<Models.VELLARIA_SMS_LOG>("Select * from VELLARIA_SMS_LOG_" + xDate + " where USER_ID = '" + _user_id + "'", (x) =>
                        new Models.VELLARIA_SMS_LOG
                        {
                            MSG_ID = (uint)x[0],
                            DELIVER_DATE = (DateTime)x[9],
                            RECEIVER = (string)x[6],
                            RESULT_MESSAGE = (string)x[13],
                            SENT_DATE = (DateTime)x[10],
                            CONTENTS = (string)x[8]
                        }
                        );
                        // A null result shows the view without a model, the same as invalid input.
                        if (data == null)
                        {
                            return View();
                        }
                        return View(data);
                    }
                    else
                    {
                        // The MMS log table has its columns at other positions: dates at 14 and
                        // 15, the result at 18 and the content at 9. The receiver and id stay at 6
                        // and 0.
                        var data = SqlQueryExtensions.RawSqlQuery<Models.VELLARIA_SMS_LOG>("Select * from VELLARIA_MMS_LOG_" + xDate + " where USER_ID = '" + _user_id + "'", (x) =>
                       new Models.VELLARIA_SMS_LOG
                       {
                           MSG_ID = (uint)x[0],
                           DELIVER_DATE = (DateTime)x[14],
                           RECEIVER = (string)x[6],
                           RESULT_MESSAGE = (string)x[18],
                           SENT_DATE = (DateTime)x[15],
                           CONTENTS = (string)x[9]
                       }
                       );
                        if (data == null)
                        {
                            return View();
                        }
                        return View(data);
                    }

                }
            }
        }

        /// <summary>
        /// MMS counterpart of Del_ReSMS. It deletes this user's MMS rows scheduled after now and
        /// refunds one _unit2 per deleted row.
        /// </summary>
        public JsonResult Del_ReMMS()
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return Json(new { Cost = 0, Result = "로그인 후 이용하세요." });
            }
            string xDate;
            double xCost = 0;
            using (var dbcontent = new SMSDbContext())
            {
                xDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Same string-ordering test as in Del_ReSMS, applied to the queued MMS rows.
                var qry = dbcontent.VELLARIA_MMS.Where(s => s.user_id == _user_id).Where(s => Convert.ToString(s.request_date).CompareTo(xDate) > 0);
                if (qry.Count() > 0)
                {
                    foreach (var qryall in qry)
                    {
                        xCost++;
                        dbcontent.RemoveRange(qryall);
                    }
                    dbcontent.SaveChanges();
                    var qryCost = dbcontent.RenvoLorSMS.FirstOrDefault(s => s.CS_ID == _user_id);
                    if (qryCost != null)
                    {
                        // Refund is count times _unit2. For example, 2 cancelled rows at 10 add 20
                        // to CS_AmtQty, and Cost becomes the new balance.
                        xCost = xCost * _unit2;
                        qryCost.CS_AmtQty = qryCost.CS_AmtQty + xCost;
                        xCost = qryCost.CS_AmtQty;
                    }
                    dbcontent.Update(qryCost);
                    dbcontent.SaveChanges();
                    HttpContext.Session.SetString("USE_QTY_KEY", Convert.ToString(xCost));
                    return Json(new { Cost = xCost, Result = "success" });
                }
                else
                {
                    return Json(new { Cost = 0, Result = "blank" });
                }
            }
        }

        /// <summary>
        /// Queues one MMS row per non-empty number with an empty subject and deducts the charge
        /// from the balance. Timing follows sGubun exactly as in Send_Msg.
        /// </summary>
        public JsonResult Send_MMS(string sTel, string sMsg, string ReTel, string sGubun, string RevDate, string RevTime)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return Json(new { Cost = 0, Result = "로그인 후 이용하세요." });
            }
            double xCost = 0;
            var arrTel = sTel.Split(',');
            string xTime = "";

            using (var dbcontent = new SMSDbContext())
            {
                if (sGubun == "0")
                {
                    xTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    // As in Send_Msg, the scheduled time gets ":01" seconds and is parsed for each
                    // row, so a bad date or time throws before any save.
                    xTime = RevDate + " " + RevTime + ":01";
                }
                foreach (var item in arrTel)
                {
                    if (item != null && item != "")
                    {
                        var dbtable = new Models.VELLARIA_MMS
                        {
                            type = "1",
                            status = "0",
                            priority = "2",
                            request_date = Convert.ToDateTime(xTime),
                            receiver = item,
                            sender = ReTel,
                            subject = "",
                            contents = sMsg,
                            user_id = _user_id,
                            user_name = _user_name
                        };
                        dbcontent.VELLARIA_MMS.AddRange(dbtable);
                        // Each MMS number adds 2.5 units, so the count can be fractional before it
                        // is multiplied by the unit price.
                        xCost = xCost + 2.5;
                    }
                }

                if (dbcontent.SaveChanges() > 0)
                {
                    using (var dbcontent2 = new SMSDbContext())
                    {
                        var qryCost = dbcontent2.RenvoLorSMS.FirstOrDefault(s => s.CS_ID == _user_id);
                        if (qryCost != null)
                        {
                            // Charge is units times _unit2. For example, 2 numbers give 5.0 units,
                            // and at 10 per unit that subtracts 50 from CS_AmtQty.
                            xCost = xCost * _unit2;
                            qryCost.CS_AmtQty = qryCost.CS_AmtQty - xCost;
                            xCost = qryCost.CS_AmtQty;
                        }
                        dbcontent2.Update(qryCost);
                        dbcontent2.SaveChanges();
                        HttpContext.Session.SetString("USE_QTY_KEY", Convert.ToString(xCost));
                        return Json(new { Cost = xCost, Result = "success" });
                    }
                }
                else
                {
                    // Returned when nothing was written, for example when every entry in sTel was
                    // empty.
                    return Json(new { Cost = 0, Result = "문자 전송중 오류가 발생하였습니다." });
                }
            }
        }

        /// <summary>
        /// Builds a one-sheet workbook of the month's log and saves it to the per-session temp
        /// path. It returns JSON with the file name, and the client then calls Download1. Month
        /// validation and table choice match QryList.
        /// </summary>
        public ActionResult ExportExcel1(string sDate, string sGubun)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            int i = 0;
            // Unlike QryList, a missing sDate redirects back to the search page instead of
            // rendering an empty view.
            if (sDate == null)
                return RedirectToAction("QryList", "Home");

            DateTime dateTime = DateTime.Now;

            if (sDate.Length != 6 && sDate.Length != 7)
            {
                return View();
            }
            else
            {
                if (sDate.Length == 6)
                {
                    if (DateTime.TryParse(sDate.Substring(0, 4) + "-" + sDate.Substring(4, 2) + "-" + "01", out dateTime))
                    {
                        if (dateTime > DateTime.Now)
                        {
                            return View();
                        }
                    }
                    else
                    {
                        return View();
                    }
                }
                else
                {
                    if (DateTime.TryParse(sDate + "-" + "01", out dateTime))
                    {
                        if (dateTime > DateTime.Now)
                        {
                            return View();
                        }
                    }
                    else
                    {
                        return View();
                    }
                }
                // Same six-digit suffix rule as in QryList. Only digits reach the table name.
                var xDate = sDate.Replace("-", "");
                if (!xDate.All(char.IsDigit))
                {
                    return View();
                }

                using (var dbcontent = new SMSDbContext())
                {

                    if (sGubun == "1")
                    {
                        var data = SqlQueryExtensions.RawSqlQuery<Models.VELLARIA_SMS_LOG>("Select * from VELLARIA_SMS_LOG_" + xDate + " where USER_ID = '" + _user_id + "'", (x) =>
                        new Models.VELLARIA_SMS_LOG
                        {
                            MSG_ID = (uint)x[0],
                            DELIVER_DATE = (DateTime)x[9],
                            RECEIVER = (string)x[6],
                            RESULT_MESSAGE = (string)x[13],
                            SENT_DATE = (DateTime)x[10],
                            CONTENTS = (string)x[8]
                        }
                        );
                        // A null result falls back to the view, so the client gets a page instead
                        // of the JSON it expects.
                        if (data == null)
                        {
                            return View();
                        }
                        // Five header texts, one for each column A to E filled below.
                        List<string> columnHeadertext = new List<string>() { "발송일시", "전화번호", "결과", "처리완료일시", "발송내용" };
                        using (ExcelPackage excelpackage = new ExcelPackage())
                        {
                            ExcelWorksheet worksheet = excelpackage.Workbook.Worksheets.Add("SendList");
                            // Styles only row 1, columns 1 to 5: bold text on a solid white fill.
                            using (ExcelRange headerCell = worksheet.Cells[1, 1, 1, 5])
                            {
                                headerCell.Style.Font.Bold = true;
                                headerCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                                headerCell.Style.Fill.BackgroundColor.SetColor(Color.White);
                            }
                            for (i = 0; i < columnHeadertext.Count(); i++)
                            {
                                worksheet.Cells[1, i + 1].Value = columnHeadertext[i];
                            }
                            // Data starts on row 2, under the header. Each log row takes one sheet
                            // row, in the order the query returned them.
                            int j = 2;
                            foreach (var item in data)
                            {
                                // Column A gets DELIVER_DATE and column D gets SENT_DATE. Both are
                                // written as ToString text, so the cells hold strings, not Excel
                                // dates.
                                worksheet.Cells["A" + j.ToString()].Value = item.DELIVER_DATE.ToString();
                                worksheet.Cells["B" + j.ToString()].Value = item.RECEIVER;
                                worksheet.Cells["C" + j.ToString()].Value = item.RESULT_MESSAGE;
                                worksheet.Cells["D" + j.ToString()].Value = item.SENT_DATE.ToString();
                                worksheet.Cells["E" + j.ToString()].Value = item.CONTENTS;
                                j++;
                            }

                            // FileMode.Create replaces any earlier export from the same session,
                            // so only the latest export can be downloaded.
                            using (var fileStream = new FileStream(_filePath, FileMode.Create, FileAccess.ReadWrite))
                            {
                                excelpackage.SaveAs(fileStream);
                            }
                        }


                        // errorMessage is a fixed literal. It is returned on success too and says
                        // nothing about the outcome.
                        return Json(new { fileName = _fileName, errorMessage = "you can return the errors here!" });

                    }
                    else
                    {
                        // MMS branch: same column positions as in QryList, and the same sheet
                        // layout as the SMS branch.
                        var data = SqlQueryExtensions.RawSqlQuery<Models.VELLARIA_SMS_LOG>("Select * from VELLARIA_MMS_LOG_" + xDate + " where USER_ID = '" + _user_id + "'", (x) =>
                       new Models.VELLARIA_SMS_LOG
                       {
                           MSG_ID = (uint)x[0],
                           DELIVER_DATE = (DateTime)x[14],
                           RECEIVER = (string)x[6],
                           RESULT_MESSAGE = (string)x[18],
                           SENT_DATE = (DateTime)x[15],
                           CONTENTS = (string)x[9]
                       }
                       );
                        if (data == null)
                        {
                            return View();
                        }
                        List<string> columnHeadertext = new List<string>() { "발송일시", "전화번호", "결과", "처리완료일시", "발송내용" };
                        using (ExcelPackage excelpackage = new ExcelPackage())
                        {
                            ExcelWorksheet worksheet = excelpackage.Workbook.Worksheets.Add("SendList");
                            using (ExcelRange headerCell = worksheet.Cells[1, 1, 1, 5])
                            {
                                headerCell.Style.Font.Bold = true;
                                headerCell.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                                headerCell.Style.Fill.BackgroundColor.SetColor(Color.White);
                            }
                            for (i = 0; i < columnHeadertext.Count(); i++)
                            {
                                worksheet.Cells[1, i + 1].Value = columnHeadertext[i];
                            }
                            int j = 2;
                            foreach (var item in data)
                            {
                                worksheet.Cells["A" + j.ToString()].Value = item.DELIVER_DATE.ToString();
                                worksheet.Cells["B" + j.ToString()].Value = item.RECEIVER;
                                worksheet.Cells["C" + j.ToString()].Value = item.RESULT_MESSAGE;
                                worksheet.Cells["D" + j.ToString()].Value = item.SENT_DATE.ToString();
                                worksheet.Cells["E" + j.ToString()].Value = item.CONTENTS;
                                j++;
                            }

                            // The save goes to the same session-based path, so Download1 can find
                            // the file.
                            using (var fileStream = new FileStream(_filePath, FileMode.Create, FileAccess.ReadWrite))
                            {
                                excelpackage.SaveAs(fileStream);
                            }
                        }


                        // Same JSON reply as the SMS branch. The client uses fileName to request
                        // the download.
                        return Json(new { fileName = _fileName, errorMessage = "you can return the errors here!" });
                    }
                }
            }
        }

        [HttpGet]
        public ActionResult Download1()
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            // The bytes are read into memory first, so the file can be deleted before the response
            // is returned.
            var fileBytes = System.IO.File.ReadAllBytes(_filePath);
            System.IO.File.Delete(_filePath);
            return File(fileBytes, "application/vnd.ms-excel", _fileName);
        }

        /// <summary>
        /// Renders the month's log as a landscape A4 PDF through Rotativa, which uses wkhtmltopdf.
        /// Validation and table choice match QryList.
        /// </summary>
        public IActionResult ReportList(string sDate, string sGubun)
        {
            if (HttpContext.Session.GetInt32("USE_LOGIN_KEY") == null)
            {
                return RedirectToAction("Login", "Account");
            }
            // These are wkhtmltopdf command-line switches. They add a centred footer, and
            // wkhtmltopdf replaces [page] and [toPage] with the current page and the page count.
            // Size, spacing and font name are also set.
            const string customSwitches =
            "--footer-center \"전송내역   Page: [page] / [toPage]\""
            + " --footer-font-size \"9\" --footer-spacing 1 --footer-font-name \"나눔고딕\"";

            // A missing sDate goes back to the search page, as in ExportExcel1.
            if (sDate == null)
                return RedirectToAction("QryList", "Home");

            DateTime dateTime = DateTime.Now;

            if (sDate.Length != 6 && sDate.Length != 7)
            {
                return View();
            }
            else
            {
                if (sDate.Length == 6)
                {
                    if (DateTime.TryParse(sDate.Substring(0, 4) + "-" + sDate.Substring(4, 2) + "-" + "01", out dateTime))
                    {
                        if (dateTime > DateTime.Now)
                        {
                            return View();
                        }
                    }
                    else
                    {
                        return View();
                    }
                }
                else
                {
                    if (DateTime.TryParse(sDate + "-" + "01", out dateTime))
                    {
                        if (dateTime > DateTime.Now)
                        {
                            return View();
                        }
                    }
                    else
                    {
                        return View();
                    }
                }

                var xDate = sDate.Replace("-", "");
                if (!xDate.All(char.IsDigit))
                {
                    return View();
                }


                using (var dbcontent = new SMSDbContext())
                {

                    if (sGubun == "1")
                    {
                        var data = SqlQueryExtensions.RawSqlQuery<Models.VELLARIA_SMS_LOG>("Select * from VELLARIA_SMS_LOG_" + xDate + " where USER_ID = '" + _user_id + "'", (x) =>
                        new Models.VELLARIA_SMS_LOG
                        {
                            MSG_ID = (uint)x[0],
                            DELIVER_DATE = (DateTime)x[9],
                            RECEIVER = (string)x[6],
                            RESULT_MESSAGE = (string)x[13],
                            SENT_DATE = (DateTime)x[10],
                            CONTENTS = (string)x[8]
                        }
                        );
                        if (data == null)
                        {
                            return View();
                        }
                        // The query result becomes the model of the view Rotativa turns into PDF,
                        // with the footer switches and fixed page margins.
                        return new ViewAsPdf
                        {
                            PageOrientation = Rotativa.AspNetCore.Options.Orientation.Landscape,
                            PageSize = Rotativa.AspNetCore.Options.Size.A4,
                            Model = data,
                            CustomSwitches = customSwitches,

                            PageMargins = new Rotativa.AspNetCore.Options.Margins(15, 15, 13, 15)
                        };
                    }
                    else
                    {
                        // MMS branch, read by the MMS column positions and rendered with the same
                        // PDF settings.
                        var data = SqlQueryExtensions.RawSqlQuery<Models.VELLARIA_SMS_LOG>("Select * from VELLARIA_MMS_LOG_" + xDate + " where USER_ID = '" + _user_id + "'", (x) =>
                       new Models.VELLARIA_SMS_LOG
                       {
                           MSG_ID = (uint)x[0],
                           DELIVER_DATE = (DateTime)x[14],
                           RECEIVER = (string)x[6],
                           RESULT_MESSAGE = (string)x[18],
                           SENT_DATE = (DateTime)x[15],
                           CONTENTS = (string)x[9]
                       }
                       );
                        if (data == null)
                        {
                            return View();
                        }
                        return new ViewAsPdf
                        {
                            PageOrientation = Rotativa.AspNetCore.Options.Orientation.Landscape,
                            PageSize = Rotativa.AspNetCore.Options.Size.A4,
                            Model = data,
                            CustomSwitches = customSwitches,
                            PageMargins = new Rotativa.AspNetCore.Options.Margins(15, 15, 13, 15)
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Caching is turned off, so each error page shows the id of the request that failed.
        /// </summary>
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            // Uses the current Activity id when there is one, and otherwise the request's trace
            // identifier.
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
