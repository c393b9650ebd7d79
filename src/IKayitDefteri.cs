namespace NordeLin {
    internal interface IKayitDefteri {
        string Oku(string anahtar, string ad);
        void Yaz(string anahtar, string ad, string deger);
        // ad null ise anahtarın tamamı silinir
        void Sil(string anahtar, string ad);
    }
}
