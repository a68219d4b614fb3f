/*
 * Modal dialog that collects a username and password. Both must be non-empty before they are
 * copied to the properties and the dialog returns true; Cancel returns false.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI
{
    /// <summary>
    /// Interaction logic for LoginDetailsWindow.xaml
    /// </summary>
    public partial class LoginDetailsWindow : Window
    {
        //PROPERTIES
        public string Username { get; set; }
        public string Password { get; set; }

        public LoginDetailsWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtUsername.Text.Length == 0)
            {
                MessageBox.Show("You must enter a username.");
                return;
            }

            if (this.pwdPassword.Password.Length == 0)
            {
                MessageBox.Show("You must enter a password.");
                return;
            }

            // The properties are filled only on this path, so callers should read them only when
            // ShowDialog returned true.
            Username = this.txtUsername.Text;
            Password = this.pwdPassword.Password;

            this.DialogResult = true;
            Close();
        }

    }
}
