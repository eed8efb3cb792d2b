/*
 * Holds a single process-wide list of per-location frequency coefficient records, filled from an
 * embedded XML resource when the instance is created. Load can replace the list from a file, and
 * Save writes it out in the same element layout that loadLocations reads. Other code refers to
 * records by their position in List, so replacing or reordering the list changes what a stored
 * index points to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using DALSARIO.PondCAD.Engine.Properties;
using DALSARIO.Utilities.Logs;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.PondCAD.Engine.IDF
{
    public sealed class FC4UrbanCentre
    {
        /// <summary>
        /// Created by the static initializer, so the constructor and its resource load run before
        /// Instance is first used.
        /// </summary>
        public static FC4UrbanCentre Instance { get; } = new FC4UrbanCentre();

        private readonly List<FCDetail> _table = new List<FCDetail>();
        private FC4UrbanCentre()
        {
            // If the default load fails, the error is logged and the list stays empty; the
            // constructor does not throw.
            LoadDefault();
        }
        public IList<FCDetail> List
        {
            // Returns the live list, not a copy, so callers can change the shared table.
            get { return _table; }
        }
        public void Save(string filepath)
        {
            // The root is FCDetails with one FCDetail element per record. Each coefficient is
            // written with its dictionary key as the id attribute and a, b, c and d as child
            // elements.
            var mrainData = new XDocument(
                     new XElement("FCDetails", buildXMLList()));
            mrainData.Save(filepath);
        }
        private object buildXMLList()
        {
            return _table.Select(fcd => new XElement("FCDetail",
                                                     new XAttribute("State", fcd.State),
                                                     new XAttribute("Location", fcd.Location),
                                                     new XAttribute("Side", fcd.Side),
                                                     new XAttribute("Period", fcd.DatePeriod),
                                                     new XElement("V2P24H", fcd.Value2P24H),
                                                     new XElement("Coefficients",
                                                                  fcd.Coefficients.Select(coeef =>
                                                                                          new XElement(
                                                                                              "coefficient",
                                                                                              new XAttribute("id", coeef.Key),
                                                                                              new XElement("a", coeef.Value.a),
                                                                                              new XElement("b", coeef.Value.b),
                                                                                              new XElement("c", coeef.Value.c),
                                                                                              new XElement("d", coeef.Value.d)))
                                                                      )));
        }

        public bool Load(string filepath)
        {
            // Returns false instead of throwing when the file is missing or when any exception
            // occurs while reading or parsing. This includes a duplicate coefficient id, which
            // Dictionary.Add rejects when Coefficients2 fills a record.
            if (!File.Exists(filepath)) return false;
            try
            {
                var loadedData = XDocument.Load(filepath);
                loadLocations(loadedData);
                return true;
            }
            catch (Exception)
            {
                return false;
            }   
        }

        public bool LoadDefault()
        {
            try
            {
                var loadedData = XDocument.Parse(Resources.urbanlocation);
                loadLocations(loadedData);
            }
            catch (Exception ex)
            {
                // the user cannot fix the FC because the issue comes from the software
                // so we have to log the stackstrace to logs
                var errorLogger = new ErrorLogger("Fail to load XML resource. Reason: " + ex, true);
                return false;
            }
            return true;
        }
        
        private void loadLocations(XDocument xdoc)
        {

            if (xdoc == null) throw new ArgumentNullException("xdoc");

            // Fixed separators make number parsing independent of the current culture, so "1.5"
            // always reads as one and a half.
            NumberFormatInfo requiredNumberFormat = new NumberFormatInfo();
            requiredNumberFormat.NumberDecimalSeparator = ".";
            requiredNumberFormat.NumberGroupSeparator = ",";
            requiredNumberFormat.NumberGroupSizes = new[]{3};
            // The query is lazy; parsing happens during ToList, and any missing element or
            // attribute throws from there.
            var listOfFCDetails = from mdetail in xdoc.Root.Elements("FCDetail")
                                  select new FCDetail
                                      {
                                          State = mdetail.Attribute("State").Value,
                                          Location = mdetail.Attribute("Location").Value,
                                          Side = toLocationSide(mdetail.Attribute("Side").Value),
                                          DatePeriod = mdetail.Attribute("Period").Value,
                                          Value2P24H = Convert.ToDouble(mdetail.Element("V2P24H").Value, requiredNumberFormat),
                                          Coefficients2 = mdetail.Descendants("coefficient").Select(coeff =>
                                              new FCDetail.CoefficientItem(
                                                  EnumUtils.GetEnumFromEnumName<ARIValues>(coeff.Attribute("id").Value),
                                                  Convert.ToDouble(coeff.Element("a").Value, requiredNumberFormat),
                                                  Convert.ToDouble(coeff.Element("b").Value, requiredNumberFormat),
                                                  Convert.ToDouble(coeff.Element("c").Value, requiredNumberFormat),
                                                  Convert.ToDouble(coeff.Element("d").Value, requiredNumberFormat)
                                                  )).ToArray(),
                                      };
            if (listOfFCDetails != null)
            {
                // Parsing completes before clearing, so a parse error leaves the table as it was.
                var parsedDetails = listOfFCDetails.ToList();
                _table.Clear();
                _table.AddRange(parsedDetails);
            }
        }

        public static LocationSide toLocationSide(string s)
        {
            if (string.IsNullOrEmpty(s)) return LocationSide.Undetermined;
            // Matching ignores case. A name that is not a LocationSide member makes Enum.Parse
            // throw ArgumentException.
            return (LocationSide) Enum.Parse(typeof (LocationSide), s.ToLower(), true);
        }
       public FCDetail Find(string state, string location)
       {

           // Single throws InvalidOperationException when no record matches or when more than one
           // does.
           return _table.Where(c => c.State == state && c.Location == location).Single();
       }

       public int FindIndex(string state, string location)
       {
           // Returns -1 when nothing matches, and the index of the first match when several do.
           return _table.FindIndex(fc => fc.State == state && fc.Location == location);
       }

       public int GetIndex( FCDetail fcd)
       {
           // FCDetail does not override Equals, so this finds that same instance, not an equal
           // copy.
           return _table.IndexOf(fcd);
       }
    }
}
