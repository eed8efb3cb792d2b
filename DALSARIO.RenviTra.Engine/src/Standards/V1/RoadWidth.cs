/*
 * Supplies cross-section dimensions for a design by matching its standard ID against the
 * DesignStandards constants in if/else chains. It gives lane width, marginal strip widths,
 * shoulder widths, median widths and taper lengths by speed. The shoulder and median methods also
 * branch on the terrain type ID 0, 1 or 2, which the inline comments label plain, mountainous and
 * high-mountain. No method keeps state, so calls can come in any order. A standard or terrain ID
 * that no branch matches yields zero widths rather than an error.
 */
namespace DALSARIO.RenviTra.Engine.Standards.V1 {
    /// <summary>
    /// Every ID test uses C# string ==, which is ordinal and case-sensitive. An ID must equal a
    /// DesignStandards value exactly, and a null ID matches nothing and takes the fallback.
    /// </summary>
    public class RoadWidth : IRoadWidthProvider {
        #region IRoadWidthProvider Members

        /// <summary>
        /// R and U levels of the same number share one lane width. Levels 1 to 5 rise by 0.25 from
        /// 2.5 to 3.5, and level 6 is 3.65. Each matched branch returns at once, so the order of
        /// the tests does not change any result.
        /// </summary>
        public double GetLaneWidth(string designStandardID) {
            //R及U車道寬參數
            if (designStandardID == DesignStandards.R6) {
                return 3.65;

            } else if (designStandardID == DesignStandards.R5) {
                return 3.5;

            } else if (designStandardID == DesignStandards.R4) {
                return 3.25;

            } else if (designStandardID == DesignStandards.R3) {
                return 3.0;

            } else if (designStandardID == DesignStandards.R2) {
                return 2.75;

            } else if (designStandardID == DesignStandards.R1) {
                return 2.5;

            } else if (designStandardID == DesignStandards.U6) {
                return 3.65;

            } else if (designStandardID == DesignStandards.U5) {
                return 3.5;

            } else if (designStandardID == DesignStandards.U4) {
                return 3.25;

            } else if (designStandardID == DesignStandards.U3) {
                return 3.0;

            } else if (designStandardID == DesignStandards.U2) {
                return 2.75;

            } else if (designStandardID == DesignStandards.U1) {
                return 2.5;

            } else if (designStandardID == DesignStandards.SingleLane) {
                //單車道3.5參數
                return 4.50;

            } else if (designStandardID == DesignStandards.MultiLanes) {
                //多車道3.25參數
                return 3.5;

            } else if (designStandardID == DesignStandards.SingleLaneLoop) {
                //單車道3.5參數
                return 4.50;
            }

            // No real standard in the chain has a lane width of 0. A zero result therefore marks
            // an ID that matched nothing, including null or an ID differing only in case.
            return 0;
        }

        /// <summary>
        /// Returns left and right strip widths. Every R and U level is symmetric: 0.5 for levels 6
        /// and 5, 0.25 for levels 4 and 3, and 0 for levels 2 and 1. SingleLane and SingleLaneLoop
        /// are the only asymmetric cases, with 1.5 on the left and 0.5 on the right.
        /// </summary>
        public MarginalStripWidth GetMarginalStripWidth(string designStandardID) {
            if (designStandardID == DesignStandards.R6) {
                return new MarginalStripWidth(0.5, 0.5);
            } else if (designStandardID == DesignStandards.R5) {
                return new MarginalStripWidth(0.5, 0.5);
            } else if (designStandardID == DesignStandards.R4) {
                return new MarginalStripWidth(0.25, 0.25);
            } else if (designStandardID == DesignStandards.R3) {
                return new MarginalStripWidth(0.25, 0.25);
            } else if (designStandardID == DesignStandards.R2) {
                return new MarginalStripWidth(0, 0);
            } else if (designStandardID == DesignStandards.R1) {
                return new MarginalStripWidth(0, 0);
            } else if (designStandardID == DesignStandards.U6) {
                return new MarginalStripWidth(0.5, 0.5);
            } else if (designStandardID == DesignStandards.U5) {
                return new MarginalStripWidth(0.5, 0.5);
            } else if (designStandardID == DesignStandards.U4) {
                return new MarginalStripWidth(0.25, 0.25);
            } else if (designStandardID == DesignStandards.U3) {
                return new MarginalStripWidth(0.25, 0.25);
            } else if (designStandardID == DesignStandards.U2) {
                return new MarginalStripWidth(0, 0);
            } else if (designStandardID == DesignStandards.U1) {
                return new MarginalStripWidth(0, 0);
            } else if (designStandardID == DesignStandards.SingleLane) {
                return new MarginalStripWidth(1.5, 0.5);
            } else if (designStandardID == DesignStandards.MultiLanes) {
                return new MarginalStripWidth(0.5, 0.5);
            } else if (designStandardID == DesignStandards.SingleLaneLoop) {
                return new MarginalStripWidth(1.5, 0.5);
            }

            // An unmatched ID gets 0 on both sides, which is the same value R2, R1, U2 and U1
            // return. A caller cannot tell those levels from an unknown ID by this result alone.
            return new MarginalStripWidth(0, 0);
        }

