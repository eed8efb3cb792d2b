/*
 * Holds the spellings of Malaysian urban centre names as shared static strings.
 * StatesInMalaysia.ContainsCity lower-cases both its input and each of these values and compares
 * them exactly, so the text here decides which inputs map to a state: "alor setar" matches
 * AlorStar, while "Alor Star" or a name with an extra space matches nothing.
 */
namespace DALSARIO.PondCAD.Engine.IDF {
    /// <summary>
    /// The fields are static readonly rather than const, so they are read at run time and cannot
    /// serve as switch case labels. Each one is checked in exactly one branch of ContainsCity, so a
    /// value edited or added here needs a matching branch there.
    /// </summary>
    public static class CitiesInMalaysia {
        public static readonly string Kangar = "Kangar";
        public static readonly string AlorStar = "Alor Setar";
        public static readonly string Penang = "Penang";
        public static readonly string Ipoh = "Ipoh";
        public static readonly string BaganSerai = "Bagan Serai";
        public static readonly string TelukIntan = "Teluk Intan";
        public static readonly string KualaKangsar = "Kuala Kangsar";
        public static readonly string Setiawan = "Setiawan";
        public static readonly string KualaKubuBahru = "Kuala Kubu Bahru";
        public static readonly string ShahAlam = "Shah Alam";
        public static readonly string KualaLumpur = "Kuala Lumpur";
        public static readonly string Malacca = "Malacca";
        public static readonly string Seremban = "Seremban";
        public static readonly string KualaPilah = "Kuala Pilah";
        public static readonly string Kluang = "Kluang";
        public static readonly string Mersing = "Mersing";
        public static readonly string BatuPahat = "Batu Pahat";
        public static readonly string JohorBahru = "Johor Bahru";
        public static readonly string Segamat = "Segamat";
        public static readonly string Raub = "Raub";
        public static readonly string CameronHighland = "Cameron Highland";
        public static readonly string Kuantan = "Kuantan";
        public static readonly string Temerloh = "Temerloh";
        public static readonly string KualaDungun = "Kuala Dungun";
        public static readonly string KualaTerengganu = "Kuala Terengganu";
        public static readonly string KotaBahru = "Kota Bahru";
        public static readonly string GuaMusang = "Gua Musang";
        public static readonly string KotaKinabalu = "Kota Kinabalu";
        public static readonly string Sandakan = "Sandakan";
        public static readonly string Tawau = "Tawau";
        public static readonly string Kuamut = "Kuamut";
        public static readonly string Simanggang = "Simanggang";
        public static readonly string Sibu = "Sibu";
        public static readonly string Bintulu = "Bintulu";
        public static readonly string Kapit = "Kapit";
        public static readonly string Kuching = "Kuching";
        public static readonly string Miri = "Miri";
    }
}
