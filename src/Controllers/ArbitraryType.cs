/*
 * Declares an empty internal class with no members.
 */
using Microsoft.AspNetCore.Mvc;

namespace SMS_Vellaria.Controllers
{
    class ArbitraryType { }
}
