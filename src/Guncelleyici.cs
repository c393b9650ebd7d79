using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace NordeLin {
    // Sunucudaki yeni sürümü indirir, exe'yi değiştirir ve yenisini açar
    internal sealed class Guncelleyici : IDisposable {
        const int IlkBeklemeMs = 5000, AralikMs = 4 * 60 * 60 * 1000;
        readonly Func<string> kok;
        readonly string surum, exe, argumanlar;
        readonly Timer zamanlayici;
        SynchronizationContext baglam;
        internal event EventHandler KapanmaGerekli;

        internal Guncelleyici(Func<string> kok, string surum, string exe, string argumanlar) {
            this.kok = kok; this.surum = surum; this.exe = exe; this.argumanlar = argumanlar;
            zamanlayici = new Timer(_ => Denetle());
        }

        internal void Baslat() {
            // KapanmaGerekli arayüz iş parçacığında çalışır
            baglam = SynchronizationContext.Current;
            zamanlayici.Change(IlkBeklemeMs, AralikMs);
        }

        void Denetle() {
            try {
                string k = kok();
                using (WebClient w = new WebClient()) {
                    if (new Version(w.DownloadString(k + "/api/surum").Trim()) <= new Version(surum)) return;
                    w.DownloadFile(k + "/indir", exe + ".yeni");
                }
                if (File.Exists(exe + ".eski")) File.Delete(exe + ".eski");
                File.Move(exe, exe + ".eski");
                File.Move(exe + ".yeni", exe);
                using (Process.Start(new ProcessStartInfo(exe, (argumanlar ?? Program.YenidenAcmaArgumanlari()) + " --guncellendi-eski " + surum)
                    { WorkingDirectory = Path.GetDirectoryName(exe) })) { }
                zamanlayici.Change(Timeout.Infinite, Timeout.Infinite);
                if (baglam != null) baglam.Post(_ => Kapan(), null); else Kapan();
            } catch (Exception) { } // bir sonraki denetimde yeniden denenir
        }

        void Kapan() { if (KapanmaGerekli != null) KapanmaGerekli(this, EventArgs.Empty); }

        public void Dispose() { zamanlayici.Dispose(); }
    }
}
