/*
 * Supplies fixed map data for a set of Malaysian cities. MapLocator.GetCityMap builds a dictionary
 * keyed by the CitiesInMalaysia name constants. Each value is a MapLocation holding the same name,
 * a StatesInMalaysia state constant, a relative position for drawing on an image and a
 * latitude/longitude pair for GMap.NET. Nothing is cached: each call builds the dictionary and
 * every MapLocation anew, so callers can change what they get back without affecting other
 * callers.
 */
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;

namespace DALSARIO.PondCAD.Engine.IDF
{
    /// <summary>
    /// Plain data holder with settable properties and no validation; Name and State stay null
    /// unless set.
    /// </summary>
    public class MapLocation
    {
        /// <summary>
        /// In GetCityMap this is always set to the same constant as the dictionary key, so the key
        /// and Name agree for every entry built there.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Several cities share a state (Johor and Perak have five entries each, Sarawak six), so
        /// State cannot serve as a unique key.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Position to be rendered on thejpg . The number is a ratio. To obtain renderable number, multiply X and Y with Width and Height of jpg  respectively.
        /// </summary>
        public PointF Position { get; set; }   

        /// <summary>
        /// Built as PointLatLng(latitude, longitude) in degrees, which is the reverse of Position's
        /// X-then-Y order. In GetCityMap, latitudes run from about 1.2 to 6.5 and longitudes from
        /// about 100 to 118.
        /// </summary>
        public PointLatLng GpsLocation { get; set; }

        /// <summary>
        /// Blank implementation
        /// </summary>
        public MapLocation()
        {
        }
    }

