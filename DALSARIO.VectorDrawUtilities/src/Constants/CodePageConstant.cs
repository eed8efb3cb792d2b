/*
 * Enumerates text code pages as consecutive indexes from 0 to 44.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum CodePageConstant
	{
					/// <summary>
					/// System is 0, so an unset field of this type reads as System.
					/// </summary>
					System	= 0,
					ASCII	= 1,
					ISO8859_1=2,
					ISO8859_2=3,
					ISO8859_3=4,
					ISO8859_4=5,
					ISO8859_5=6,
					ISO8859_6=7,
					ISO8859_7=8,
					ISO8859_8=9,
					ISO8859_9=10,
					DOS437	 =11,
					DOS850	 =12,
					DOS852	 =13,
					DOS855	 =14,
					DOS857	 =15,
					DOS860	 =16,
					DOS861	 =17,
					DOS863	 =18,
					DOS864	 =19,
					DOS865	 =20,
					DOS869	 =21,
					DOS932	 =22,
					Mac_Roman=23,
					Big5	 =24,
					KSC5601	 =25,
					Johab	 =26,
					DOS866	 =27,
					ANSI_1250=28,
					ANSI_1251=29,
					/// <summary>
					/// The numbers are list positions, not code page numbers: converting ANSI_1252
					/// to int gives 30, not 1252.
					/// </summary>
					ANSI_1252=30,
					GB2312	 =31,
					ANSI_1253=32,
					ANSI_1254=33,
					ANSI_1255=34,
					ANSI_1256=35,
					ANSI_1257=36,
					ANSI_874 =37,
					ANSI_932 =38,
					ANSI_936 =39,
					ANSI_949 =40,
					ANSI_950 =41,
					ANSI_1361=42,
					ANSI_1200=43,
					ANSI_1258=44
				} ;
}
