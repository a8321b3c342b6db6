/*
 * xUnit tests that drive OperationsListView in a shown Form over a temporary journal file. Ouvrir
 * writes the journal, hosts the view, calls Init, finds the inner grid by name, and fills it for
 * the object "Serveur". Further Ecrire calls rewrite the whole file before the next FillList.
 * Right clicks and menu clicks go through protected methods invoked by reflection. Choisir uses a
 * timer to read and close the modal forms the menu opens, and Dispose closes the host and deletes
 * the file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Milavik.Collecteur;
using Xunit;

namespace Milavik.DiagnostiqueView
{
    /// <summary>
    /// Drives OperationsListView in a shown Form on a journal of its own, as the example does.
    /// </summary>
    public class OperationsListViewTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file; xUnit builds a new instance for each test, so
        /// each test gets its own journal.
        /// </summary>
        private string _Journal = Path.GetTempFileName();
        private Form _Hote;
        private OperationsListView _Vue;
        private DataGridView _Grille;
        private DiagDC _Serveur = new DiagDC("Serveur");

        public void Dispose()
        {
            _Hote.Dispose();
            File.Delete(_Journal);
        }

        private void Ouvrir(params string[] lignes)
        {
            Ecrire(lignes);
            _Hote = new Form();
            _Vue = new OperationsListView();
            _Vue.Dock = DockStyle.Fill;
            _Vue.ActiveMenu = true;
            _Hote.Controls.Add(_Vue);
            _Hote.Show();
            _Vue.Init(new WrapperDC(_Journal));
            // Found by control Name among the view's direct children; the cast throws if no such
            // child exists.
            _Grille = (DataGridView)_Vue.Controls["DGV_Operation"];
            _Vue.FillList(_Serveur);
        }

        private void Ecrire(params string[] lignes)
        {
            // Replaces the whole file, so operations absent from the new lines drop out at the
            // next fill.
            File.WriteAllLines(_Journal, lignes);
        }

        private static string Ligne(string op, string type, string etat, string message = "m")
        {
            // Fields follow the journal layout object;operation;TYPE;date;state;message, with a
            // fixed date.
            return "Serveur;" + op + ";" + type + ";2026-12-01 08:00:00;" + etat + ";" + message;
        }

        private string[] Visibles()
        {
            // Only visible rows count, because filter buttons hide rows rather than remove them;
            // column 1 holds the operation Id and column 0 the type.
            return _Grille.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => (string)r.Cells[1].Value).ToArray();
        }

        private ToolStripButton Bouton(string nom)
        {
            return (ToolStripButton)((ToolStrip)_Vue.Controls["TSP_Filtre"]).Items[nom];
        }

        private ContextMenuStrip Menu()
        {
            return (ContextMenuStrip)typeof(OperationsListView).GetField("MNU_Operation", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_Vue);
        }

        private void ClicDroit(int x, int y)
        {
            // Raising the grid's protected OnMouseClick fires MouseClick with no real input; x and
            // y are client coordinates of the grid.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(_Grille, new object[] { new MouseEventArgs(MouseButtons.Right, 1, x, y, 0) });
        }

        private Point ClicDroitLigne(int index)
        {
            Rectangle _rect = _Grille.GetRowDisplayRectangle(index, false);
            // 5 pixels inside the row's top-left corner, so the click falls on that row.
            Point _clic = new Point(_rect.X + 5, _rect.Y + 5);
            ClicDroit(_clic.X, _clic.Y);
            return _clic;
        }

        /// <summary>
        /// Clicks a menu item and returns the modal form it opened, read by lire before it is closed;
        /// null when none opened.
        /// </summary>
        private T Choisir<T>(string item, Action<T> lire) where T : Form
        {
            T _ouverte = null;
            Timer _timer = new Timer();
            _timer.Interval = 100;
            _timer.Tick += delegate
            {
                _ouverte = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (_ouverte != null)
                {
                    _timer.Stop();
                    lire(_ouverte);
                    _ouverte.Close();
                }
            };
            // The timer starts before the click: a modal form keeps the Invoke below from
            // returning until it closes, and the timer's 100 ms ticks run inside that form's
            // message loop, where they find, read and close it.
            _timer.Start();
            // ToolStripItem.PerformClick does not raise ItemClicked under Mono; a mouse click does.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Menu(), new object[] { new ToolStripItemClickedEventArgs(Menu().Items[item]) });
            // When no form opened, the Invoke has already returned and _ouverte stays null;
            // disposing stops ticks leaking into later code.
            _timer.Dispose();
            return _ouverte;
        }

        [Fact]
        public void FillList_ListeLesOperationsColoreesParTypeEtNullVide()
        {
            // op1 ends in ECHEC and op2 in OK, because the last line of each decides; the "Autre"
            // line belongs to another object and is left out.
            Ouvrir(Ligne("op1", "CONNECTION", "OK"), Ligne("op2", "READWRITE", "ECHEC"),
                "Autre;op3;REMOVE;2026-12-01 08:00:00;ECHEC;m",
                Ligne("op1", "CONNECTION", "ECHEC"), Ligne("op2", "READWRITE", "OK"));

            Assert.Equal(new[] { "op1", "op2" }, Visibles());
            Assert.Equal("CONNECTION", _Grille.Rows[0].Cells[0].Value);
            // A failed CONNECTION row is expected in red, and tomato when selected.
            Assert.Equal(Color.Red, _Grille.Rows[0].DefaultCellStyle.ForeColor);
            Assert.Equal(Color.Tomato, _Grille.Rows[0].DefaultCellStyle.SelectionForeColor);
            Assert.Equal(Color.Green, _Grille.Rows[1].DefaultCellStyle.ForeColor);
            Assert.Equal(Color.YellowGreen, _Grille.Rows[1].DefaultCellStyle.SelectionForeColor);

            // A null object is expected to empty the grid completely.
            _Vue.FillList(null);
            Assert.Equal(0, _Grille.Rows.Count);
        }

        [Fact]
        public void FillList_MemeObjetGardeRetireEtAjoute_AutreObjetRemplace()
        {
            Ouvrir(Ligne("op1", "CONNECTION", "OK"), Ligne("op2", "REMOVE", "OK"),
                Ligne("op3", "READWRITE", "OK"), Ligne("op4", "REMOVE", "OK"));
            // Row 2 is op3; its Tag is kept to check the row's OpDC survives a refill of the same
            // object.
            object _tag = _Grille.Rows[2].Tag;

            // op1 and op2 vanish, op3 turns to ECHEC and op5 appears.
            Ecrire(Ligne("op3", "READWRITE", "ECHEC"), Ligne("op4", "REMOVE", "OK"), Ligne("op5", "INSTANCIATION", "OK"));
            _Vue.FillList(_Serveur);
            Assert.Equal(new[] { "op3", "op4", "op5" }, Visibles());
            // op3's row keeps the same OpDC instance and moves to index 0.
            Assert.Same(_tag, _Grille.Rows[0].Tag);
            Assert.Equal(Color.Orange, _Grille.Rows[0].DefaultCellStyle.ForeColor);

            Ecrire(Ligne("op3", "READWRITE", "OK"), "Autre;op9;REMOVE;2026-12-01 08:00:00;OK;m");
            _Vue.FillList(new DiagDC("Autre"));
            Assert.Equal(new[] { "op9" }, Visibles());

            // No line names "Vide", so ListOpDC returns null and no row remains visible.
            _Vue.FillList(new DiagDC("Vide"));
            Assert.Empty(Visibles());
        }

        [Fact]
        public void FillList_MenuOuvert_NeRafraichitPas()
        {
            Ouvrir(Ligne("op1", "CONNECTION", "OK"), Ligne("op2", "REMOVE", "OK"));
            ClicDroitLigne(1);
            Assert.True(Menu().Visible);

            Ecrire(Ligne("op3", "CONNECTION", "OK"));
            // While the context menu is open, a fill is expected to leave the rows unchanged.
            _Vue.FillList(_Serveur);
            Assert.Equal(new[] { "op1", "op2" }, Visibles());
            Menu().Close();
        }

        [Fact]
        public void BoutonsDuFiltre_CachentEtMontrentLeurType_NouvellesLignesSuivent()
        {
            Ouvrir(Ligne("op1", "INSTANCIATION", "OK"), Ligne("op2", "CONNECTION", "OK"),
                Ligne("op3", "READWRITE", "OK"), Ligne("op4", "REMOVE", "OK"));

            Bouton("TSP_Remove").PerformClick();
            Bouton("TSP_Instanciation").PerformClick();
            // Each button press hides its type: REMOVE and INSTANCIATION off leaves op2 and op3.
            Assert.Equal(new[] { "op2", "op3" }, Visibles());

            // A new REMOVE operation stays hidden while its button is unchecked.
            File.AppendAllText(_Journal, Ligne("op5", "REMOVE", "OK") + Environment.NewLine);
            _Vue.FillList(_Serveur);
            Assert.Equal(new[] { "op2", "op3" }, Visibles());

            Bouton("TSP_Remove").PerformClick();
            Assert.Equal(new[] { "op2", "op3", "op4", "op5" }, Visibles());
        }

        [Fact]
        public void FiltreList_RegleLesBoutonsQueLesClicsSuivantsReprennent()
        {
            Ouvrir(Ligne("op1", "INSTANCIATION", "OK"), Ligne("op2", "CONNECTION", "OK"),
                Ligne("op3", "READWRITE", "OK"), Ligne("op4", "REMOVE", "OK"));

            // filtreList sets which buttons are checked, and later clicks toggle from that state.
            _Vue.filtreList(TypeOperation.CONNECTION | TypeOperation.READWRITE);
            Assert.Equal(new[] { "op2", "op3" }, Visibles());
            Assert.False(Bouton("TSP_Instanciation").Checked);
            Assert.True(Bouton("TSP_Connection").Checked);

            Bouton("TSP_Remove").PerformClick();
            Assert.Equal(new[] { "op2", "op3", "op4" }, Visibles());
        }

        [Fact]
        public void ClicDroit_HorsLigneOuMenuInactif_NOuvrePasLeMenu()
        {
            Ouvrir(Ligne("op1", "CONNECTION", "OK"));
            // Near the bottom of the grid lies below the only row, so no row is hit.
            ClicDroit(5, _Grille.Height - 5);
            Assert.False(Menu().Visible);

            _Vue.ActiveMenu = false;
            ClicDroitLigne(0);
            Assert.False(Menu().Visible);
        }

        [Fact]
        public void MenuHistorique_MontreLesExecutionsDeCetteOperation()
        {
            // op2 has two Serveur executions, "a" failed then "b" OK; the Autre line with the same
            // operation Id is excluded.
            Ouvrir(Ligne("op1", "CONNECTION", "OK", "premier"), Ligne("op2", "REMOVE", "ECHEC", "a"),
                "Autre;op2;REMOVE;2026-12-01 08:00:00;OK;autre", Ligne("op2", "REMOVE", "OK", "b"));
            string[] _messages = null;
            Color _couleur = Color.Empty;

            Point _clic = ClicDroitLigne(1);
            Assert.Same(_Grille.Rows[1], _Vue.SelectedRows[0]);
            // The menu is expected at the click point converted to screen coordinates.
            Assert.Equal(_Grille.PointToScreen(_clic), Menu().Location);
            Form _form = Choisir<HistoriqueOperationForm>("MNI_Historique", f =>
            {
                DataGridView _executions = (DataGridView)f.Controls["DGV_Execution"];
                _messages = _executions.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
                _couleur = _executions.Rows[0].DefaultCellStyle.ForeColor;
            });

            Assert.True(_form.IsDisposed);
            Assert.Equal(new[] { "a", "b" }, _messages);
            // The first execution failed, so it takes the REMOVE colour.
            Assert.Equal(OperationsListView.getColor(TypeOperation.REMOVE), _couleur);
        }

        [Fact]
        public void MenuDetail_MontreLaDerniereExecution_RienSansExecution()
        {
            // The message keeps its ';' because each line is split into at most six fields.
            Ouvrir(Ligne("op1", "CONNECTION", "OK", "ancien"),
                "Serveur;op1;CONNECTION;2026-12-02 09:30:00;ECHEC;dernier; en entier");
            string _message = null;
            string _date = null;

            ClicDroitLigne(0);
            Assert.True(Choisir<DetailExecutionForm>("MNI_Detail", f =>
            {
                _message = f.Controls["TXT_Message"].Text;
                _date = f.Controls["LBL_Date"].Text;
            }).IsDisposed);
            Assert.Equal("dernier; en entier", _message);
            Assert.Contains("2026-12-02 09:30:00", _date);

            // The grid is not refilled, so row 0 still holds op1, but the journal no longer has an
            // op1 line: OpDC_LastExecution returns null and no form opens.
            Ecrire(Ligne("op2", "CONNECTION", "OK"));
            ClicDroitLigne(0);
            Assert.Null(Choisir<DetailExecutionForm>("MNI_Detail", f => { }));
        }

        [Fact]
        public void SelectionChanged_LHoteLitLaLigneChoisie()
        {
            Ouvrir(Ligne("op1", "CONNECTION", "OK"), Ligne("op2", "REMOVE", "OK"));
            string _choisie = null;
            _Vue.SelectionChanged += delegate
            {
                if (_Vue.SelectedRows.Count > 0)
                    _choisie = ((OpDC)_Vue.SelectedRows[0].Tag).Id;
            };

            // Setting Selected raises SelectionChanged at once, before the assert.
            _Grille.Rows[1].Selected = true;
            Assert.Equal("op2", _choisie);
        }
    }
}
