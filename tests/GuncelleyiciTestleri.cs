using System.IO;
using System.Threading;
using Xunit;

namespace NordeLin.Tests {
    public class GuncelleyiciTestleri {
        static readonly string YeniExe = typeof(GuncelleyiciTestleri).Assembly.Location;

        [Fact]
        public void YeniSurumIndirilirEskisiSaklanirVeKapanmaIstenir() {
            string exe = Path.Combine(Yardim.Gecici(), "NordeLin.exe");
            File.WriteAllText(exe, "eski");
            bool kapan = false;
            using (StubSunucu s = new StubSunucu("--surum 0.5.9 --exe \"" + YeniExe + "\""))
            using (Guncelleyici g = new Guncelleyici(() => s.Kok, "0.5.8", exe, "--kuru")) {
                g.KapanmaGerekli += (o, e) => kapan = true;
                g.Baslat();
                Yardim.Bekle(() => kapan, 20000);
            }
            Assert.Equal("eski", File.ReadAllText(exe + ".eski"));
            Assert.Equal(File.ReadAllBytes(YeniExe), File.ReadAllBytes(exe));
        }

        [Fact]
        public void AyniSurumdeHicbirSeyOlmaz() {
            string exe = Path.Combine(Yardim.Gecici(), "NordeLin.exe");
            File.WriteAllText(exe, "eski");
            bool kapan = false;
            using (StubSunucu s = new StubSunucu("--exe \"" + YeniExe + "\""))
            using (Guncelleyici g = new Guncelleyici(() => s.Kok, "0.5.8", exe, "--kuru")) {
                g.KapanmaGerekli += (o, e) => kapan = true;
                g.Baslat();
                Thread.Sleep(7000);
            }
            Assert.False(kapan || File.Exists(exe + ".eski"));
            Assert.Equal("eski", File.ReadAllText(exe));
        }
    }
}
