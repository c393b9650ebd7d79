using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace NordeLin {
    internal enum YerlesmeKarari { Yerlesme, KaliciyiAc, Yerles }

    internal sealed class YerlesmeOrtami {
        internal string Exe, KaliciKlasor, Masaustu, BaslatMenusu, Sunucu, GomuluSunucu, Surum;
        internal IKayitDefteri Kayit; internal bool WindowsIleBaslat; internal DateTime Bugun;
    }

    internal sealed class YerlesmeSonucu { internal string YeniExe; }

    internal sealed class KaldirmaOrtami { internal IKayitDefteri Kayit; internal Action CalisaniKapat, SunucudaCikis; }

    internal sealed class KaldirmaPlani { internal string Komut; }

    // Kullanıcı başına kurulum, kaldırma kaydı ve kaldırma
    internal static class Kurulum {
        internal const string CalistirAnahtari = @"Software\Microsoft\Windows\CurrentVersion\Run";
        const string KaldirmaAnahtari = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\NordeLin";
        const string Kisayol = "NordeLin.url";

        static bool Altinda(string yol, string klasor) {
            string k = Path.GetFullPath(klasor).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(yol).StartsWith(k, StringComparison.OrdinalIgnoreCase);
        }

        internal static YerlesmeKarari Karar(bool gomuluVar, bool kuru, bool profilVar, string exe, string kaliciKlasor,
                string indirilenler, string temp, bool kaliciExeVar, string kayitliSurum, string surum) {
            if (!gomuluVar || kuru || profilVar || KaliciKlasor.KalicidaMi(exe, kaliciKlasor)
                    || !(Altinda(exe, indirilenler) || Altinda(exe, temp)))
                return YerlesmeKarari.Yerlesme;
            Version v;
            return kaliciExeVar && Version.TryParse(kayitliSurum, out v) && v >= new Version(surum)
                ? YerlesmeKarari.KaliciyiAc : YerlesmeKarari.Yerles;
        }

        internal static void CalistirYaz(IKayitDefteri kayit, string exe) { kayit.Yaz(CalistirAnahtari, "NordeLin", "\"" + exe + "\" --tepsi"); }

        internal static string KayitliSurum(IKayitDefteri kayit) { return kayit.Oku(KaldirmaAnahtari, "DisplayVersion"); }

        internal static void KayitYaz(IKayitDefteri kayit, string exe, string surum, string sunucu, DateTime bugun) {
            string kaldir = "\"" + exe + "\" --kaldir";
            Dictionary<string, string> d = new Dictionary<string, string> {
                { "DisplayName", "NordeLin" }, { "DisplayVersion", surum }, { "Publisher", "NordeLin" },
                { "DisplayIcon", exe }, { "InstallLocation", Path.GetDirectoryName(exe) },
                { "InstallDate", bugun.ToString("yyyyMMdd") }, { "URLInfoAbout", sunucu },
                { "UninstallString", kaldir }, { "QuietUninstallString", kaldir + " --sessiz" } };
            foreach (KeyValuePair<string, string> p in d) kayit.Yaz(KaldirmaAnahtari, p.Key, p.Value);
        }

        internal static YerlesmeSonucu Yerles(YerlesmeOrtami o) {
            Directory.CreateDirectory(o.KaliciKlasor);
            string yeni = KaliciKlasor.KaliciExe(o.KaliciKlasor);
            // Çalışan eski kopya yeniden adlandırılabilir; .eski bir sonraki açılışta silinir
            if (File.Exists(yeni)) { File.Delete(yeni + ".eski"); File.Move(yeni, yeni + ".eski"); }
            File.Copy(o.Exe, yeni);
            foreach (string k in new[] { o.Masaustu, o.BaslatMenusu }) {
                Directory.CreateDirectory(k);
                File.WriteAllText(Path.Combine(k, Kisayol),
                    "[InternetShortcut]\r\nURL=" + new Uri(yeni).AbsoluteUri + "\r\nIconFile=" + yeni + "\r\n");
            }
            if (o.WindowsIleBaslat) CalistirYaz(o.Kayit, yeni);
            KayitYaz(o.Kayit, yeni, o.Surum, string.IsNullOrEmpty(o.Sunucu) ? o.GomuluSunucu : o.Sunucu, o.Bugun);
            return new YerlesmeSonucu { YeniExe = yeni };
        }

        internal static string AcmaArgumanlari(string[] kalanlar, bool tepsi) {
            string s = KaliciKlasor.ArgumanlariBirlestir(kalanlar);
            return tepsi ? (s.Length > 0 ? s + " " : "") + "--tepsi" : s;
        }

        internal static string YeniOrnekArgumanlari(string exe, string[] kalanlar, bool tepsi) {
            string s = AcmaArgumanlari(kalanlar, tepsi);
            return (s.Length > 0 ? s + " " : "") + "--kuruldu-eski \"" + exe + "\"";
        }

        internal static bool IndirilenSilinebilirMi(string eski, string indirilenler, string simdiki) {
            return Altinda(eski, indirilenler)
                && !string.Equals(Path.GetFullPath(eski), Path.GetFullPath(simdiki), StringComparison.OrdinalIgnoreCase);
        }

        // Çalışan kopyaya kapan der ve tek örnek kilidini bırakmasını bekler
        internal static void CalisaniKapat(string mutexAd, string exe, int ms) {
            try { using (EventWaitHandle kapat = EventWaitHandle.OpenExisting(@"Local\NordeLin_Kapat")) kapat.Set(); }
            catch (Exception) { return; } // çalışan örnek yok
            using (Mutex m = new Mutex(false, mutexAd)) {
                try { if (m.WaitOne(ms)) m.ReleaseMutex(); } catch (AbandonedMutexException) { m.ReleaseMutex(); }
            }
        }

        internal static string BaslatMenusuKlasoru() {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Windows", "Start Menu", "Programs");
        }

        internal static string VeriKlasoru() {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NordeLin");
        }

        internal static KaldirmaPlani Kaldir(KaldirmaOrtami o, string exe, string kaliciKlasor, string veriKlasoru, string[] kisayolKlasorleri) {
            o.CalisaniKapat();
            o.SunucudaCikis();
            o.Kayit.Sil(KaldirmaAnahtari, null);
            o.Kayit.Sil(CalistirAnahtari, "NordeLin");
            foreach (string k in kisayolKlasorleri) {
                string yol = Path.Combine(k, Kisayol);
                if (File.Exists(yol)) File.Delete(yol);
            }
            // Bu exe silinecek klasörde olabilir: komut, program kapandıktan sonra çalışsın diye bekler
            return new KaldirmaPlani { Komut = "timeout /t 3 /nobreak >nul & rmdir /s /q \"" + kaliciKlasor
                + "\" & rmdir /s /q \"" + veriKlasoru + "\"" };
        }

        internal static void GizliKomut(string komut) {
            using (Process.Start(new ProcessStartInfo("cmd.exe", "/c " + komut) { UseShellExecute = false, CreateNoWindow = true })) { }
        }

        internal static void SunucudaOturumuKapat(string kok, string gizli, int ms) {
            if (gizli == null) return;
            try {
                HttpWebRequest istek = (HttpWebRequest)WebRequest.Create(kok + "/api/cikis");
                istek.Method = "POST"; istek.Timeout = ms; istek.ContentLength = 0;
                istek.Headers["Authorization"] = "Bearer " + gizli;
                istek.GetResponse().Close();
            } catch (Exception) { } // sunucuya ulaşılamazsa kaldırma yine sürer
        }
    }
}
