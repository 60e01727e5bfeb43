/*
 * Searches local phone numbers by area code, buys the one picked in Numbers and makes it the
 * account's number. If the fee flag is set, Buy_Click first charges the card kept by the
 * constructor through StripeAPI. It then buys the number and writes it to the Account table, the
 * cached login row and Message_Page before closing the window.
 */
using System;
using System.Data.SqlClient;
using System.Windows;

namespace RalnoRen
{
    /// <summary>
    /// BuyNumber_Page.xaml 的交互逻辑
    /// 选择并购买账户的电话号码
    /// </summary>
    public partial class BuyNumber_Page : Window
    {
        /// <summary>
        /// The expiry month and year are parsed only when a charge is made, so a non-numeric value
        /// throws there and Buy_Click's catch shows it.
        /// </summary>
        string CardName, CardNumber, CardCvc, CardExpMonth, CardExpYear, CardAddressLine1, CardAddressLine2, CardAddressZip, CardAddressState, CardEmail;
        bool ChargeNumberFee;
        string NumberErr = "Please Choose A Number!";
        string AreaCodeErr = "Please Enter The Area Code!";

        Twilio.TwilioRestClient twilio = new Twilio.TwilioRestClient("YOUR_TWILIO_ACCOUNT_SID", "YOUR_TWILIO_AUTH_TOKEN");

        public BuyNumber_Page(string NameP, string NumberP, string CvcP, string ExpMonthP, string ExpYearP, string AddressLine1P, string AddressLine2P, string AddressZipP, string AddressStateP, string EmailP, bool ChargeFee)
        {
            InitializeComponent();
            CardName = NameP;
            CardNumber = NumberP;
            CardCvc = CvcP;
            CardExpMonth = ExpMonthP;
            CardExpYear = ExpYearP;
            CardAddressLine1 = AddressLine1P;
            CardAddressLine2 = AddressLine2P;
            CardAddressZip = AddressZipP;
            CardAddressState = AddressStateP;
            CardEmail = EmailP;
            ChargeNumberFee = ChargeFee;
            // Must follow InitializeComponent, which creates the controls whose text it sets.
            LanguageChange(MainWindow.Language);
        }

        /// <summary>
        /// Any other value changes nothing, so the English error texts stay.
        /// </summary>
        private void LanguageChange(string LanguageIn)
        {
            if (LanguageIn == "English")
            {
                label.Content = "Area Code";
                Search.Content = "Search";
                Buy.Content = "Buy This Number";
                NumberErr = "Please Choose A Number!";
                AreaCodeErr = "Please Enter The Area Code!";
            }
            else if (LanguageIn == "Chinese")
            {
                label.Content = "区号";
                Search.Content = "搜索";
                Buy.Content = "购买该号码";
                NumberErr = "请选择一个号码！";
                AreaCodeErr = "请输入区号！";
            }
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            // Only an empty box is refused; letters reach the client's int.Parse, which throws,
            // and the catch shows the message.
            if (AreaCode.Text == "")
            {
                MessageBox.Show(AreaCodeErr);
                return;
            }
            try
            {
                // The list holds the numbers as strings, which is why Buy_Click can pass
                // SelectedItem.ToString() straight to BuyPhoneNumber.
                Numbers.ItemsSource = twilio.ListAvailableLocalNumbers(AreaCode.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Buy_Click(object sender, RoutedEventArgs e)
        {
            if (Numbers.SelectedItem == null)
            {
                MessageBox.Show(NumberErr);
                return;
            }
            try
            {
                //更换号码 收取 $5 号码费 和在线付款服务费
                if (ChargeNumberFee)
                {
                    // 5 × 1.029 + 0.30 = 5.445 before rounding; it is sent in cents as (int)(Price
                    // * 100), which drops any fraction.
                    double Price = Math.Round(5 * (1.029) + 0.30, 2);
                    StripeAPI T = new StripeAPI("YOUR_STRIPE_SECRET_KEY");
                    // Charging first means a failed charge stops before any number is bought.
                    T.DoChargeNewCus(CardName, CardNumber, CardCvc, int.Parse(CardExpMonth), int.Parse(CardExpYear), CardAddressLine1, CardAddressLine2, CardAddressZip, CardAddressState, "US", "Payment Online", "", CardEmail, (int)(Price * 100), "Charged");
                }

                string NewNumber = twilio.BuyPhoneNumber(Numbers.SelectedItem.ToString());

                connector.ConnectionDb();
                SqlCommand dCmd = new SqlCommand("Update [msglist].[dbo].[Account] Set Number_On_Account = @Number where AccountID = @AccountID", connector.conn);
                dCmd.Parameters.AddWithValue("@Number", NewNumber);
                dCmd.Parameters.AddWithValue("@AccountID", Message_Page.AccountID);
                dCmd.ExecuteNonQuery();
                connector.conn.Close();

                // Keeps the cached login row in step with the database; the first table of
                // LoginInfo must hold a row.
                connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"] = NewNumber;
                Message_Page.ChangeConfiguration("TwilioPhoneNumber", NewNumber);
                Message_Page.TwilioPhoneNumber = NewNumber;

                // Reached only if every step succeeded; on failure the window stays open with the
                // message shown.
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
