/*
 * Starts the Windows Forms application: it parses start-up arguments, may move this copy into a
 * permanent folder or hand off to an installed copy, and otherwise runs a single instance guarded
 * by a named mutex. A second launch does not open another window; it sets a named event that the
 * running instance listens for. A separate named close event lets another instance ask this one to
 * exit. Uninstall mode skips all of this and runs the removal path. In Main, argument parsing and
 * the folder override come before self-placement, which comes before taking the mutex, loading
 * settings and running the message loop.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

namespace NordeLin {
    static class Program {
        /// <summary>
        /// Holds the arguments left after AcilisArgumanlari.Coz. Main replaces it, and
        /// YenidenAcmaArgumanlari reads it.
        /// </summary>
        internal static string[] Argumanlar = new string[0]; // argümanlar
        const string MutexAd = @"Local\NordeLin";
        const string GosterAd = @"Local\NordeLin_Goster";
        /// <summary>
        /// Timeouts in milliseconds: 20 s for a relaunched instance to get the mutex, 10 s to close
        /// a running copy, and 5 s for the server logout during uninstall.
        /// </summary>
        const int TasindiBeklemeMs = 20000;
        const int KapatBeklemeMs = 10000;
        const int KaldirmaSunucuMs = 5000;
        public static string GuncellendiEskiSurum = null;
        /// <summary>
        /// Path of the copy this one was installed from, taken from the arguments. It is deleted
        /// later only if Kurulum allows it.
        /// </summary>
        public static string KurulduEskiExe = null;
        public static Guncelleyici Guncelleyici { get; private set; }

        // Yeniden açılışta kullanılacak komut satırı: kalan argümanlar
        // ve --tasindi bayrağı.
        internal static string YenidenAcmaArgumanlari() {
            string kalanlar = KaliciKlasor.ArgumanlariBirlestir(Argumanlar);
            // Remaining arguments "a b" give "a b --tasindi". With no remaining arguments the
            // result is just "--tasindi". The flag makes the new instance wait for the mutex in
            // Main.
            return (kalanlar.Length > 0 ? kalanlar + " " : "") + "--tasindi";
        }

        [STAThread]
        static void Main(string[] args) {
            AcilisArgumanlari aa = AcilisArgumanlari.Coz(args);
            // The device name override is honoured only when aa.Kuru is set.
            if (aa.Kuru && !string.IsNullOrEmpty(aa.CihazAdi)) Motor.GelistirmeCihazAdi = aa.CihazAdi;
            GuncellendiEskiSurum = aa.GuncellendiEski;
            KurulduEskiExe = aa.KurulduEski;
            Argumanlar = aa.Kalanlar;
            // Uninstall returns before any mutex is taken, so it can run while an instance is
            // active. Kaldir closes that instance itself.
            if (aa.Kaldir) { Kaldir(aa.Sessiz); return; }
            // The folder must be set before KendiligindenYerles, because its decision depends on
            // whether a folder was given.
            if (!string.IsNullOrEmpty(aa.Klasor)) Ayarlar.Klasor = aa.Klasor;
            if (KendiligindenYerles(aa)) return;
            bool acik;
            Mutex tekOrnek = new Mutex(true,
                aa.Kuru ? @"Local\NordeLin.kuru." + Guid.NewGuid().ToString("N") : MutexAd, out acik);
            // A relaunched copy waits up to 20 s for the previous owner to let go. A mutex
            // abandoned by an exited owner counts as acquired.
            if (!acik && aa.Tasindi) { try { acik = tekOrnek.WaitOne(TasindiBeklemeMs); } catch (AbandonedMutexException) { acik = true; } }
            // The running instance is asked to show itself. This copy exits even if no event could
            // be set.
            if (!acik) { GosterIsaretle(); return; }
            EskiSurumuSil(Application.ExecutablePath + ".eski");
            // The copy that was installed from is deleted only when Kurulum.IndirilenSilinebilirMi
            // approves it against the downloads folder and the current path.
            if (KurulduEskiExe != null && Kurulum.IndirilenSilinebilirMi(KurulduEskiExe, KaliciKlasor.IndirilenlerKlasoru(), Application.ExecutablePath))
                EskiSurumuSil(KurulduEskiExe);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Ayarlar ayarlar = Ayarlar.Yukle();
            // An address given on the command line is checked and saved before anything reads the
            // server setting.
            if (aa.Sunucu != null) SunucuAdresiniUygula(ayarlar, aa.Sunucu);
            // When loading reports Yukseltildi, the settings are written back. A failed save is
            // ignored so start-up continues.
            if (!aa.Kuru && ayarlar.Yukseltildi) { try { ayarlar.Kaydet(); } catch { } }
            if (!aa.Kuru && ayarlar.WindowsIleBaslat) { try { ayarlar.WindowsIleBaslatUygula(); } catch { } }
            // The registry entry is written only for a normal run without a folder override, with
            // GomuluVar set, from an exe inside the default permanent folder.
            if (!aa.Kuru && string.IsNullOrEmpty(aa.Klasor) && Ayarlar.GomuluVar
                    && KaliciKlasor.KalicidaMi(Application.ExecutablePath, KaliciKlasor.VarsayilanKlasor()))
                try { Kurulum.KayitYaz(new HkcuKayitDefteri(), Application.ExecutablePath, "0.5.8", Ayarlar.VarsayilanSunucu, DateTime.Now); } catch { }
            Yazici yazici = new Yazici(ayarlar);
            yazici.Kuru = aa.Kuru;
            if (aa.Kuru && !string.IsNullOrEmpty(aa.Hedef)) yazici.GelistirmeHedef(aa.Hedef);
            Motor motor = new Motor(ayarlar, yazici);
            if (aa.Kuru) motor.TarayicidaAc = u => true; // arayüz geliştirmede sekme açılmaz
            var form = new AnaForm(ayarlar, motor, yazici, aa.Tepsi);
            if (aa.Kuru && !string.IsNullOrEmpty(aa.Sayfa)) form.GelistirmeSayfasi(aa.Sayfa);

            // Otomatik güncelleme (kurulu kopyada — taşınabilir modun oto kuruluşu yok)
            if (!aa.Kuru && string.IsNullOrEmpty(aa.Klasor)) {
                // The lambda reads the server root when it is called, not at construction, so
                // later address changes reach the updater.
                Guncelleyici = new Guncelleyici(() => SunucuKoku(ayarlar), motor.Surum,
                    Application.ExecutablePath, null);
                // An updater request to shut down ends the message loop, which then lets Main
                // dispose the updater and release the mutex.
                Guncelleyici.KapanmaGerekli += (s, e) => Application.Exit();
            }

            // Başka örneklerden gelen göster/kapat isteklerini dinler
            EventWaitHandle goster = new EventWaitHandle(false, EventResetMode.AutoReset, GosterAd);
            // Both events are auto-reset, so each Set wakes one wait exactly once. The show event
            // uses the same name that GosterIsaretle opens from other instances.
            EventWaitHandle kapat = new EventWaitHandle(false, EventResetMode.AutoReset, @"Local\NordeLin_Kapat");
            var arkaPlan = new Thread(delegate() {
                WaitHandle[] olaylar = new WaitHandle[] { goster, kapat };
                while (true) {
                    int i;
                    // Index 0 means show and 1 means close. Any exception from the wait ends the
                    // listener.
                    try { i = WaitHandle.WaitAny(olaylar); } catch { break; }
                    if (i == 1) {
                        // Başka bir örnek açılıyor — bu örnek çalışmayı bırakır
                        try { form.BeginInvoke(new Action(() => Application.Exit())); } catch { }
                        break;
                    }
                    try { form.BeginInvoke(new Action(form.BaskaOrnekGeldi)); } catch { }
                }
            });
            // As a background thread it does not keep the process alive after Application.Run
            // returns.
            arkaPlan.IsBackground = true;
            arkaPlan.Start();

            motor.Baslat();
            if (Guncelleyici != null) Guncelleyici.Baslat();
            Application.Run(form);
            if (Guncelleyici != null) Guncelleyici.Dispose();
            try { tekOrnek.ReleaseMutex(); } catch { }
            // Keeps the mutex object reachable until this point, so it cannot be collected during
            // the run and give up ownership.
            GC.KeepAlive(tekOrnek);
        }

        // Açılışta kopyayı gerekirse kalıcı klasöre yerleştirir ya da kalıcı
        // kopyayı açar; bu örneğin kapanması gerekiyorsa true döner.
        static bool KendiligindenYerles(AcilisArgumanlari aa) {
            Mutex yerlesmeKilidi = null;
            bool kilitli = false;
            try {
                string exe = Application.ExecutablePath;
                string klasor = KaliciKlasor.VarsayilanKlasor();
                string yeniExe = KaliciKlasor.KaliciExe(klasor);
                IKayitDefteri kayit = new HkcuKayitDefteri();
                // The decision uses the embedded config flag, aa.Kuru, the folder override, the
                // current and permanent paths, the downloads and temp folders, whether the
                // permanent exe exists, and the registered version compared with "0.5.8".
                YerlesmeKarari karar = Kurulum.Karar(Ayarlar.GomuluVar, aa.Kuru,
                    !string.IsNullOrEmpty(aa.Klasor), exe, klasor,
                    KaliciKlasor.IndirilenlerKlasoru(), Path.GetTempPath(),
                    File.Exists(yeniExe), Kurulum.KayitliSurum(kayit), "0.5.8");
                // Yerlesme means no placement is needed, so Main continues in this copy.
                if (karar == YerlesmeKarari.Yerlesme) return false;
                // A running instance is signalled first. If there is none, the permanent copy is
                // started. If both fail, false lets this copy run.
                if (karar == YerlesmeKarari.KaliciyiAc)
                    return GosterIsaretle() || Baslat(yeniExe,
                        Kurulum.AcmaArgumanlari(aa.Kalanlar, aa.Tepsi));
                // Yer değiştirme aşamasına giren tek bir örnek vardır
                yerlesmeKilidi = new Mutex(false, @"Local\NordeLin_Yerlesme");
                // WaitOne(0) tries once without blocking. An abandoned lock counts as owned.
                try { kilitli = yerlesmeKilidi.WaitOne(0); }
                catch (AbandonedMutexException) { kilitli = true; }
                if (!kilitli) return true; // aday zaten taşınıyor
                Ayarlar ayarlar = Ayarlar.Yukle();
                // The running copy is closed before its files are replaced.
                Kurulum.CalisaniKapat(MutexAd, yeniExe, KapatBeklemeMs);
                YerlesmeSonucu sonuc = Kurulum.Yerles(new YerlesmeOrtami {
                    Exe = exe, KaliciKlasor = klasor,
                    Masaustu = KaliciKlasor.MasaustuKlasoru(),
                    BaslatMenusu = Kurulum.BaslatMenusuKlasoru(),
                    Kayit = kayit,
                    WindowsIleBaslat = ayarlar.WindowsIleBaslat,
                    Sunucu = ayarlar.SunucuAdresi,
                    GomuluSunucu = Ayarlar.VarsayilanSunucu,
                    Surum = "0.5.8", Bugun = DateTime.Now });
                // If the new copy fails to start, false keeps this copy running instead of leaving
                // nothing open.
                return Baslat(sonuc.YeniExe,
                    Kurulum.YeniOrnekArgumanlari(exe, aa.Kalanlar, aa.Tepsi));
            } catch (Exception) { return false;
            } finally { if (yerlesmeKilidi != null) { if (kilitli) { try { yerlesmeKilidi.ReleaseMutex(); } catch { } } yerlesmeKilidi.Dispose(); } }
        }

        // NordeLin'u bu bilgisayardan çıkarır ve kaldırma komutunu gizlice çalıştırır.
        static void Kaldir(bool sessiz) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form sahip = null;
            try {
                // Onay penceresi görünmez bir sahip pencereye bağlanır.
                if (!sessiz) {
                    sahip = GorunmezSahip();
                    // Declining returns before anything is removed.
                    if (!OnayPenceresi.Sor(sahip, "NordeLin’u kaldır",
                        "NordeLin bu bilgisayardan kaldırılsın mı? Hesabınız, telefonunuz ve paneliniz etkilenmez.",
                        "Kaldır", "Vazgeç"))
                        return;
                }
                string exe = Application.ExecutablePath;
                Ayarlar ayarlar = Ayarlar.Yukle();
                // Kurulum.Kaldir gets callbacks to close the running copy and to log out on the
                // server with the stored secret within 5 s.
                KaldirmaPlani plan = Kurulum.Kaldir(new KaldirmaOrtami {
                    Kayit = new HkcuKayitDefteri(),
                    CalisaniKapat = () => Kurulum.CalisaniKapat(MutexAd, exe, KapatBeklemeMs),
                    SunucudaCikis = () => Kurulum.SunucudaOturumuKapat(
                        SunucuKoku(ayarlar), Ayarlar.GizliOku(), KaldirmaSunucuMs)
                }, exe, KaliciKlasor.VarsayilanKlasor(), Kurulum.VeriKlasoru(),
                   new string[] { KaliciKlasor.MasaustuKlasoru(), Kurulum.BaslatMenusuKlasoru() });
                if (sahip != null) MessageBox.Show(sahip, "NordeLin kaldırıldı.",
                    "NordeLin", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The plan's command runs last, after the message box, and its failure is ignored.
                try { Kurulum.GizliKomut(plan.Komut); } catch { }
            } finally {
                if (sahip != null) sahip.Dispose();
            }
        }

        /// <summary>
        /// A shown 1x1, fully transparent, topmost window with no taskbar entry, so the dialogs
        /// have a foreground owner centred on screen.
        /// </summary>
        static Form GorunmezSahip() {
            Form f = new Form();
            f.ShowInTaskbar = false;
            f.FormBorderStyle = FormBorderStyle.None;
            f.StartPosition = FormStartPosition.CenterScreen;
            f.Size = new Size(1, 1);
            f.Opacity = 0;
            f.TopMost = true;
            f.Show();
            return f;
        }

        /// <summary>
        /// True means the named event existed and was set. False means no instance is listening.
        /// </summary>
        static bool GosterIsaretle() {
            try {
                using (EventWaitHandle olay = EventWaitHandle.OpenExisting(GosterAd))
                    olay.Set();
                return true;
            } catch (Exception) { return false; } // çalışan örnek yok
        }

        // Verilen kopyayı o kopyanın kendi klasöründe açar
        static bool Baslat(string exe, string argumanlar) {
            try {
                ProcessStartInfo bilgi = new ProcessStartInfo(exe, argumanlar);
                // Runs the exe from its own folder through the shell. The process handle is
                // released at once, and any start failure returns false.
                bilgi.WorkingDirectory = Path.GetDirectoryName(exe);
                bilgi.UseShellExecute = true;
                using (Process.Start(bilgi)) { }
                return true;
            } catch (Exception) { return false; }
        }

        internal static string SunucuKoku(Ayarlar ayarlar) {
            string a = ayarlar.SunucuAdresi;
            if (a == null || a.Trim().Length == 0) a = Ayarlar.VarsayilanSunucu;
            return a.Trim().TrimEnd('/');
        }

        // Eski sürüm dosyasını arka planda, birkaç denemeyle siler
        static void EskiSurumuSil(string yol) {
            if (!File.Exists(yol)) return;
            Thread t = new Thread(delegate() {
                // Up to five attempts one second apart, about 5 s in all, then it gives up
                // silently.
                for (int i = 0; i < 5; i++) {
                    try { File.Delete(yol); return; } catch (Exception) { }
                    Thread.Sleep(1000);
                }
            });
            t.IsBackground = true; t.Start();
        }

        static void SunucuAdresiniUygula(Ayarlar ayarlar, string adres) {
            string a = (adres ?? "").Trim().TrimEnd('/');
            Uri u;
            bool ok = Uri.TryCreate(a, UriKind.Absolute, out u);
            bool yerel = ok && (u.Host == "localhost" || u.Host == "127.0.0.1");
            if (!ok || (u.Scheme != Uri.UriSchemeHttps && !(u.Scheme == Uri.UriSchemeHttp && yerel)
                    || u.Query != "" || u.Fragment != "")) {
                MessageBox.Show("Sunucu adresi geçersiz: " + adres +
                    "\n\nYalnız https:// ile başlayan adres kabul edilir (bilgisayarın kendisinde http://localhost). Kayıtlı adres kullanılacak: " +
                    ayarlar.SunucuAdresi, "NordeLin", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // An unchanged address is not saved again.
            if (ayarlar.SunucuAdresi == a) return;
            ayarlar.SunucuAdresi = a;
            ayarlar.Kaydet();
        }
    }
}
