/*
 * Implements the modal dialog for one logon entry, holding a destination, a user name, a password
 * and an ask-if-bad-password flag. The default constructor is for a new entry: it lists the
 * servers from the shared settings and leaves every field editable. The other constructor fills
 * every field from an existing CLogonDataDesc and locks the destination. Text changes in the
 * destination, user and password controls call ValidateData, which enables OK only while all three
 * are non-empty. On Load, the labels are replaced with strings from an English resource set, and
 * GetData copies the current control values into a new CLogonDataDesc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.Resources;
using AutoLogonManaged.Properties;

namespace AutoLogonManaged
{
    public class CDlgLogonData
      : Form
    // ------------------------------------------------- //
    // Simple form with small picture in the upper right //
    // ------------------------------------------------- //
    {
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null unless set elsewhere,
        /// which is why Dispose checks it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label m_wndLabel2;
        private Label m_wndLabel3;
        private TextBox m_wndTextUser;
        private TextBox m_wndTextPassword;
        private Label m_wndLabel4;
        private Panel m_wndPanel1;
        private Label m_wndLabelHeader;
        private PictureBox m_wndPictureBox1;
        private System.Windows.Forms.CheckBox m_wndCheckBoxAsk;
        private System.Windows.Forms.Button m_wndButtonOK;
        private System.Windows.Forms.Button m_wndButtonCancel;
        private System.Windows.Forms.ComboBox m_wndComboBoxDestination;

        public CDlgLogonData()
        // ------------------ //
        // Default Constructor
        // ------------------ //
        {
            //	
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // load destination selection combo
            foreach(KeyValuePair<string,bool> pair in CGlobalObjects.Instance.Settings().AvailServers())
            {
                // Only the server names are listed and each pair's bool is ignored; no item is
                // selected, so the combo starts empty and OK stays disabled until something is
                // picked or typed.
                m_wndComboBoxDestination.Items.Add(pair.Key);
            }

            // For a new entry the ask flag starts checked, overriding whatever the designer set.
            m_wndCheckBoxAsk.Checked = true;  // default is true

        }   // Constructor

        public
            CDlgLogonData(CLogonDataDesc logonDesc)
        // --------------------------------------------------- //
        // Constructor to be called with fully filled structure
        // --------------------------------------------------- // 
        {
            //	
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // load destination selection combo
            m_wndComboBoxDestination.Items.Add(logonDesc.m_strDestination);
            // Selecting the single item changes the combo text, which fires ValidateData through
            // the TextChanged handler wired in InitializeComponent.
            m_wndComboBoxDestination.SelectedIndex = 0;

            m_wndTextUser.Text = logonDesc.m_strUserName;
            // Once this assignment runs, OK is enabled only if destination, user and password are
            // all non-empty; for example, a stored entry with an empty password leaves OK disabled
            // until one is typed.
            m_wndTextPassword.Text = logonDesc.m_strPassword;
            m_wndCheckBoxAsk.Checked = logonDesc.m_bAskIfBadPassword;
            // The destination is locked, so editing an existing entry can change only the
            // credentials and the ask flag.
            m_wndComboBoxDestination.Enabled = false;

        }   // Constructor

        
        public
        CLogonDataDesc GetData()
        // ------------------------------ //
        // Retrieve data from an input form
        // ------------------------------ // 
        {
            // create logon data structure
            CLogonDataDesc data;
            // The combo's Text is used rather than its selected item, so a destination typed by
            // hand is accepted; the fourth argument is false for every entry built here.
            data = new CLogonDataDesc(
                m_wndComboBoxDestination.Text, 
                m_wndTextUser.Text, 
                m_wndTextPassword.Text,
                false,                              // not default 
                m_wndCheckBoxAsk.Checked);          // show message

            return data;
        }   // GetData

        private
        void ValidateData(object sender, EventArgs e)
        // -------------------------------------------------------- //
        // Control validation of input data (all fields must be set)
        // -------------------------------------------------------- //
        {
            m_wndButtonOK.Enabled =
                (
                 m_wndComboBoxDestination.Text.Length > 0
                 &&
                 m_wndTextUser.Text.Length > 0
                 &&
                 m_wndTextPassword.Text.Length > 0
                )
                ? true
                : false;

        }   // ValidateData

        private
        void ButtonCancel_Click(object sender, EventArgs e)
        // ------------------------ //
        // User Canceled the session
        // ------------------------ //
        {
            // The button's DialogResult is already set to Cancel in InitializeComponent, so a
            // ShowDialog caller receives Cancel whether or not this Close call succeeds.
            try
            {
                // --------------
                // close the form
                // --------------
                this.Close();
            } // try
            catch (Exception )
            {
                MessageBox.Show("Error while closing form 'DlgLogonData'",
                                "CalneLia AutoLogon",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error); // MessageBox
                return;
            } // catch

        }   // ButtonCancel_Click

        private void
        ButtonOK_Click(Object sender, EventArgs e)
        // ----------------------------------------------- //
        // leave page if the user data was entered
        // ----------------------------------------------- //
        {
            // The OK button's DialogResult is set to OK, and AcceptButton lets Enter trigger this
            // handler once the button is enabled.
            try
            {
                  // close the dialog
                  // ----------------------------------
                  this.Close();   // close the form 
            } // try
            catch (Exception )
            {
                MessageBox.Show("Error while closing form 'DlgLogonData'.",
                                "CalneLia AutoLogon",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error); // MessageBox
                return;
            } // catch

        }   // ButtonOK_Click

        private 
        void LogonData_Load(object sender, EventArgs e)
        // -------------------------------- //
        // Load localized texts of the form
        // -------------------------------- //
        {
            // If any step below throws, an error box is shown and the controls keep the designer's
            // English text.
            try
            {
                // allows to load resources correctly. 
                // ---------------------------------------------------
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");

                // create resource management object 
                // ---------------------------------
                ResourceManager rm = new ResourceManager("AutoLogonManaged.ResourceEN",this.GetType().Assembly);

                // load properties
                // ---------------
                m_wndLabelHeader.Text = rm.GetString("IDS_LOGON_DATA_HEADER");
                // The resource base name is fixed, so these strings always come from the same set
                // regardless of culture; a missing key makes GetString return null, which leaves
                // the label empty.
                m_wndLabel2.Text = rm.GetString("IDS_LABEL_DESTINATION");
                m_wndLabel3.Text = rm.GetString("IDS_LABEL_USER");
                m_wndLabel4.Text = rm.GetString("IDS_LABEL_PASSWORD");
                // The OK button is not given a resource string, so it keeps the designer text
                // "OK".
                m_wndButtonCancel.Text = rm.GetString("IDS_CANCEL");
                m_wndCheckBoxAsk.Text = rm.GetString("IDS_CHECKBOX_ASK_IF_BAD_PSWD");
                this.Text = rm.GetString("IDS_LOGON_DATA_DLG_CAPTION");
            }	// try
            catch (Exception )
            {
                MessageBox.Show("Error while loading form 'DlgLogonData'.",
                                "CalneLia AutoLogon",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error); // MessageBox
                return;
            } // catch
        }   // LogonData_Load

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true only for an explicit Dispose call, so the component container is
            // released then and not during finalization.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CDlgLogonData));
            this.m_wndLabel2 = new System.Windows.Forms.Label();
            this.m_wndLabel3 = new System.Windows.Forms.Label();
            this.m_wndTextUser = new System.Windows.Forms.TextBox();
            this.m_wndTextPassword = new System.Windows.Forms.TextBox();
            this.m_wndLabel4 = new System.Windows.Forms.Label();
            this.m_wndPanel1 = new System.Windows.Forms.Panel();
            this.m_wndPictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_wndLabelHeader = new System.Windows.Forms.Label();
            this.m_wndCheckBoxAsk = new System.Windows.Forms.CheckBox();
            this.m_wndButtonOK = new System.Windows.Forms.Button();
            this.m_wndButtonCancel = new System.Windows.Forms.Button();
            this.m_wndComboBoxDestination = new System.Windows.Forms.ComboBox();
            this.m_wndPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndPictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_wndLabel2
            // 
            this.m_wndLabel2.Location = new System.Drawing.Point(12, 84);
            this.m_wndLabel2.Name = "m_wndLabel2";
            this.m_wndLabel2.Size = new System.Drawing.Size(93, 26);
            this.m_wndLabel2.TabIndex = 1;
            this.m_wndLabel2.Text = "Server name:\r\n(or email address)";
            // 
            // m_wndLabel3
            // 
            this.m_wndLabel3.AutoSize = true;
            this.m_wndLabel3.Location = new System.Drawing.Point(12, 119);
            this.m_wndLabel3.Name = "m_wndLabel3";
            this.m_wndLabel3.Size = new System.Drawing.Size(104, 26);
            this.m_wndLabel3.TabIndex = 3;
            this.m_wndLabel3.Text = "User name:\r\n(domain_name\\user)";
            // 
            // m_wndTextUser
            // 
            this.m_wndTextUser.Location = new System.Drawing.Point(130, 122);
            this.m_wndTextUser.Name = "m_wndTextUser";
            this.m_wndTextUser.Size = new System.Drawing.Size(167, 20);
            this.m_wndTextUser.TabIndex = 4;
            this.m_wndTextUser.TextChanged += new System.EventHandler(this.ValidateData);
            // 
            // m_wndTextPassword
            // 
            this.m_wndTextPassword.Location = new System.Drawing.Point(130, 155);
            this.m_wndTextPassword.Name = "m_wndTextPassword";
            this.m_wndTextPassword.Size = new System.Drawing.Size(167, 20);
            this.m_wndTextPassword.TabIndex = 6;
            this.m_wndTextPassword.UseSystemPasswordChar = true;
            this.m_wndTextPassword.TextChanged += new System.EventHandler(this.ValidateData);
            // 
            // m_wndLabel4
            // 
            this.m_wndLabel4.AutoSize = true;
            this.m_wndLabel4.Location = new System.Drawing.Point(12, 158);
            this.m_wndLabel4.Name = "m_wndLabel4";
            this.m_wndLabel4.Size = new System.Drawing.Size(56, 13);
            this.m_wndLabel4.TabIndex = 5;
            this.m_wndLabel4.Text = "Password:";
            // 
            // m_wndPanel1
            // 
            this.m_wndPanel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_wndPanel1.Controls.Add(this.m_wndPictureBox1);
            this.m_wndPanel1.Controls.Add(this.m_wndLabelHeader);
            this.m_wndPanel1.Location = new System.Drawing.Point(-2, 0);
            this.m_wndPanel1.Name = "m_wndPanel1";
            this.m_wndPanel1.Size = new System.Drawing.Size(368, 68);
            this.m_wndPanel1.TabIndex = 0;
            // 
            // m_wndPictureBox1
            // 
            this.m_wndPictureBox1.Image = Resources.logoS_48x48;
            this.m_wndPictureBox1.Location = new System.Drawing.Point(305, 12);
            this.m_wndPictureBox1.Name = "m_wndPictureBox1";
            this.m_wndPictureBox1.Size = new System.Drawing.Size(48, 48);
            this.m_wndPictureBox1.TabIndex = 1;
            this.m_wndPictureBox1.TabStop = false;
            // 
            // m_wndLabelHeader
            // 
            this.m_wndLabelHeader.Location = new System.Drawing.Point(15, 14);
            this.m_wndLabelHeader.Name = "m_wndLabelHeader";
            this.m_wndLabelHeader.Size = new System.Drawing.Size(285, 54);
            this.m_wndLabelHeader.TabIndex = 0;
            this.m_wndLabelHeader.Text = "Enter server name (the way it is displayed on the logon dialog box) and enter you" +
                "r user name and password.";
            // 
            // m_wndCheckBoxAsk
            // 
            this.m_wndCheckBoxAsk.AutoSize = true;
            this.m_wndCheckBoxAsk.Location = new System.Drawing.Point(89, 190);
            this.m_wndCheckBoxAsk.Name = "m_wndCheckBoxAsk";
            this.m_wndCheckBoxAsk.Size = new System.Drawing.Size(177, 17);
            this.m_wndCheckBoxAsk.TabIndex = 7;
            this.m_wndCheckBoxAsk.Text = "Ask if user or password is wrong";
            this.m_wndCheckBoxAsk.UseVisualStyleBackColor = true;
            // 
            // m_wndButtonOK
            // 
            this.m_wndButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_wndButtonOK.Enabled = false;
            this.m_wndButtonOK.Location = new System.Drawing.Point(203, 228);
            this.m_wndButtonOK.Name = "m_wndButtonOK";
            this.m_wndButtonOK.Size = new System.Drawing.Size(75, 23);
            this.m_wndButtonOK.TabIndex = 8;
            this.m_wndButtonOK.Text = "OK";
            this.m_wndButtonOK.UseVisualStyleBackColor = true;
            this.m_wndButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // m_wndButtonCancel
            // 
            this.m_wndButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_wndButtonCancel.Location = new System.Drawing.Point(284, 228);
            this.m_wndButtonCancel.Name = "m_wndButtonCancel";
            this.m_wndButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.m_wndButtonCancel.TabIndex = 9;
            this.m_wndButtonCancel.Text = "Cancel";
            this.m_wndButtonCancel.UseVisualStyleBackColor = true;
            this.m_wndButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // m_wndComboBoxDestination
            // 
            this.m_wndComboBoxDestination.FormattingEnabled = true;
            this.m_wndComboBoxDestination.Location = new System.Drawing.Point(130, 87);
            this.m_wndComboBoxDestination.Name = "m_wndComboBoxDestination";
            this.m_wndComboBoxDestination.Size = new System.Drawing.Size(167, 21);
            this.m_wndComboBoxDestination.TabIndex = 2;
            this.m_wndComboBoxDestination.TextChanged += new System.EventHandler(this.ValidateData);
            // 
            // CDlgLogonData
            // 
            this.AcceptButton = this.m_wndButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 263);
            this.Controls.Add(this.m_wndComboBoxDestination);
            this.Controls.Add(this.m_wndButtonCancel);
            this.Controls.Add(this.m_wndButtonOK);
            this.Controls.Add(this.m_wndCheckBoxAsk);
            this.Controls.Add(this.m_wndPanel1);
            this.Controls.Add(this.m_wndLabel4);
            this.Controls.Add(this.m_wndTextPassword);
            this.Controls.Add(this.m_wndTextUser);
            this.Controls.Add(this.m_wndLabel3);
            this.Controls.Add(this.m_wndLabel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CDlgLogonData";
            this.Text = "Logon Data";
            this.Load += new System.EventHandler(this.LogonData_Load);
            this.m_wndPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_wndPictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }   // CDlgLogonData
}
