/*
 * Lists every execution of one operation of one object in a read-only grid, one row per journal
 * line in file order. The title names the object and the operation. Failed executions take the
 * operation type's colours from OperationsListView, and successful ones are green, with
 * yellow-green when selected. When the journal has no matching line, the grid stays empty.
 */
using System.Windows.Forms;
using System.Collections;
using Milavik.Collecteur;
using System.Drawing;

namespace Milavik.DiagnostiqueView
{
    public class HistoriqueOperationForm : Form
    {
        private DataGridView DGV_Execution;
        private DataGridViewTextBoxColumn ColDate;
        private DataGridViewTextBoxColumn ColMessage;

        public HistoriqueOperationForm(WrapperDC wrapper, DiagDC diag, OpDC op)
        {
            InitializeComponent();

            this.Text = "Historique des executions : " + diag.Nom + " / " + op.Id;
            ArrayList _list = null;
            // ListExecutionDC sets the list to null when no line matches both object and
            // operation, hence the check below.
            wrapper.ListExecutionDC(diag.Nom, op.Id, ref _list);
            if (_list != null)
            {
                foreach (ExecutionDC _exec in _list)
                {
                    DataGridViewRow _row = new DataGridViewRow();
                    // Cell values go in column order, Date then Message; the Date cell shows
                    // through ColDate's yyyy-MM-dd HH:mm:ss format.
                    _row.CreateCells(DGV_Execution, _exec.Date, _exec.Message);
                    // Failure is taken per execution, not from op.EstEnEchec, so a single row can
                    // differ from the operation's latest state.
                    _row.DefaultCellStyle.ForeColor = _exec.EstEnEchec ? OperationsListView.getColor(op.Type) : Color.Green;
                    _row.DefaultCellStyle.SelectionForeColor = _exec.EstEnEchec ? OperationsListView.getColorSelected(op.Type) : Color.YellowGreen;
                    DGV_Execution.Rows.Add(_row);
                }
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.DGV_Execution = new DataGridView();
            this.ColDate = new DataGridViewTextBoxColumn();
            this.ColMessage = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_Execution)).BeginInit();
            this.SuspendLayout();
            // 
            // DGV_Execution
            // 
            this.DGV_Execution.AllowUserToAddRows = false;
            this.DGV_Execution.AllowUserToResizeRows = false;
            this.DGV_Execution.BorderStyle = BorderStyle.None;
            this.DGV_Execution.Columns.AddRange(new DataGridViewColumn[] {
            this.ColDate,
            this.ColMessage});
            this.DGV_Execution.Dock = DockStyle.Fill;
            this.DGV_Execution.MultiSelect = false;
            this.DGV_Execution.Name = "DGV_Execution";
            this.DGV_Execution.ReadOnly = true;
            this.DGV_Execution.RowHeadersVisible = false;
            this.DGV_Execution.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DGV_Execution.TabIndex = 0;
            // 
            // ColDate
            // 
            this.ColDate.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.ColDate.DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss";
            this.ColDate.HeaderText = "Date";
            this.ColDate.Name = "ColDate";
            this.ColDate.ReadOnly = true;
            // 
            // ColMessage
            // 
            this.ColMessage.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ColMessage.HeaderText = "Message";
            this.ColMessage.Name = "ColMessage";
            this.ColMessage.ReadOnly = true;
            // 
            // HistoriqueOperationForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(500, 300);
            this.Controls.Add(this.DGV_Execution);
            this.Name = "HistoriqueOperationForm";
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.DGV_Execution)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
