/*
 * Maps a location name to the name of the Malaysian state it belongs to. The state names are fixed
 * strings. ContainsCity compares the lower-cased input with groups of CitiesInMalaysia names, one
 * group per state, tried in a fixed order, and returns the state of the first group that holds a
 * match. A name that matches no group gives an empty string.
 */
namespace DALSARIO.PondCAD.Engine.IDF_MSMA2
{
    public static class StatesInMalaysia
    {
        /// <summary>
        /// These values are the display names that ContainsCity returns. Sabah and Sarawak have no
        /// group there, so ContainsCity never returns those two.
        /// </summary>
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
        public static readonly string Federal = "Wilayah Persekutuan";

        /// <summary>
        /// Both sides are lowered with ToLower, which follows the current culture, so case is
        /// ignored but spaces and punctuation must match exactly. A null city throws at the first
        /// ToLower call. Because groups are tried in order, a value found in two groups resolves to
        /// the earlier state.
        /// </summary>
        public static string ContainsCity(string city)
        {
            // The Perlis group has a single name and is checked first.
            if (city.ToLower() == CitiesInMalaysia.PadangKatongKangar.ToLower())
            {
                return Perlis;
            }
            // The Kedah group has nine names.
            if (city.ToLower() == CitiesInMalaysia.Bt27JalanBaling.ToLower() || city.ToLower() == CitiesInMalaysia.KedahPeak.ToLower() || city.ToLower() == CitiesInMalaysia.KlinikJeniang.ToLower() || city.ToLower() == CitiesInMalaysia.Bt61JalangBaling.ToLower() || city.ToLower() == CitiesInMalaysia.SetorJPSAlorSetar.ToLower() || city.ToLower() == CitiesInMalaysia.KompleksRumahMuda.ToLower() || city.ToLower() == CitiesInMalaysia.KualaNerang.ToLower() || city.ToLower() == CitiesInMalaysia.AmpangPadu.ToLower() || city.ToLower() == CitiesInMalaysia.PadangSenai.ToLower())
            {
                return Kedah;
            }
            // The Pulau Pinang group has nine names.
            if (city.ToLower() == CitiesInMalaysia.SgSimpangAmpatTangki.ToLower() || city.ToLower() == CitiesInMalaysia.TangkiAirBesarSgPinang.ToLower() || city.ToLower() == CitiesInMalaysia.KolamTkgnAirHitam.ToLower() || city.ToLower() == CitiesInMalaysia.RmhKebajikanPPinang.ToLower() || city.ToLower() == CitiesInMalaysia.KomplekPrai.ToLower() || city.ToLower() == CitiesInMalaysia.KlinikBktBenderaPPinang.ToLower() || city.ToLower() == CitiesInMalaysia.KolamBersihPPinang.ToLower() || city.ToLower() == CitiesInMalaysia.IbuBekalanSgKulim.ToLower() || city.ToLower() == CitiesInMalaysia.LaharIkanMatiKepalaBatas.ToLower())
            {
                return PPinang;
            }
            // The Perak group has twelve names.
            if (city.ToLower() == CitiesInMalaysia.JPSTelukIntan.ToLower() || city.ToLower() == CitiesInMalaysia.JPSSetiawan.ToLower() || city.ToLower() == CitiesInMalaysia.PejabatDaerahKampar.ToLower() || city.ToLower() == CitiesInMalaysia.RumahPamKubangHaji.ToLower() || city.ToLower() == CitiesInMalaysia.PoliteknikUngkuUmar.ToLower() || city.ToLower() == CitiesInMalaysia.BukitLarutTaiping.ToLower() || city.ToLower() == CitiesInMalaysia.RancanganBeliaPerlop.ToLower() || city.ToLower() == CitiesInMalaysia.JlnMtgBulohBgnSerai.ToLower() || city.ToLower() == CitiesInMalaysia.KolamAirJKRSelama.ToLower() || city.ToLower() == CitiesInMalaysia.StesenPemHutanLawin.ToLower() || city.ToLower() == CitiesInMalaysia.KualaKenderong.ToLower() || city.ToLower() == CitiesInMalaysia.DispensariKeroh.ToLower())
            {
                return Perak;
            }
            // The Selangor group has ten names and is checked before the Wilayah Persekutuan
            // group.
            if (city.ToLower() == CitiesInMalaysia.JPSSungaiManggis.ToLower() || city.ToLower() == CitiesInMalaysia.PusatKwlnJPSTGong.ToLower() || city.ToLower() == CitiesInMalaysia.SetorJPSKajang.ToLower() || city.ToLower() == CitiesInMalaysia.JPSAmpang.ToLower() || city.ToLower() == CitiesInMalaysia.SKSungaiLui.ToLower() || city.ToLower() == CitiesInMalaysia.RumahPamJPSPSetia.ToLower() || city.ToLower() == CitiesInMalaysia.SetorJPSTjKarang.ToLower() || city.ToLower() == CitiesInMalaysia.KgKalongTengah.ToLower() || city.ToLower() == CitiesInMalaysia.LojiAirKualaKubuBaru.ToLower() || city.ToLower() == CitiesInMalaysia.RmhPamBaganTerap.ToLower())
            {
                return Selangor;
            }
            // The Negeri Sembilan group has five names.
            if (city.ToLower() == CitiesInMalaysia.SetorJPSSikamat.ToLower() || city.ToLower() == CitiesInMalaysia.KgSawahLebarKPilah.ToLower() || city.ToLower() == CitiesInMalaysia.SungaiKepis.ToLower() || city.ToLower() == CitiesInMalaysia.LadangNewRompin.ToLower() || city.ToLower() == CitiesInMalaysia.PetalingKKelawang.ToLower())
            {
                return Negeri9;
            }
            // The Melaka group, the smallest with more than one name, has three names.
            if (city.ToLower() == CitiesInMalaysia.BukitSebukor.ToLower() || city.ToLower() == CitiesInMalaysia.ChinChinTepiJalan.ToLower() || city.ToLower() == CitiesInMalaysia.LadangLendu.ToLower())
            {
                return Melaka;
            }
            // The Johor group has nineteen names. For example, any casing of
            // CitiesInMalaysia.JPSKluang ends here unless its value also appears in an earlier
            // group.
            if (city.ToLower() == CitiesInMalaysia.StorJpsJohorBahru.ToLower() || city.ToLower() == CitiesInMalaysia.PusatKemPekanNenas.ToLower() || city.ToLower() == CitiesInMalaysia.JohorSilica.ToLower() || city.ToLower() == CitiesInMalaysia.BalaiPolisKgSeelong.ToLower() || city.ToLower() == CitiesInMalaysia.SMBukitBesar.ToLower() || city.ToLower() == CitiesInMalaysia.SetorJPSBatuPahat.ToLower() || city.ToLower() == CitiesInMalaysia.LadangUluRemis.ToLower() || city.ToLower() == CitiesInMalaysia.SimpangMasaiKSedili.ToLower() || city.ToLower() == CitiesInMalaysia.EmpSemberong.ToLower() || city.ToLower() == CitiesInMalaysia.PintuKawTgAgas.ToLower() || city.ToLower() == CitiesInMalaysia.JPSKluang.ToLower() || city.ToLower() == CitiesInMalaysia.LadangChanWing.ToLower() || city.ToLower() == CitiesInMalaysia.LadangKekayaan.ToLower() || city.ToLower() == CitiesInMalaysia.IbuBekalanKahang.ToLower() || city.ToLower() == CitiesInMalaysia.JalanKluangMersing.ToLower() || city.ToLower() == CitiesInMalaysia.LadangLabis.ToLower() || city.ToLower() == CitiesInMalaysia.RmhTapisSegamat.ToLower() || city.ToLower() == CitiesInMalaysia.KgPetaHuluSgEndau.ToLower() || city.ToLower() == CitiesInMalaysia.SetorJPSEndau.ToLower())
            {
                return Johor;
            }
            // The Kelantan group has sixteen names.
            if (city.ToLower() == CitiesInMalaysia.Brook.ToLower() || city.ToLower() == CitiesInMalaysia.GuaMusang.ToLower() || city.ToLower() == CitiesInMalaysia.GunungGagau.ToLower() || city.ToLower() == CitiesInMalaysia.Chabai.ToLower() || city.ToLower() == CitiesInMalaysia.KgAring.ToLower() || city.ToLower() == CitiesInMalaysia.BalaiPolisBertam.ToLower() || city.ToLower() == CitiesInMalaysia.Gob.ToLower() || city.ToLower() == CitiesInMalaysia.Dabong.ToLower() || city.ToLower() == CitiesInMalaysia.KgLalok.ToLower() || city.ToLower() == CitiesInMalaysia.JPSKualaKrai.ToLower() || city.ToLower() == CitiesInMalaysia.KgJeliTanahMerrah.ToLower() || city.ToLower() == CitiesInMalaysia.KgDurianDaunLawang.ToLower() || city.ToLower() == CitiesInMalaysia.JPSMachang.ToLower() || city.ToLower() == CitiesInMalaysia.SgRasauPasirPutih.ToLower() || city.ToLower() == CitiesInMalaysia.RumahKastamRantauPjg.ToLower() || city.ToLower() == CitiesInMalaysia.SetorJPSKotaBharu.ToLower())
            {
                return Kelantan;
            }
            // The Terengganu group has nineteen names, as many as the Johor group.
            if (city.ToLower() == CitiesInMalaysia.HuluJaborKemaman.ToLower() || city.ToLower() == CitiesInMalaysia.KgBanHoKemaman.ToLower() || city.ToLower() == CitiesInMalaysia.JPSKemaman.ToLower() || city.ToLower() == CitiesInMalaysia.JambatanTebakKem.ToLower() || city.ToLower() == CitiesInMalaysia.RmhPamPayaKempian.ToLower() || city.ToLower() == CitiesInMalaysia.SKPasirRaja.ToLower() || city.ToLower() == CitiesInMalaysia.AlmuktafibillahShah.ToLower() || city.ToLower() == CitiesInMalaysia.SMSultanOmarDungun.ToLower() || city.ToLower() == CitiesInMalaysia.SKJerangau.ToLower() || city.ToLower() == CitiesInMalaysia.KgMenerongHuluTrg.ToLower() || city.ToLower() == CitiesInMalaysia.KgDuraHuluTrg.ToLower() || city.ToLower() == CitiesInMalaysia.SungaiGawiHuluTrg.ToLower() || city.ToLower() == CitiesInMalaysia.SgPetualangHuluTrg.ToLower() || city.ToLower() == CitiesInMalaysia.SungaiTongSetiu.ToLower() || city.ToLower() == CitiesInMalaysia.SetorJPSKTerengganu.ToLower() || city.ToLower() == CitiesInMalaysia.KgSeladangHuluSetiu.ToLower() || city.ToLower() == CitiesInMalaysia.KgBtHamparSetiu.ToLower() || city.ToLower() == CitiesInMalaysia.SKPanchorSetiuKlinik.ToLower() || city.ToLower() == CitiesInMalaysia.KgRajaBesut.ToLower())
            {
                return Terengganu;
            }
            // The Pahang group has eighteen names.
            if (city.ToLower() == CitiesInMalaysia.SungaiPukim.ToLower() || city.ToLower() == CitiesInMalaysia.SungaiAnakEndau.ToLower() || city.ToLower() == CitiesInMalaysia.KgGambir.ToLower() || city.ToLower() == CitiesInMalaysia.PosIskandar.ToLower() || city.ToLower() == CitiesInMalaysia.SimpangPelangai.ToLower() || city.ToLower() == CitiesInMalaysia.DispensariNenasi.ToLower() || city.ToLower() == CitiesInMalaysia.KgUnchang.ToLower() || city.ToLower() == CitiesInMalaysia.JPSTemerloh.ToLower() || city.ToLower() == CitiesInMalaysia.RumahPamPahangTua.ToLower() || city.ToLower() == CitiesInMalaysia.PintuKawPulauKertam.ToLower() || city.ToLower() == CitiesInMalaysia.SetorJPSRaub.ToLower() || city.ToLower() == CitiesInMalaysia.RmhPamPayaKangsar.ToLower() || city.ToLower() == CitiesInMalaysia.SungaiLembingPCCMill.ToLower() || city.ToLower() == CitiesInMalaysia.KgSungaiYap.ToLower() || city.ToLower() == CitiesInMalaysia.HuluTekaiKwsnB.ToLower() || city.ToLower() == CitiesInMalaysia.BukitBentong.ToLower() || city.ToLower() == CitiesInMalaysia.KgMerting.ToLower() || city.ToLower() == CitiesInMalaysia.GunungBrinchang.ToLower())
            {
                return Pahang;
            }
            // The Wilayah Persekutuan group has fourteen names and is the last group checked.
            if (city.ToLower() == CitiesInMalaysia.PuchongDropKLumpur.ToLower() || city.ToLower() == CitiesInMalaysia.IbuPejabatJPS3116003.ToLower() || city.ToLower() == CitiesInMalaysia.IbuPejabatJPS3116004.ToLower() || city.ToLower() == CitiesInMalaysia.SKTamanMaluri.ToLower() || city.ToLower() == CitiesInMalaysia.LadangEdinburgh.ToLower() || city.ToLower() == CitiesInMalaysia.KgSungaiTua.ToLower() || city.ToLower() == CitiesInMalaysia.SKJenisKebKepong.ToLower() || city.ToLower() == CitiesInMalaysia.IbuBekKM16Gombak.ToLower() || city.ToLower() == CitiesInMalaysia.EmpGentingKelang.ToLower() || city.ToLower() == CitiesInMalaysia.IbuBekKM11Gombak.ToLower() || city.ToLower() == CitiesInMalaysia.KgKualaSelehHKlg.ToLower() || city.ToLower() == CitiesInMalaysia.KgKerdasGombak.ToLower() || city.ToLower() == CitiesInMalaysia.AirTerjunSgBatu.ToLower() || city.ToLower() == CitiesInMalaysia.GentingSempah.ToLower())
            {
                return Federal;
            }
            // Reached only when all 135 names fail to match, so callers get an empty string, not
            // null, for an unknown name.
            return "";
        }
    }
}