        /// <summary>
        /// R6 to R3 set a paved width from the standard alone and a usable width from the terrain.
        /// R2 and R1 set only the usable width and leave paved at 0. U6 to U1 set only the paved
        /// width and leave usable at 0.
        /// </summary>
        public void GetShoulderWidth(DesignType design, out double usableShoulderWidth, out double pavedShoulderWidth) {
            string d = design.DesignStandardID;
            int k = design.TerrainType.ID;
            // Out parameters must be assigned on every path. This line gives both outputs 0 before
            // any branch, so an unmatched standard or terrain returns zeros.
            usableShoulderWidth = pavedShoulderWidth = 0;

            // The paved width is assigned before the terrain test. For R6 through R3, a terrain ID
            // outside 0 to 2 still returns this paved width, with usable width left at 0.
            if (d == DesignStandards.R6) {
                //R6橫斷設計
                pavedShoulderWidth = 2.5;

                // For example, R6 on terrain 0 or 1 yields paved 2.5 and usable 3.0. On terrain 2
                // it yields paved 2.5 and usable 2.5.
                if (k == 0) {
                    //平原區R6;
                    usableShoulderWidth = 3.00;
                    return;


                } else if (1 == k) {
                    //山嶺區R6;
                    usableShoulderWidth = 3.00;
                    return;


                } else if (2 == k) {
                    //高山區R6;
                    usableShoulderWidth = 2.50;
                    return;
                }
            } else if (d == DesignStandards.R5) {
                //R5橫斷設計
                pavedShoulderWidth = 2.0;

                if (k == 0) {
                    //平原區R5;
                    usableShoulderWidth = 3.00;
                    return;

                } else if (1 == k) {
                    //山嶺區R5;
                    usableShoulderWidth = 3.00;
                    return;

                } else if (2 == k) {
                    //高山區R5;
                    usableShoulderWidth = 2.50;
                    return;
                }
            } else if (d == DesignStandards.R4) {
                //R4橫斷設計
                pavedShoulderWidth = 1.5;

                // R4 and R3 share paved 1.5. They differ only in usable width: R4 gives 3.0, 3.0,
                // 2.0 and R3 gives 2.5, 2.5, 2.0 for terrains 0, 1, 2.
                if (k == 0) {
                    //平原區R4;
                    usableShoulderWidth = 3.00;
                    return;

                } else if (1 == k) {
                    //山嶺區R4;
                    usableShoulderWidth = 3.00;
                    return;

                } else if (2 == k) {
                    //高山區R4;
                    usableShoulderWidth = 2.0;
                    return;
                }
            } else if (d == DesignStandards.R3) {
                //R3橫斷設計
                pavedShoulderWidth = 1.5;

                if (k == 0) {
                    //平原區R3;
                    usableShoulderWidth = 2.50;
                    return;

                } else if (1 == k) {
                    //山嶺區R3;
                    usableShoulderWidth = 2.50;
                    return;

                } else if (2 == k) {
                    //高山區R3;
                    usableShoulderWidth = 2.0;
                    return;

                }
            } else if (d == DesignStandards.R2) {
                //R2橫斷設計

                if (k == 0) {
                    //平原區R2;
                    usableShoulderWidth = 2.00;
                    return;

                } else if (1 == k) {
                    //山嶺區R2;
                    usableShoulderWidth = 2.00;
                    return;

                } else if (2 == k) {
                    //高山區R2;
                    usableShoulderWidth = 1.50;
                    return;
                }
            } else if (d == DesignStandards.R1) {
                //R1橫斷設計

                if (k == 0) {
                    //平原區R1;
                    usableShoulderWidth = 1.50;
                    // R1 gives usable 1.5 on all three terrains and never assigns a paved width.
                    return;


                } else if (1 == k) {
                    //山嶺區R1;
                    usableShoulderWidth = 1.50;
                    return;


                } else if (2 == k) {
                    //高山區R1;
                    usableShoulderWidth = 1.50;
                    return;
                }
            } else if (d == DesignStandards.U6) {
                //U6橫斷設計

                if (k == 0) {
                    //平原區U6;
                    pavedShoulderWidth = 3.00;
                    // Unlike the R branches, the U branches assign the paved width inside each
                    // terrain case. A U standard with a terrain outside 0 to 2 therefore returns 0
                    // for both outputs.
                    return;

                } else if (1 == k) {
                    //山嶺區U6;
                    pavedShoulderWidth = 3.00;
                    return;

                } else if (2 == k) {
                    //高山區U6;
                    pavedShoulderWidth = 2.50;
                    return;
                }
            } else if (d == DesignStandards.U5) {
                //U5橫斷設計

                if (k == 0) {
                    //平原區U5;
                    pavedShoulderWidth = 3.00;
                    return;

                } else if (1 == k) {
                    //山嶺區U5;
                    pavedShoulderWidth = 3.00;
                    return;

                } else if (2 == k) {
                    //高山區U5;
                    pavedShoulderWidth = 2.50;
                    return;
                }
            } else if (d == DesignStandards.U4) {
                //U4橫斷設計

                if (k == 0) {
                    //平原區U4;
                    pavedShoulderWidth = 3.00;
                    // From U4 down, the mountainous terrain no longer matches the plain value. U4
                    // gives 3.0, 2.5, 2.0 and U3 gives 2.5, 2.0, 1.5 for terrains 0, 1, 2.
                    return;


                } else if (1 == k) {
                    //山嶺區U4;
                    pavedShoulderWidth = 2.50;
                    return;


                } else if (2 == k) {
                    //高山區U4;
                    pavedShoulderWidth = 2.00;
                    return;
                }
            } else if (d == DesignStandards.U3) {
                //U3橫斷設計

                if (k == 0) {
                    //平原區U3;
                    pavedShoulderWidth = 2.50;
                    return;


                } else if (1 == k) {
                    //山嶺區U3;
                    pavedShoulderWidth = 2.00;
                    return;


                } else if (2 == k) {
                    //高山區U3;
                    pavedShoulderWidth = 1.50;
                    return;

                }
            } else if (d == DesignStandards.U2) {
                //U2橫斷設計

                if (k == 0) {
                    //平原區U2;
                    pavedShoulderWidth = 2.00;
                    return;


                } else if (1 == k) {
                    //山嶺區U2;
                    pavedShoulderWidth = 1.50;
                    return;


                } else if (2 == k) {
                    //高山區U2;
                    pavedShoulderWidth = 1.50;
                    return;
                }
            } else if (d == DesignStandards.U1) {
                //U1橫斷設計

                if (k == 0) {
                    //平原區U1;
                    pavedShoulderWidth = 1.50;
                    return;


                } else if (1 == k) {
                    //山嶺區U1;
                    pavedShoulderWidth = 1.50;
                    return;


                } else if (2 == k) {
                    //高山區U1;
                    pavedShoulderWidth = 1.50;
                    // U1 gives paved 1.5 on every terrain from 0 to 2, the narrowest paved
                    // shoulder among the U levels.
                    return;

                }
            }
        }

