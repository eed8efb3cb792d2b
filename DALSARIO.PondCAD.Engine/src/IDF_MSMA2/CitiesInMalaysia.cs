/*
 * Defines one static class whose public static readonly string fields each hold the display name
 * of one rain gauge station. The class has no methods or logic. The fields are static readonly
 * rather than const, so they are set when the class is first used and cannot be used as switch
 * case labels or attribute arguments. Code that needs one of these names must compare the value at
 * run time. Field names are shortened identifiers and do not always follow the casing, spacing or
 * punctuation of their text, so any matching must rely on the value and not the field name.
 */
namespace DALSARIO.PondCAD.Engine.IDF_MSMA2
{
    /// <summary>
    /// Holds the display names of the rain gauge stations. StatesInMalaysia compares against these
    /// values ignoring case, so editing one here changes which input strings map to a state.
    /// </summary>
    public static class CitiesInMalaysia
    {
        /// <summary>
        /// Names are grouped roughly by state: Johor first, then Kedah, Kelantan, Federal, Melaka,
        /// Negeri Sembilan, Pahang, Pulau Pinang, Perak, Perlis, Selangor and Terengganu.
        /// </summary>
        public static readonly string StorJpsJohorBahru = "Stor JPS Johor Bahru";
        /// <summary>
        /// Abbreviations with periods, such as "Kem.", are part of the stored text, so input that
        /// drops the period or changes the spacing is a different string from this value.
        /// </summary>
        public static readonly string PusatKemPekanNenas = "Pusat Kem. Pekan Nenas";
        public static readonly string JohorSilica = "Johor Silica";
        public static readonly string BalaiPolisKgSeelong = "Balai Polis Kg Seelong";
        public static readonly string SMBukitBesar = "SM Bukit Besar";
        /// <summary>
        /// The Johor Bahru field above is written "Stor JPS" while this one is written "Setor JPS".
        /// Input such as "Stor JPS Batu Pahat" is therefore not equal to this value.
        /// </summary>
        public static readonly string SetorJPSBatuPahat = "Setor JPS Batu Pahat";
        public static readonly string LadangUluRemis = "Ladang Ulu Remis";
        public static readonly string SimpangMasaiKSedili = "Simpang Masai K. Sedili";
        public static readonly string EmpSemberong = "Emp. Semberong";
        public static readonly string PintuKawTgAgas = "Pintu Kaw. Tg. Agas";
        public static readonly string JPSKluang = "JPS Kluang";
        public static readonly string LadangChanWing = "Ladang Chan Wing";
        public static readonly string LadangKekayaan = "Ladang Kekayaan";
        public static readonly string IbuBekalanKahang = "Ibu Bekalan Kahang";
        public static readonly string JalanKluangMersing = "Jalan Kluang Mersing";
        public static readonly string LadangLabis = "Ladang Labis";
        public static readonly string RmhTapisSegamat = "Rmh. Tapis Segamat";
        public static readonly string KgPetaHuluSgEndau = "Kg Peta Hulu Sg Endau";
        public static readonly string SetorJPSEndau = "Setor JPS Endau";
        /// <summary>
        /// The comma and the period after "Bt" are both part of this value. Input that has been
        /// split on commas or stripped of punctuation gives pieces that equal neither this field
        /// nor any other here.
        /// </summary>
        public static readonly string Bt27JalanBaling = "Bt. 27, Jalan Baling";
        public static readonly string KedahPeak = "Kedah Peak";
        public static readonly string KlinikJeniang = "Klinik Jeniang";
        public static readonly string Bt61JalangBaling = "Bt. 61, Jalang Baling";
        public static readonly string SetorJPSAlorSetar = "Setor JPS Alor Setar";
        public static readonly string KompleksRumahMuda = "Kompleks Rumah Muda";
        /// <summary>
        /// Some names are stored without spaces, such as "KualaNerang", "KgAring" and
        /// "PoliteknikUngkuUmar". Input must match that exact form to be found.
        /// </summary>
        public static readonly string KualaNerang = "KualaNerang";
        public static readonly string AmpangPadu = "Ampang Padu";
        public static readonly string PadangSenai = "Padang Senai";
        /// <summary>
        /// Single-word values such as this one, Chabai and Gob have no place qualifier. Only the
        /// bare word itself equals them, so text with anything added, such as "Brook Station", does
        /// not.
        /// </summary>
        public static readonly string Brook = "Brook";
        public static readonly string GunungGagau = "Gunung Gagau";
        public static readonly string GuaMusang = "Gua Musang";
        public static readonly string Chabai = "Chabai";
        public static readonly string KgAring = "KgAring";
        public static readonly string BalaiPolisBertam = "Balai Polis Bertam";
        public static readonly string Gob = "Gob";
        public static readonly string Dabong = "Dabong";
        public static readonly string KgLalok = "Kg Lalok";
        public static readonly string JPSKualaKrai = "JPS Kuala Krai";
        public static readonly string KgJeliTanahMerrah = "Kg Jeli, Tanah Merrah";
        public static readonly string KgDurianDaunLawang = "Kg Durian Daun Lawang";
        public static readonly string JPSMachang = "JPS Machang";
        public static readonly string SgRasauPasirPutih = "Sg Rasau Pasir Putih";
        public static readonly string RumahKastamRantauPjg = "Rumah Kastam Rantau Pjg";
        public static readonly string SetorJPSKotaBharu = "Setor JPS Kota Bharu";
        public static readonly string PuchongDropKLumpur = "Puchong Drop, K Lumpur";
        /// <summary>
        /// This value and the next share the text "Ibu Pejabat JPS" and differ only in the station
        /// number inside the parentheses. Input of "Ibu Pejabat JPS" alone equals neither value,
        /// and the full parenthesised suffix must be present to tell the two stations apart.
        /// </summary>
        public static readonly string IbuPejabatJPS3116003 = "Ibu Pejabat JPS (station ID 3116003)";
        public static readonly string IbuPejabatJPS3116004 = "Ibu Pejabat JPS (station ID 3116004)";
        public static readonly string SKTamanMaluri = "SK Taman Maluri";
        public static readonly string LadangEdinburgh = "Ladang Edinburgh";
        /// <summary>
        /// This value writes "Kg." with a period, while most other village names here write "Kg"
        /// without one. Input must use the exact form of the field it is meant to equal.
        /// </summary>
        public static readonly string KgSungaiTua = "Kg. Sungai Tua";
        public static readonly string SKJenisKebKepong = "SK Jenis Keb. Kepong";
        /// <summary>
        /// IbuBekKM16Gombak and IbuBekKM11Gombak hold distinct text. The two fields therefore
        /// match different input, and a lookup can tell them apart.
        /// </summary>
        public static readonly string IbuBekKM16Gombak = "Ibu Bek. KM16, Gombak";
        public static readonly string EmpGentingKelang = "Emp. Genting Kelang";
        public static readonly string IbuBekKM11Gombak = "Ibu Bek. KM11, Gombak";
        public static readonly string KgKualaSelehHKlg = "Kg. Kuala Seleh, H. Klg";
        public static readonly string KgKerdasGombak = "Kg. Kerdas, Gombak";
        public static readonly string AirTerjunSgBatu = "Air Terjun Sg. Batu";
        public static readonly string GentingSempah = "Genting Sempah";
        public static readonly string BukitSebukor = "Bukit Sebukor";
        public static readonly string ChinChinTepiJalan = "Chin Chin Tepi Jalan";
        public static readonly string LadangLendu = "Ladang Lendu";
        public static readonly string SetorJPSSikamat = "Setor JPS Sikamat";
        public static readonly string KgSawahLebarKPilah = "Kg Sawah Lebar K Pilah";
        public static readonly string SungaiKepis = "Sungai Kepis";
        public static readonly string LadangNewRompin = "Ladang New Rompin";
        public static readonly string PetalingKKelawang = "Petaling K Kelawang";
        public static readonly string SungaiPukim = "Sungai Pukim";
        public static readonly string SungaiAnakEndau = "Sungai Anak Endau";
        public static readonly string KgGambir = "Kg Gambir";
        public static readonly string PosIskandar = "Pos Iskandar";
        public static readonly string SimpangPelangai = "Simpang Pelangai";
        public static readonly string DispensariNenasi = "Dispensari Nenasi";
        public static readonly string KgUnchang = "Kg Unchang";
        public static readonly string JPSTemerloh = "JPS Temerloh";
        public static readonly string RumahPamPahangTua = "Rumah Pam Pahang Tua";
        public static readonly string PintuKawPulauKertam = "Pintu Kaw Pulau Kertam";
        public static readonly string SetorJPSRaub = "Setor JPS Raub";
        public static readonly string RmhPamPayaKangsar = "Rmh Pam Paya Kangsar";
        public static readonly string SungaiLembingPCCMill = "Sungai Lembing PCC Mill";
        public static readonly string KgSungaiYap = "Kg Sungai Yap";
        public static readonly string HuluTekaiKwsnB = "Hulu Tekai Kwsn. B";
        public static readonly string BukitBentong = "Bukit Bentong";
        public static readonly string KgMerting = "Kg Merting";
        public static readonly string GunungBrinchang = "Gunung Brinchang";
        public static readonly string SgSimpangAmpatTangki = "Sg Simpang Ampat Tangki";
        public static readonly string TangkiAirBesarSgPinang = "Tangki Air Besar Sg Pinang";
        public static readonly string KolamTkgnAirHitam = "Kolam Tkgn Air Hitam";
        /// <summary>
        /// The Pulau Pinang names in this group use the shortened form "P Pinang", so input that
        /// spells out "Pulau Pinang" does not equal these values.
        /// </summary>
        public static readonly string RmhKebajikanPPinang = "Rmh Kebajikan P Pinang";
        public static readonly string KomplekPrai = "Komplek Prai";
        public static readonly string KlinikBktBenderaPPinang = "Klinik Bkt Bendera P Pinang";
        public static readonly string KolamBersihPPinang = "Kolam Bersih P Pinang";
        public static readonly string IbuBekalanSgKulim = "Ibu Bekalan Sg Kulim";
        public static readonly string LaharIkanMatiKepalaBatas = "Lahar Ikan Mati Kepala Batas";
        public static readonly string JPSTelukIntan = "JPS Teluk Intan";
        public static readonly string JPSSetiawan = "JPS Setiawan";
        public static readonly string PejabatDaerahKampar = "Pejabat Daerah Kampar";
        public static readonly string RumahPamKubangHaji = "Rumah Pam Kubang Haji";
        public static readonly string PoliteknikUngkuUmar = "PoliteknikUngkuUmar";
        public static readonly string BukitLarutTaiping = "Bukit Larut Taiping";
        public static readonly string RancanganBeliaPerlop = "Rancangan Belia Perlop";
        public static readonly string JlnMtgBulohBgnSerai = "Jln. Mtg. Buloh Bgn Serai";
        public static readonly string KolamAirJKRSelama = "Kolam Air JKR Selama";
        public static readonly string StesenPemHutanLawin = "Stesen Pem. Hutan Lawin";
        public static readonly string KualaKenderong = "Kuala Kenderong";
        public static readonly string DispensariKeroh = "Dispensari Keroh";
        public static readonly string PadangKatongKangar = "Padang Katong, Kangar";
        public static readonly string JPSSungaiManggis = "JPS Sungai Manggis";
        public static readonly string PusatKwlnJPSTGong = "Pusat Kwln. JPS T Gong";
        public static readonly string SetorJPSKajang = "Setor JPS Kajang";
        public static readonly string JPSAmpang = "JPS Ampang";
        /// <summary>
        /// The value begins with "Sk" and a lowercase k, while the field name has "SK". Under a
        /// case-sensitive comparison, "SK Sungai Lui" is not equal to this value. The Pasir Raja
        /// field below has the same form.
        /// </summary>
        public static readonly string SKSungaiLui = "Sk Sungai Lui";
        public static readonly string RumahPamJPSPSetia = "Rumah Pam JPS P Setia";
        public static readonly string SetorJPSTjKarang = "Setor JPS Tj Karang";
        public static readonly string KgKalongTengah = "Kg Kalong Tengah";
        public static readonly string LojiAirKualaKubuBaru = "Loji Air Kuala Kubu Baru";
        public static readonly string RmhPamBaganTerap = "Rmh Pam Bagan Terap";
        public static readonly string HuluJaborKemaman = "Hulu Jabor, Kemaman";
        /// <summary>
        /// This value has a comma directly after "Kg", so "Kg Ban Ho, Kemaman" without that comma
        /// is a different string.
        /// </summary>
        public static readonly string KgBanHoKemaman = "Kg, Ban Ho, Kemaman";
        public static readonly string JPSKemaman = "JPS Kemaman";
        public static readonly string JambatanTebakKem = "Jambatan Tebak, Kem.";
        public static readonly string RmhPamPayaKempian = "Rmh Pam Paya Kempian";
        public static readonly string SKPasirRaja = "Sk Pasir Raja";
        public static readonly string AlmuktafibillahShah = "Almuktafibillah Shah";
        public static readonly string SMSultanOmarDungun = "SM Sultan Omar, Dungun";
        public static readonly string SKJerangau = "SK Jerangau";
        public static readonly string KgMenerongHuluTrg = "Kg Menerong, Hulu Trg";
        /// <summary>
        /// The Hulu Trg values use different separators. This one has a period before "Hulu Trg",
        /// the next joins "SungaiGawi" but keeps a comma and space, and the one after has no spaces
        /// or commas at all. Each value has to be matched exactly as written.
        /// </summary>
        public static readonly string KgDuraHuluTrg = "Kg Dura. Hulu Trg";
        public static readonly string SungaiGawiHuluTrg = "SungaiGawi, Hulu Trg";
        public static readonly string SgPetualangHuluTrg = "SgPetualangHuluTrg";
        public static readonly string SungaiTongSetiu = "Sungai Tong, Setiu";
        public static readonly string SetorJPSKTerengganu = "Setor JPS K Terengganu";
        public static readonly string KgSeladangHuluSetiu = "Kg Seladang, Hulu Setiu";
        public static readonly string KgBtHamparSetiu = "Kg Bt. Hampar, Setiu";
        public static readonly string SKPanchorSetiuKlinik = "SK Panchor, Setiu Klinik";
        /// <summary>
        /// All of these initialisers run together when the class is first accessed, in the order
        /// they are written. No initialiser refers to another field, so reordering the fields
        /// leaves every value unchanged.
        /// </summary>
        public static readonly string KgRajaBesut = "Kg Raja, Besut";
    }
}
