/*
 * Shows a modal login form, looks up an Account row that matches the typed user name and hashed
 * password, and on a match sets the shared MainWindow.IsLogin flag and closes. The window that
 * opened it then reads that flag and the rows left in connector.LoginInfo.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;



namespace RalnoRen
{
    /// <summary>
    /// Login_Page.xaml 的交互逻辑
    /// </summary>
    public partial class Login_Page : Window
    {
        string MyLanguage;
        public Login_Page(string LanguageT)
        {
            InitializeComponent();
            MyLanguage = LanguageT;
            LanguageChange(LanguageT);
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private void LanguageChange(string LanguageIn)
        {
            if (LanguageIn == "English")
            {
                label.Content = "User Name";
                label_Copy.Content = "Password";
                Login.Content = "Login";
            }
            else if (LanguageIn =="Chinese")
            {
                label.Content = "用户名";
                label_Copy.Content = "密码";
                Login.Content = "登录";
            }
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // The hash takes the typed user name as well as the password, so it only matches
                // what sign-up stored when the user name equals the email used there.
                connector.LoginInfo = connector.reDs("Select * from msglist.dbo.Account where Owner_UserName= '" + SqlText(Username.Text) + "' and Owner_Password ='" + SqlText(connector.HashPassword(Username.Text, Password.Password)) + "'");

                // Any returned row counts as success; MainWindow reads IsLogin once this modal
                // dialog closes.
                if (connector.LoginInfo.Tables[0].Rows.Count != 0)
                {
                    MainWindow.IsLogin = true;

                    this.Close();
                }
                else
                {
                    MessageBox.Show("UserID or Password incorrect!");
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.ToString());
            }
        }
    }
}
