namespace WelneZa
{
    partial class FrmDeviceSettings
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox bmpSeldelio;
        public System.Windows.Forms.SplitContainer splitContainer1;
        public System.Windows.Forms.TreeView treeProject;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Timer timer1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDeviceSettings));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeProject = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.bmpSeldelio = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bmpSeldelio)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AutoScroll = true;
            this.splitContainer1.Panel1.AutoScrollMargin = new System.Drawing.Size(80, 0);
            this.splitContainer1.Panel1.AutoScrollMinSize = new System.Drawing.Size(50, 50);
            this.splitContainer1.Panel1.Controls.Add(this.treeProject);
            this.splitContainer1.Panel1.Controls.Add(this.bmpSeldelio);
            this.splitContainer1.Size = new System.Drawing.Size(701, 412);
            this.splitContainer1.SplitterDistance = 200;
            this.splitContainer1.TabIndex = 0;
            // 
            // treeProject
            // 
            this.treeProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeProject.FullRowSelect = true;
            this.treeProject.HideSelection = false;
            this.treeProject.ImageIndex = 0;
            this.treeProject.ImageList = this.imageList1;
            this.treeProject.Indent = 15;
            this.treeProject.LineColor = System.Drawing.Color.FromArgb(255, 128, 0);
            this.treeProject.Location = new System.Drawing.Point(0, 50);
            this.treeProject.Name = "treeProject";
            this.treeProject.SelectedImageIndex = 0;
            this.treeProject.ShowNodeToolTips = true;
            this.treeProject.Size = new System.Drawing.Size(196, 358);
            this.treeProject.TabIndex = 0;
            this.treeProject.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeProject_AfterSelect);
            this.treeProject.DoubleClick += new System.EventHandler(this.treeProject_DoubleClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "NOK.png");
            this.imageList1.Images.SetKeyName(1, "OK.png");
            this.imageList1.Images.SetKeyName(2, "Attention.png");
            // 
            // bmpSeldelio
            // 
            this.bmpSeldelio.BackColor = System.Drawing.Color.White;
            this.bmpSeldelio.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.bmpSeldelio.Dock = System.Windows.Forms.DockStyle.Top;
            this.bmpSeldelio.Location = new System.Drawing.Point(0, 0);
            this.bmpSeldelio.Margin = new System.Windows.Forms.Padding(10);
            this.bmpSeldelio.Name = "bmpSeldelio";
            this.bmpSeldelio.Size = new System.Drawing.Size(196, 50);
            this.bmpSeldelio.TabIndex = 1;
            this.bmpSeldelio.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FrmDeviceSettings
            // 
            this.AllowEndUserDocking = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(701, 412);
            this.CloseButton = false;
            this.Controls.Add(this.splitContainer1);
            this.HideOnClose = true;
            this.Name = "FrmDeviceSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TabText = "Drive Setup";
            this.Text = "Drive Setup";
            this.Load += new System.EventHandler(this.FrmDeviceSettings_Load);
            this.VisibleChanged += new System.EventHandler(this.FrmDeviceSettings_VisibleChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bmpSeldelio)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