        /// <summary>
        /// Only R6, R5, R4 and U6 to U3 have entries. R3, R2, R1, U2, U1, SingleLane, MultiLanes
        /// and SingleLaneLoop fall through with both outputs at 0, as do terrain IDs outside 0 to
        /// 2. In every entry, desirable is larger than minimum.
        /// </summary>
        public void GetMedianWidth(DesignType design, out double minimum, out double desirable) {
            string lid = design.DesignStandardID;
            int ttype = design.TerrainType.ID;
            // Both outputs start at 0 so that each path, matched or not, leaves them assigned as
            // the out parameters require.
            minimum = desirable = 0;

            if (lid == DesignStandards.R6) {
                //R6最小中央分隔島寬
                if (ttype == 0) {
                    // R6 uses minimum 4 and desirable 10 on all three terrains. It is the only
                    // standard whose median does not narrow with terrain.
                    minimum = 4;
                    desirable = 10;
                    return;
                } else if (1 == ttype) {
                    minimum = 4;
                    desirable = 10;
                    return;
                } else if (2 == ttype) {
                    minimum = 4;
                    desirable = 10;
                    return;
                }

            } else if (lid == DesignStandards.R5) {
                //R5最小中央分隔島寬
                if (ttype == 0) {
                    // For example, R5 on terrain 1 gives minimum 3 and desirable 5. The gap of 2
                    // holds for every R5 and R4 terrain except R4 terrain 2, which gives 1.5
                    // against 3.
                    minimum = 4.0;
                    desirable = 6.0;
                    return;
                } else if (1 == ttype) {
                    minimum = 3;
                    desirable = 5;
                    return;
                } else if (2 == ttype) {
                    minimum = 2;
                    desirable = 4;
                    return;
                }
            } else if (lid == DesignStandards.R4) {
                //R4最小中央分隔島寬
                if (ttype == 0) {
                    minimum = 3;
                    desirable = 5;
                    return;
                } else if (1 == ttype) {
                    minimum = 2;
                    desirable = 4;
                    return;
                } else if (2 == ttype) {
                    minimum = 1.5;
                    desirable = 3;
                    return;
                }
            } else if (lid == DesignStandards.U6) {
                //U6中央分隔島寬
                if (ttype == 0) {
                    // U6 plain has the widest U median, minimum 4 and desirable 9. It narrows to
                    // 3.5 and 6.0 on terrain 1 and to 2 and 4 on terrain 2.
                    minimum = 4;
                    desirable = 9;
                    return;
                } else if (1 == ttype) {
                    minimum = 3.5;
                    desirable = 6.0;
                    return;
                } else if (2 == ttype) {
                    minimum = 2;
                    desirable = 4;
                    return;
                }
            } else if (lid == DesignStandards.U5) {
                //U5中央分隔島寬 
                if (ttype == 0) {
                    minimum = 3;
                    desirable = 6.5;
                    return;
                } else if (1 == ttype) {
                    minimum = 2.5;
                    desirable = 4;
                    return;
                } else if (2 == ttype) {
                    minimum = 2;
                    desirable = 3;
                    return;
                }
            } else if (lid == DesignStandards.U4) {
                //U4中央分隔島寬
                if (ttype == 0) {
                    minimum = 2.5;
                    desirable = 5;
                    return;
                } else if (1 == ttype) {
                    minimum = 2;
                    desirable = 3;
                    return;
                } else if (2 == ttype) {
                    minimum = 1.5;
                    desirable = 2;
                    return;
                }
            } else if (lid == DesignStandards.U3) {
                //U3中央分隔島寬
                if (ttype == 0) {
                    // U3 on terrains 1 and 2 gives the same pair, minimum 1.5 and desirable 2,
                    // which is also the U4 terrain 2 pair.
                    minimum = 2;
                    desirable = 4;
                    return;
                } else if (1 == ttype) {
                    minimum = 1.5;
                    desirable = 2;
                    return;
                } else if (2 == ttype) {
                    minimum = 1.5;
                    desirable = 2;
                    return;
                }
            }
        }

