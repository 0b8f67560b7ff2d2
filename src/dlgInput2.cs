/*
 * Lets the user edit two stored drive settings, the order stroke (403) and the safety distance
 * (404), and shows the travel that remains, which is the stroke minus twice the safety. The
 * constructor loads both variable records and fills the boxes from their stored values. After
 * that, each text change recomputes the travel, the colors, the allowed safety range and the inch
 * readings through CalcTravel and GUI_ShowSafety. OK is enabled only while the stroke lies in its
 * stored range, the safety is not negative and the travel is positive; OK writes both texts back,
 * and Cancel writes nothing.
 */
#region using

using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

#endregion


namespace WelneZa
{
    /// <summary>
    /// Summary description for dlgInput2.
    /// </summary>
    public class dlgInput2 : System.Windows.Forms.Form
    {
        private  VixCore vixCore;
        private System.Windows.Forms.PictureBox bmp;
        private System.Windows.Forms.TextBox edtOrderstroke;
        private System.Windows.Forms.TextBox edtSafety;
        public  System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblOrderStroke;
        private System.Windows.Forms.Label lblHint1;
        private System.Windows.Forms.Label lblsafety;
        private System.Windows.Forms.Label lblHint2;
        private System.Windows.Forms.Label lblHint3;
        private System.Windows.Forms.Label lblBestellHubInch;
        private System.Windows.Forms.Label lblSicherheitInch;
        private System.Windows.Forms.Label lblVerfahrWegInch;
        private int ID;
        private CVarData vdOrderStroke, vdSafety;
        private string UnitStr;
        
 
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;



        public dlgInput2(VixCore vixcore, int id)
        {
            InitializeComponent();

            this.vixCore = vixcore;
            this.ID = id;

            bmp.Image = this.vixCore.IMAGE_LoadFile(403);
            // The window title is GUI string 20419 followed by the configured actuator name.
            this.Text =  vixCore.DB_GetGuiStr(20419) + ": " +  vixCore.DriveModel.CFG_ActuatorName;

            vdOrderStroke = vixCore.DriveModel.CFG_GetVarDataFromDB(403);
            UnitStr = vixCore.DriveModel.CFG_UserUnitStr;

            // eingabe mm fuer bestellhub anzeigen

            lblHint1.Text = vixCore.DB_GetGuiStr(50111);

            StringBuilder sb = new StringBuilder();
            // The hint line shows the variable name with its stored min..max range.
            sb.AppendFormat("{0}: {1}..{2}", 
                         vixCore.DB_GetVarName(403), 
                         vdOrderStroke.MinValue, 
                         vdOrderStroke.MaxValue);


            lblHint2.Text = vixCore.DB_GetGuiStr(50112);
            lblOrderStroke.Text = sb.ToString();
            // Setting the text can raise edtOrderstroke_TextChanged, so vdOrderStroke must already
            // be loaded. The safety box is still empty at that point.
            edtOrderstroke.Text = vdOrderStroke.OldValue;

            vdSafety = vixCore.DriveModel.CFG_GetVarDataFromDB(404);
            edtSafety.Text = vdSafety.OldValue;

            // Recomputed here because the earlier TextChanged pass saw no safety value; after this
            // call the colors, the OK state and the inch labels match the stored pair.
            CalcTravel();
            GUI_ShowSafety();
        }



        private int GUI_GetOrderStroke()
        {
            try
            {
                return vixCore.DriveModel.USERUNIT_MM_SetValueStr(edtOrderstroke.Text);
            }
            catch { }
            // Stroke text that cannot be parsed counts as 0, which CalcTravel then tests against
            // the stored range like any other value.
            return 0;
        }



        /// <summary>
        /// Unparsable text counts as -1, below the lower limit 0, so CalcTravel refuses it.
        /// </summary>
        private int GUI_GetSafety()
        {
            try
            {
                return vixCore.DriveModel.USERUNIT_MM_SetValueStr(edtSafety.Text);
            }
            catch
            {
                return -1;
            } 
        }



        private void GUI_ShowSafety()
        {
            int mm = GUI_GetOrderStroke();
            // This is the largest safety that still leaves a positive travel, using integer
            // division: a stroke of 100 gives 49, since 100 - 2*49 = 2, while 50 would leave 0.
            // Negative results, such as -3 from a stroke of -5, are clamped to 0.
            int maxdif = (mm - 1)/2;

            if (maxdif < 0)
                maxdif = 0;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: 0 .. {1}",
                             vixCore.DB_GetVarName(404),
                             maxdif.ToString());

            lblsafety.Text = sb.ToString();

        }



