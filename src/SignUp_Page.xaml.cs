/*
 * Shows a modal sign-up form, checks the entered fields one rule at a time, and inserts a new
 * Account row whose user name is the email and whose password is hashed from the email and
 * password. Selected business tags from two lists are joined into one pipe-separated string. After
 * a successful insert it loads the new row into connector.LoginInfo and sets MainWindow.IsLogin so
 * the opener shows the logged-in view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace RalnoRen
{
    /// <summary>
    /// SignUp_Page.xaml 的交互逻辑
    /// </summary>
    public partial class SignUp_Page : Window
    {
        string MyLanguage;
        public SignUp_Page(string LanguageT)
        {
            InitializeComponent();
            MyLanguage = LanguageT;
            LanguageChange(LanguageT);
        }

        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private void LanguageChange(string LanguageIn)
        {
            if (LanguageIn == "English")
            {
                label_Copy4.Content = "Email";
                label_Copy.Content = "Password";
                label_Copy1.Content = "Cofirm Password";
                label_Copy2.Content = "First Name";
                label_Copy3.Content = "Last Name";
                label_Copy5.Content = "Phone";
                label_Copy6.Content = "Business";
                label_Copy7.Content = "Address Line 1";
                label_Copy8.Content = "Address Line 2 (Option)";
                label_Copy9.Content = "City";
                label_Copy10.Content = "State";
                label_Copy11.Content = "Zip";
                SignUp.Content = "Sign Up";
            }
            else if (LanguageIn == "Chinese")
            {
                label_Copy4.Content = "电子邮件";
                label_Copy.Content = "密码";
                label_Copy1.Content = "再次输入密码";
                label_Copy2.Content = "名字";
                label_Copy3.Content = "姓";
                label_Copy5.Content = "电话";
                label_Copy6.Content = "商业（店名）";
                label_Copy7.Content = "地址 第一行";
                label_Copy8.Content = "地址 第二行 (可选)";
                label_Copy9.Content = "城市";
                label_Copy10.Content = "州";
                label_Copy11.Content = "邮编";
                SignUp.Content = "立即注册";
            }
        }

        private void SignUp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks run in order and only the first failing one is reported; Address2 alone
                // may be left empty.
                if (Password.Text == "" || PasswordC.Text == "" || Fname.Text == "" || Lname.Text == "" || Business.Text == "" || Phone.Text == "" || Email.Text == "" || Address1.Text == "" || City.Text == "" || State.Text == "" || Zip.Text == "")
                {
                    MessageBox.Show("Information Incomplete!");
                }
                else if (IsFormGood.IsEmail(Email.Text) == false)
                {
                    MessageBox.Show("Email Format Incorrect!");
                }
                else if (connector.IsExsitAccount(Email.Text).Value == true)
                {
                    MessageBox.Show("Account Already Exsit!");
                }
                else if (Password.Text != PasswordC.Text)
                {
                    MessageBox.Show("Password Not Match!");
                }
                else if (IsFormGood.IsNumber(Phone.Text) == false)
                {
                    MessageBox.Show("phone Number Format Incorrect!");
                }
                else if (IsFormGood.IsZip(Zip.Text) == false)
                {
                    MessageBox.Show("Zip Format Incorrect!");
                }
                else if (Business_Tag.SelectedItems.Count + Business_Tag2.SelectedItems.Count == 0)
                {
                    MessageBox.Show("Please Select At least One Business Tag!");
                }
                else
                {
                    string TagsT = "";
                    for (int i = 0; i < Business_Tag.SelectedItems.Count; i++)
                    {
                        // Keeps the text after the first colon of each item's string, e.g. an item
                        // "Tag: Food Truck" gives " Food Truck"; an item with no colon throws and
                        // is reported by the catch.
                        TagsT = TagsT + Business_Tag.SelectedItems[i].ToString().Split(':')[1] + "|";
                    }

                    for (int i = 0; i < Business_Tag2.SelectedItems.Count; i++)
                    {
                        TagsT = TagsT + Business_Tag2.SelectedItems[i].ToString().Split(':')[1] + "|";
                    }

                    // Spaces are removed and the trailing separator dropped: " Food Truck| Cafe|"
                    // becomes "FoodTruck|Cafe". The earlier count check ensures at least one
                    // separator exists, so the Substring length is never negative.
                    TagsT = TagsT.Replace(" ", "");
                    TagsT = TagsT.Substring(0, TagsT.Length - 1);
                    

                    // The account ID is the current local time down to milliseconds, as 17 digits.
                    string NowID = DateTime.Now.ToString("yyyyMMddHHmmssfff");

                    connector.AddDatabaseLine("Insert Into msglist.dbo.Account (AccountID,C,Locked,Special_Event,Test_Account,Owner_FName,Owner_LName,Owner_Email,Owner_Phone,Owner_BusinessName,Owner_Address,Owner_UserName,Owner_Password,Number_On_Account,Default_Language,Default_RealTime_Log,Business_Tag) Values('" + NowID + "','CNDH2E8Sb8HDxVhTAmMa9g==','True','" + DateTime.Now.ToString() + "','False','" + SqlText(Fname.Text) + "','" + SqlText(Lname.Text) + "','" + SqlText(Email.Text) + "','" + SqlText(Phone.Text) + "','" + SqlText(Business.Text) + "','" + SqlText(Address1.Text) + " " + SqlText(Address2.Text) + " " + SqlText(City.Text) + "," + SqlText(State.Text) + " " + SqlText(Zip.Text) + "','" + SqlText(Email.Text) + "','" + SqlText(connector.HashPassword(Email.Text, Password.Text)) + "','+1 555-555-0100','" + SqlText(MyLanguage) + "','False','" + SqlText(TagsT) + "')");
                    MessageBox.Show("Sign Up Success!");
                    // Reads the new row back with the same user name and hash, so ShowLoginSInfo
                    // in MainWindow has a row to read.
                    connector.LoginInfo = connector.reDs("Select * from msglist.dbo.Account where Owner_UserName= '" + SqlText(Email.Text) + "' and Owner_Password ='" + SqlText(connector.HashPassword(Email.Text, Password.Text)) + "'");

                    MainWindow.IsLogin = true;

                    this.Close();
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.ToString());
            }
        }
    }
}
