/*
 * Main window of an automatic logon tool: it lists the logon entries held by the shared settings
 * object and lets the user add, edit or remove them through a data dialog. A checkbox stores the
 * automatic-logon flag and sets or clears the static resume event on CFinderThread, whose
 * MainThread runs on a background thread started by the constructor. The constructor also
 * registers the window handle and the form instance with the global objects, so the static
 * bad-password handlers can reach the form from another thread and marshal onto it with Invoke.
 * Closing stores the settings, then either hides the window or exits the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using System.Diagnostics;
using System.Threading;
using System.Globalization;

namespace AutoLogonManaged
{	
	public class CDlgAutoLogon : Form
	{			
		/// <summary>
		/// InitializeComponent must come before ReloadList, because the list control is created
		/// there; the list columns are only added later, in the Load handler.
		/// </summary>
		public CDlgAutoLogon( bool bHideMode )
		{
			//	run always in center of screen			
			StartPosition = FormStartPosition.CenterScreen;

			//	initialize UI
			InitializeComponent();

			//	reload logon list
			ReloadList();

			try
			{
				//	start logon finder thread
				m_oMainThread = new Thread( new ThreadStart( m_oFinder.MainThread ) );
				// A background thread does not keep the process alive, so Application.Exit can end
				// the program while MainThread is still running.
				m_oMainThread.IsBackground = true;
				m_oMainThread.Start();

				// Reading Handle forces the window handle to be created, even while hidden, which
				// Invoke needs when OnBadPasswordEvent runs before the form is shown.
				CGlobalObjects.Instance.SetHandle( Handle );
				CGlobalObjects.Instance.MainFormInstance( this );

				// Setting Checked raises CheckedChanged only when the value changes from the
				// default false; a stored true therefore also writes the flag back and sets the
				// resume event, while a stored false leaves the event as CFinderThread initialised
				// it.
				m_wndCheckBoxAutoLogon.Checked = CGlobalObjects.Instance.Settings().AutomaticLogon();

				// SW_HIDE is passed to the native call to hide the already created window by its
				// handle.
				if( bHideMode ) ShowWindowAsync( this.Handle, SW_HIDE );				
			}
			catch( Exception )
			{
				// Any failure in thread start or registration is only reported, and the form is
				// still constructed.
				MessageBox.Show( "Exception while starting automatic logon thread" );
			}			
		}
		#region event handlers
		/// <summary>
		/// Sets the UI thread's culture to en-US and creates m_resMng, then replaces designer texts
		/// with resource strings. The Remove handler and the link handlers use m_resMng, so they
		/// depend on this handler having run; otherwise their own catch reports the error.
		/// </summary>
		private void AutoLogon_Load( object sender, EventArgs e )
		{
			try
			{
                //  get proper culture info
                System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture( "en-US" );

				//	initialize form's resource extension
				m_resMng = new ResourceManager( "AutoLogonManaged.ResourceEN", GetType().Assembly );

				//	load strings to main form
                m_wndLabelHeader.Text = m_resMng.GetString( "IDS_MAIN_HEADER" );
                m_wndCheckBoxAutoLogon.Text = m_resMng.GetString( "IDS_CHCKBOX_LABEL" );
                m_wndButtonAdd.Text = m_resMng.GetString( "IDS_BTN_ADD" );
                m_wndButtonEdit.Text = m_resMng.GetString( "IDS_BTN_EDIT" );
                m_wndButtonRemove.Text = m_resMng.GetString( "IDS_BTN_REMOVE" );
                m_wndButtonOptions.Text = m_resMng.GetString( "IDS_BTN_OPTIONS" );
                m_wndButtonClose.Text = m_resMng.GetString( "IDS_BTN_CLOSE" );

                m_wndListLogon.Columns.Add( m_resMng.GetString( "IDS_LIST_HEADER_1" ), 200 );
                // The second column fills the rest of the list: with the designer width of 353, it
                // gets 353 - 206 = 147 pixels after the first column's 200, leaving 6 pixels
                // spare.
                m_wndListLogon.Columns.Add( m_resMng.GetString( "IDS_LIST_HEADER_2" ), m_wndListLogon.Width - 206 );
                
                //  labels for hyper-links
                m_wndLinkPF.Text = m_resMng.GetString( "IDS_PF" );
                m_wndLinkFreeware.Text = m_resMng.GetString( "IDS_FREEWARE" );
                m_wndLinkAutoLogon.Text = m_resMng.GetString( "IDS_AUTOLOGON_LINK_LABEL" );
			}
			catch( Exception ){ MessageBox.Show( "Error while loading main form." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
		}
        /// <summary>
        /// Rebuilds the list from scratch so it mirrors the settings collection after every add,
        /// edit or remove.
        /// </summary>
        private void ReloadList()
        {
            try
            {
                //	clear items in list box
                m_wndListLogon.Items.Clear();
                ListViewItem wndItem;

                foreach( KeyValuePair<string, CLogonDataDesc> item in CGlobalObjects.Instance.Settings().GetLogonCollection() )
                {
                    // The collection key becomes the row text; Edit and Remove later use that text
                    // as the lookup key.
                    wndItem = new ListViewItem( item.Key );
                    wndItem.SubItems.Add( item.Value.m_strUserName );
                    m_wndListLogon.Items.Add( wndItem );
                }

                m_wndListLogon.Refresh();
            }
            catch( Exception e ){ System.Windows.Forms.MessageBox.Show( e.Message );MessageBox.Show( "Error while reloading logon data list." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }
		/// <summary>
		/// Settings are stored before hiding or exiting; if Store throws, the window stays open and
		/// only the error box appears.
		/// </summary>
		private void ButtonClose_Click( object sender, EventArgs e )
		{
			try
			{
				//	we have to store settings in settings manager
				CGlobalObjects.Instance.Settings().Store();

				// With automatic logon on, the form is only hidden, so the process and the finder
				// thread keep running.
				if( m_wndCheckBoxAutoLogon.Checked ) Hide();
				else Application.Exit();
			}
			catch( Exception ){ MessageBox.Show( "Error while closing main form." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
		}

        void UpdateThreadState()
        {
            // This is the single place where the checkbox state reaches the finder thread's resume
            // event.
            if( m_wndCheckBoxAutoLogon.Checked ) CFinderThread.m_ResumeEvent.Set();
            else CFinderThread.m_ResumeEvent.Reset();
        }

        private void ButtonAdd_Click( object sender, EventArgs e )
        {
            try
            {
                //	show new dialog box
                using (CDlgLogonData wndDlg = new CDlgLogonData())
                {
                    wndDlg.StartPosition = FormStartPosition.CenterParent;
                    // The collection changes only when the dialog returns OK; the using block
                    // disposes the dialog either way.
                    if (DialogResult.OK == wndDlg.ShowDialog())
                    {
                        CLogonDataDesc wndNewData = wndDlg.GetData();
                        CGlobalObjects.Instance.Settings().GetLogonCollection().Add(wndNewData);

                        //	reload links
                        ReloadList();
                    }
                }
            }
            catch (Exception) { MessageBox.Show( "Error while adding new logon credentials" , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }

        private void ButtonRemove_Click( object sender, EventArgs e )
        {
            try
            {
                // MultiSelect is off in the designer, so at most one row is selected and index 0
                // is that row.
                if (m_wndListLogon.SelectedItems.Count > 0)
                {
                    ListViewItem wndItem = m_wndListLogon.SelectedItems[0];
                    if (DialogResult.Yes == MessageBox.Show( m_resMng.GetString( "IDS_DELETE_SERVER_CONFIRM" ), "CalneLia AutoLogon",	MessageBoxButtons.YesNo , MessageBoxIcon.Question ))
                    {
                        // The entry is removed by its key, taken from the row text.
                        CGlobalObjects.Instance.Settings().GetLogonCollection().Remove(wndItem.Text);

                        //	reload links
                        ReloadList();
                    }
                }
            }
            catch( Exception ){ MessageBox.Show( "Error while removing logon credentials." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }

        private void ButtonEdit_Click( object sender, EventArgs e )
        {
            try
            {
                if (m_wndListLogon.SelectedItems.Count >= 1)
                {
                    ListViewItem wndItem = m_wndListLogon.SelectedItems[0];

                    if (wndItem == null) return;

                    // The key is checked first, so a row without a matching entry shows a message
                    // instead of throwing from the indexer.
                    if (!CGlobalObjects.Instance.Settings().GetLogonCollection().ContainsKey(wndItem.Text))
                    {
                        MessageBox.Show( "Unable to load logon data for selected item" , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error );
                        return;
                    }

                    //	show new dialog box
                    using (CDlgLogonData wndDlg = new CDlgLogonData(CGlobalObjects.Instance.Settings().GetLogonCollection()[wndItem.Text]))
                    {
                        wndDlg.StartPosition = FormStartPosition.CenterParent;
                        if (DialogResult.OK == wndDlg.ShowDialog())
                        {
                            CLogonDataDesc wndNewData = wndDlg.GetData();
                            // Change is given the edited descriptor rather than the key, so the
                            // collection locates the entry to replace from the data itself.
                            CGlobalObjects.Instance.Settings().GetLogonCollection().Change( wndNewData );

                            //	reload links
                            ReloadList();
                        }
                    }
                }
            }
            catch( Exception ){ MessageBox.Show( "Error while editing logon credentials" , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }

        /// <summary>
        /// Delegate type used to wrap OnBadPasswordInstanceEvent for Control.Invoke.
        /// </summary>
        public delegate void BadPasswordEvent( IncorrectPaswordEventArgs args );
        public delegate void BadPasswordInstanceEvent( IncorrectPaswordEventArgs args );
        /// <summary>
        /// Runs on the UI thread once OnBadPasswordEvent has marshalled the call; it opens the
        /// logon dialog on the failing entry so the user can correct it, and TopMost keeps the
        /// dialog above other windows.
        /// </summary>
        public static void OnBadPasswordInstanceEvent( IncorrectPaswordEventArgs args )
        {
            try
            {
                //	show new dialog box
                CDlgLogonData wndDlg = new CDlgLogonData( args.m_logonDesc );

                //	send popup info after main form
                wndDlg.TopMost = true;

                // The registered main form is passed as owner, so the dialog is modal to it.
                if( DialogResult.OK == wndDlg.ShowDialog( CGlobalObjects.Instance.MainFormInstance() ) )
                {
                    CLogonDataDesc wndNewData = wndDlg.GetData();
                    CGlobalObjects.Instance.Settings().GetLogonCollection().Change( wndNewData );

                    //	reload links
                    CGlobalObjects.Instance.MainFormInstance().ReloadList();
                }
                wndDlg.Dispose();
            }
			catch( Exception ){ MessageBox.Show( "Error while handling 'OnBadPasswordInstanceEvent'." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }
        public static void OnBadPasswordEvent( IncorrectPaswordEventArgs args )
        {
            try
            {
            // Invoke runs the handler on the thread that owns the form's handle and blocks the
            // caller until the dialog closes, so the calling thread waits for the user.
            CGlobalObjects.Instance.MainFormInstance().Invoke( new BadPasswordEvent( OnBadPasswordInstanceEvent ), args );
            }
			catch( Exception ){ MessageBox.Show( "Error while handling 'OnBadPasswordEvent'." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }
        #endregion
        private void CheckBoxAutoLogon_CheckedChanged( object sender, EventArgs e )
        {
            try
            {
            // The flag is written to settings first, then the resume event follows the new
            // checkbox state.
            CGlobalObjects.Instance.Settings().AutomaticLogon( m_wndCheckBoxAutoLogon.Checked );
            UpdateThreadState();
            }
            catch( Exception ){ MessageBox.Show( "Error in function 'CheckBoxAutoLogon_CheckedChanged'." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }
        /// <summary>
        /// Created at field initialisation, before the constructor body runs, so MainThread is
        /// ready when the thread is started.
        /// </summary>
        protected CFinderThread m_oFinder = new CFinderThread();
        private Thread m_oMainThread;
        protected ResourceManager m_resMng;

        private void ButtonOptions_Click( object sender, EventArgs e )
        {
            try
            {
            //	show new dialog box
            using( CDlgOptions wndDlg = new CDlgOptions() )
            {
                wndDlg.StartPosition = FormStartPosition.CenterParent;
                wndDlg.ShowDialog();
            }
            }
            catch( Exception ){ MessageBox.Show( "Error in function 'ButtonOptions_Click'." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }

        private void LinkPF_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
            // The resource string is handed to Process.Start, which opens it with its default
            // handler; any failure only produces the error box.
            Process.Start( m_resMng.GetString( "IDS_LINK_PF" ) );
            }
            catch( Exception ){ MessageBox.Show( "Error while openning website hyperlink." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }

        private void LinkFreeware_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
                Process.Start( m_resMng.GetString( "IDS_LINK_FREEWARE" ) );
            }
            catch( Exception ){ MessageBox.Show( "Error while openning website hyperlink." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }

        private void LinkC2_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
                // This link keeps its designer text, because Load does not replace it.
                Process.Start( m_resMng.GetString( "IDS_LINK_C2" ) );
            }
            catch( Exception ){ MessageBox.Show( "Error while openning website hyperlink." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }

        private void LinkAutoLogon_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
                Process.Start( m_resMng.GetString( "IDS_AUTOLOGON_LINK" ) );
            }
            catch( Exception ){ MessageBox.Show( "Error while openning website hyperlink." , "CalneLia AutoLogon",			MessageBoxButtons.OK , MessageBoxIcon.Error ); }
        }
        #region ui members
		/// <summary>
		/// Value of the Win32 show command that hides a window, used by the constructor in hide
		/// mode.
		/// </summary>
		private const int SW_HIDE = 0;
		[DllImport( "User32.dll" )]
		private static extern bool ShowWindowAsync( IntPtr hWnd, int cmdShow );

        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing ) {
            // Frees the designer component container when present, then lets the base Form release
            // its controls and handle.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private IContainer components;
        private CheckBox m_wndCheckBoxAutoLogon;
        private ListView m_wndListLogon;
        private Button m_wndButtonAdd;
        private Button m_wndButtonEdit;
        private Button m_wndButtonRemove;
        private Button m_wndButtonOptions;
        private Button m_wndButtonClose;
        private Panel m_wndPanel1;
        private PictureBox m_wndPictureBox1;
        private Label m_wndLabelHeader;
        private Panel m_wndPanel2;
        private LinkLabel m_wndLinkPF;
        private LinkLabel m_wndLinkFreeware;
        private LinkLabel m_wndLinkC2;
        private LinkLabel m_wndLinkAutoLogon;        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager( typeof( CDlgAutoLogon ) );
            this.m_wndCheckBoxAutoLogon = new System.Windows.Forms.CheckBox();
            this.m_wndListLogon = new System.Windows.Forms.ListView();
            this.m_wndButtonAdd = new System.Windows.Forms.Button();
            this.m_wndButtonEdit = new System.Windows.Forms.Button();
            this.m_wndButtonRemove = new System.Windows.Forms.Button();
            this.m_wndButtonOptions = new System.Windows.Forms.Button();
            this.m_wndButtonClose = new System.Windows.Forms.Button();
            this.m_wndPanel1 = new System.Windows.Forms.Panel();
            this.m_wndPictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_wndLabelHeader = new System.Windows.Forms.Label();
            this.m_wndPanel2 = new System.Windows.Forms.Panel();
            this.m_wndLinkPF = new System.Windows.Forms.LinkLabel();
            this.m_wndLinkFreeware = new System.Windows.Forms.LinkLabel();
            this.m_wndLinkC2 = new System.Windows.Forms.LinkLabel();
            this.m_wndLinkAutoLogon = new System.Windows.Forms.LinkLabel();
            this.m_wndPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_wndPictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxAutoLogon
            // 
            this.m_wndCheckBoxAutoLogon.AutoSize = true;
            this.m_wndCheckBoxAutoLogon.Location = new System.Drawing.Point( 12, 91 );
            this.m_wndCheckBoxAutoLogon.Name = "checkBoxAutoLogon";
            this.m_wndCheckBoxAutoLogon.Size = new System.Drawing.Size( 143, 17 );
            this.m_wndCheckBoxAutoLogon.TabIndex = 1;
            this.m_wndCheckBoxAutoLogon.Text = "Activate automatic &logon";
            this.m_wndCheckBoxAutoLogon.UseVisualStyleBackColor = true;
            this.m_wndCheckBoxAutoLogon.CheckedChanged += new System.EventHandler( this.CheckBoxAutoLogon_CheckedChanged );
            // 
            // listLogon
            // 
            this.m_wndListLogon.FullRowSelect = true;
            this.m_wndListLogon.Location = new System.Drawing.Point( 12, 121 );
            this.m_wndListLogon.MultiSelect = false;
            this.m_wndListLogon.Name = "listLogon";
            this.m_wndListLogon.Size = new System.Drawing.Size( 353, 193 );
            this.m_wndListLogon.TabIndex = 2;
            this.m_wndListLogon.UseCompatibleStateImageBehavior = false;
            this.m_wndListLogon.View = System.Windows.Forms.View.Details;
            // 
            // buttonAdd
            // 
            this.m_wndButtonAdd.Location = new System.Drawing.Point( 371, 121 );
            this.m_wndButtonAdd.Name = "buttonAdd";
            this.m_wndButtonAdd.Size = new System.Drawing.Size( 75, 23 );
            this.m_wndButtonAdd.TabIndex = 3;
            this.m_wndButtonAdd.Text = "&Add...";
            this.m_wndButtonAdd.UseVisualStyleBackColor = true;
            this.m_wndButtonAdd.Click += new System.EventHandler( this.ButtonAdd_Click );
            // 
            // buttonEdit
            // 
            this.m_wndButtonEdit.Location = new System.Drawing.Point( 371, 150 );
            this.m_wndButtonEdit.Name = "buttonEdit";
            this.m_wndButtonEdit.Size = new System.Drawing.Size( 75, 23 );
            this.m_wndButtonEdit.TabIndex = 4;
            this.m_wndButtonEdit.Text = "&Edit...";
            this.m_wndButtonEdit.UseVisualStyleBackColor = true;
            this.m_wndButtonEdit.Click += new System.EventHandler( this.ButtonEdit_Click );
            // 
            // buttonRemove
            // 
            this.m_wndButtonRemove.Location = new System.Drawing.Point( 371, 179 );
            this.m_wndButtonRemove.Name = "buttonRemove";
            this.m_wndButtonRemove.Size = new System.Drawing.Size( 75, 23 );
            this.m_wndButtonRemove.TabIndex = 5;
            this.m_wndButtonRemove.Text = "&Remove";
            this.m_wndButtonRemove.UseVisualStyleBackColor = true;
            this.m_wndButtonRemove.Click += new System.EventHandler( this.ButtonRemove_Click );
            // 
            // buttonOptions
            // 
            this.m_wndButtonOptions.Location = new System.Drawing.Point( 371, 291 );
            this.m_wndButtonOptions.Name = "buttonOptions";
            this.m_wndButtonOptions.Size = new System.Drawing.Size( 75, 23 );
            this.m_wndButtonOptions.TabIndex = 6;
            this.m_wndButtonOptions.Text = "&Options...";
            this.m_wndButtonOptions.UseVisualStyleBackColor = true;
            this.m_wndButtonOptions.Click += new System.EventHandler( this.ButtonOptions_Click );
            // 
            // buttonClose
            // 
            this.m_wndButtonClose.Location = new System.Drawing.Point( 371, 401 );
            this.m_wndButtonClose.Name = "buttonClose";
            this.m_wndButtonClose.Size = new System.Drawing.Size( 75, 23 );
            this.m_wndButtonClose.TabIndex = 7;
            this.m_wndButtonClose.Text = "&Close";
            this.m_wndButtonClose.UseVisualStyleBackColor = true;
            this.m_wndButtonClose.Click += new System.EventHandler( this.ButtonClose_Click );
            // 
            // panel1
            // 
            this.m_wndPanel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_wndPanel1.Controls.Add( this.m_wndPictureBox1 );
            this.m_wndPanel1.Controls.Add( this.m_wndLabelHeader );
            this.m_wndPanel1.Location = new System.Drawing.Point( 0, 0 );
            this.m_wndPanel1.Name = "panel1";
            this.m_wndPanel1.Size = new System.Drawing.Size( 458, 74 );
            this.m_wndPanel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.m_wndPictureBox1.Image = global::AutoLogonManaged.Properties.Resources.logoS_48x48;
            this.m_wndPictureBox1.Location = new System.Drawing.Point( 398, 14 );
            this.m_wndPictureBox1.Name = "pictureBox1";
            this.m_wndPictureBox1.Size = new System.Drawing.Size( 48, 48 );
            this.m_wndPictureBox1.TabIndex = 1;
            this.m_wndPictureBox1.TabStop = false;
            // 
            // labelHeader
            // 
            this.m_wndLabelHeader.Location = new System.Drawing.Point( 14, 14 );
            this.m_wndLabelHeader.Name = "labelHeader";
            this.m_wndLabelHeader.Size = new System.Drawing.Size( 378, 57 );
            this.m_wndLabelHeader.TabIndex = 0;
            this.m_wndLabelHeader.Text = resources.GetString( "labelHeader.Text" );
            // 
            // panel2
            // 
            this.m_wndPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_wndPanel2.Location = new System.Drawing.Point( 13, 332 );
            this.m_wndPanel2.Name = "panel2";
            this.m_wndPanel2.Size = new System.Drawing.Size( 432, 1 );
            this.m_wndPanel2.TabIndex = 8;
            // 
            // linkPF
            // 
            this.m_wndLinkPF.AutoSize = true;
            this.m_wndLinkPF.Location = new System.Drawing.Point( 9, 360 );
            this.m_wndLinkPF.Name = "linkPF";
            this.m_wndLinkPF.Size = new System.Drawing.Size( 36, 13 );
            this.m_wndLinkPF.TabIndex = 9;
            this.m_wndLinkPF.TabStop = true;
            this.m_wndLinkPF.Text = "linkPF";
            this.m_wndLinkPF.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.LinkPF_LinkClicked );
            // 
            // linkFreeware
            // 
            this.m_wndLinkFreeware.AutoSize = true;
            this.m_wndLinkFreeware.Location = new System.Drawing.Point( 9, 378 );
            this.m_wndLinkFreeware.Name = "linkFreeware";
            this.m_wndLinkFreeware.Size = new System.Drawing.Size( 67, 13 );
            this.m_wndLinkFreeware.TabIndex = 10;
            this.m_wndLinkFreeware.TabStop = true;
            this.m_wndLinkFreeware.Text = "linkFreeware";
            this.m_wndLinkFreeware.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.LinkFreeware_LinkClicked );
            // 
            // linkC2
            // 
            this.m_wndLinkC2.AutoSize = true;
            this.m_wndLinkC2.Location = new System.Drawing.Point( 9, 406 );
            this.m_wndLinkC2.Name = "linkC2";
            this.m_wndLinkC2.Size = new System.Drawing.Size( 95, 13 );
            this.m_wndLinkC2.TabIndex = 11;
            this.m_wndLinkC2.TabStop = true;
            this.m_wndLinkC2.Text = "(c) 2011 CalneLia";
            this.m_wndLinkC2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.LinkC2_LinkClicked );
            // 
            // linkAutoLogon
            // 
            this.m_wndLinkAutoLogon.AutoSize = true;
            this.m_wndLinkAutoLogon.Location = new System.Drawing.Point( 9, 339 );
            this.m_wndLinkAutoLogon.Name = "linkAutoLogon";
            this.m_wndLinkAutoLogon.Size = new System.Drawing.Size( 55, 13 );
            this.m_wndLinkAutoLogon.TabIndex = 12;
            this.m_wndLinkAutoLogon.TabStop = true;
            this.m_wndLinkAutoLogon.Text = "linkLabel1";
            this.m_wndLinkAutoLogon.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.LinkAutoLogon_LinkClicked );
            // 
            // AutoLogon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = m_wndButtonClose;
            this.ClientSize = new System.Drawing.Size( 458, 434 );
            this.Controls.Add( this.m_wndLinkAutoLogon );
            this.Controls.Add( this.m_wndLinkC2 );
            this.Controls.Add( this.m_wndLinkFreeware );
            this.Controls.Add( this.m_wndLinkPF );
            this.Controls.Add( this.m_wndPanel2 );
            this.Controls.Add( this.m_wndPanel1 );
            this.Controls.Add( this.m_wndButtonClose );
            this.Controls.Add( this.m_wndButtonOptions );
            this.Controls.Add( this.m_wndButtonRemove );
            this.Controls.Add( this.m_wndButtonEdit );
            this.Controls.Add( this.m_wndButtonAdd );
            this.Controls.Add( this.m_wndListLogon );
            this.Controls.Add( this.m_wndCheckBoxAutoLogon );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
            this.Name = "AutoLogon";
            this.Text = "CalneLia AutoLogon";
            this.Load += new System.EventHandler( this.AutoLogon_Load );
            this.m_wndPanel1.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.m_wndPictureBox1 ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
        #endregion
    }
    //	event arguments for password wrong
	public class IncorrectPaswordEventArgs : EventArgs
    {
		/// <summary>
		/// The field is readonly, so it can only be set here and in the constructor; the
		/// constructor replaces the default with the given descriptor.
		/// </summary>
		public readonly CLogonDataDesc m_logonDesc = new CLogonDataDesc();
        /// <summary>
        /// The descriptor of the entry whose password failed; OnBadPasswordInstanceEvent prefills
        /// the edit dialog with it.
        /// </summary>
        public IncorrectPaswordEventArgs( CLogonDataDesc desc ) { m_logonDesc = desc; }
    }
}
