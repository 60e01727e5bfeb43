/*
 * Runs the start window, which tries an automatic login at load using credentials saved in app
 * settings and then switches its controls between logged-out and logged-in states. Login and
 * sign-up windows open modally while this one is hidden; they report success through the static
 * IsLogin flag and leave the account row in connector.LoginInfo, which ShowLoginSInfo reads. The
 * static Language value is shared with child windows and, once logged in, is written back to the
 * account as its default language.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace RalnoRen
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public static string MyVersion = "1.0.1";

        /// <summary>
        /// Current interface language, passed to each child window when it opens and rewritten by
        /// LanguageChange.
        /// </summary>
        public static string Language = "English";

        /// <summary>
        /// Shared login state: true after a successful login or sign-up, false when the saved
        /// credentials matched no account, and null before any attempt, when offline, or after
        /// logout.
        /// </summary>
        public static bool? IsLogin = null;

        bool IsInternetOK = true;
        

        public MainWindow()
        {
            InitializeComponent();
        }

        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private void simpleButton_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
            Message_Page MSGP = new Message_Page(Language);
            MSGP.ShowDialog();

            this.Show();
        }


        /// <summary>
        /// Returns null without touching the database when the connectivity check fails; otherwise
        /// true or false depending on whether the saved credentials match an account row, leaving
        /// the result in connector.LoginInfo.
        /// </summary>
        private bool? Login()
        {
            IsInternetOK = CheckInternet.hasInternetAccess();
            if (IsInternetOK == true)
            {
                // LoginPsw holds the stored Owner_Password column value saved by ShowLoginSInfo,
                // so it is compared directly without hashing again.
                connector.LoginInfo = connector.reDs("Select * from msglist.dbo.Account where Owner_UserName= '" + SqlText(System.Configuration.ConfigurationManager.AppSettings["LoginID"]) + "' and Owner_Password ='" + SqlText(System.Configuration.ConfigurationManager.AppSettings["LoginPsw"]) + "'");

                if (connector.LoginInfo.Tables[0].Rows.Count != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return null;
            }
            
        }

        /// <summary>
        /// Needs connector.LoginInfo to hold at least one row, since every value is read from row 0
        /// of the first table.
        /// </summary>
        private void ShowLoginSInfo()
        {
            Welcome.Visibility = System.Windows.Visibility.Visible;
            Logout.Visibility = System.Windows.Visibility.Visible;
            Sin.Visibility = System.Windows.Visibility.Hidden;

            Welcome.Content = "Welcome " + connector.LoginInfo.Tables[0].Rows[0]["Owner_FName"].ToString();
            Login_B.Visibility = System.Windows.Visibility.Hidden;
            Regist_B.Visibility = System.Windows.Visibility.Hidden;

            SentMSG.Visibility = System.Windows.Visibility.Visible;

            // Saves the account's user name and stored password under the keys Login() reads, so
            // the next startup logs in without the form.
            Message_Page.ChangeConfiguration("TwilioPhoneNumber", connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"].ToString());
            Message_Page.ChangeConfiguration("LoginID", connector.LoginInfo.Tables[0].Rows[0]["Owner_UserName"].ToString());
            Message_Page.ChangeConfiguration("LoginPsw", connector.LoginInfo.Tables[0].Rows[0]["Owner_Password"].ToString());
            Message_Page.TwilioPhoneNumber = connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"].ToString();
            Message_Page.AccountID = connector.LoginInfo.Tables[0].Rows[0]["AccountID"].ToString();

            // Switches the interface to the account's saved language; any value other than
            // "English" selects Chinese.
            LanguageChange(connector.LoginInfo.Tables[0].Rows[0]["Default_Language"].ToString());
        }

        /// <summary>
        /// Clears the saved settings and static values so the next startup has no stored
        /// credentials to log in with.
        /// </summary>
        private void RemoveLoginSInfo()
        {
            Welcome.Visibility = System.Windows.Visibility.Hidden;
            Logout.Visibility = System.Windows.Visibility.Hidden;
            Sin.Visibility = System.Windows.Visibility.Visible;

            Welcome.Content = "";
            Login_B.Visibility = System.Windows.Visibility.Visible;
            Regist_B.Visibility = System.Windows.Visibility.Visible;

            SentMSG.Visibility = System.Windows.Visibility.Hidden;

            Message_Page.ChangeConfiguration("TwilioPhoneNumber", "");
            Message_Page.ChangeConfiguration("LoginID", "");
            Message_Page.ChangeConfiguration("LoginPsw", "");
            Message_Page.TwilioPhoneNumber = "";
            Message_Page.AccountID = "";

            IsLogin = null;
        }


        

        /// <summary>
        /// The update check runs before the login attempt.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            Ezhu.AutoUpdater.Updater.CheckUpdateStatus();

            IsLogin = null;
            try
            {
                // Login() can throw on database errors; the catch shows the full exception text.
                IsLogin = Login();

                if(IsLogin == true)
                {
                    ShowLoginSInfo();
                }
                else if (IsLogin == false)
                {
                    // Saved credentials matched nothing, so only the labels are set, using the
                    // current language.
                    LanguageChange(Language);
                }
                else if (IsInternetOK == false)
                {
                    MessageBox.Show("Internet Down!");
                }
                else
                {
                    MessageBox.Show("Unknow Problem!");
                }


            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.ToString());
            }


        }

        private void Login_B_Click(object sender, RoutedEventArgs e)
        {
            IsInternetOK = CheckInternet.hasInternetAccess();
            if (IsInternetOK == true)
            {
                // The main window is hidden while the modal login form is open and shown again
                // once ShowDialog returns; IsLogin is read only after that.
                Login_Page LP = new Login_Page(Language);

                this.Hide();

                LP.ShowDialog();

                this.Show();
                if (IsLogin == true)
                {
                    ShowLoginSInfo();
                }
            }
            else
            {
                MessageBox.Show("Internet Down!");
            }
        }

        private void Regist_B_Click(object sender, RoutedEventArgs e)
        {
            IsInternetOK = CheckInternet.hasInternetAccess();
            if (IsInternetOK == true)
            {
                // Sign-up sets IsLogin to true and fills connector.LoginInfo on success, so the
                // same check used after login applies here.
                SignUp_Page SU = new SignUp_Page(Language);

                this.Hide();

                SU.ShowDialog();

                this.Show();

                if (IsLogin == true)
                {
                    ShowLoginSInfo();
                }
            }
            else
            {
                MessageBox.Show("Internet Down!");
            } 
        }

        private void Logout_Click(object sender, RoutedEventArgs e)
        {
            RemoveLoginSInfo();
        }

        private void Language_Change_Click(object sender, RoutedEventArgs e)
        {

            // Toggles between the two languages; LanguageChange updates Language before the
            // database write below uses it.
            if (Language == "Chinese")
            {
                LanguageChange("English");
            }
            else
            {
                LanguageChange("Chinese");
            }
          
            if (IsLogin == true)
            {
                // Saves the new language as the account default, so ShowLoginSInfo restores it on
                // later logins.
                connector.UpdateDatabaseLine("update msglist.dbo.Account set Default_Language = '" + Language + "' where AccountID = '" + connector.LoginInfo.Tables[0].Rows[0]["AccountID"] + "'");
            }

        }

        

        /// <summary>
        /// Anything other than "English" falls to the Chinese branch; each branch also rewrites
        /// Language and, when logged in, the greeting with the first name.
        /// </summary>
        private void LanguageChange(string LanguageIn)
        {
            if (LanguageIn == "English")
            {
                Language = "English";
                Language_Change.Content = "点击此处切换中文！";
                Sin.Content = "Please Login Or Sign Up Before Use.";
                Login_B.Content = "Login";
                Regist_B.Content = "Sign Up";
                Logout.Content = "LogOut";
                SentMSG.Content = "Begin Sent Message";
                // The version label comes from the running assembly's version metadata.
                Version.Content = "Version  v " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

                if (IsLogin == true)
                {
                    Welcome.Content = "Welcome " + connector.LoginInfo.Tables[0].Rows[0]["Owner_FName"].ToString();
                }

            }
            else
            {
                Language = "Chinese";
                Language_Change.Content = "Click Switch To English";
                Sin.Content = "使用前请先注册！";
                Login_B.Content = "登录";
                Regist_B.Content = "注册";
                Logout.Content = "注销";
                SentMSG.Content = "开始发送信息";
                Version.Content = "版本号  v " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

                if (IsLogin == true)
                {
                    Welcome.Content = "欢迎您， " + connector.LoginInfo.Tables[0].Rows[0]["Owner_FName"].ToString();
                }
            }
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
