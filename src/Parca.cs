/*
 * Holds two public strings, Tus and Metin, with no logic.
 */
namespace NordeLin {
    public sealed class Parca {
        public string Tus;
        public string Metin;
    }
}
