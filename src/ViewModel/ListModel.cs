/*
 * Wraps a sequence of log rows for a list view.
 */
using SMS_Vellaria.Models;
using System.Collections.Generic;

namespace SMS_Vellaria.ViewModel
{
    public class ListModel
    {
        public IEnumerable<VELLARIA_SMS_LOG> ONDION_LOG { get; set; }
    }
}
