/*
 * Rewrites listed rainfall station names to a replacement spelling and returns any other name
 * unchanged.
 */
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.IDF_MSMA2 {
    public static class StationCorrection {
        /// <summary>
        /// The switch compares with ordinal, case-sensitive equality, so "kg lalok" or a name with
        /// trailing spaces is returned as given. A null location falls to default and comes back as
        /// null.
        /// </summary>
        public static string CorrectionToLocation(string location) {
            // One call does one lookup: "SK Jenis Keb. Kepong" becomes "SMJK Kepong" and is not
            // mapped again to "SJK Kepong", even though "SMJK Kepong" is itself a key. Only a
            // caller that applies the method again would get the chained result.
            switch (location) {
                case "Sek. Men. Teknik Kuala Krai": return "JPS Kuala Krai";
                case "Simpang Masi K. Sedili": return "Simpang Masai K. Sedili";
                case "Kedah Peak": return "Kedah Perak";
                case "Setor JPS Alor Setar": return "JPS Alor Setar";
                case "Ampang Pudu": return "Ampang Pedu";
                case "Padang Senai": return "Padang Sanai";
                case "Kg Lalok": return "Kg. Lalok";
                case "Kg Jeli, Tanah Merrah": return "Kg. Jeli, Tanah Merah";
                case "Ibu Pejabat JPS (station ID 3116004)": return "Ibu Pejabat JPS (station ID 3116003)";
                case "SMJK Kepong": return "SJK Kepong";
                case "Simpang Pelangi": return "Simpang Pelangai";
                case "Pintu Kaw. Pulau Kertam": return "Pintu Kaw. Pulau Ketam";
                case "Rmh Pam Paya Kangsar": return "Rumah Pam Paya Kangsar";
                case "Kg Sungai Yap": return "Kg. Sungai Yap";
                case "Hulu Tekai Kwsn. B": return "Hulu Tekai Kwsn B";
                case "Kg Merting": return "Kg. Merting";
                case "Gunung Brinchang": return "Gunung Berinchang";
                case "Taliair Air Besar Sg Pinang": return "Tangki Air Besar Sg Pinang";
                case "Rmh Kebajikan P Pinang": return "Rumah Kebajikan P Pinang";
                case "Klinik Bkt Bendera P Pinang": return "Klinik Bkt Bendera";
                case "Lahar Ikan Mati Kepala Batas": return "Lahar Ikan Mati";
                case "Rumah Pam Kubang Haji": return "Rumah Pam Kubang Aji";
                case "Politeknik Ungku Umar": return "Politeknik Ungku Omar";
                case "Bukit Larut Taiping": return "Bkt Larut Taiping";
                case "Jln. Mtg. Buloh Bgn Serai": return "Jln. Mtg. Buloh Bagan Serai";
                case "Dispensari Keroh": return "Dispensari Kroh";
                case "Padang Katong, Kangar": return "Padang Katong";
                case "Pusat Kwln. JPS T Gong": return "Pusat Kwln. JPS T. Gong";
                // Some entries replace the whole name rather than adjust its spelling, such as
                // "RTM Kajang" to "Setor JPS Kajang" and "Sg Rasau Pasir Putih" to "Sg. Petai".
                case "RTM Kajang": return "Setor JPS Kajang";
                case "Setor JPS Tj. Karang": return "Setor JPS Tjg. Karang";
                case "Kg Kalong Tengah": return "Kg. Kalong Tengah";
                case "Kg, Ban Ho, Kemaman": return "Kg. Ban Ho, Kemaman";
                case "Kg Menerong, Hulu Trg": return "Kg. Menerong, Hulu Trg";
                case "Setor JPS K Terengganu": return "Setor JPS K. Terengganu";
                case "Kg Seladang, Hulu Setiu": return "Kg. Seladang, Hulu Setiu";
                case "Kg Bt. Hampar, Setiu": return "Kg. Bt. Hampar, Setiu";
                case "SK Panchor, Setiu Klinik": return "SK Panchor, Setiu";
                case "Kg Raja, Besut": return "Klinik Kg. Raja, Besut";
                case "Sarikei": return "Sarikei DID";
                case "Saratok": return "Saratok DID";
                case "Limbang": return "Limbang DID";
                case "Semonggok": return "Semongok";
                case "Kanowit": return "Kanowit Water Works";
                case "Punah Bah": return "Punan Bah";
                case "Sinua": return "Sinua At Sabah";
                case "Sg Rasau Pasir Putih": return "Sg. Petai";
                case "SK Jenis Keb. Kepong": return "SMJK Kepong";
                case "Sg Simpang Ampat Tangki": return "Sg Simpang Ampat";
                case "SM Jerangau": return "SK Jerangau";
                // Case labels in a C# switch must be distinct, so each source name has exactly one
                // replacement. A corrected name that is not itself a key comes back unchanged on a
                // repeated call.
                default: return location;
            }
        }
    }
}
