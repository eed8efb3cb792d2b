/*
 * Stores the sixteen part measurements A to P of one manhole size as integers keyed by letter,
 * together with the nominal diameter they belong to. SetPart passes a new value through Validate,
 * whose per-letter rules compare it with the current values of neighbouring parts, and it keeps A,
 * D and N equal to one another. Lookups and updates accept lower-case letters by upper-casing them
 * first. The class writes itself as a versioned binary block of diameter and letter/value pairs,
 * which ManholeDimension embeds once per diameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Parameters.SewNet
{
    public class ManholeDimensionParts : Utilities.Interface.IMESSerialize, Utilities.Interface.IMESCopy<ManholeDimensionParts>
    {
        /// <summary>
        /// Produces diameter 0 with every part at 0.
        /// </summary>
        public ManholeDimensionParts()
            : this(0)
        {
        }

        public ManholeDimensionParts(int nominalDiameter)
        {
            NominalDiameter = nominalDiameter;
            // Parts is created before LoadDefaults because LoadDefaults writes into it.
            Parts = new Dictionary<char, int>();
            LoadDefaults();
        }

        public int NominalDiameter { get; set; }

        /// <summary>
        /// Read-only, and 'b' and 'B' return the same entry. A letter not in Parts, such as 'Q' on
        /// a default instance, throws KeyNotFoundException.
        /// </summary>
        public int this[char part]
        {
            get
            {
                if (char.IsLower(part))
                {
                    part = char.ToUpper(part);
                }
                return Parts[part];
            }
        }

        /// <summary>
        /// The internal setter lets ManholeDimension swap in a whole dictionary without validation.
        /// The getter returns the live dictionary, so its contents can still be changed directly.
        /// </summary>
        public Dictionary<char, int> Parts { get; internal set; }

        /// <summary>
        /// Sets each letter A to P to 0 without clearing, so any other keys already in Parts
        /// remain.
        /// </summary>
        public void LoadDefaults()
        {
            for (char i = 'A'; i <= 'P'; i++)
            {
                Parts[i] = 0;
            }
        }

        /// <summary>
        /// Applies the Validate rules. The three-argument overload with ignoreRule true stores a
        /// value unchecked.
        /// </summary>
        public bool SetPart(char part, int value)
        {
            return SetPart(part, value, false);
        }

        /// <summary>
        /// Returns true only when the value was stored. Example on the 1200 defaults: SetPart('d',
        /// 700) becomes 'D' and checks 700 &lt; B (840), 700 &lt; E (950) and 700 &lt; O (1650).
        /// All three pass, so A, D and N all become 700. With ignoreRule true even 0 is stored,
        /// because the zero check lives in Validate.
        /// </summary>
        public bool SetPart(char part, int value, bool ignoreRule)
        {
            var fReturn = false;
            
            var validate = true;

            if (char.IsLower(part))
            {
                part = char.ToUpper(part);
            }
            //// Internal Levels
            //// ____________________ L
            ////     | K  ____ O
            ////     |___|____|
            if (!ignoreRule)
            {
                // A value for D or N must satisfy the rules for A, D and N, since all three end up
                // holding it. A value for A is checked only against A's rule, yet it is still
                // copied to D and N below. Other letters are checked on their own.
                validate = (part == 'D' || part == 'N')
                    ? Validate('A', value) && Validate('D', value) && Validate('N', value)
                    : Validate(part, value);
            }

            if (validate)
            {
                Parts[part] = value;
                // Runs after the store, so the value just written is copied to the other two
                // letters of the A/D/N group.
                switch (part)
                {
                    case 'A':
                    case 'D':
                    case 'N':
                        //// Non Standard Shaft and what not
                        Parts['D'] = Parts['N'] = Parts['A'] = Parts[part];
                        break;
                }
                fReturn = true;
            }

            return fReturn;
        }

        public bool Validate(char part, int value)
        {
            // The range from the four-argument overload is discarded here, and only the pass/fail
            // result is returned.
            int start;
            int end = -1;
            return Validate(part, value, out start, out end);
        }

        /// <summary>
        /// start and end report bounds derived from the current values of neighbouring parts; an
        /// end of -1 means no upper bound. A value of 0 fails for every letter before any rule is
        /// looked at.
        /// </summary>
        public bool Validate(char part, int value, out int start, out int end)
        {
            var fReturn = true;
            start = end = -1;
            if (value == 0)
            {
                return false;
            }
            // C, F, I, M and P have no case, so any non-zero value passes for them and start and
            // end stay -1.
            switch (part)
            {
                case 'A':
                    //// Dia 1 : 
                    fReturn = value < Parts['B'];
                    start = 1;
                    end = Parts['B'] - 1;
                    break;
                // On the 1200 defaults (A = 600, E = 950), a value of 900 passes with start 601
                // and end 950, while 960 fails because it exceeds E.
                case 'B':
                    //// Dia 2 : 
                    fReturn = value > Parts['A'] && value <= Parts['E'];
                    start = Parts['A'] + 1;
                    end = Parts['E'];
                    break;
                case 'D':
                    //// Dia 4 : 
                    fReturn = value < Parts['E'];
                    start = 1;
                    end = Parts['E'] - 1;
                    break;
                // No upper bound applies. On the 1200 defaults start is max(840, 775) = 840, and
                // the value must also exceed D (600).
                case 'E':
                    //// Dia 5 : 
                    fReturn = value > Parts['D'] && value >= Parts['B'] && value >= Parts['H'];
                    start = Math.Max(Parts['B'], Parts['H']);
                    end = -1;
                    break;
                case 'G':
                    //// Dia 7 : 
                    fReturn = value < Parts['H'];
                    start = 1;
                    end = Parts['H'] - 1;
                    break;
                case 'H':
                    //// Dia 8 : 
                    fReturn = value > Parts['G'] && value <= Parts['E'] && value <= Parts['K'];
                    start = Parts['G'] + 1;
                    end = Math.Min(Parts['E'], Parts['K']);
                    break;
                // J is the only rule that uses NominalDiameter. For a 1200 table with K = 1345, J
                // = 1299 passes (99 < 100), while 1300 fails because the difference reaches 100.
                case 'J':
                    //// Dia 10 : 
                    fReturn = value < Parts['K'] && (value - NominalDiameter < 100);
                    start = 1;
                    end = Math.Min(NominalDiameter + 100, Parts['K']);
                    break;
                // K must lie above J and H and no higher than L and O. On the 1200 defaults that
                // means above 1220 and at most 1650.
                case 'K':
                    //// Dia 11 : 
                    fReturn = value > Parts['J'] && value > Parts['H'] && value <= Parts['L'] && value <= Parts['O'];
                    start = Math.Max(Parts['J'], Parts['H']);
                    end = Math.Min(Parts['L'], Parts['O']);
                    break;
                case 'L':
                    //// Dia 12 :
                    fReturn = value >= Parts['K'];
                    start = Parts['K'];
                    end = -1;
                    break;
                case 'N':
                    //// Dia 14 : 
                    fReturn = value < Parts['O'];
                    start = 1;
                    end = Parts['O'] - 1;
                    break;
                case 'O':
                    //// Dia 15 : 
                    fReturn = value > Parts['N'] && value >= Parts['K'];
                    start = Math.Max(Parts['K'], Parts['N']);
                    end = -1;
                    break;
            }
            return fReturn;
        }

        /// <summary>
        /// Returns true when the diameters match and every letter in this instance's Parts has the
        /// same value in obj. Letters present only in obj are not compared. A letter here that obj
        /// lacks makes obj's indexer throw KeyNotFoundException instead of returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ManholeDimensionParts;

            if (other == null)
            {
                return false;
            }
            var fReturn = false;
            fReturn = NominalDiameter == other.NominalDiameter;

            foreach (var value in Parts)
            {
                fReturn &= Parts[value.Key] == other[value.Key];
            }

            return fReturn;
        }

        #region Serialize / Deserilalize

        /// <summary>
        /// Layout: int version 1, int NominalDiameter, int count, then count pairs of a char key
        /// (written with the writer's text encoding) and an int value, in dictionary enumeration
        /// order.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            //// Version
            var version = 1;
            writer.Write(version);

            writer.Write(NominalDiameter);
            writer.Write(Parts.Count);
            foreach (var part in Parts)
            {
                writer.Write(part.Key);
                writer.Write(part.Value);
            }
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            // Any other version number reads nothing further.
            if (reader.ReadInt32() == 1)
            {
                DeserializeVersion1(reader);
            }
        }

        /// <summary>
        /// Writes the pairs over the existing Parts by key. Letters missing from the stream keep
        /// their current values (0 on a fresh instance), and extra letters in the stream are added.
        /// </summary>
        private void DeserializeVersion1(System.IO.BinaryReader reader)
        {
            NominalDiameter = reader.ReadInt32();
            var number = reader.ReadInt32();
            for (var i = 0; i < number; i++)
            {
                var key = reader.ReadChar();
                var value = reader.ReadInt32();
                Parts[key] = value;
            }
        }

        #endregion //end of Serialize / Deserialize
        #region ICopy Members

        public void CopyTo(ManholeDimensionParts target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ManholeDimensionParts source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }

        #endregion
    }
}
