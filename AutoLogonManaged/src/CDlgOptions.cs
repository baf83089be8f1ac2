/*
 * A dialog where the user picks a CPU usage level on a trackbar and saves it to the shared
 * settings object. The constructor builds the controls and then loads the stored level, replacing
 * the designer default of 5. On Load, the current thread is switched to en-US and three captions
 * are reloaded from an English resource set. OK writes the trackbar value back to the settings and
 * closes the dialog. Cancel closes without writing, and failures in either handler are shown in a
 * message box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Threading;

namespace AutoLogonManaged
{
    public class CDlgOptions : Form
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CDlgOptions()
        {
            InitializeComponent();

            // This must run after InitializeComponent so the stored value wins over the designer's
            // 5. The trackbar keeps the default 0..10 range, so a stored value outside it throws,
            // and no handler here catches that.
            m_wndTrackBarCPUUsage.Value = CGlobalObjects.Instance.Settings().CPUUsage();
        }

        /// <summary>
        /// Handle the "Ok" button click event
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The value is saved before Close, so if saving throws, the dialog stays open and
                // the error box appears.
                CGlobalObjects.Instance.Settings().CPUUsage(m_wndTrackBarCPUUsage.Value);
                this.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Error while closing form 'DlgOptions'.", "CalneLia AutoLogon",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handle the "Cancel" button click event
        /// </summary>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Error while closing form 'DlgOptions'", "CalneLia AutoLogon",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handle when the form is loading
        /// </summary>
        private void Options_Load(object sender, EventArgs e)
        {
            try
            {
                // CurrentCulture belongs to the UI thread, not to this form, so the en-US setting
                // stays in effect after the dialog closes.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
                // GetString returns null for a missing name, which leaves the matching caption
                // empty.
                ResourceManager resources = new ResourceManager("AutoLogonManaged.ResourceEN", this.GetType().Assembly);

                this.m_wndLabelHeader.Text = resources.GetString("IDS_OPTIONS_HEADER");
                this.m_wndGroupBox1.Text = resources.GetString("IDS_TRACKBAR_LABEL");
                // Only these three captions are reloaded; the OK button, the min and max labels
                // and the title keep their designer text.
                this.m_wndButtonCancel.Text = resources.GetString("IDS_CANCEL");
            }
            catch (Exception)
            {
                MessageBox.Show("Error while loading form 'DlgOptions'.", "CalneLia AutoLogon",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CDlgOptions));
            this.m_wndPanel1 = new System.Windows.Forms.Panel();
            this.m_wndPictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_wndLabelHeader = new System.Windows.Forms.Label();
            this.m_wndTrackBarCPUUsage = new System.Windows.Forms.TrackBar();
            this.m_wndGroupBox1 = new System.Windows.Forms.GroupBox();
            this.m_wndLabel1 = new System.Windows.Forms.Label();
            this.m_wndLabel2 = new System.Windows.Forms.Label();
            this.m_wndButtonOK = new System.Windows.Forms.Button();
            this.m_wndButtonCancel = new System.Windows.Forms.Button();
            this.m_wndPanel1.SuspendLayout();
            ((ISupportInitialize)(this.m_wndPictureBox1)).BeginInit();
            ((ISupportInitialize)(this.m_wndTrackBarCPUUsage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_wndPanel1
            // 
            this.m_wndPanel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_wndPanel1.Controls.Add(this.m_wndPictureBox1);
            this.m_wndPanel1.Controls.Add(this.m_wndLabelHeader);
            this.m_wndPanel1.Location = new System.Drawing.Point(-1, -1);
            this.m_wndPanel1.Name = "m_wndPanel1";
            this.m_wndPanel1.Size = new System.Drawing.Size(475, 90);
            this.m_wndPanel1.TabIndex = 0;
            // 
            // m_wndPictureBox1
            // 
            this.m_wndPictureBox1.Image = global::AutoLogonManaged.Properties.Resources.logoS_48x48;
            this.m_wndPictureBox1.Location = new System.Drawing.Point(414, 23);
            this.m_wndPictureBox1.Name = "m_wndPictureBox1";
            this.m_wndPictureBox1.Size = new System.Drawing.Size(48, 48);
            this.m_wndPictureBox1.TabIndex = 1;
            this.m_wndPictureBox1.TabStop = false;
            // 
            // m_wndLabelHeader
            // 
            this.m_wndLabelHeader.Location = new System.Drawing.Point(13, 10);
            this.m_wndLabelHeader.Name = "m_wndLabelHeader";
            this.m_wndLabelHeader.Size = new System.Drawing.Size(395, 72);
            this.m_wndLabelHeader.TabIndex = 0;
            this.m_wndLabelHeader.Text = resources.GetString("m_wndLabelHeader.Text");
            // 
            // m_wndTrackBarCPUUsage
            // 
            this.m_wndTrackBarCPUUsage.Location = new System.Drawing.Point(26, 130);
            this.m_wndTrackBarCPUUsage.Name = "m_wndTrackBarCPUUsage";
            this.m_wndTrackBarCPUUsage.Size = new System.Drawing.Size(417, 45);
            this.m_wndTrackBarCPUUsage.TabIndex = 1;
            this.m_wndTrackBarCPUUsage.Value = 5;
            // 
            // m_wndGroupBox1
            // 
            this.m_wndGroupBox1.Location = new System.Drawing.Point(11, 103);
            this.m_wndGroupBox1.Name = "m_wndGroupBox1";
            this.m_wndGroupBox1.Size = new System.Drawing.Size(450, 81);
            this.m_wndGroupBox1.TabIndex = 2;
            this.m_wndGroupBox1.TabStop = false;
            this.m_wndGroupBox1.Text = "Scanning frequency";
            // 
            // m_wndLabel1
            // 
            this.m_wndLabel1.AutoSize = true;
            this.m_wndLabel1.Location = new System.Drawing.Point(28, 165);
            this.m_wndLabel1.Name = "m_wndLabel1";
            this.m_wndLabel1.Size = new System.Drawing.Size(23, 13);
            this.m_wndLabel1.TabIndex = 3;
            this.m_wndLabel1.Text = "min";
            // 
            // m_wndLabel2
            // 
            this.m_wndLabel2.AutoSize = true;
            this.m_wndLabel2.Location = new System.Drawing.Point(415, 166);
            this.m_wndLabel2.Name = "m_wndLabel2";
            this.m_wndLabel2.Size = new System.Drawing.Size(26, 13);
            this.m_wndLabel2.TabIndex = 4;
            this.m_wndLabel2.Text = "max";
            // 
            // m_wndButtonOK
            // 
            this.m_wndButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_wndButtonOK.Location = new System.Drawing.Point(305, 207);
            this.m_wndButtonOK.Name = "m_wndButtonOK";
            this.m_wndButtonOK.Size = new System.Drawing.Size(75, 23);
            this.m_wndButtonOK.TabIndex = 5;
            this.m_wndButtonOK.Text = "OK";
            this.m_wndButtonOK.UseVisualStyleBackColor = true;
            this.m_wndButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // m_wndButtonCancel
            // 
            this.m_wndButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_wndButtonCancel.Location = new System.Drawing.Point(386, 207);
            this.m_wndButtonCancel.Name = "m_wndButtonCancel";
            this.m_wndButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.m_wndButtonCancel.TabIndex = 6;
            this.m_wndButtonCancel.Text = "Cancel";
            this.m_wndButtonCancel.UseVisualStyleBackColor = true;
            this.m_wndButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // CDlgOptions
            // 
            this.AcceptButton = this.m_wndButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 242);
            this.Controls.Add(this.m_wndButtonCancel);
            this.Controls.Add(this.m_wndButtonOK);
            this.Controls.Add(this.m_wndLabel2);
            this.Controls.Add(this.m_wndLabel1);
            this.Controls.Add(this.m_wndTrackBarCPUUsage);
            this.Controls.Add(this.m_wndGroupBox1);
            this.Controls.Add(this.m_wndPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CDlgOptions";
            this.Text = "Advanced options";
            this.Load += new System.EventHandler(this.Options_Load);
            this.m_wndPanel1.ResumeLayout(false);
            ((ISupportInitialize)(this.m_wndPictureBox1)).EndInit();
            ((ISupportInitialize)(this.m_wndTrackBarCPUUsage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Components members
        private IContainer components;
        private Panel m_wndPanel1;
        private Label m_wndLabelHeader;
        private PictureBox m_wndPictureBox1;
        /// <summary>
        /// Its Value is the only data the dialog hands back, read in the constructor and written on
        /// OK.
        /// </summary>
        private TrackBar m_wndTrackBarCPUUsage;
        private GroupBox m_wndGroupBox1;
        private Label m_wndLabel1;
        private Label m_wndLabel2;
        private Button m_wndButtonOK;
        private Button m_wndButtonCancel;
        #endregion
    }
}