        /// <summary>
        /// 漸變段長度
        /// </summary>
        /// <param name="speed"> 設計行車速度 </param>
        /// <param name="diverge"> 外移段 </param>
        /// <param name="merge"> 內移段 </param>
        public void GetTaperLength(int speed, out int diverge, out int merge) {
            // For each matched row, diverge equals the speed value, clamped to 60 at the low end
            // and 130 at the high end. Merge rises from 100 to 210 over the same range. Speeds of
            // 60 or less, including zero and negatives, all take this first row.
            if (speed <= 60) {
                diverge = 60;
                merge = 100;
            } else if (speed == 70) {
                diverge = 70;
                merge = 115;
            } else if (speed == 80) {
                diverge = 80;
                merge = 130;
            } else if (speed == 90) {
                diverge = 90;
                merge = 150;
            } else if (speed == 100) {
                diverge = 100;
                merge = 165;
            } else if (speed == 110) {
                diverge = 110;
                merge = 180;
            } else if (speed == 120) {
                diverge = 120;
                merge = 200;
            } else if (speed >= 130) {
                diverge = 130;
                merge = 210;
            } else {
                // Only speeds between 60 and 130 that are not multiples of ten reach this branch,
                // such as 75 or 125. It returns the 60 row, diverge 60 and merge 100, not the
                // nearest tabulated row.
                diverge = 60;
                merge = 100;
            }
        }

        #endregion

    }



}
