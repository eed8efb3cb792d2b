/*
 * Reads the local machine registry to find installed AutoCAD-based releases and the update and
 * hotfix names recorded for each product, then turns the R24.1 results into flags for specific
 * 2022 updates. GetServicePackInfoInstalledAcads walks SOFTWARE\Autodesk\AutoCAD one release at a
 * time and builds a VerData for each. GetSPinfo matches the collected names against fixed
 * substrings and sets the static flags. The flag properties start that scan lazily on their first
 * read and share the hasrun guard, so after one completed scan every read returns the cached
 * flags. ExactVersion does not depend on the scan.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DALSARIO.Civil3DIntegrator
{
    public static class Civil3DVersions
    {
        /// <summary>
        /// Gives ver2023 as a fixed value and does not consult the registry scan below.
        /// </summary>
        public static C3DVersions ExactVersion => C3DVersions.ver2023; //always return the latest version

        /// <summary>
        /// These flags are set by GetSPinfo when an R24.1 product lists the matching update. They
        /// start false and are only ever set to true.
        /// </summary>
        private static bool c3D2022SP1;
        private static bool c3D2022SP1_1;
        private static bool c3D2022SP1_2;
        private static bool c3D2022SP1_3;
        private static bool c3D2022SP2;

        /// <summary>
        /// Set when GetSPinfo completes, so each property below scans only on its first read. If
        /// the scan throws, this stays false and the next read scans again.
        /// </summary>
        private static bool hasrun;

        /// <summary>
        /// Reads through the lazy guard. The four properties below follow the same pattern.
        /// </summary>
        private static bool C3D2022SP1
        {
            get
            {
                if (!hasrun)
                {
                    GetSPinfo();
                }
                return c3D2022SP1;
            }
        }

        private static bool C3D2022SP1_1
        {
            get
            {
                if (!hasrun)
                {
                    GetSPinfo();
                }
                return c3D2022SP1_1;
            }
        }

        private static bool C3D2022SP1_2
        {
            get
            {
                if (!hasrun)
                {
                    GetSPinfo();
                }
                return c3D2022SP1_2;
            }
        }

        private static bool C3D2022SP1_3
        {
            get
            {
                if (!hasrun)
                {
                    GetSPinfo();
                }
                return c3D2022SP1_3;
            }
        }

        private static bool C3D2022SP2
        {
            get
            {
                if (!hasrun)
                {
                    GetSPinfo();
                }
                return c3D2022SP2;
            }
        }



        /// <summary>
        /// Only the release named exactly R24.1 is inspected, and every product's update list under
        /// it is checked. The else-if chain lets each name set at most one flag, and the substrings
        /// don't overlap, so "2022.1.1 Update" sets only c3D2022SP1_1.
        /// </summary>
        private static void GetSPinfo()

        {
            var allSPs = GetServicePackInfoInstalledAcads();

            foreach (var sp in allSPs)
            {

                if (sp.Release == "R24.1")
                {
                    foreach (var SPData in sp.AcadNum.Values)
                    {
                        foreach (var spValue in SPData)
                        {
                            if (spValue.Contains("2022.1 Update"))
                            {
                                c3D2022SP1 = true;
                            }
                            else if (spValue.Contains("2022.1.1 Update"))
                            {
                                c3D2022SP1_1 = true;
                            }
                            else if (spValue.Contains("2022.1.2 Update"))
                            {
                                c3D2022SP1_2 = true;
                            }
                            else if (spValue.Contains("2022.1.3 Update"))
                            {
                                c3D2022SP1_3 = true;
                            }
                            else if (spValue.Contains("2022.2 Update"))
                            {
                                c3D2022SP2 = true;
                            }
                        }

                    }

                }
            }

            // Set after the loop, so a scan that finds nothing still counts as done and leaves all
            // flags false.
            hasrun = true;
        }


        /// <summary>
        /// Returns one VerData for each release subkey that yields at least one product entry. A
        /// missing base key gives an empty list.
        /// </summary>
        private static List<VerData> GetServicePackInfoInstalledAcads()
        {
            var sPs = new List<VerData>();


            var baseKeys = new List<string>() {
                @"SOFTWARE\Autodesk\AutoCAD"
            };

            foreach (var baseKey in baseKeys)
            {
                // Opened read-only. A missing key is skipped rather than raising an error.
                using (RegistryKey k1 = Registry.LocalMachine.OpenSubKey(baseKey, false))
                {
                    if (k1 == null)
                    {
                        continue;
                    }

                    foreach (var releaseSK in k1.GetSubKeyNames())
                    {
                        using (RegistryKey sk = k1.OpenSubKey(releaseSK))
                        {
                            var sp = new VerData();
                            // sk.Name is the full registry path, so the last backslash segment is
                            // the release key name, for example R24.1.
                            sp.Release = sk.Name.Split('\\').Last().ToString();

                            // Removes R and parses with the invariant culture, so R24.1 becomes
                            // 24.1 whatever the current culture is.
                            var releaseNumber = Convert.ToDouble(sp.Release.Replace("R", ""), CultureInfo.InvariantCulture);
                            var SPList = new List<string>();
                            var ProductNameShort = "";

                            foreach (var sbSK in sk.GetSubKeyNames())
                            {

                                // release number may change, but the search term will not change
                                //ACAD-901F: 412
                                if (sbSK.StartsWith("ACAD"))
                                {
                                    // Only product subkeys whose names contain 000: or 100: are
                                    // read. The others under the release are ignored.
                                    if (sbSK.Contains("000:") || sbSK.Contains("100:"))
                                    {

                                        using (RegistryKey ssk = sk.OpenSubKey(sbSK))
                                        {
                                            // This is null when the value is absent, and then the
                                            // product is kept out of AcadNum further down.
                                            ProductNameShort = (string)ssk.GetValue("ProductNameShort");

                                            RegistryKey adSK = null;

                                            // Releases above 20 read ProductInfo from the sibling
                                            // key named by the first nine characters, so
                                            // ACAD-901F:412 gives ACAD-901F. Releases at 20 or
                                            // below read Service Packs under the suffixed key
                                            // itself.
                                            if (releaseNumber > 20)
                                            {
                                                // The using covers only the next statement, so aSK
                                                // is disposed right after ProductInfo has been
                                                // opened from it.
                                                using (var aSK = sk.OpenSubKey(sbSK.Remove(9)))

                                                    adSK = aSK?.OpenSubKey("ProductInfo");
                                            }
                                            else
                                            {
                                                adSK = ssk.OpenSubKey("Service Packs"); //sometimes it does not have ProductInfo key
                                            }

                                            // continue moves on to the next product subkey, so a
                                            // product with neither key gets no entry at all, not
                                            // an empty one.
                                            if (adSK == null)
                                            {
                                                continue;
                                            }


                                            foreach (var valueName in adSK.GetSubKeyNames())
                                            {
                                                // Only subkey names that contain " Update" or " HF"
                                                // are collected, such as "2022.1 Update".
                                                if (valueName.Contains(" Update") || valueName.Contains(" HF"))
                                                {
                                                    SPList.Add(valueName);
                                                }
                                            }
                                        }


                                        // One SPList is shared across all products of a release,
                                        // so every product entry sees the names collected for all
                                        // of them. A second product with the same ProductNameShort
                                        // overwrites the entry of the first.
                                        if (ProductNameShort != null)
                                        {

                                            sp.AcadNum[ProductNameShort] = SPList;
                                        }



                                    }
                                }
                            }

                            // Releases with no product entries are left out of the result.
                            if (sp.AcadNum.Count > 0)
                            {
                                sPs.Add(sp);
                            }

                        }
                    }
                }

            }
            return sPs;
        }






    }


    /// <summary>
    /// Holds the scan result for one release. AcadNum is created in the constructor, so it starts
    /// empty rather than null.
    /// </summary>
    public class VerData
    {
        /// <summary>
        /// Release key name like "R24.1"
        /// </summary>
        public string Release;
        /// <summary>
        /// Keys are ProductNameShort values of the "ACAD-xxxx:xxx" keys,
        /// values are the installed updates like "2022.1 Update"
        /// </summary>
        public Dictionary<string, List<string>> AcadNum;
        public VerData()
        {

            AcadNum = new Dictionary<string, List<string>>();
        }
    }

}
