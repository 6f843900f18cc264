/*
 * Carries a request id to the error view, shown only when non-empty.
 */
namespace SMS_Vellaria.Models
{
    public class ErrorViewModel
    {
        public string RequestId { get; set; }

        public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);
    }
}