        private void btnOK_Click(object sender, System.EventArgs e)
        {
            CheckValue();
        }



        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Closes without writing either value back.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }


        private void CalcTravel()
        {
            int bh = GUI_GetOrderStroke();
            int es = GUI_GetSafety();
            // The travel is the stroke reduced by twice the safety, for example 100 - 2*20 = 60.
            int vw = bh - 2 * es;

            Boolean valid = true;

            // Only the order stroke is checked against its stored range here. The safety value is
            // limited by its lower limit 0 and by the travel check below.
            if (vdOrderStroke.dMinValue > bh || vdOrderStroke.dMaxValue < bh)
            {
                valid = false;
                this.edtOrderstroke.BackColor = Color.Yellow;
                this.lblOrderStroke.BackColor = Color.Yellow;
            }
            else
            {
                // Restores the normal look by copying the color of the safety box, which this code
                // never changes, and the form's color for the label.
                this.edtOrderstroke.BackColor = this.edtSafety.BackColor;
                this.lblOrderStroke.BackColor = this.BackColor;
            }


            // The es check is needed on its own: a safety that cannot be parsed gives -1, and a
            // stroke of 100 then yields a travel of 102, which would pass the first test.
            if (vw > 0 && es >= 0)
            {
                this.lblHint3.BackColor = Color.LightGreen;
            }
            else
            {
                this.lblHint3.BackColor = Color.Red;
                valid = false;
            }
            this.lblHint3.Text = vw.ToString();

 
            // OK follows the combined result of both checks, so the button reaches CheckValue only
            // with accepted input.
            this.btnOK.Enabled = valid;

            // The inch readings are refreshed for all three values even when the input is invalid.
            this.lblBestellHubInch.Text  = vixCore.DriveModel.CVT_mmToInch(bh);
            this.lblSicherheitInch.Text  = vixCore.DriveModel.CVT_mmToInch(es);
            this.lblVerfahrWegInch.Text  = vixCore.DriveModel.CVT_mmToInch(vw);
 
     }



        private void CheckValue ()
        {
            // Saves the raw box texts, not the parsed numbers, before closing with OK.
            vixCore.DriveModel.CFG_SetVarValueStr(403, this.edtOrderstroke.Text);
            vixCore.DriveModel.CFG_SetVarValueStr(404, this.edtSafety.Text);
            this.DialogResult = DialogResult.OK;
            Close();
        }
                               

        private void edtOrderstroke_TextChanged(object sender, System.EventArgs e)
        {
            // A stroke change moves both the safety limit and the travel, so both are refreshed; a
            // safety edit only affects the travel.
            GUI_ShowSafety();
            CalcTravel();
        }



        private void edtSafety_TextChanged(object sender, System.EventArgs e)
        {
            CalcTravel();
        }

        private void dlgInput2_Load(object sender, System.EventArgs e)
        {

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.edtOrderstroke = new System.Windows.Forms.TextBox();
            this.edtSafety = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblOrderStroke = new System.Windows.Forms.Label();
            this.lblHint1 = new System.Windows.Forms.Label();
            this.lblsafety = new System.Windows.Forms.Label();
            this.lblHint2 = new System.Windows.Forms.Label();
            this.bmp = new System.Windows.Forms.PictureBox();
            this.lblHint3 = new System.Windows.Forms.Label();
            this.lblBestellHubInch = new System.Windows.Forms.Label();
            this.lblSicherheitInch = new System.Windows.Forms.Label();
            this.lblVerfahrWegInch = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bmp)).BeginInit();
            this.SuspendLayout();
            // 
            // edtOrderstroke
            // 
            this.edtOrderstroke.Location = new System.Drawing.Point(664, 228);
            this.edtOrderstroke.Margin = new System.Windows.Forms.Padding(4);
            this.edtOrderstroke.Name = "edtOrderstroke";
            this.edtOrderstroke.Size = new System.Drawing.Size(68, 22);
            this.edtOrderstroke.TabIndex = 1;
            this.edtOrderstroke.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.edtOrderstroke.TextChanged += new System.EventHandler(this.edtOrderstroke_TextChanged);
            // 
            // edtSafety
            // 
            this.edtSafety.Location = new System.Drawing.Point(664, 274);
            this.edtSafety.Margin = new System.Windows.Forms.Padding(4);
            this.edtSafety.Name = "edtSafety";
            this.edtSafety.Size = new System.Drawing.Size(68, 22);
            this.edtSafety.TabIndex = 2;
            this.edtSafety.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.edtSafety.TextChanged += new System.EventHandler(this.edtSafety_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(433, 447);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(209, 46);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(680, 447);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(193, 46);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblOrderStroke
            // 
            this.lblOrderStroke.AutoSize = true;
            this.lblOrderStroke.Location = new System.Drawing.Point(16, 228);
            this.lblOrderStroke.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblOrderStroke.Name = "lblOrderStroke";
            this.lblOrderStroke.Size = new System.Drawing.Size(45, 16);
            this.lblOrderStroke.TabIndex = 6;
            this.lblOrderStroke.Text = "label1";
            // 
            // lblHint1
            // 
            this.lblHint1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHint1.Location = new System.Drawing.Point(16, 188);
            this.lblHint1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHint1.Name = "lblHint1";
            this.lblHint1.Size = new System.Drawing.Size(857, 28);
            this.lblHint1.TabIndex = 7;
            this.lblHint1.Text = "label2";
            this.lblHint1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblsafety
            // 
            this.lblsafety.AutoSize = true;
            this.lblsafety.Location = new System.Drawing.Point(16, 274);
            this.lblsafety.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblsafety.Name = "lblsafety";
            this.lblsafety.Size = new System.Drawing.Size(45, 16);
            this.lblsafety.TabIndex = 8;
            this.lblsafety.Text = "label3";
            // 
            // lblHint2
            // 
            this.lblHint2.AutoSize = true;
            this.lblHint2.Location = new System.Drawing.Point(16, 315);
            this.lblHint2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHint2.Name = "lblHint2";
            this.lblHint2.Size = new System.Drawing.Size(45, 16);
            this.lblHint2.TabIndex = 9;
            this.lblHint2.Text = "label4";
            this.lblHint2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bmp
            // 
            this.bmp.Location = new System.Drawing.Point(16, 15);
            this.bmp.Margin = new System.Windows.Forms.Padding(4);
            this.bmp.Name = "bmp";
            this.bmp.Size = new System.Drawing.Size(857, 170);
            this.bmp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.bmp.TabIndex = 0;
            this.bmp.TabStop = false;
            // 
            // lblHint3
            // 
            this.lblHint3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHint3.Location = new System.Drawing.Point(664, 315);
            this.lblHint3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHint3.Name = "lblHint3";
            this.lblHint3.Size = new System.Drawing.Size(68, 28);
            this.lblHint3.TabIndex = 10;
            this.lblHint3.Text = "label4";
            this.lblHint3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblBestellHubInch
            // 
            this.lblBestellHubInch.AutoSize = true;
            this.lblBestellHubInch.Location = new System.Drawing.Point(740, 231);
            this.lblBestellHubInch.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblBestellHubInch.Name = "lblBestellHubInch";
            this.lblBestellHubInch.Size = new System.Drawing.Size(45, 16);
            this.lblBestellHubInch.TabIndex = 11;
            this.lblBestellHubInch.Text = "label1";
            // 
            // lblSicherheitInch
            // 
            this.lblSicherheitInch.AutoSize = true;
            this.lblSicherheitInch.Location = new System.Drawing.Point(740, 277);
            this.lblSicherheitInch.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSicherheitInch.Name = "lblSicherheitInch";
            this.lblSicherheitInch.Size = new System.Drawing.Size(45, 16);
            this.lblSicherheitInch.TabIndex = 12;
            this.lblSicherheitInch.Text = "label1";
            // 
            // lblVerfahrWegInch
            // 
            this.lblVerfahrWegInch.AutoSize = true;
            this.lblVerfahrWegInch.Location = new System.Drawing.Point(740, 321);
            this.lblVerfahrWegInch.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblVerfahrWegInch.Name = "lblVerfahrWegInch";
            this.lblVerfahrWegInch.Size = new System.Drawing.Size(45, 16);
            this.lblVerfahrWegInch.TabIndex = 13;
            this.lblVerfahrWegInch.Text = "label1";
            // 
            // dlgInput2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(889, 507);
            this.Controls.Add(this.lblVerfahrWegInch);
            this.Controls.Add(this.lblSicherheitInch);
            this.Controls.Add(this.lblBestellHubInch);
            this.Controls.Add(this.lblHint3);
            this.Controls.Add(this.lblHint2);
            this.Controls.Add(this.lblsafety);
            this.Controls.Add(this.lblHint1);
            this.Controls.Add(this.lblOrderStroke);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.edtSafety);
            this.Controls.Add(this.edtOrderstroke);
            this.Controls.Add(this.bmp);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgInput2";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dlgInput2";
            this.Load += new System.EventHandler(this.dlgInput2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bmp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


    }
}
