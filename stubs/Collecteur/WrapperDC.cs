// Stand-in for the collector's library (Milavik.Collecteur), which is not to be had here.
// It reads the collector's journal, a text file of one execution a line, appended in order of time:
// object;operation;TYPE;yyyy-MM-dd HH:mm:ss;OK|ECHEC;message
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Milavik.Collecteur
{
    public class WrapperDC
    {
        private string _Journal;

        public WrapperDC(string journal)
        {
            _Journal = journal;
        }

        /// <summary>
        /// Leaves list null when no line names the object; else one OpDC for each operation whose
        /// type shares a bit with the filter, in the order the journal first names them.
        /// </summary>
        public void ListOpDC(string nom, TypeOperation filtre, ref ArrayList list)
        {
            list = null;
            Hashtable _ops = new Hashtable();
            foreach (string[] _champs in LireJournal(nom, null))
            {
                if (list == null)
                    list = new ArrayList();
                OpDC _op = _ops[_champs[1]] as OpDC;
                if (_op == null)
                {
                    _op = new OpDC(_champs[1], (TypeOperation)Enum.Parse(typeof(TypeOperation), _champs[2]));
                    _ops[_op.Id] = _op;
                    if ((_op.Type & filtre) != 0)
                        list.Add(_op);
                }
                // The journal is in order of time, so the last line of an operation decides.
                _op.EstEnEchec = _champs[4] == "ECHEC";
            }
        }

        public ExecutionDC OpDC_LastExecution(string nom, string id)
        {
            ExecutionDC _exec = null;
            foreach (string[] _champs in LireJournal(nom, id))
                _exec = NouvelleExecution(_champs);
            return _exec;
        }

        public void ListExecutionDC(string nom, string id, ref ArrayList list)
        {
            list = null;
            foreach (string[] _champs in LireJournal(nom, id))
            {
                if (list == null)
                    list = new ArrayList();
                list.Add(NouvelleExecution(_champs));
            }
        }

        #region Private functions

        /// <summary>
        /// Read again on every call, so that executions added to the journal show at the next refresh.
        /// A null id takes every operation of the object.
        /// </summary>
        private IEnumerable LireJournal(string nom, string id)
        {
            foreach (string _ligne in File.ReadAllLines(_Journal))
            {
                string[] _champs = _ligne.Split(new char[] { ';' }, 6);
                if (_champs.Length == 6 && _champs[0] == nom && (id == null || _champs[1] == id))
                    yield return _champs;
            }
        }

        private static ExecutionDC NouvelleExecution(string[] champs)
        {
            ExecutionDC _exec = new ExecutionDC();
            _exec.Date = DateTime.ParseExact(champs[3], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            _exec.EstEnEchec = champs[4] == "ECHEC";
            _exec.Message = champs[5];
            return _exec;
        }

        #endregion
    }
}
