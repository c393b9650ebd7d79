using System.Collections.Generic;

namespace NordeLin {
    // Komut satırı; Kalanlar yeniden açılışta aynen geçer
    internal sealed class AcilisArgumanlari {
        internal bool Tepsi, Kuru, Tasindi, Kaldir, Sessiz;
        internal string Klasor, Sayfa, Sunucu, CihazAdi, Hedef, GuncellendiEski, KurulduEski;
        internal string[] Kalanlar;

        internal static AcilisArgumanlari Coz(string[] args) {
            AcilisArgumanlari a = new AcilisArgumanlari();
            List<string> kalan = new List<string>();
            for (int i = 0; i < args.Length; i++) {
                string s = args[i], d = i + 1 < args.Length ? args[i + 1] : null;
                bool degerli = true;
                switch (s) {
                    // Yeniden açılışta baştan verilenler Kalanlar'a girmez
                    case "--tepsi": a.Tepsi = true; continue;
                    case "--tasindi": a.Tasindi = true; continue;
                    case "--guncellendi-eski": a.GuncellendiEski = d; i++; continue;
                    case "--kuruldu-eski": a.KurulduEski = d; i++; continue;
                    case "--klasor": a.Klasor = d; break;
                    case "--sayfa": a.Sayfa = d; break;
                    case "--sunucu": a.Sunucu = d; break;
                    case "--cihaz": a.CihazAdi = d; break;
                    case "--hedef": a.Hedef = d; break;
                    default:
                        degerli = false;
                        if (s == "--kuru") a.Kuru = true;
                        else if (s == "--kaldir") a.Kaldir = true;
                        else if (s == "--sessiz") a.Sessiz = true;
                        break;
                }
                kalan.Add(s);
                if (degerli && d != null) { kalan.Add(d); i++; }
            }
            a.Kalanlar = kalan.ToArray();
            return a;
        }
    }
}
