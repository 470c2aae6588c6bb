/*
 * A log-in dialog: Log in, or Enter through AcceptButton, passes the user name and password to
 * AuthService.authenticate and, on success, saves the returned tokens, the user name and an expiry
 * date to the application settings and closes with DialogResult.OK. Blank fields and any error
 * from the service are shown in the message label and leave the dialog open; Cancel or Escape
 * closes it with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using SyreRia.service;

namespace SyreRia.ui
{
    public class AuthenticateForm : Form
    {
        // how long a log-in is kept before the user is asked again
        private const int LOGIN_VALID_DAYS = 7;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // This call is required by the Windows Form Designer.
        private void InitializeComponent()
        {
            this.usernameLabel = new System.Windows.Forms.Label();
            this.usernameTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.loginButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.messageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // usernameLabel
            // 
            this.usernameLabel.AutoSize = true;
            this.usernameLabel.Location = new System.Drawing.Point(12, 15);
            this.usernameLabel.Name = "usernameLabel";
            this.usernameLabel.Size = new System.Drawing.Size(87, 20);
            this.usernameLabel.TabIndex = 0;
            this.usernameLabel.Text = "User name:";
            // 
            // usernameTextBox
            // 
            this.usernameTextBox.Location = new System.Drawing.Point(110, 12);
            this.usernameTextBox.Name = "usernameTextBox";
            this.usernameTextBox.Size = new System.Drawing.Size(250, 26);
            this.usernameTextBox.TabIndex = 1;
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(12, 51);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(82, 20);
            this.passwordLabel.TabIndex = 2;
            this.passwordLabel.Text = "Password:";
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(110, 48);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Size = new System.Drawing.Size(250, 26);
            this.passwordTextBox.TabIndex = 3;
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // loginButton
            // 
            this.loginButton.Location = new System.Drawing.Point(154, 120);
            this.loginButton.Name = "loginButton";
            this.loginButton.Size = new System.Drawing.Size(100, 35);
            this.loginButton.TabIndex = 4;
            this.loginButton.Text = "Log in";
            this.loginButton.UseVisualStyleBackColor = true;
            this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(260, 120);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 35);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // messageLabel
            // 
            this.messageLabel.Location = new System.Drawing.Point(12, 82);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(348, 35);
            this.messageLabel.TabIndex = 6;
            // 
            // AuthenticateForm
            // 
            this.AcceptButton = this.loginButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(372, 167);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.loginButton);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.usernameTextBox);
            this.Controls.Add(this.usernameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthenticateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Log in to BelriLio";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label usernameLabel;
        private System.Windows.Forms.TextBox usernameTextBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Button loginButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label messageLabel;

        public AuthenticateForm()
        {
            InitializeComponent();
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            string username = usernameTextBox.Text;
            // Only empty text is refused; a user name or password made only of spaces still goes
            // on to the service.
            if (username == "" || passwordTextBox.Text == "")
            {
                messageLabel.Text = "Please enter your user name and password.";
                return;
            }

            Authentication auth;
            try
            {
                // Any exception here, from the service or from creating it, counts as a failed
                // log-in: its message is shown and the user can try again.
                auth = new AuthService().authenticate(username, passwordTextBox.Text);
            } catch (Exception ex)
            {
                Console.WriteLine(ex);
                messageLabel.Text = "Log in failed: " + ex.Message;
                return;
            }

            auth.Username = username;
            // Expiry counts from today's midnight, not from now: a log-in at any hour on the 3rd
            // gets Expires 00:00 on the 10th.
            auth.Expires = DateTime.Today.AddDays(LOGIN_VALID_DAYS);
            // Each of these four names must be a defined setting, or the settings indexer throws;
            // Save then persists them.
            Properties.Settings.Default["authToken"] = auth.Token;
            Properties.Settings.Default["csrfToken"] = auth.CsrfToken;
            Properties.Settings.Default["username"] = auth.Username;
            Properties.Settings.Default["authExpiresDate"] = auth.Expires;
            Properties.Settings.Default.Save();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
