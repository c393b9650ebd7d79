/*
 * Tests for the updater. Each test runs Guncelleyici against the Python stub server, which
 * advertises a version and serves this test assembly as the new executable. A newer version must
 * replace the exe, keep the old file as .eski and raise KapanmaGerekli. The same version must
 * leave the file untouched and raise nothing.
 */
using System.IO;
using System.Threading;
using Xunit;

namespace NordeLin.Tests {
    public class GuncelleyiciTestleri {
        /// <summary>
        /// The test assembly's own file is the download, so the result can be compared with it byte
        /// for byte.
        /// </summary>
        static readonly string YeniExe = typeof(GuncelleyiciTestleri).Assembly.Location;

        // Runs the updater against the stand-in; true when it asked the program to close
        static bool Guncelle(string exe, string surum) {
            File.WriteAllText(exe, "eski");
            bool kapan = false;
            using (StubSunucu s = new StubSunucu("--surum " + surum + " --exe \"" + YeniExe + "\""))
            using (Guncelleyici g = new Guncelleyici(() => s.Kok, "0.5.8", exe, "--kuru")) {
                g.KapanmaGerekli += (o, e) => kapan = true;
                g.Baslat();
                // The same version never raises the event, so that case waits a fixed 7 s;
                // otherwise it waits up to 20 s for the event.
                if (surum == "0.5.8") Thread.Sleep(7000); else Yardim.Bekle(() => kapan, 20000);
            }
            return kapan;
        }

        [Fact]
        public void YeniSurumIndirilirEskisiSaklanirVeKapanmaIstenir() {
            string exe = Path.Combine(Yardim.Gecici(), "NordeLin.exe");
            Assert.True(Guncelle(exe, "0.5.9"));
            Assert.Equal("eski", File.ReadAllText(exe + ".eski"));
            Assert.Equal(File.ReadAllBytes(YeniExe), File.ReadAllBytes(exe));
        }

        [Fact]
        public void AyniSurumdeHicbirSeyOlmaz() {
            string exe = Path.Combine(Yardim.Gecici(), "NordeLin.exe");
            Assert.False(Guncelle(exe, "0.5.8") || File.Exists(exe + ".eski"));
            Assert.Equal("eski", File.ReadAllText(exe));
        }
    }
}
