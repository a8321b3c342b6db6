/*
 * Builds a window around an OperationsListView for one object of a collector journal. The journal
 * path comes from args[0] and the object name from args[1]. An optional args[2] names the
 * operation types to show. After Init and an optional filter, the list is filled once, then filled
 * again every two seconds by a Windows Forms timer on the UI thread. The window title shows the
 * selected operation's Id, or the object name when nothing is selected.
 */
using System;
using System.Windows.Forms;
using Milavik.Collecteur;
using System.Drawing;

namespace Milavik.DiagnostiqueView
{
    /// <summary>
    /// Does the host program's part: Example.exe JOURNAL OBJECT [FILTER]
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // WrapperDC only keeps the path here, and it reads the file again on each query, so
            // the timer's refills pick up new journal lines.
            WrapperDC _wrapper = new WrapperDC(args[0]);
            DiagDC _diag = new DiagDC(args[1]);
            Form _form = new Form();
            _form.Size = new Size(400, 350);
            _form.Text = _diag.Nom;
            OperationsListView _vue = new OperationsListView();
            _vue.Dock = DockStyle.Fill;
            _vue.ActiveMenu = true;
            _vue.FontButtons = new Font(_vue.FontButtons, FontStyle.Bold);
            _form.Controls.Add(_vue);

            // Init gets the wrapper before any filter or fill, the same order the tests use.
            _vue.Init(_wrapper);
            // Enum.Parse throws on an unknown name; because TypeOperation is a Flags enum, a
            // comma-separated list such as "CONNECTION, REMOVE" also parses.
            if (args.Length > 2)
                _vue.filtreList((TypeOperation)Enum.Parse(typeof(TypeOperation), args[2]));
            _vue.FillList(_diag);
            _vue.SelectionChanged += delegate
            {
                // Each row's Tag holds its OpDC, so the cast gives the selected operation.
                _form.Text = _vue.SelectedRows.Count > 0 ? ((OpDC)_vue.SelectedRows[0].Tag).Id : _diag.Nom;
            };

            Timer _timer = new Timer();
            // 2000 ms between refills.
            _timer.Interval = 2000;
            _timer.Tick += delegate { _vue.FillList(_diag); };
            _timer.Start();
            Application.Run(_form);
        }
    }
}
