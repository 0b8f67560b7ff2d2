/*
 * Shows and edits the drive's motion tables, taken from a VixCore, in a docked list view. The
 * layout follows the drive model's motion mode: a position table, one of two sequence tables, or a
 * two-point A/B table. GUI_BuildForm is the single rebuild path; it runs when focus enters the
 * form, after each edit and when the sequence buttons change. It clears two limit flags, lets the
 * chosen builder fill the list and flag rows, then words the two hint labels from those flags.
 * Each row's Tag holds its 1-based table index, which editing passes to the core's wizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace WelneZa
{
	public class FrmMovement :  DockContent
	{
		private VixCore vixCore; 
		/// <summary>
		/// Read from the drive model by GUI_BuildForm: 1 selects the position table, 2 the sequence
		/// tables and 3 the A/B table; 0 hides the table. EDIT_SelectedItem and the endless
		/// checkbox branch on it too.
		/// </summary>
		private int MotionMode;
		/// <summary>
		/// Used only to size the position table: 8 rows when it is at most 2, otherwise 4.
		/// </summary>
		private int SwitchMode;
        /// <summary>
        /// Sticky flags: GUI_CheckLimits only ever sets them, so GUI_BuildForm must clear them
        /// before a builder runs or one flagged build would keep the hints yellow.
        /// </summary>
        private bool bCanNotReachMasterVelocity;
        private bool bCanNotReachMasterAcceleration;

		private IContainer components;
		public GroupBox gbxMovement;
		private ToolStrip toolStrip1;
		private StatusStrip statusStrip1;
		private Panel panel1;
		private RadioButton rbtnSequence2;
		private RadioButton rbtnSequence1;
		private ListView lv;
		private ToolStripStatusLabel tlblStatus;
		public CheckBox chkEndless;
		public Button btnDownload;
		private Label lblMasterVelocityHint;
		private Label lblMasterAccelerationHint;

		public FrmMovement(VixCore vixcore)
		{
			InitializeComponent();
			vixCore = vixcore;
		}

		private void GUI_AddColumn(string s, int w)
		{
			ColumnHeader ch = lv.Columns.Add(s, w);
			ch.TextAlign = HorizontalAlignment.Center;
		}

		/// <summary>
		/// Six columns of 2/12 of the list width fill it exactly; at a width of 696, w is 58 and
		/// each column 116. The group title is constant 258 for 8 rows or 254 for 4.
		/// </summary>
		public void GUI_BuildPositioningMode()
		{
			// ListView.Clear drops the columns as well as the items, so every builder adds its
			// columns again.
			lv.Clear();

			ListViewItem lvi;
			int w = lv.Width / 12;
			int max = 4;
			if (SwitchMode <= 2) max = 8;

			gbxMovement.Text = vixCore.DB_GetConstStr(250 + max);
			GUI_AddColumn(vixCore.DB_GetGuiStr(50001), w * 2);	// ID
			GUI_AddColumn(vixCore.DB_GetGuiStr(50002), w * 2);   // Mode
			GUI_AddColumn(vixCore.DB_GetGuiStr(50003), w * 2);  // Position
			GUI_AddColumn(vixCore.DB_GetGuiStr(50004), w * 2);  // Velocity
			GUI_AddColumn(vixCore.DB_GetGuiStr(50005), w * 2);	// Acceleration
			GUI_AddColumn(vixCore.DB_GetGuiStr(50006), w * 2);   // Deceleration

			CMovement pt;
            for (int i = 1; i <= max; i++)
			{
				pt = vixCore.DriveModel.CFG_PosTab[i];

				lvi = lv.Items.Add(i.ToString());
				lvi.Tag = i;

				lvi.SubItems.Add(vixCore.MOV_GetModeStr(pt.Mode));

				lvi.SubItems.Add(vixCore.MOV_GetPositionStrUM(pt.PositionUM));
				lvi.SubItems.Add(vixCore.MOV_GetVelocityStr(pt.VelocityMM));
				lvi.SubItems.Add(vixCore.MOV_GetAccDeccStr(pt.AccelerationMM));
				lvi.SubItems.Add(vixCore.MOV_GetAccDeccStr(pt.DeccelerationMM));

				GUI_CheckLimits(lvi, pt);
			}

			lv.Select();

			chkEndless.Visible = false;

			return;
		}

		public int GUI_GetSelectedSequence()
		{
			int sequence = 1;
			if (rbtnSequence2.Checked) sequence = 2;
			return sequence;
		}

		/// <summary>
		/// Five columns of 2/10 of the width; at 696, w is 69 and the columns total 690. The two
		/// row captions are constants 611 and 612.
		/// </summary>
		public void GUI_BuildABPositionierungMode()
		{
			lv.Clear();

			ListViewItem lvi;
			int w = lv.Width / 10;
			int max = 2;

			gbxMovement.Text = vixCore.DB_GetConstStr(203);
			GUI_AddColumn(vixCore.DB_GetGuiStr(50001), w * 2);	// ID
			GUI_AddColumn(vixCore.DB_GetGuiStr(50007), w * 2);  // Position
			GUI_AddColumn(vixCore.DB_GetGuiStr(50004), w * 2);  // Velocity
			GUI_AddColumn(vixCore.DB_GetGuiStr(50005), w * 2);  // Acceleration
			GUI_AddColumn(vixCore.DB_GetGuiStr(50006), w * 2);  // Deceleration

			CMovement pt;
			for (int i = 1; i <= max; i++)
			{
				pt = vixCore.DriveModel.CFG_PosTab[i];

				lvi = lv.Items.Add(vixCore.DB_GetConstStr(610 + i));
				lvi.Tag = i;

				lvi.SubItems.Add(vixCore.MOV_GetPositionStrUM(pt.PositionUM));
				lvi.SubItems.Add(vixCore.MOV_GetVelocityStr(pt.VelocityMM));
				lvi.SubItems.Add(vixCore.MOV_GetAccDeccStr(pt.AccelerationMM));
				lvi.SubItems.Add(vixCore.MOV_GetAccDeccStr(pt.DeccelerationMM));

				GUI_CheckLimits(lvi, pt);
			}

			lv.Select();

			// When point 1 has a velocity below 1.0, sequence 1 is switched to endless mode before
			// the checkbox below reads it.
			if (vixCore.DriveModel.CFG_PosTab[1].VelocityMM < 1.0)
			{
				vixCore.DriveModel.SEQTAB_SetMode(1, 1);
			}

			chkEndless.Visible = true;
			chkEndless.Text = vixCore.DB_GetConstStr(601);	//	Dauerbetrieb
			// Setting Checked fires chkEndless_CheckedChanged whenever the value changes, which
			// writes the same mode back for sequence 1.
			chkEndless.Checked = (vixCore.DriveModel.SEQTAB_GetMode(1) == 1);
		}

		public void GUI_BuildSequenceMode()
		{
			int sequence = this.GUI_GetSelectedSequence();
			GUI_BuildSequenceMode(sequence);

			return;
		}

		/// <summary>
		/// Seven columns of 2/14 of the width; at 696, w is 49 and the columns total 686. The title
		/// is constant 261 or 262 for sequence 1 or 2, and a point's mode caption is constant Mode
		/// + 500.
		/// </summary>
		public void GUI_BuildSequenceMode(int sequence)
		{
			gbxMovement.Text = vixCore.DB_GetConstStr(260 + sequence);

			chkEndless.Visible = true;
			chkEndless.Text = vixCore.DB_GetConstStr(511);	//	Endless
			chkEndless.Checked = (vixCore.DriveModel.SEQTAB_GetMode(sequence) == 1);

			lv.Clear();
			ListViewItem lvi;
			int w = (lv.Width / 14);
			GUI_AddColumn(vixCore.DB_GetGuiStr(50101), w * 2);	// Table point
			GUI_AddColumn(vixCore.DB_GetGuiStr(50002), w * 2);   // Mode
			GUI_AddColumn(vixCore.DB_GetGuiStr(50007), w * 2);   // Position
			GUI_AddColumn(vixCore.DB_GetGuiStr(50004), w * 2);   // Velocity
			GUI_AddColumn(vixCore.DB_GetGuiStr(50005), w * 2);	// Acceleration
			GUI_AddColumn(vixCore.DB_GetGuiStr(50006), w * 2);   // Deceleration
			GUI_AddColumn(vixCore.DB_GetGuiStr(50107), w * 2);   // Time

			CMovement pt;
			string EXT = vixCore.DB_GetGuiStr(43006);
			for (int i = 1; i <= 8; i++)
			{
				pt = vixCore.DriveModel.CFG_SeqTab[sequence, i];

				lvi = lv.Items.Add(i.ToString());
				lvi.Tag = i;

				lvi.SubItems.Add(vixCore.DB_GetConstStr(pt.Mode + 500));
				lvi.SubItems.Add(vixCore.MOV_GetPositionStrUM(pt.PositionUM));
				lvi.SubItems.Add(vixCore.MOV_GetVelocityStr(pt.VelocityMM));
				lvi.SubItems.Add(vixCore.MOV_GetAccDeccStr(pt.AccelerationMM));
				lvi.SubItems.Add(vixCore.MOV_GetAccDeccStr(pt.DeccelerationMM));
				// A point whose sequence mode is 0 shows its time in milliseconds; any other value
				// shows the fixed text 43006 instead.
				if (pt.SequenzMode == 0)
				{
					lvi.SubItems.Add(pt.time + " ms");
				}
				else
				{
					lvi.SubItems.Add(EXT);
				}

				GUI_CheckLimits(lvi, pt);
			}

			lv.Select();

			return;
		}

        /// <summary>
        /// Marks a row yellow when its velocity or acceleration check against the drive model's
        /// defaults returns true. The matching flag stays set for the rest of the build, so a
        /// single flagged row is enough to turn the hint yellow.
        /// </summary>
        private void GUI_CheckLimits(ListViewItem lvi, CMovement p)
        {
            if (p.CheckVelocity(vixCore.DriveModel.CFG_DefaultVelocity) == true)
            {
                lvi.BackColor = Color.Yellow;
                this.bCanNotReachMasterVelocity = true;
            }

            if (p.CheckAcceleration(vixCore.DriveModel.CFG_DefaultAcceleration) == true)
            {
                lvi.BackColor = Color.Yellow;
                this.bCanNotReachMasterAcceleration = true;
            }
        }


		public void GUI_BuildForm()
		{
            // Only this entry point checks for a missing drive model; the builders and handlers
            // assume it is present.
            if (vixCore.DriveModel == null) return;
			
            bCanNotReachMasterVelocity = false;
            bCanNotReachMasterAcceleration = false;

			this.TabText = vixCore.DB_GetGuiStr(1205); // Bewegunsparameter

			rbtnSequence1.Text = vixCore.DB_GetConstStr(291);
			rbtnSequence2.Text = vixCore.DB_GetConstStr(292);
			
            MotionMode = vixCore.DriveModel.CFG_MotionModeID;
			SwitchMode = vixCore.DriveModel.CFG_SwitchModeID;

			// A motion or switch mode of 0 hides the table and shows error 19 in the status bar,
			// leaving the hints as they were.
			if ((MotionMode == 0) || (SwitchMode == 0))
			{
				gbxMovement.Visible = false;
				tlblStatus.Text = vixCore.DB_GetErrorStr(19);
				tlblStatus.BackColor = Color.Yellow;
				return;
			}
			else
			{
				tlblStatus.Text = "";
				gbxMovement.Visible = true;
				panel1.Visible = MotionMode == 2;
			}

			// The designer turns grid lines on; each rebuild turns them off again.
			lv.GridLines = false;
			btnDownload.Text = vixCore.DB_GetGuiStr(3010);

			if (MotionMode == 1) this.GUI_BuildPositioningMode(); // Positionierung
			if (MotionMode == 2) this.GUI_BuildSequenceMode();	  // Sequenz
			if (MotionMode == 3) this.GUI_BuildABPositionierungMode(); // Pneumatic

            int hintid;
            if (this.bCanNotReachMasterVelocity == true)
            {
                lblMasterVelocityHint.BackColor = Color.Yellow;
                hintid = 50210;
            }
            else
            {
                lblMasterVelocityHint.BackColor = this.BackColor;
                hintid = 50200;
            }
            // The GUI text is a format string that receives the value and unit of drive variable
            // 601. Text 50210 is used when any row failed the velocity check, otherwise 50200.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(vixCore.DB_GetGuiStr(hintid),
                vixCore.DriveModel.CFG_GetVarValueStr(601),
                vixCore.DriveModel.CFG_GetVarUnitStr(601));
            lblMasterVelocityHint.Text = sb.ToString();

            if (this.bCanNotReachMasterAcceleration == true)
            {
                lblMasterAccelerationHint.BackColor = Color.Yellow;
                hintid = 50310;
            }
            else
            {
                lblMasterAccelerationHint.BackColor = this.BackColor;
                hintid = 50300;
            }
            StringBuilder sb2 = new StringBuilder();
            sb2.AppendFormat(vixCore.DB_GetGuiStr(hintid),
                vixCore.DriveModel.CFG_GetVarValueStr(602),
                vixCore.DriveModel.CFG_GetVarUnitStr(602));
            lblMasterAccelerationHint.Text = sb2.ToString();
		}

		private void FrmMovement_Load(object sender, EventArgs e)
		{

		}

		private void lv_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		private void FrmMovement_Activated(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Rebuilds from the drive model every time focus enters the form, so changes made
		/// elsewhere show up here.
		/// </summary>
		private void FrmMovement_Enter(object sender, EventArgs e)
		{
			GUI_BuildForm();
		}

		private void lv_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				EDIT_SelectedItem();
			}
		}

		private void lv_DoubleClick(object sender, EventArgs e)
		{
			EDIT_SelectedItem();
		}

		/// <summary>
		/// Passes the 1-based Tag to the wizard for the current mode, then rebuilds. The same row
		/// is reselected at index Tag - 1, which holds because every builder adds rows 1..n in
		/// order.
		/// </summary>
		private void EDIT_SelectedItem()
		{
			if (lv.SelectedItems.Count > 0)
			{
				int selected = (int)lv.SelectedItems[0].Tag;
				if (MotionMode == 1) vixCore.WIZ_EditPosTab(selected);
				if (MotionMode == 2) vixCore.WIZ_EditSeqTab(GUI_GetSelectedSequence(), selected);
				if (MotionMode == 3) vixCore.WIZ_EditPneumatikTab(selected);
				GUI_BuildForm();
				lv.Items[selected - 1].Selected = true;
			}
		}

		private void rbtnSequence1_CheckedChanged(object sender, EventArgs e)
		{
			// Only this radio button is wired, but CheckedChanged fires on both check and uncheck,
			// so switching to sequence 2 also rebuilds, with the limit flags and hints.
			GUI_BuildForm();
		}

		private void chkEndless_CheckedChanged(object sender, EventArgs e)
		{
			// The A/B view shows sequence 1 whatever the hidden sequence buttons hold.
			int sequence = MotionMode == 3 ? 1 : this.GUI_GetSelectedSequence();

			int mode = 0;
			if (chkEndless.Checked) mode = 1;

			vixCore.DriveModel.SEQTAB_SetMode(sequence, mode);

			return;
		}

		/// <summary>
		/// Hands the program to the core for download; the form takes no part in the transfer.
		/// </summary>
		private void btnDownload_Click(object sender, EventArgs e)
		{
			vixCore.COM_DownloadProgram(true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Controls docked to the top stack from the last one added, so panel1 sits highest. Below
		/// it come the list, the endless box, the velocity hint and the acceleration hint, while
		/// the download button docks to the bottom.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbxMovement = new GroupBox();
			this.lblMasterVelocityHint = new Label();
			this.btnDownload = new Button();
			this.chkEndless = new CheckBox();
			this.lv = new ListView();
			this.panel1 = new Panel();
			this.rbtnSequence2 = new RadioButton();
			this.rbtnSequence1 = new RadioButton();
			this.toolStrip1 = new ToolStrip();
			this.statusStrip1 = new StatusStrip();
			this.tlblStatus = new ToolStripStatusLabel();
			this.lblMasterAccelerationHint = new Label();
			this.gbxMovement.SuspendLayout();
			this.panel1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbxMovement
			// 
			this.gbxMovement.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbxMovement.Controls.Add(this.lblMasterAccelerationHint);
			this.gbxMovement.Controls.Add(this.lblMasterVelocityHint);
			this.gbxMovement.Controls.Add(this.btnDownload);
			this.gbxMovement.Controls.Add(this.chkEndless);
			this.gbxMovement.Controls.Add(this.lv);
			this.gbxMovement.Controls.Add(this.panel1);
			this.gbxMovement.Location = new Point(12, 28);
			this.gbxMovement.Name = "gbxMovement";
			this.gbxMovement.Size = new Size(702, 467);
			this.gbxMovement.TabIndex = 0;
			this.gbxMovement.TabStop = false;
			this.gbxMovement.Text = "gbx";
			// 
			// lblMasterVelocityHint
			// 
			this.lblMasterVelocityHint.Dock = DockStyle.Top;
			this.lblMasterVelocityHint.Location = new Point(3, 286);
			this.lblMasterVelocityHint.Name = "lblMasterVelocityHint";
			this.lblMasterVelocityHint.Size = new Size(696, 23);
			this.lblMasterVelocityHint.TabIndex = 6;
			this.lblMasterVelocityHint.Text = "---";
			this.lblMasterVelocityHint.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// btnDownload
			// 
			this.btnDownload.BackgroundImageLayout = ImageLayout.Zoom;
			this.btnDownload.Dock = DockStyle.Bottom;
			this.btnDownload.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnDownload.Location = new Point(3, 415);
			this.btnDownload.Name = "btnDownload";
			this.btnDownload.Size = new Size(696, 49);
			this.btnDownload.TabIndex = 5;
			this.btnDownload.UseVisualStyleBackColor = true;
			this.btnDownload.Click += new EventHandler(this.btnDownload_Click);
			// 
			// chkEndless
			// 
			this.chkEndless.AutoSize = true;
			this.chkEndless.Dock = DockStyle.Top;
			this.chkEndless.Location = new Point(3, 269);
			this.chkEndless.Name = "chkEndless";
			this.chkEndless.Size = new Size(696, 17);
			this.chkEndless.TabIndex = 4;
			this.chkEndless.Text = "..";
			this.chkEndless.UseVisualStyleBackColor = true;
			this.chkEndless.CheckedChanged += new EventHandler(this.chkEndless_CheckedChanged);
			// 
			// lv
			// 
			this.lv.BorderStyle = BorderStyle.None;
			this.lv.Dock = DockStyle.Top;
			this.lv.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lv.FullRowSelect = true;
			this.lv.GridLines = true;
			this.lv.HideSelection = false;
			this.lv.Location = new Point(3, 56);
			this.lv.MultiSelect = false;
			this.lv.Name = "lv";
			this.lv.ShowItemToolTips = true;
			this.lv.Size = new Size(696, 213);
			this.lv.TabIndex = 3;
			this.lv.UseCompatibleStateImageBehavior = false;
			this.lv.View = View.Details;
			this.lv.SelectedIndexChanged += new EventHandler(this.lv_SelectedIndexChanged);
			this.lv.DoubleClick += new EventHandler(this.lv_DoubleClick);
			this.lv.KeyDown += new KeyEventHandler(this.lv_KeyDown);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.rbtnSequence2);
			this.panel1.Controls.Add(this.rbtnSequence1);
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Location = new Point(3, 16);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(696, 40);
			this.panel1.TabIndex = 0;
			// 
			// rbtnSequence2
			// 
			this.rbtnSequence2.Appearance = Appearance.Button;
			this.rbtnSequence2.Location = new Point(146, 6);
			this.rbtnSequence2.Name = "rbtnSequence2";
			this.rbtnSequence2.Size = new Size(134, 29);
			this.rbtnSequence2.TabIndex = 2;
			this.rbtnSequence2.TabStop = true;
			this.rbtnSequence2.Text = "Sequences 2";
			this.rbtnSequence2.TextAlign = ContentAlignment.MiddleCenter;
			this.rbtnSequence2.UseVisualStyleBackColor = true;
			// 
			// rbtnSequence1
			// 
			this.rbtnSequence1.Appearance = Appearance.Button;
			this.rbtnSequence1.Checked = true;
			this.rbtnSequence1.Location = new Point(6, 5);
			this.rbtnSequence1.Name = "rbtnSequence1";
			this.rbtnSequence1.Size = new Size(134, 29);
			this.rbtnSequence1.TabIndex = 1;
			this.rbtnSequence1.TabStop = true;
			this.rbtnSequence1.Text = "Sequences 1";
			this.rbtnSequence1.TextAlign = ContentAlignment.MiddleCenter;
			this.rbtnSequence1.UseVisualStyleBackColor = true;
			this.rbtnSequence1.CheckedChanged += new EventHandler(this.rbtnSequence1_CheckedChanged);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Location = new Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new Size(726, 25);
			this.toolStrip1.TabIndex = 1;
			this.toolStrip1.Text = "tsMAIN";
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new ToolStripItem[] {
				this.tlblStatus});
			this.statusStrip1.Location = new Point(0, 503);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new Size(726, 22);
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// tlblStatus
			// 
			this.tlblStatus.Name = "tlblStatus";
			this.tlblStatus.Size = new Size(15, 17);
			this.tlblStatus.Text = "--";
			// 
			// lblMasterAccelerationHint
			// 
			this.lblMasterAccelerationHint.Dock = DockStyle.Top;
			this.lblMasterAccelerationHint.Location = new Point(3, 309);
			this.lblMasterAccelerationHint.Name = "lblMasterAccelerationHint";
			this.lblMasterAccelerationHint.Size = new Size(696, 23);
			this.lblMasterAccelerationHint.TabIndex = 7;
			this.lblMasterAccelerationHint.Text = "---";
			this.lblMasterAccelerationHint.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// FrmMovement
			// 
			this.AllowEndUserDocking = false;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(726, 525);
			this.CloseButton = false;
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.gbxMovement);
			this.Name = "FrmMovement";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TabText = "FrmMovement";
			this.Text = "FrmMovement";
			this.Activated += new EventHandler(this.FrmMovement_Activated);
			this.Load += new EventHandler(this.FrmMovement_Load);
			this.Enter += new EventHandler(this.FrmMovement_Enter);
			this.gbxMovement.ResumeLayout(false);
			this.gbxMovement.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
