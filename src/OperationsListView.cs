/*
 * Shows the operations of one diagnostic object in a read-only grid. Toolbar toggle buttons hide
 * rows by operation type, and a right-click menu opens a history dialog or a detail dialog for the
 * last execution. FillList fetches the operations through the WrapperDC stored by Init. It then
 * either updates the existing rows or rebuilds the grid. Each row's Tag holds its OpDC, which
 * filtering, colouring and the menu actions read back. The type mask in _filtre is shared by
 * FillList and the toolbar path, so rows added later follow the current filter.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Milavik.Collecteur;
using System.Drawing;

namespace Milavik.DiagnostiqueView
{
    public class OperationsListView : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private ToolStrip TSP_Filtre;
        private ToolStripButton TSP_Instanciation;
        private ToolStripButton TSP_Connection;
        private ToolStripButton TSP_ReadWrite;
        private ToolStripButton TSP_Remove;
        private DataGridView DGV_Operation;
        private ContextMenuStrip MNU_Operation;
        private ToolStripMenuItem MNI_Historique;
        private ToolStripMenuItem MNI_Detail;
        private DataGridViewTextBoxColumn ColType;
        private DataGridViewTextBoxColumn ColOperation;

        /// <summary>
        /// Current type mask: a row is visible only when its operation Type shares at least one bit
        /// with this value.
        /// </summary>
        private TypeOperation _filtre = TypeOperation.TOUS;
        private WrapperDC _Wrapper;
        /// <summary>
        /// Diagnostic object last passed to FillList. It is compared by reference to choose between
        /// an in-place update and a rebuild, and its Nom is used by the menu actions.
        /// </summary>
        private DiagDC _CurrentObject;
        /// <summary>
        /// Gates the right-click context menu; while false, right-clicks on the grid do nothing.
        /// </summary>
        private bool _ActiveMenu;

        public bool ActiveMenu
        {
            get { return _ActiveMenu; }
            set { _ActiveMenu = value; }
        }


        /// <summary>
        /// Subscriptions are forwarded to the grid itself, so handlers receive the grid as sender.
        /// </summary>
        public event EventHandler SelectionChanged
        {
            add { DGV_Operation.SelectionChanged += value; }
            remove { DGV_Operation.SelectionChanged -= value; }
        }

        public DataGridViewSelectedRowCollection SelectedRows
        {
            get { return DGV_Operation.SelectedRows; }
        }

        /// <summary>
        /// The getter reads only the connection button's font; the setter applies the font to all
        /// four filter buttons but not to the toolstrip.
        /// </summary>
        public Font FontButtons
        {
            get { return TSP_Connection.Font; }
            set
            {
                TSP_Connection.Font = value;
                TSP_Instanciation.Font = value;
                TSP_ReadWrite.Font = value;
                TSP_Remove.Font = value;
            }
        }

        public OperationsListView()
        {
            InitializeComponent();

            // Each filter button's Tag records the operation type it stands for.
            TSP_Connection.Tag = TypeOperation.CONNECTION;
            TSP_Instanciation.Tag = TypeOperation.INSTANCIATION;
            TSP_ReadWrite.Tag = TypeOperation.READWRITE;
            TSP_Remove.Tag = TypeOperation.REMOVE;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TSP_Filtre = new ToolStrip();
            this.TSP_Instanciation = new ToolStripButton();
            this.TSP_Connection = new ToolStripButton();
            this.TSP_ReadWrite = new ToolStripButton();
            this.TSP_Remove = new ToolStripButton();
            this.DGV_Operation = new DataGridView();
            this.MNU_Operation = new ContextMenuStrip(this.components);
            this.MNI_Historique = new ToolStripMenuItem();
            this.MNI_Detail = new ToolStripMenuItem();
            this.ColType = new DataGridViewTextBoxColumn();
            this.ColOperation = new DataGridViewTextBoxColumn();
            this.TSP_Filtre.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_Operation)).BeginInit();
            this.MNU_Operation.SuspendLayout();
            this.SuspendLayout();
            // 
            // TSP_Filtre
            // 
            this.TSP_Filtre.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.TSP_Filtre.AutoSize = false;
            this.TSP_Filtre.BackColor = SystemColors.Control;
            this.TSP_Filtre.Dock = DockStyle.None;
            this.TSP_Filtre.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TSP_Filtre.GripStyle = ToolStripGripStyle.Hidden;
            this.TSP_Filtre.Items.AddRange(new ToolStripItem[] {
            this.TSP_Instanciation,
            this.TSP_Connection,
            this.TSP_ReadWrite,
            this.TSP_Remove});
            this.TSP_Filtre.Location = new Point(0, 0);
            this.TSP_Filtre.Name = "TSP_Filtre";
            this.TSP_Filtre.Size = new Size(386, 19);
            this.TSP_Filtre.TabIndex = 0;
            // 
            // TSP_Instanciation
            // 
            this.TSP_Instanciation.Checked = true;
            this.TSP_Instanciation.CheckOnClick = true;
            this.TSP_Instanciation.CheckState = CheckState.Checked;
            this.TSP_Instanciation.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TSP_Instanciation.ImageTransparentColor = Color.White;
            this.TSP_Instanciation.Name = "TSP_Instanciation";
            this.TSP_Instanciation.Size = new Size(89, 16);
            this.TSP_Instanciation.Text = "INSTANCIATION";
            this.TSP_Instanciation.Click += new EventHandler(this.TSP_Filtre_Click);
            // 
            // TSP_Connection
            // 
            this.TSP_Connection.Checked = true;
            this.TSP_Connection.CheckOnClick = true;
            this.TSP_Connection.CheckState = CheckState.Checked;
            this.TSP_Connection.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TSP_Connection.ImageTransparentColor = Color.White;
            this.TSP_Connection.Name = "TSP_Connection";
            this.TSP_Connection.Size = new Size(76, 16);
            this.TSP_Connection.Text = "CONNECTION";
            this.TSP_Connection.Click += new EventHandler(this.TSP_Filtre_Click);
            // 
            // TSP_ReadWrite
            // 
            this.TSP_ReadWrite.Checked = true;
            this.TSP_ReadWrite.CheckOnClick = true;
            this.TSP_ReadWrite.CheckState = CheckState.Checked;
            this.TSP_ReadWrite.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TSP_ReadWrite.ImageTransparentColor = Color.White;
            this.TSP_ReadWrite.Name = "TSP_ReadWrite";
            this.TSP_ReadWrite.Size = new Size(65, 16);
            this.TSP_ReadWrite.Text = "READWRITE";
            this.TSP_ReadWrite.Click += new EventHandler(this.TSP_Filtre_Click);
            // 
            // TSP_Remove
            // 
            this.TSP_Remove.Checked = true;
            this.TSP_Remove.CheckOnClick = true;
            this.TSP_Remove.CheckState = CheckState.Checked;
            this.TSP_Remove.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TSP_Remove.ImageTransparentColor = Color.White;
            this.TSP_Remove.Name = "TSP_Remove";
            this.TSP_Remove.Size = new Size(50, 16);
            this.TSP_Remove.Text = "REMOVE";
            this.TSP_Remove.Click += new EventHandler(this.TSP_Filtre_Click);
            // 
            // DGV_Operation
            // 
            this.DGV_Operation.AllowUserToAddRows = false;
            this.DGV_Operation.AllowUserToResizeColumns = false;
            this.DGV_Operation.AllowUserToResizeRows = false;
            this.DGV_Operation.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.DGV_Operation.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.DGV_Operation.BorderStyle = BorderStyle.None;
            this.DGV_Operation.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGV_Operation.ColumnHeadersVisible = false;
            this.DGV_Operation.Columns.AddRange(new DataGridViewColumn[] {
            this.ColType,
            this.ColOperation});
            this.DGV_Operation.Location = new Point(0, 19);
            this.DGV_Operation.MultiSelect = false;
            this.DGV_Operation.Name = "DGV_Operation";
            this.DGV_Operation.ReadOnly = true;
            this.DGV_Operation.RowHeadersVisible = false;
            this.DGV_Operation.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DGV_Operation.Size = new Size(386, 308);
            this.DGV_Operation.TabIndex = 1;
            this.DGV_Operation.MouseClick += new MouseEventHandler(this.DGV_Operation_MouseClick);
            // 
            // MNU_Operation
            // 
            this.MNU_Operation.Items.AddRange(new ToolStripItem[] {
            this.MNI_Historique,
            this.MNI_Detail});
            this.MNU_Operation.Name = "MNU_Operation";
            this.MNU_Operation.Size = new Size(221, 48);
            this.MNU_Operation.ItemClicked += new ToolStripItemClickedEventHandler(this.MNU_Operation_ItemClicked);
            // 
            // MNI_Historique
            // 
            this.MNI_Historique.Name = "MNI_Historique";
            this.MNI_Historique.Size = new Size(220, 22);
            this.MNI_Historique.Text = "Historique des executions";
            // 
            // MNI_Detail
            // 
            this.MNI_Detail.Name = "MNI_Detail";
            this.MNI_Detail.Size = new Size(220, 22);
            this.MNI_Detail.Text = "Détail de la dernière execution";
            // 
            // ColType
            // 
            this.ColType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.ColType.HeaderText = "Column1";
            this.ColType.Name = "ColType";
            this.ColType.ReadOnly = true;
            this.ColType.Width = 5;
            // 
            // ColOperation
            // 
            this.ColOperation.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ColOperation.HeaderText = "Column1";
            this.ColOperation.Name = "ColOperation";
            this.ColOperation.ReadOnly = true;
            // 
            // OperationsListView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.DGV_Operation);
            this.Controls.Add(this.TSP_Filtre);
            this.Name = "OperationsListView";
            this.Size = new Size(386, 327);
            this.TSP_Filtre.ResumeLayout(false);
            this.TSP_Filtre.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_Operation)).EndInit();
            this.MNU_Operation.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Must run before FillList is called with a non-null object or before the menu is used,
        /// since both dereference _Wrapper.
        /// </summary>
        public void Init(WrapperDC _wrapper)
        {
            _Wrapper = _wrapper;
        }
        /// <summary>
        /// Example: CONNECTION|REMOVE checks those two buttons, unchecks the other two, then hides
        /// every row whose type shares no bit with the mask.
        /// </summary>
        public void filtreList(TypeOperation flags)
        {
            TSP_Connection.Checked = ((flags & TypeOperation.CONNECTION) == TypeOperation.CONNECTION);
            TSP_Instanciation.Checked = ((flags & TypeOperation.INSTANCIATION) == TypeOperation.INSTANCIATION);
            TSP_ReadWrite.Checked = ((flags & TypeOperation.READWRITE) == TypeOperation.READWRITE);
            TSP_Remove.Checked = ((flags & TypeOperation.REMOVE) == TypeOperation.REMOVE);
            filtreListP(flags);
        }

        /// <summary>
        /// Null clears the grid. Otherwise all types are fetched and rows are hidden by the filter
        /// instead of being left out, so changing the filter later needs no reload.
        /// </summary>
        public void FillList(DiagDC diag)
        {
            // Skips refreshing while the context menu is open, so the row its handler reads from
            // SelectedRows stays in place.
            if (MNU_Operation.Visible)
                return;
            if (diag != null)
            {
                ArrayList _list = null;
                _Wrapper.ListOpDC(diag.Nom, TypeOperation.TOUS, ref _list);
                if (_list != null)
                {
                    // Matched entries are removed from this copy, so afterwards it holds only
                    // operations that have no row yet.
                    ArrayList _copieList = new ArrayList(_list);
                    // Same object again: existing rows are kept and only their colours are
                    // refreshed; rows whose Id is gone are dropped.
                    if (this._CurrentObject == diag)
                    {
                        //update de l'existant avec suppression des ops modifiees
                        for (int _i = 0; _i < DGV_Operation.Rows.Count; _i++)
                        {
                            OpDC _opList;
                            OpDC _opRow = DGV_Operation.Rows[_i].Tag as OpDC;
                            int _index = findInList(_copieList, _opRow, out _opList);
                            if (_opList != null)
                            {
                                _copieList.RemoveAt(_index);
                                // Failed operations take their type colour, successful ones green,
                                // both for normal and selected text.
                                DGV_Operation.Rows[_i].DefaultCellStyle.ForeColor = _opList.EstEnEchec ? getColor(_opList.Type) : Color.Green;
                                DGV_Operation.Rows[_i].DefaultCellStyle.SelectionForeColor = _opList.EstEnEchec ? getColorSelected(_opList.Type) : Color.YellowGreen;
                            }
                            else
                            {
                                // Stepping _i back keeps the row that shifts into this index from
                                // being skipped.
                                DGV_Operation.Rows.RemoveAt(_i);
                                _i--;
                            }
                        }
                    }
                    else
                    {
                        DGV_Operation.Rows.Clear();
                    }
                    //ajout des modifs on des nouvelles op
                    foreach (OpDC _op in _copieList)
                    {
                        DataGridViewRow _row = new DataGridViewRow();
                        // Cells are the type name and the operation Id, matching ColType and
                        // ColOperation.
                        _row.CreateCells(DGV_Operation, _op.Type.ToString(), _op.Id);
                        // Example: with a mask of READWRITE only, a CONNECTION row gets 0 from the
                        // AND and is hidden.
                        _row.Visible = !((_op.Type & _filtre) == 0);
                        _row.DefaultCellStyle.ForeColor = _op.EstEnEchec ? getColor(_op.Type) : Color.Green;
                        _row.DefaultCellStyle.SelectionForeColor = _op.EstEnEchec ? getColorSelected(_op.Type) : Color.YellowGreen;
                        _row.Tag = _op;
                        DGV_Operation.Rows.Add(_row);
                    }
                }
                else if (this._CurrentObject != diag)
                    DGV_Operation.Rows.Clear();
            }
            else
                DGV_Operation.Rows.Clear();
            this._CurrentObject = diag;
        }
        /// <summary>
        /// Matches exact single values only; a Type with several bits set falls to ControlText.
        /// </summary>
        public static Color getColorSelected(TypeOperation _type)
        {
            switch (_type)
            {
                case TypeOperation.CONNECTION:
                    return Color.Tomato;
                case TypeOperation.INSTANCIATION:
                    return Color.Violet;
                case TypeOperation.READWRITE:
                    return Color.Orange;
                case TypeOperation.REMOVE:
                    return Color.Pink;
                default:
                    return SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Same mapping as getColorSelected, with darker shades for unselected rows; a combined
        /// Type also gives ControlText.
        /// </summary>
        public static Color getColor(TypeOperation _type)
        {
            switch (_type)
            {
                case TypeOperation.CONNECTION:
                    return Color.Red;
                case TypeOperation.INSTANCIATION:
                    return Color.Purple;
                case TypeOperation.READWRITE:
                    return Color.Orange;
                case TypeOperation.REMOVE:
                    return Color.Magenta;
                default:
                    return SystemColors.ControlText;
            }
        }

        #region Private functions

        /// <summary>
        /// Every row's Tag is expected to hold an OpDC, as FillList sets it.
        /// </summary>
        private void filtreListP(TypeOperation flags)
        {
            this._filtre = flags;
            foreach (DataGridViewRow _row in this.DGV_Operation.Rows)
            {
                OpDC _op = _row.Tag as OpDC;
                _row.Visible = !((_op.Type & _filtre) == 0);
            }
        }

        private void MNU_Operation_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The menu is shown only after a right-click selected a row, and MultiSelect is off,
            // so index 0 is that row.
            OpDC _op = DGV_Operation.SelectedRows[0].Tag as OpDC;
            switch (e.ClickedItem.Name)
            {
                case "MNI_Detail":
                    // A null result means there is nothing to show, so no dialog opens.
                    ExecutionDC _exec = _Wrapper.OpDC_LastExecution(_CurrentObject.Nom, _op.Id);
                    if (_exec != null)
                    {
                        using (DetailExecutionForm _frmDetail = new DetailExecutionForm(_Wrapper, _exec))
                        {
                            _frmDetail.ShowDialog();
                        }
                    }
                    break;
                case "MNI_Historique":
                    using (HistoriqueOperationForm frmHisto = new HistoriqueOperationForm(_Wrapper, _CurrentObject, _op))
                    {
                        frmHisto.ShowDialog();
                    }
                    break;
            }
        }

        /// <summary>
        /// A row index of -1 comes from a click on empty grid space, where no menu is shown.
        /// </summary>
        private void DGV_Operation_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _ActiveMenu)
            {
                DataGridView.HitTestInfo hti = DGV_Operation.HitTest(e.X, e.Y);
                if (hti.RowIndex > -1)
                {
                    this.DGV_Operation.Rows[hti.RowIndex].Selected = true;
                    MNU_Operation.Show(DGV_Operation, e.Location);
                }
            }
        }

        /// <summary>
        /// Linear search by Id. Returns the position and sets opList, or returns -1 with opList
        /// left null.
        /// </summary>
        int findInList(ArrayList list, OpDC op, out OpDC opList)
        {
            opList = null;
            for (int _i = 0; _i < list.Count; _i++)
            {
                OpDC _op = list[_i] as OpDC;
                if (string.Compare(_op.Id, op.Id) == 0)
                {
                    opList = _op;
                    return _i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Rebuilds the mask from NON_DEFINI by OR-ing the flag of each checked button; with only
        /// READWRITE checked it becomes NON_DEFINI|READWRITE.
        /// </summary>
        private void TSP_Filtre_Click(object sender, EventArgs e)
        {
            TypeOperation flags = TypeOperation.NON_DEFINI;
            if (TSP_Remove.Checked)
                flags |= TypeOperation.REMOVE;
            if (TSP_ReadWrite.Checked)
                flags |= TypeOperation.READWRITE;
            if (TSP_Instanciation.Checked)
                flags |= TypeOperation.INSTANCIATION;
            if (TSP_Connection.Checked)
                flags |= TypeOperation.CONNECTION;
            filtreListP(flags);
        }
        #endregion

    }
}
