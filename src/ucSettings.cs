/*
 * Shows a group box titled by VixCore's GUI string for guiID, holding a tree of text rows followed
 * by variable rows. A caller sets Lines and then calls GUI_BuildPanel, which hands the tree and
 * VarIDs to VixCore to add the value rows. Editing on double-click or key press is also done by
 * VixCore, on the same tree.
 */
using System;
using System.Windows.Forms;

namespace WelneZa
{
    /// <summary>
    /// Settings panel: a tree of the part's type (Lines, Tag 0) and its values ("name: value unit",
    /// Tag = variable id). Double-click or Enter on a value row edits it through the shared VixCore.
    /// </summary>
    public class ucSettings : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.GroupBox gbx;

        public System.Windows.Forms.TreeView tree;

        private VixCore vixCore;
        private int guiID;

        /// <summary>
        /// Empty until a caller assigns it, so a build before that shows only the variable rows.
        /// </summary>
        public string[] Lines = new string[0];
        public int[] VarIDs;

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
            this.gbx = new System.Windows.Forms.GroupBox();
            this.tree = new System.Windows.Forms.TreeView();
            this.gbx.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbx
            // 
            this.gbx.Controls.Add(this.tree);
            this.gbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbx.Location = new System.Drawing.Point(10, 10);
            this.gbx.Name = "gbx";
            this.gbx.Padding = new System.Windows.Forms.Padding(10);
            this.gbx.Size = new System.Drawing.Size(710, 533);
            this.gbx.TabIndex = 0;
            this.gbx.TabStop = false;
            this.gbx.Text = "Settings";
            // 
            // tree
            // 
            this.tree.BackColor = System.Drawing.SystemColors.Control;
            this.tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree.FullRowSelect = true;
            this.tree.HideSelection = false;
            this.tree.Location = new System.Drawing.Point(10, 23);
            this.tree.Name = "tree";
            this.tree.ShowPlusMinus = false;
            this.tree.ShowRootLines = false;
            this.tree.Size = new System.Drawing.Size(690, 500);
            this.tree.TabIndex = 0;
            this.tree.DoubleClick += new System.EventHandler(this.tree_DoubleClick);
            this.tree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tree_KeyDown);
            // 
            // ucSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbx);
            this.Name = "ucSettings";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(730, 553);
            this.gbx.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public ucSettings(VixCore vixcore, int guiid, params int[] varids)
        {
            InitializeComponent();
            vixCore = vixcore;
            guiID = guiid;
            // With no ids passed, params gives an empty array, not null.
            VarIDs = varids;
        }

        /// <summary>
        /// Fills the tree from Lines and VarIDs with the current values.
        /// </summary>
        public void GUI_BuildPanel()
        {
            gbx.Text = vixCore.DB_GetGuiStr(guiID);
            // Clearing first lets the panel be rebuilt without duplicating rows.
            tree.Nodes.Clear();
            foreach (string s in Lines)
                tree.Nodes.Add(s).Tag = 0;
            vixCore.GUI_FillVarRows(tree, VarIDs);
        }

        private void tree_DoubleClick(object sender, EventArgs e)
        {
            vixCore.WIZ_EditSettings(tree);
        }

        private void tree_KeyDown(object sender, KeyEventArgs e)
        {
            vixCore.WIZ_EditSettings(tree, e);
        }
    }
}
