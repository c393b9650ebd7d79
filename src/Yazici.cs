using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace NordeLin {
    // Telefondan gelen parçaları etkin pencereye yazar
    internal sealed class Yazici {
        readonly Ayarlar ayarlar;
        string hedef;
        internal bool Kuru;

        internal Yazici(Ayarlar ayarlar) { this.ayarlar = ayarlar; }

        internal bool Acik {
            get { return ayarlar.YazmaAcik; }
            set { ayarlar.YazmaAcik = value; ayarlar.Kaydet(); }
        }

        internal void GelistirmeHedef(string yol) { hedef = yol; }

        internal void Yaz(Parca parca) {
            if (!Acik) return;
            // SendKeys'in özel karakterleri {} içinde düz yazılır
            string s = parca.Tus != null ? "{" + parca.Tus + "}" : Regex.Replace(parca.Metin ?? "", @"[+^%~(){}\[\]]", "{$0}");
            if (!Kuru) SendKeys.SendWait(s);
            else if (hedef != null) File.AppendAllText(hedef, s);
        }
    }
}
