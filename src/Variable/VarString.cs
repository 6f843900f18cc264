namespace SMS_Vellaria.Variable
{
    /// <summary>
    /// Settings bound once at startup and shared as a singleton. A value changed through any setter
    /// is therefore seen by every consumer for the life of the process.
    /// </summary>
    public class VarString
    {
        //// 전문 수신번호
        public string Re_Phone
        {
            get; set;
        }

        //// 기본정보 아이디
        public string user_id
        {
            get; set;
        }

        //// 기본정보 회사명
        public string user_name
        {
            get; set;
        }

        //// 기본정보 통화요금
        public string user_tel1
        {
            // user_tel1 to user_tel10 keep the configuration text as read. Flag values such as
            // true/false or C/T/F are not checked or parsed here.
            get; set;
        }

        //// 기본정보 문자발송요금
        public string user_tel2
        {
            get; set;
        }

        //// 기본정보 장문발송요금
        public string user_tel3
        {
            get; set;
        }

        //// 기본정보 SLT가입여부(true, false)
        public string user_tel4
        {
            get; set;
        }

        //// 기본정보 단문자차감구분(C,T,F)
        public string user_tel5
        {
            get; set;
        }

        //// 기본정보 이동통신사 코드
        public string user_tel6
        {
            get; set;
        }

        //// 기본정보 발신자수신거부번호
        public string user_tel7
        {
            get; set;
        }

        //// 기본정보 SK아이디
        public string user_tel8
        {
            get; set;
        }

        //// 기본정보 SK인증KEY
        public string user_tel9
        {
            get; set;
        }

        //// 기본정보 bills사용여부(true, false)
        public string user_tel10
        {
            get; set;
        }

        //// 기본정보 전문발송금액
        public double user_amtqty
        {
            get; set;
        }

        //// 기본정보 단문(90Byte)발송 건당요금
        public double user_unit1
        {
            get; set;
        }

        //// 기본정보 선거(1000Byte) 발송 건당요금
        public double user_unit2
        {
            get; set;
        }

        //// 기본정보 수신거부번호1
        public string GPhone1
        {
            // Ten fixed number slots. A slot whose key is absent from configuration stays null.
            get; set;
        }

        //// 기본정보 수신거부번호2
        public string GPhone2
        {
            get; set;
        }

        //// 기본정보 수신거부번호3
        public string GPhone3
        {
            get; set;
        }

        //// 기본정보 수신거부번호4
        public string GPhone4
        {
            get; set;
        }

        //// 기본정보 수신거부번호5
        public string GPhone5
        {
            get; set;
        }

        //// 기본정보 수신거부번호6
        public string GPhone6
        {
            get; set;
        }

        //// 기본정보 수신거부번호7
        public string GPhone7
        {
            get; set;
        }

        //// 기본정보 수신거부번호8
        public string GPhone8
        {
            get; set;
        }

        //// 기본정보 수신거부번호9
        public string GPhone9
        {
            get; set;
        }

        //// 기본정보 수신거부번호10
        public string GPhone10
        {
            get; set;
        }
    }
}
