// Stand-in for the collector's library (Milavik.Collecteur), which is not to be had here.
namespace Milavik.Collecteur
{
    public class OpDC
    {
        public string Id { get; private set; }
        public TypeOperation Type { get; private set; }
        public bool EstEnEchec { get; set; }

        public OpDC(string id, TypeOperation type)
        {
            Id = id;
            Type = type;
        }
    }
}
