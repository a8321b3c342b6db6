// Stand-in for the collector's library (Milavik.Collecteur), which is not to be had here.
namespace Milavik.Collecteur
{
    public class DiagDC
    {
        public string Nom { get; private set; }

        public DiagDC(string nom)
        {
            Nom = nom;
        }
    }
}
