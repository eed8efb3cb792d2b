/*
 * Maps a city name from CitiesInMalaysia to the name of its state or territory through a chain of
 * case-insensitive comparisons.
 */
namespace DALSARIO.PondCAD.Engine.IDF {

    /// <summary>
    /// The state names are the values ContainsCity returns; each of the fourteen is returned by at
    /// least one branch.
    /// </summary>
    public static class StatesInMalaysia {
        public static readonly string Perlis = "Perlis";
        public static readonly string Kedah = "Kedah";
        public static readonly string PPinang = "Pulau Pinang";
        public static readonly string Perak = "Perak";
        public static readonly string Selangor = "Selangor";
        public static readonly string Negeri9 = "Negeri Sembilan";
        public static readonly string Melaka = "Melaka";
        public static readonly string Johor = "Johor";
        public static readonly string Kelantan = "Kelantan";
        public static readonly string Terengganu = "Terengganu";
        public static readonly string Pahang = "Pahang";
        public static readonly string Sabah = "Sabah";
        public static readonly string Sarawak = "Sarawak";
        public static readonly string Federal = "Federal Territory";

        /// <summary>
        /// Lower-cases the input and each city using the current culture and compares them exactly,
        /// returning the state of the first match. Each city appears in one branch only, so the
        /// order of the checks does not change the result. Example: "KUALA LUMPUR" returns "Federal
        /// Territory", while "Kuala  Lumpur" with two spaces, or an unlisted town, returns the
        /// empty string. A null argument throws NullReferenceException at the first ToLower.
        /// </summary>
        public static string ContainsCity(string city) {
            if (city.ToLower() == CitiesInMalaysia.Kangar.ToLower())
                return Perlis;
            if (city.ToLower() == CitiesInMalaysia.AlorStar.ToLower())
                return Kedah;
            if (city.ToLower() == CitiesInMalaysia.Penang.ToLower())
                return PPinang;
            // Several cities share a state, so each state's cities are joined in one condition
            // with ||.
            if (city.ToLower() == CitiesInMalaysia.Ipoh.ToLower()||
                city.ToLower() == CitiesInMalaysia.BaganSerai.ToLower() ||
                city.ToLower() == CitiesInMalaysia.KualaKangsar.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Setiawan.ToLower() ||
                city.ToLower() == CitiesInMalaysia.TelukIntan.ToLower())
                return Perak;
            if (city.ToLower() == CitiesInMalaysia.KualaKubuBahru.ToLower() ||
                city.ToLower() == CitiesInMalaysia.ShahAlam.ToLower())
                return Selangor;
            if (city.ToLower() == CitiesInMalaysia.KualaPilah.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Seremban.ToLower())
                return Negeri9;
            // The city constant is Malacca, while the returned state is spelled Melaka.
            if (city.ToLower() == CitiesInMalaysia.Malacca.ToLower())
                return Melaka;
            if (city.ToLower() == CitiesInMalaysia.BatuPahat.ToLower() ||
                city.ToLower() == CitiesInMalaysia.JohorBahru.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Mersing.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Segamat.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Kluang.ToLower())
                return Johor;
            if (city.ToLower() == CitiesInMalaysia.KotaBahru.ToLower() ||
                city.ToLower() == CitiesInMalaysia.GuaMusang.ToLower())
                return Kelantan;
            if (city.ToLower() == CitiesInMalaysia.KualaTerengganu.ToLower() ||
                city.ToLower() == CitiesInMalaysia.KualaDungun.ToLower())
                return Terengganu;
            if (city.ToLower() == CitiesInMalaysia.Temerloh.ToLower() ||
                city.ToLower() == CitiesInMalaysia.CameronHighland.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Kuantan.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Raub.ToLower())
                return Pahang;
            // Kuala Lumpur is the only city mapped to the federal territory entry.
            if (city.ToLower() == CitiesInMalaysia.KualaLumpur.ToLower())
                return Federal;
            if (city.ToLower() == CitiesInMalaysia.KotaKinabalu.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Kuamut.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Sandakan.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Tawau.ToLower())
                return Sabah;
            if (city.ToLower() == CitiesInMalaysia.Simanggang.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Miri.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Kuching.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Bintulu.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Sibu.ToLower() ||
                city.ToLower() == CitiesInMalaysia.Kapit.ToLower())
                return Sarawak;
            // An unknown city yields the empty string, not an exception, so callers test for that
            // value.
            return "";
        }
    }
}
