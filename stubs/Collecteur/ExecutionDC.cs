// Stand-in for the collector's library (Milavik.Collecteur), which is not to be had here.
using System;

namespace Milavik.Collecteur
{
    public class ExecutionDC
    {
        public DateTime Date { get; set; }
        public bool EstEnEchec { get; set; }
        public string Message { get; set; }
    }
}
