using Microsoft.Win32;

namespace NordeLin {
    internal sealed class HkcuKayitDefteri : IKayitDefteri {
        public string Oku(string anahtar, string ad) {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(anahtar))
                return k == null ? null : k.GetValue(ad) as string;
        }

        public void Yaz(string anahtar, string ad, string deger) {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(anahtar)) k.SetValue(ad, deger);
        }

        public void Sil(string anahtar, string ad) {
            if (ad == null) { Registry.CurrentUser.DeleteSubKeyTree(anahtar, false); return; }
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(anahtar, true))
                if (k != null) k.DeleteValue(ad, false);
        }
    }
}
