// Stand-in for the collector's library (Milavik.Collecteur), which is not to be had here.
using System;

namespace Milavik.Collecteur
{
    [Flags]
    public enum TypeOperation
    {
        NON_DEFINI = 0,
        INSTANCIATION = 1,
        CONNECTION = 2,
        READWRITE = 4,
        REMOVE = 8,
        TOUS = INSTANCIATION | CONNECTION | READWRITE | REMOVE
    }
}
