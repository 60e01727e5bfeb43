/*
 * Static regex checks telling whether a whole input string matches a format; a null input makes
 * IsMatch throw.
 */
using System.Text.RegularExpressions;
namespace RalnoRen
{
    class IsFormGood
    {
        /*---------------------------------------------Function---------------------------------*/
        //Email格式检测
        public static bool IsEmail(string input)
        {
            Regex reg = new Regex(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
            return reg.IsMatch(input);
        }
        //数字检测----正负整数与小数都可以
        public static bool IsNumber(string input)
        {
            // Optional minus, digits and optional fraction, so "-3.5" passes while ".5" and "1."
            // fail.
            Regex reg = new Regex(@"^-?\d+$|^(-?\d+)(\.\d+)?$");
            return reg.IsMatch(input);
        }
        //信用卡检测
        public static bool IsSec(string input)
        {
            Regex reg = new Regex(@"^[0-9]\d{2}$");
            return reg.IsMatch(input);
        }
        //邮编检测
        public static bool IsZip(string input)
        {
            // Five digits with a non-zero first digit, so "02134" fails.
            Regex reg = new Regex(@"^[1-9]\d{4}$");
            return reg.IsMatch(input);
        }

        public static bool IsPrice( string  input)
        {
            Regex reg = new Regex(@"^[0-9]+([.]{1}[0-9]+){0,1}$");
            return reg.IsMatch(input);
        }


    }
}
