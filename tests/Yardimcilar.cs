/*
 * Shared test helpers. They provide unique temporary folders, a wait that pumps window messages, a
 * base class giving each test its own settings folder, the Python stub server on a free port, and
 * a registry backed by a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Ayarlar.Klasor is static: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NordeLin.Tests {
    static class Yardim {
        internal static string Gecici() {
            // The GUID in "N" form gives each call its own new folder.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "nordelin-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        // Pumps the window's messages while it waits
        internal static void Bekle(Func<bool> kosul, int ms = 8000) {
            // The condition is polled every 50 ms for up to ms milliseconds. Application.DoEvents
            // lets form updates run on the test thread. The final assert checks the condition
            // again, so a timeout fails the test.
            for (Stopwatch s = Stopwatch.StartNew(); !kosul() && s.ElapsedMilliseconds < ms; Thread.Sleep(50)) Application.DoEvents();
            Assert.True(kosul());
        }

        static void Main() { }
    }

    // Each test starts with settings of its own in a new folder
    public abstract class ProfilTesti {
        internal readonly Ayarlar ayarlar;
        internal readonly Yazici yazici;

        protected ProfilTesti() {
            // The static folder is set before loading, so settings and secrets for this test land
            // in the new folder.
            Ayarlar.Klasor = Yardim.Gecici();
            ayarlar = Ayarlar.Yukle();
            yazici = new Yazici(ayarlar);
        }
    }

    // stubs/sunucu.py on a free port
    sealed class StubSunucu : IDisposable {
        readonly Process islem;
        internal readonly string Kok;

        internal StubSunucu(string secenekler = "") {
            // Port 0 lets the system choose a free port; the listener is stopped right after so
            // the script can bind it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start(); int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(d, "stubs"))) d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
            islem = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(d, "stubs", "sunucu.py") + "\" " + port + " " + secenekler) { UseShellExecute = false });
            Kok = "http://localhost:" + port;
            // The constructor returns only once a TCP connection to the port succeeds.
            Yardim.Bekle(() => { try { new TcpClient("localhost", port).Close(); return true; } catch (SocketException) { return false; } });
        }

        internal string Iste(string yol, string govde = null) {
            // Without a body this is a GET; with one, UploadString sends a POST.
            using (WebClient w = new WebClient()) return govde == null ? w.DownloadString(Kok + yol) : w.UploadString(Kok + yol, govde);
        }

        public void Dispose() { islem.Kill(); islem.WaitForExit(); }
    }

    sealed class SozlukKayit : IKayitDefteri {
        /// <summary>
        /// Keys are the registry key and value name joined by '|'.
        /// </summary>
        internal readonly Dictionary<string, string> D = new Dictionary<string, string>();
        public string Oku(string anahtar, string ad) { string d; return D.TryGetValue(anahtar + "|" + ad, out d) ? d : null; }
        public void Yaz(string anahtar, string ad, string deger) { D[anahtar + "|" + ad] = deger; }
        public void Sil(string anahtar, string ad) {
            // Removal matches by prefix, so an empty name removes every value under the key. The
            // keys are copied first because a dictionary cannot change while being enumerated.
            foreach (string k in D.Keys.Where(k => k.StartsWith(anahtar + "|" + ad)).ToList()) D.Remove(k);
        }
    }
}
