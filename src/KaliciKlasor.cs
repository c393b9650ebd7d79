using System;
using System.IO;
using System.Linq;

namespace NordeLin {
    internal static class KaliciKlasor {
        internal static string VarsayilanKlasor() {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "NordeLin");
        }

        internal static string KaliciExe(string klasor) { return Path.Combine(klasor, "NordeLin.exe"); }

        internal static bool KalicidaMi(string exe, string klasor) {
            return string.Equals(Path.GetFullPath(Path.GetDirectoryName(exe)).TrimEnd(Path.DirectorySeparatorChar),
                Path.GetFullPath(klasor).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        internal static string IndirilenlerKlasoru() {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }

        internal static string MasaustuKlasoru() { return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); }

        // Boş, boşluklu ya da tırnaklı argüman tırnağa alınır; içteki tırnak \" olur
        internal static string ArgumanlariBirlestir(string[] args) {
            return string.Join(" ", args.Select(a => a.Length == 0 || a.IndexOfAny(new[] { ' ', '"' }) >= 0
                ? "\"" + a.Replace("\"", "\\\"") + "\"" : a));
        }
    }
}
