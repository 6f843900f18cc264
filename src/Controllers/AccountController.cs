/*
 * Handles sign-in and sign-out. A posted login looks up the account row matching both ID and
 * password, then Chk_User scans the previous and current month's SMS and MMS log tables for rows
 * not yet marked. It adds a per-message unit to the stored amount for each counted row, marks
 * every scanned row and saves the new total. Login then puts the account number and the formatted
 * amount in session and copies the account's fields into the injected VarString. Logout clears the
 * session keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using OfficeOpenXml;
using Rotativa.AspNetCore;
using SMS_Vellaria.DataContext;
using SMS_Vellaria.Models;
using SMS_Vellaria.Variable;
using SMS_Vellaria.ViewModel;

namespace SMS_Vellaria.Controllers
{
    public class AccountController : Controller
    {
        private readonly VarString _varString;

        public AccountController(VarString opt)
        {
            _varString = opt;
        }

        [HttpGet]
        public IActionResult Login()
        {
            // Sets the page heading to the Korean word for login.
            ViewData["BodyTitle"] = "로그인";

            return View();
        }
        
        [HttpPost]
        public IActionResult Login(LoginViewModel model)
        {
            if (ModelState.IsValid)
            {
                using (SMSDbContext context = new SMSDbContext())
                {
                    // Both ID and password must match exactly. A null result falls through to the
                    // model error below.
                    RenvoLorSMS renvoLorSms = context.RenvoLorSMS.FirstOrDefault(u => u.CS_ID.Equals(model.CS_ID) && u.CS_Pass.Equals(model.CS_Pass));

                    if (renvoLorSms != null)
                    {
                        // This must run before the amount is built. It also writes the raised
                        // total to the database through its own context.
                        double iQty = Chk_User(renvoLorSms.CS_ID, renvoLorSms.CS_Unit1  , renvoLorSms.CS_Unit2);
                        // The entity here was loaded before Chk_User saved, so it still holds the
                        // old amount. For example, a stored 1000 plus a returned 30 gives "1,030",
                        // which matches what Chk_User wrote.
                        string sAmt = (renvoLorSms.CS_AmtQty + iQty).ToString("#,##0");

                        // Logout removes this key.
                        HttpContext.Session.SetInt32("USE_LOGIN_KEY", renvoLorSms.CS_No);
                        HttpContext.Session.SetString("USE_QTY_KEY", sAmt);
                        // Copies this account's values onto the VarString object passed to the
                        // constructor.
                        _varString.Re_Phone = renvoLorSms.CS_STel;
                        _varString.user_id = renvoLorSms.CS_ID;
                        _varString.user_name = renvoLorSms.CS_Name;
                        _varString.user_tel1 = renvoLorSms.CS_Tel1;
                        _varString.user_tel2 = renvoLorSms.CS_Tel2;
                        _varString.user_tel3 = renvoLorSms.CS_Tel3;
                        _varString.user_tel4 = renvoLorSms.CS_Tel4;
                        _varString.user_tel5 = renvoLorSms.CS_Tel5;
                        _varString.user_tel6 = renvoLorSms.CS_Tel6;
                        _varString.user_tel7 = renvoLorSms.CS_Tel7;
                        _varString.user_tel8 = renvoLorSms.CS_Tel8;
                        _varString.user_tel9 = renvoLorSms.CS_Tel9;
                        _varString.user_tel10 = renvoLorSms.CS_Tel10;
                        _varString.user_amtqty = renvoLorSms.CS_AmtQty + iQty;
                        _varString.user_unit1 = renvoLorSms.CS_Unit1;
                        _varString.user_unit2 = renvoLorSms.CS_Unit2;

                        // The GPhone fields repeat the same ten numbers as user_tel1 to
                        // user_tel10.
                        _varString.GPhone1 = renvoLorSms.CS_Tel1;
                        _varString.GPhone2 = renvoLorSms.CS_Tel2;
                        _varString.GPhone3 = renvoLorSms.CS_Tel3;
                        _varString.GPhone4 = renvoLorSms.CS_Tel4;
                        _varString.GPhone5 = renvoLorSms.CS_Tel5;
                        _varString.GPhone6 = renvoLorSms.CS_Tel6;
                        _varString.GPhone7 = renvoLorSms.CS_Tel7;
                        _varString.GPhone8 = renvoLorSms.CS_Tel8;
                        _varString.GPhone9 = renvoLorSms.CS_Tel9;
                        _varString.GPhone10 = renvoLorSms.CS_Tel10;



                        return RedirectToAction("Index", "Home");
                    }
                }              

                // Adds a model-level error for a valid form with no matching account, so the form
                // is shown again with the message.
                ModelState.AddModelError(string.Empty, "사용자 ID 혹은 비밀번호가 올바르지 않습니다."); // <-- 유저 정보가 없으면 에러.
            }

            // Also reached when model validation fails, without querying the database.
            return View(model);
        }

        /// <summary>
        /// Returns the amount added from unmarked log rows, after saving it onto the account. It
        /// returns 0 and writes nothing when no row is charged.
        /// </summary>
        private double Chk_User(string s_ID, double sUnit1, double sUnit2)
        {
            string aBeforeMonth = "";
            DateTime vDate = DateTime.Now;
            vDate = vDate.AddMonths(-1);
            // This is a six-digit year-month table suffix. AddMonths(-1) crosses the year
            // boundary, so January yields the previous year's December.
            aBeforeMonth = vDate.ToString("yyyyMM");
            string sThisMonth = "";
            vDate = DateTime.Now;
            sThisMonth = vDate.ToString("yyyyMM");
            // Doubles backslashes and single quotes so the ID can sit inside the quoted literals
            // below. A null ID becomes empty.
            string sSafeID = (s_ID ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
            double iQty = 0;
            using (var context = new SMSDbContext())
            {
                // Only column 0 is mapped to MSG_ID and column 12 to RESULT, so this depends on
                // the SMS table's column order.
                var List = SqlQueryExtensions.RawSqlQuery(@"Select * from VELLARIA_SMS_LOG_" + aBeforeMonth + " where SMS_CHK is null and USER_ID = '" + sSafeID + "'", x => new VELLARIA_SMS_LOG { MSG_ID = (uint)x[0], RESULT = (string)x[12] });

                foreach (var item in List)
                {
                    // Only rows whose RESULT is anything other than "6" add sUnit1.
                    if (item.RESULT != "6")
                    {
                        iQty+= sUnit1;
                    }
                    // Marks every fetched row, charged or not, so the "SMS_CHK is null" filter
                    // skips it on a later login.
                    SqlQueryExtensions.RawSqlQuery(@"Update VELLARIA_SMS_LOG_" + aBeforeMonth + " set SMS_Chk = '1' where MSG_ID = " + item.MSG_ID.ToString(), x => new VELLARIA_SMS_LOG {  });
                }

                // The MMS tables read RESULT from column 17 and charge sUnit2 per counted row.
                var List2 = SqlQueryExtensions.RawSqlQuery(@"Select * from VELLARIA_MMS_LOG_" + aBeforeMonth + " where SMS_CHK is null and USER_ID = '" + sSafeID + "'", x => new VELLARIA_SMS_LOG { MSG_ID = (uint)x[0], RESULT = (string)x[17] });

                foreach (var item in List2)
                {
                    if (item.RESULT != "6")
                    {
                        iQty += sUnit2;
                    }
                    SqlQueryExtensions.RawSqlQuery(@"Update VELLARIA_MMS_LOG_" + aBeforeMonth + " set SMS_Chk = '1' where MSG_ID = " + item.MSG_ID.ToString(), x => new VELLARIA_SMS_LOG { });
                }

                // The current month's tables are handled the same way, so both month tables are
                // scanned.
                var List3 = SqlQueryExtensions.RawSqlQuery(@"Select * from VELLARIA_SMS_LOG_" + sThisMonth + " where SMS_CHK is null and USER_ID = '" + sSafeID + "'", x => new VELLARIA_SMS_LOG { MSG_ID = (uint)x[0], RESULT = (string)x[12] });

                foreach (var item in List3)
                {
                    if (item.RESULT != "6")
                    {
                        iQty += sUnit1;
                    }
                    SqlQueryExtensions.RawSqlQuery(@"Update VELLARIA_SMS_LOG_" + sThisMonth + " set SMS_Chk = '1' where MSG_ID = " + item.MSG_ID.ToString(), x => new VELLARIA_SMS_LOG { });
                }

                var List4 = SqlQueryExtensions.RawSqlQuery(@"Select * from VELLARIA_MMS_LOG_" + sThisMonth + " where SMS_CHK is null and USER_ID = '" + sSafeID + "'", x => new VELLARIA_SMS_LOG { MSG_ID = (uint)x[0], RESULT = (string)x[17] });

                foreach (var item in List4)
                {
                    if (item.RESULT != "6")
                    {
                        iQty += sUnit2;
                    }
                    SqlQueryExtensions.RawSqlQuery(@"Update VELLARIA_MMS_LOG_" + sThisMonth + " set SMS_Chk = '1' where MSG_ID = " + item.MSG_ID.ToString(), x =>  new VELLARIA_SMS_LOG {  });
                }

                // The account is updated only when something was charged.
                if (iQty > 0)
                {
                    // This matches the raw ID through the context rather than the escaped copy.
                    RenvoLorSMS renvoLorSms = context.RenvoLorSMS.FirstOrDefault(s => s.CS_ID == s_ID);


                    if (renvoLorSms != null)
                    {
                        renvoLorSms.CS_AmtQty = renvoLorSms.CS_AmtQty + iQty;
                        context.Update(renvoLorSms);
                        context.SaveChanges();
                    }

                }
                
            }
            return iQty;
        }



        /// <summary>
        /// Removes the login and level keys and returns to the home page.
        /// </summary>
        public IActionResult Logout()
        {
            HttpContext.Session.Remove("USE_LOGIN_KEY");
            HttpContext.Session.Remove("USE_LOGIN_LEVEL");

            return RedirectToAction("Index", "Home");
        }
    }
}
