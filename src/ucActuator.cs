/*
 * User control that shows the selected actuator: a selection button and a settings tree above a
 * zoomed picture. It keeps the shared VixCore and passes button clicks, tree double-clicks and
 * tree key presses straight to VixCore's wizard methods. ID returns the fixed PanelID value
 * assigned at construction.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace WelneZa
{
    public class ucActuator : System.Windows.Forms.UserControl
	{
        private System.ComponentModel.IContainer components;

        public System.Windows.Forms.Button btnSel;

        public System.Windows.Forms.TreeView tree;

        public System.Windows.Forms.PictureBox jpgActuator;

        public System.Windows.Forms.GroupBox gbxActuator;

        public SplitContainer splitContainer1;

        private VixCore vixCore;       
        private int id;

        #region "Window standard methods"
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gbxActuator = new System.Windows.Forms.GroupBox();
            this.tree = new System.Windows.Forms.TreeView();
            this.btnSel = new System.Windows.Forms.Button();
            this.jpgActuator = new System.Windows.Forms.PictureBox();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbxActuator.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jpgActuator)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(10, 10);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.gbxActuator);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel2.Controls.Add(this.jpgActuator);
            this.splitContainer1.Size = new System.Drawing.Size(710, 533);
            this.splitContainer1.SplitterDistance = 238;
            this.splitContainer1.TabIndex = 5;
            // 
            // gbxActuator
            // 
            this.gbxActuator.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbxActuator.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gbxActuator.Controls.Add(this.tree);
            this.gbxActuator.Controls.Add(this.btnSel);
            this.gbxActuator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxActuator.Location = new System.Drawing.Point(0, 0);
            this.gbxActuator.Name = "gbxActuator";
            this.gbxActuator.Size = new System.Drawing.Size(710, 238);
            this.gbxActuator.TabIndex = 4;
            this.gbxActuator.TabStop = false;
            this.gbxActuator.Text = "Actuator";
            // 
            // tree
            // 
            this.tree.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.tree.BackColor = System.Drawing.SystemColors.Control;
            this.tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tree.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree.FullRowSelect = true;
            this.tree.Location = new System.Drawing.Point(15, 51);
            this.tree.Name = "tree";
            this.tree.ShowPlusMinus = false;
            this.tree.ShowRootLines = false;
            this.tree.Size = new System.Drawing.Size(678, 177);
            this.tree.TabIndex = 3;
            this.tree.DoubleClick += new System.EventHandler(this.tree_DoubleClick);
            this.tree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tree_KeyDown);
            // 
            // btnSel
            // 
            this.btnSel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSel.Location = new System.Drawing.Point(15, 15);
            this.btnSel.Name = "btnSel";
            this.btnSel.Size = new System.Drawing.Size(678, 30);
            this.btnSel.TabIndex = 0;
            this.btnSel.UseVisualStyleBackColor = true;
            this.btnSel.Click += new System.EventHandler(this.btnSel_Click);
            // 
            // jpgActuator
            // 
            this.jpgActuator.BackColor = System.Drawing.Color.Transparent;
            this.jpgActuator.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.jpgActuator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jpgActuator.Location = new System.Drawing.Point(0, 0);
            this.jpgActuator.Name = "jpgActuator";
            this.jpgActuator.Size = new System.Drawing.Size(710, 291);
            this.jpgActuator.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.jpgActuator.TabIndex = 5;
            this.jpgActuator.TabStop = false;
            this.jpgActuator.WaitOnLoad = true;
            // 
            // ucActuator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ucActuator";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(730, 553);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.gbxActuator.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jpgActuator)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
		#region "User methods"
		public ucActuator(VixCore vixcore)
		{
			this.InitializeComponent();
			vixCore = vixcore;
            // The identifier is fixed from PanelID rather than passed in, so every instance
            // reports the same ID.
            id = (int)PanelID.ucActuator;
		}
		public int ID
		{
			get { return this.id; }
		}
		#endregion
		#region "User event handlers"
		/// <summary>
		/// Key presses pass the KeyEventArgs along with the tree, while a double-click passes only
		/// the tree.
		/// </summary>
		private void tree_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
		{
			vixCore.WIZ_EditSettings(tree,e);
		}

        private void btnSel_Click(object sender, EventArgs e)
        {
            vixCore.WIZ_SelectActuator();
        }

        private void tree_DoubleClick(object sender, EventArgs e)
        {
            vixCore.WIZ_EditSettings(tree);
        }
		#endregion
    }
}
