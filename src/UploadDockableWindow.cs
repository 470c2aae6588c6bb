/*
 * Hosts the dockable ArcMap panel that lets a user log in or out and upload the open map document.
 * Each click reads the saved authentication from ConfigProps to decide between showing the login
 * dialog and starting an import, and UpdateControls keeps the label, login button text and upload
 * button state in line with that saved login. ImportMap hands the document to ImportService with
 * two callbacks. Those callbacks may be raised off the UI thread, so both queue their work back
 * onto it before touching controls. The visible progress bar and disabled upload button mark an
 * import in flight until the completion callback restores them.
 */
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Editor;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SyreRia.service;
using System.IO.Compression;
using ESRI.ArcGIS.Framework;
using SyreRia.ui;
using Newtonsoft.Json;
using System.Threading;
using SyreRia.model;

namespace SyreRia
{
  [Guid("bb9f1426-c090-4c3c-a01d-67bd99860f3f")]
  [ClassInterface(ClassInterfaceType.None)]

  [ComVisible(true)]
  public class UploadDockableWindow : UserControl
  {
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
            this.uploadButton = new System.Windows.Forms.Button();
            this.logTextArea = new System.Windows.Forms.TextBox();
            this.logLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.loginButton = new System.Windows.Forms.Button();
            this.loggedInAsLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uploadButton
            // 
            this.uploadButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uploadButton.Location = new System.Drawing.Point(3, 84);
            this.uploadButton.Name = "uploadButton";
            this.uploadButton.Size = new System.Drawing.Size(429, 45);
            this.uploadButton.TabIndex = 0;
            this.uploadButton.Text = "Upload to BelriLio";
            this.uploadButton.UseVisualStyleBackColor = true;
            this.uploadButton.Click += new System.EventHandler(this.uploadButton_Click);
            // 
            // logTextArea
            // 
            this.logTextArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logTextArea.Location = new System.Drawing.Point(4, 185);
            this.logTextArea.Multiline = true;
            this.logTextArea.Name = "logTextArea";
            this.logTextArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.logTextArea.Size = new System.Drawing.Size(428, 363);
            this.logTextArea.TabIndex = 1;
            // 
            // logLabel
            // 
            this.logLabel.AutoSize = true;
            this.logLabel.Location = new System.Drawing.Point(3, 162);
            this.logLabel.Name = "logLabel";
            this.logLabel.Size = new System.Drawing.Size(40, 20);
            this.logLabel.TabIndex = 2;
            this.logLabel.Text = "Log:";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(4, 554);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(428, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 3;
            // 
            // loginButton
            // 
            this.loginButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.loginButton.Location = new System.Drawing.Point(4, 33);
            this.loginButton.Name = "loginButton";
            this.loginButton.Size = new System.Drawing.Size(429, 45);
            this.loginButton.TabIndex = 4;
            this.loginButton.Text = "Log out";
            this.loginButton.UseVisualStyleBackColor = true;
            this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
            // 
            // loggedInAsLabel
            // 
            this.loggedInAsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.loggedInAsLabel.AutoSize = true;
            this.loggedInAsLabel.Location = new System.Drawing.Point(3, 10);
            this.loggedInAsLabel.Name = "loggedInAsLabel";
            this.loggedInAsLabel.Size = new System.Drawing.Size(104, 20);
            this.loggedInAsLabel.TabIndex = 5;
            this.loggedInAsLabel.Text = "Logged in as:";
            // 
            // UploadDockableWindow
            // 
            this.Controls.Add(this.loggedInAsLabel);
            this.Controls.Add(this.loginButton);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.logLabel);
            this.Controls.Add(this.logTextArea);
            this.Controls.Add(this.uploadButton);
            this.Name = "UploadDockableWindow";
            this.Size = new System.Drawing.Size(435, 584);
            this.Load += new System.EventHandler(this.DockableWindow1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion

    private System.Windows.Forms.Button uploadButton;
    private System.Windows.Forms.TextBox logTextArea;
    private System.Windows.Forms.Label logLabel;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.Button loginButton;
    private System.Windows.Forms.Label loggedInAsLabel;

    /// <summary>
    /// Add-in class that ArcMap creates for the dockable window; the panel itself is built only
    /// when the framework asks for the child window.
    /// </summary>
    public class AddinImpl : ESRI.ArcGIS.Desktop.AddIns.DockableWindow
    {
      private UploadDockableWindow m_windowUI;

      public AddinImpl()
      {
      }

      /// <summary>
      /// Reading Handle forces the control's native window to be created, so a valid handle can be
      /// returned for docking.
      /// </summary>
      protected override IntPtr OnCreateChild()
      {
        m_windowUI = new UploadDockableWindow(this.Hook);
        return m_windowUI.Handle;
      }

      protected override void Dispose(bool disposing)
      {
        if (m_windowUI != null)
          m_windowUI.Dispose(disposing);

        base.Dispose(disposing);
      }
    }

        private object Hook { get => hook; set => hook = value; }

        private object hook;
        /// <summary>
        /// Holds the text last appended by HandleImportProgress, so a message identical to the one
        /// just before it is dropped instead of repeated in the log.
        /// </summary>
        private string lastLogMessage = "";

        public UploadDockableWindow(object hook)
    {
      InitializeComponent();

      this.Hook = hook;
      this.progressBar.Visible = false;
            UpdateControls();
        }

        /// <summary>
        /// Reads the saved authentication on every call, so it has to run after anything that
        /// changes the saved login, such as the login dialog or logout.
        /// </summary>
        private void UpdateControls()
        {
            Authentication auth = ConfigProps.GetSavedAuth();

            if (auth.isLoggedIn())
            {
                loggedInAsLabel.Text = "Logged in as: " + auth.Username;
                loginButton.Text = "Log out";
                uploadButton.Enabled = true;
            } else
            {
                loggedInAsLabel.Text = "";
                loginButton.Text = "Log in";
                uploadButton.Enabled = false;
            }

        }

        /// <summary>
        /// When not logged in, shows the login dialog first and goes on to ImportMap only if it
        /// closes with OK; controls are refreshed whatever the dialog returns.
        /// </summary>
        private void uploadButton_Click(object sender, EventArgs e)
        {
            Authentication auth = ConfigProps.GetSavedAuth();
            if (auth.isLoggedIn())
            {
                ImportMap();
            } else
            {
                using (AuthenticateForm authForm = new AuthenticateForm())
                {
                    DialogResult result = authForm.ShowDialog();
                    UpdateControls();
                    if (result == DialogResult.OK) ImportMap();
                }
            }
        }

        /// <summary>
        /// Disables upload so a second import cannot start while one runs. ImportArcgisMap returns
        /// once uploads and its wait thread are started, so a normal finish arrives later through
        /// HandleCompleted.
        /// </summary>
        private void ImportMap()
        {
            progressBar.Visible = true;
            uploadButton.Enabled = false;
            var auth = ConfigProps.GetSavedAuth();

            ESRI.ArcGIS.ArcMapUI.IMxDocument mxDoc = (ESRI.ArcGIS.ArcMapUI.IMxDocument)ArcMap.Application.Document;

            ImportService importService = new ImportService(auth);
            importService.OnProgress = new ImportProgressEvent(this.HandleImportProgress);
            importService.OnCompleted = new ImportCompletedEvent(this.HandleCompleted);
            try
            {
                importService.ImportArcgisMap(mxDoc);
            } catch (Exception e)
            {
                // A synchronous failure, such as reading the map or starting uploads, is reported
                // on the same completion path, and the controls are also reset here.
                Console.WriteLine(e);
                HandleCompleted(e.Message, ImportStatus.Error);
                this.progressBar.Visible = false;
                this.uploadButton.Enabled = true;
            }
        }

        // this whole thing is to make sure we can update the textbox from different threads
        private void HandleImportProgress(string message, model.Layer layer)
        {
            // lastLogMessage is read and written only inside the queued delegate, so duplicate
            // checks follow the order in which messages were posted; BeginInvoke does not block
            // the calling thread.
            ThreadStart addProgressMessage = delegate ()
            {
                if (this.lastLogMessage != message)
                    this.logTextArea.AppendText(Environment.NewLine + message);
                this.lastLogMessage = message;
            };
            this.BeginInvoke(addProgressMessage);
        }

        /// <summary>
        /// A Pending status appends nothing but still hides the progress bar and re-enables upload;
        /// an Error status appends the message text to the log.
        /// </summary>
        private void HandleCompleted(string message, ImportStatus status)
        {
            ThreadStart addCompletedMessage = delegate ()
            {
                if (status == ImportStatus.Completed)
                    this.logTextArea.AppendText(Environment.NewLine + "Import finished succesfully!!");

                if (status == ImportStatus.Error)
                    this.logTextArea.AppendText(Environment.NewLine + "Error processing import, message: " + message);
                this.progressBar.Visible = false;
                this.uploadButton.Enabled = true;
            };
            this.BeginInvoke(addCompletedMessage);
        }

        /// <summary>
        /// Logging out blanks the two token settings and the username, saves them, then refreshes
        /// the controls from that saved state.
        /// </summary>
        private void loginButton_Click(object sender, EventArgs e)
        {
            Authentication auth = ConfigProps.GetSavedAuth();
            if (auth.isLoggedIn())
            {
                Properties.Settings.Default["authToken"] = "";
                Properties.Settings.Default["csrfToken"] = "";
                Properties.Settings.Default["username"] = "";
                Properties.Settings.Default.Save();
                UpdateControls();
            }
            else
            {
                using (AuthenticateForm authForm = new AuthenticateForm())
                {
                    DialogResult result = authForm.ShowDialog();
                    UpdateControls();
                }
            }
        }

        private void DockableWindow1_Load(object sender, EventArgs e)
        {

        }
  }

}
