using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace NordeLin {
    internal sealed class Ayarlar {
        internal static string Klasor = Kurulum.VeriKlasoru();
        static readonly string[] Anahtarlar = { "SunucuAdresi", "WindowsIleBaslat", "YazmaAcik" };
        static readonly Dictionary<string, string> gomulu = GomuluOku();

        internal string SunucuAdresi = "";
        internal bool WindowsIleBaslat = true, YazmaAcik = true;
        internal bool Yukseltildi;

        internal static bool GomuluVar { get { return gomulu != null; } }
        internal static string VarsayilanSunucu {
            get { string s; return gomulu != null && gomulu.TryGetValue("SunucuAdresi", out s) ? s : ""; }
        }

        static Dictionary<string, string> GomuluOku() {
            using (Stream s = typeof(Ayarlar).Assembly.GetManifestResourceStream("gomulu.ini"))
                return s == null ? null : Oku(new StreamReader(s).ReadToEnd());
        }

        static Dictionary<string, string> Oku(string metin) {
            Dictionary<string, string> d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string satir in metin.Split('\n')) {
                int i = satir.IndexOf('=');
                if (i > 0) d[satir.Substring(0, i).Trim()] = satir.Substring(i + 1).Trim();
            }
            return d;
        }

        static string Dosya { get { return Path.Combine(Klasor, "ayarlar.ini"); } }
        static string GizliDosya { get { return Path.Combine(Klasor, "gizli.dat"); } }

        internal static Ayarlar Yukle() {
            Dictionary<string, string> d = Oku(File.Exists(Dosya) ? File.ReadAllText(Dosya) : "");
            Ayarlar a = new Ayarlar();
            string s; bool b;
            if (d.TryGetValue("SunucuAdresi", out s)) a.SunucuAdresi = s;
            if (d.TryGetValue("WindowsIleBaslat", out s) && bool.TryParse(s, out b)) a.WindowsIleBaslat = b;
            if (d.TryGetValue("YazmaAcik", out s) && bool.TryParse(s, out b)) a.YazmaAcik = b;
            // Eski sürümün dosyasında (ya da hiç dosya yokken) eksik anahtar varsa yeniden yazılır
            a.Yukseltildi = !Anahtarlar.All(d.ContainsKey);
            return a;
        }

        internal void Kaydet() {
            Directory.CreateDirectory(Klasor);
            File.WriteAllText(Dosya, "SunucuAdresi=" + SunucuAdresi + "\r\nWindowsIleBaslat=" + WindowsIleBaslat
                + "\r\nYazmaAcik=" + YazmaAcik + "\r\n");
        }

        internal void WindowsIleBaslatUygula() {
            IKayitDefteri kayit = new HkcuKayitDefteri();
            if (WindowsIleBaslat) Kurulum.CalistirYaz(kayit, Application.ExecutablePath);
            else kayit.Sil(Kurulum.CalistirAnahtari, "NordeLin");
        }

        internal static string GizliOku() {
            if (!File.Exists(GizliDosya)) return null;
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(File.ReadAllBytes(GizliDosya), null, DataProtectionScope.CurrentUser));
        }

        internal static void GizliYaz(string gizli) {
            if (gizli == null) { File.Delete(GizliDosya); return; }
            Directory.CreateDirectory(Klasor);
            File.WriteAllBytes(GizliDosya, ProtectedData.Protect(Encoding.UTF8.GetBytes(gizli), null, DataProtectionScope.CurrentUser));
        }
    }
}
