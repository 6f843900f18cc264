/*
 * Login form fields; both are required, each with its own message shown when left empty.
 */
using System.ComponentModel.DataAnnotations;

namespace SMS_Vellaria.ViewModel
{
    public class LoginViewModel
    {
        [Required(ErrorMessage = "사용자 ID 를 입력하세요.")]
        public string CS_ID { get; set; }

        [Required(ErrorMessage = "비밀번호를 입력하세요.")]
        public string CS_Pass { get; set; }
    }
}
