/*
 * An about dialog with a fixed border and no maximize or minimize box, centered on its parent and
 * left out of the taskbar, holding one bold centered label whose text starts as a placeholder.
 */
#region using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion


namespace WelneZa {
    /// <summary>
    /// Zusammenfassung für about.
    /// </summary>
    public class dlgAbout : System.Windows.Forms.Form {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Public so that code holding the dialog can set the version text.
        /// </summary>
        public System.Windows.Forms.Label lblVersion;

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgAbout));
            lblVersion = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // lblVersion
            // 
            lblVersion.BackColor = System.Drawing.Color.White;
            lblVersion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblVersion.Location = new System.Drawing.Point(81, 237);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new System.Drawing.Size(484, 42);
            lblVersion.TabIndex = 0;
            lblVersion.Text = "label1";
            lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dlgAbout
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new System.Drawing.Size(646, 445);
            Controls.Add(lblVersion);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "dlgAbout";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "dlgAbout";
            this.Load += new System.EventHandler(this.dlgAbout_Load);
            ResumeLayout(false);

        }

        #endregion

        public dlgAbout() {
            // Builds the label and form settings; the icon is loaded from the form's resources.
            InitializeComponent();
        }


        private void button1_Click(object sender, System.EventArgs e) {
            Close();
        }

        private void dlgAbout_Load(object sender, System.EventArgs e) {
        }
    }
}