    /// <summary>
    /// Holds no state; every call to GetCityMap returns a new dictionary.
    /// </summary>
    public static class MapLocator
    {
        /// <summary>
        /// Keys use the default string comparer, which is case-sensitive, so lookups must use the
        /// CitiesInMalaysia constants or identical strings. The indexer throws KeyNotFoundException
        /// for an unknown name, while TryGetValue returns false.
        /// </summary>
        public static Dictionary<string, MapLocation> GetCityMap()
        {
            // The collection initializer calls Add for each entry, so if two CitiesInMalaysia
            // constants held the same string, this line would throw ArgumentException on every
            // call. Position is a ratio of the image size: Kuala Lumpur's (0.440, 0.633) on a 1000
            // by 800 image lands at pixel (440, 506.4). A new city needs one entry with its key,
            // Name and State set together, with Name equal to the key as in every existing entry.
            return new Dictionary<string, MapLocation>
                       {                          
                           {
                               CitiesInMalaysia.Kangar,
                               new MapLocation
                                   {
                                   	Name=CitiesInMalaysia.Kangar,
									State=StatesInMalaysia.Perlis,
                                       Position = new PointF(0.131f, 0.094f),
                                       GpsLocation = new PointLatLng(6.44, 100.2)
                                   }
                               },
                               {
                           CitiesInMalaysia.AlorStar,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.AlorStar,
									State=StatesInMalaysia.Kedah,
                                   Position = new PointF(0.16f, 0.144f),
                                   GpsLocation = new PointLatLng(6.12, 100.36)
                               }
                       },
                               {
                           CitiesInMalaysia.Penang,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Penang,
									State=StatesInMalaysia.PPinang,
                                   Position = new PointF(0.147f, 0.267f),
                                   GpsLocation = new PointLatLng(5.41, 100.31)
                               }
                       },
                               {
                           CitiesInMalaysia.Ipoh,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Ipoh,
									State=StatesInMalaysia.Perak,
                                   Position = new PointF(0.304f, 0.406f),
                                   GpsLocation = new PointLatLng(4.59, 101.09)
                               }
                       },
                               {
                           CitiesInMalaysia.BaganSerai,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.BaganSerai,
									State=StatesInMalaysia.Perak,
                                   Position = new PointF(0.213f, 0.336f),
                                   GpsLocation = new PointLatLng(5.00, 100.52)

                               }
                       },
                               {
                           CitiesInMalaysia.TelukIntan,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.TelukIntan,
									State=StatesInMalaysia.Perak,
                                   Position = new PointF(0.275f, 0.493f),
                                   GpsLocation = new PointLatLng(4.02, 101.02)

                               }
                       },
                               {
                           CitiesInMalaysia.KualaKangsar,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.KualaKangsar,
									State=StatesInMalaysia.Perak,
                                   Position = new PointF(0.265f, 0.365f),
                                   GpsLocation = new PointLatLng(4.76, 100.93)
                               }
                       },
                               {
                           CitiesInMalaysia.Setiawan,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Setiawan,
									State=StatesInMalaysia.Perak,
                                   Position = new PointF(0.236f, 0.471f),
                                   GpsLocation = new PointLatLng(4.21, 100.69)

                               }
                       },
                               {
                           CitiesInMalaysia.KualaKubuBahru,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.KualaKubuBahru,
									State=StatesInMalaysia.Selangor,
                                   Position = new PointF(0.396f, 0.558f),
                                   GpsLocation = new PointLatLng(3.56, 101.64)

                               }
                       },
                               {
                           CitiesInMalaysia.KualaLumpur,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.KualaLumpur,
									State=StatesInMalaysia.Federal,
                                   Position = new PointF(0.440f, 0.633f),
                                   GpsLocation = new PointLatLng(3.14, 101.68)
                               }
                       },
                               {
                           CitiesInMalaysia.Malacca,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Malacca,
									State=StatesInMalaysia.Melaka,
                                   Position = new PointF(0.555f, 0.79f),
                                   GpsLocation = new PointLatLng(2.19, 102.24)
                               }
                       },
                               {
                           CitiesInMalaysia.Seremban,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Seremban,
									State=StatesInMalaysia.Negeri9,
                                   Position = new PointF(0.491f, 0.707f),
                                   GpsLocation = new PointLatLng(2.73, 101.9381)
                               }
                       },
                               {
                           CitiesInMalaysia.KualaPilah,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.KualaPilah,
									State=StatesInMalaysia.Negeri9,
                                   Position = new PointF(0.539f, 0.706f),
                                   GpsLocation = new PointLatLng(2.73, 102.25)
                               }
                       },
                               {
                           CitiesInMalaysia.Kluang,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Kluang,
									State=StatesInMalaysia.Johor,
                                   Position = new PointF(0.760f, 0.825f),
                                   GpsLocation = new PointLatLng(2.03046, 103.316)
                               }
                       },
                               {
                           CitiesInMalaysia.Mersing,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Mersing,
									State=StatesInMalaysia.Johor,
                                   Position = new PointF(0.872f, 0.770f),
                                   GpsLocation = new PointLatLng(2.4312, 103.84)
                               }
                       },
                               {
                           CitiesInMalaysia.BatuPahat,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.BatuPahat,
									State=StatesInMalaysia.Johor,
                                   Position = new PointF(0.688f, 0.855f),
                                   GpsLocation = new PointLatLng(1.8436, 102.9471)
                               }
                       },
                               {
                           CitiesInMalaysia.JohorBahru,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.JohorBahru,
									State=StatesInMalaysia.Johor,
                                   Position = new PointF(0.854f, 0.905f),
                                   GpsLocation = new PointLatLng(1.4655, 103.7578)

                               }
                       },
                               {
                           CitiesInMalaysia.Segamat,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Segamat,
									State=StatesInMalaysia.Johor,
                                   Position = new PointF(0.641f, 0.752f),
                                   GpsLocation = new PointLatLng(2.5148, 102.8158)
                               }
                       },
                               {
                           CitiesInMalaysia.Raub,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Raub,
									State=StatesInMalaysia.Pahang,
                                   Position = new PointF(0.462f, 0.533f),
                                   GpsLocation = new PointLatLng(3.7899, 101.857)
                               }
                       },
                               {
                           CitiesInMalaysia.CameronHighland,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.CameronHighland,
									State=StatesInMalaysia.Pahang,
                                   Position = new PointF(0.376f, 0.417f),
                                   GpsLocation = new PointLatLng(4.52, 101.3366)

                               }
                       },
                               {
                           CitiesInMalaysia.Kuantan,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Kuantan,
									State=StatesInMalaysia.Pahang,
                                   Position = new PointF(0.762f, 0.530f),
                                   GpsLocation = new PointLatLng(3.7633, 103.22)
                               }
                       },
                               {
                           CitiesInMalaysia.Temerloh,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Temerloh,
									State=StatesInMalaysia.Pahang,
                                   Position = new PointF(0.553f, 0.572f),
                                   GpsLocation = new PointLatLng(3.27, 102.25)

                               }
                       },
                               {
                           CitiesInMalaysia.KualaDungun,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.KualaDungun,
									State=StatesInMalaysia.Terengganu,
                                   Position = new PointF(0.782f, 0.373f),
                                   GpsLocation = new PointLatLng(4.783, 103.433)
                               }
                       },
                               {
                           CitiesInMalaysia.KualaTerengganu,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.KualaTerengganu,
									State=StatesInMalaysia.Terengganu,
                                   Position = new PointF(0.716f, 0.281f),
                                   GpsLocation = new PointLatLng(5.3302, 103.1408)

                               }
                       },
                               {
                           CitiesInMalaysia.KotaBahru,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.KotaBahru,
									State=StatesInMalaysia.Kelantan,
                                   Position = new PointF(0.553f, 0.151f),
                                   GpsLocation = new PointLatLng(6.133, 102.2386)
                               }
                       },
                               {
                           CitiesInMalaysia.GuaMusang,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.GuaMusang,
									State=StatesInMalaysia.Kelantan,
                                   Position = new PointF(0.500f, 0.370f),
                                   GpsLocation = new PointLatLng(4.8823, 101.9644)

                               }
                       },
                               {
                           CitiesInMalaysia.KotaKinabalu,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.KotaKinabalu,
									State=StatesInMalaysia.Sabah,
                                   Position = new PointF(0.657f, 0.208f),
                                   GpsLocation = new PointLatLng(5.9749, 116.0724)
                               }
                       },
                               {
                           CitiesInMalaysia.Sandakan,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Sandakan,
									State=StatesInMalaysia.Sabah,
                                   Position = new PointF(0.852f, 0.215f),
                                   GpsLocation = new PointLatLng(5.839, 118.117)

                               }
                       },
                               {
                           CitiesInMalaysia.Tawau,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Tawau,
									State=StatesInMalaysia.Sabah,
                                   Position = new PointF(0.844f, 0.472f),
                                   GpsLocation = new PointLatLng(4.2488, 117.5915)

                               }
                       },
                               {
                           CitiesInMalaysia.Kuamut,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Kuamut,
									State=StatesInMalaysia.Sabah,
                                   Position = new PointF(0.800f, 0.317f),
                                   GpsLocation = new PointLatLng(5.217, 117.5)
                               }
                       },
                               {
                           CitiesInMalaysia.Simanggang,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Simanggang,
									State=StatesInMalaysia.Sarawak,
                                   Position = new PointF(0.19f, 0.926f),
                                   GpsLocation = new PointLatLng(1.247, 111.452)
                               }
                       },
                               {
                           CitiesInMalaysia.Sibu,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Sibu,
									State=StatesInMalaysia.Sarawak,
                                   Position = new PointF(0.213f, 0.748f),
                                   GpsLocation = new PointLatLng(2.3, 111.8166)
                               }
                       },
                               {
                           CitiesInMalaysia.Bintulu,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Bintulu,
									State=StatesInMalaysia.Sarawak,
                                   Position = new PointF(0.352f, 0.626f),
                                   GpsLocation = new PointLatLng(3.1667, 113.0333)
                               }
                       },
                               {
                           CitiesInMalaysia.Kapit,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Kapit,
									State=StatesInMalaysia.Sarawak,
                                   Position = new PointF(0.409f, 0.818f),
                                   GpsLocation = new PointLatLng(2.0166, 112.9333)
                               }
                       },
                               {
                           CitiesInMalaysia.Kuching,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Kuching,
									State=StatesInMalaysia.Sarawak,
                                   Position = new PointF(0.094f, 0.891f),
                                   GpsLocation = new PointLatLng(1.544, 110.365)

                               }
                       },
                               {
                           CitiesInMalaysia.Miri,
                           new MapLocation
                               {
                               	Name=CitiesInMalaysia.Miri,
									State=StatesInMalaysia.Sarawak,
                                   Position = new PointF(0.445f, 0.434f),
                                   GpsLocation = new PointLatLng(4.399, 113.991)
                               }
                       }      
                   };
        }
    }
}
