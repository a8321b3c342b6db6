/*
 * Shows one execution in a fixed dialog: its date as yyyy-MM-dd HH:mm:ss, its state as ECHEC or
 * OK, and its whole message in a read-only multiline box that scrolls vertically.
 */
using System.Windows.Forms;
using Milavik.Collecteur;
using System.Drawing;

namespace Milavik.DiagnostiqueView
{
    public class DetailExecutionForm : Form
    {
        private Label LBL_Date;
        private Label LBL_Etat;
        private TextBox TXT_Message;

        public DetailExecutionForm(WrapperDC wrapper, ExecutionDC exec)
        {
            InitializeComponent();

            LBL_Date.Text = "Date : " + exec.Date.ToString("yyyy-MM-dd HH:mm:ss");
            LBL_Etat.Text = "Etat : " + (exec.EstEnEchec ? "ECHEC" : "OK");
            TXT_Message.Text = exec.Message;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.LBL_Date = new Label();
            this.LBL_Etat = new Label();
            this.TXT_Message = new TextBox();
            this.SuspendLayout();
            // 
            // LBL_Date
            // 
            this.LBL_Date.Dock = DockStyle.Top;
            this.LBL_Date.Name = "LBL_Date";
            this.LBL_Date.Size = new Size(400, 20);
            this.LBL_Date.TabIndex = 0;
            // 
            // LBL_Etat
            // 
            this.LBL_Etat.Dock = DockStyle.Top;
            this.LBL_Etat.Name = "LBL_Etat";
            this.LBL_Etat.Size = new Size(400, 20);
            this.LBL_Etat.TabIndex = 1;
            // 
            // TXT_Message
            // 
            this.TXT_Message.Dock = DockStyle.Fill;
            this.TXT_Message.Multiline = true;
            this.TXT_Message.Name = "TXT_Message";
            this.TXT_Message.ReadOnly = true;
            this.TXT_Message.ScrollBars = ScrollBars.Vertical;
            this.TXT_Message.TabIndex = 2;
            // 
            // DetailExecutionForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(400, 250);
            this.Controls.Add(this.TXT_Message);
            this.Controls.Add(this.LBL_Etat);
            this.Controls.Add(this.LBL_Date);
            this.Name = "DetailExecutionForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Détail de la dernière execution";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
